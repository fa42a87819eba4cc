/*
 * Keeps an ordered list of import directories and loads "name.joint" from the first one that holds
 * the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Chimp.Core
{
	public static class JointSettings
	{
		public static List<string> ImportPaths=new List<string>();

		/// <summary>
		/// Registering an existing path moves it to the end, so it is searched last.
		/// </summary>
		public static void RegPath(string p)
		{
			if(ImportPaths.Contains(p)==true)
				ImportPaths.Remove(p);
			ImportPaths.Add(p);
		}

		public static string LoadImport(string p)
		{
			p+=".joint";
			string path;
			foreach(string path2 in ImportPaths)
			{
				path=Path.Combine(path2,p);
				if(System.IO.File.Exists(path))
				{
					return System.IO.File.ReadAllText(path);
				}
			}
			Console.WriteLine("Failed to load import:"+p+" in any registered path.");
			// On failure an empty string is returned after logging, not an exception.
			return "";
		}
	}
}
