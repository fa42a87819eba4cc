using Chimp.Core;
using System.Collections.Generic;
using OpenTK;

namespace Chimp.Core
{
	///<summary>
	///	abstraction of basic UI documents.
	///
	/// UIDocs effectively produce widgets; CreateUI returns the root
	/// widget that UseDoc sets as ChimpUI's UIRoot.
	/// </summary>
	public class UIDoc
	{
		public static Dictionary<string,UIDoc> Docs = new Dictionary<string, UIDoc>();
		/// <summary>
		/// Registering a name again replaces the doc, as a script run again registers its UIs again.
		/// </summary>
		public static void RegDoc(string n, UIDoc d){Docs[n] = d;}
		/// <summary>
		/// Throws KeyNotFoundException if n was never registered.
		/// </summary>
		public static void UseDoc(string n)
		{
			UIDoc u = Docs[n];
			ChimpUI.UIRoot = u.CreateUI();
		}
		public UIDoc()
		{}
		public virtual ChimpWidget CreateUI()
		{
			return null;
		}
	}
}
