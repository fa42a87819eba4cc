/*
 * Stores a tree of string key/value nodes, each linked to its parent and listed in the parent's
 * Nodes. Its typed readers treat a missing key as an empty string.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;

namespace Chimp.Core
{
	#region Addl Classes
	public class IFNode
	{
		public System.Collections.Generic.Dictionary<string, string> Keys = new System.Collections.Generic.Dictionary<string, string>();
		public System.Collections.Generic.List<IFNode> Nodes = new System.Collections.Generic.List<IFNode>();
		/// <summary>
		/// Passing a parent links both ways: Parent is set and this node is appended to the
		/// parent's Nodes.
		/// </summary>
		public IFNode(string name, IFNode p)
		{
			if (p != null)
			{
				this.Parent = p;
				p.Nodes.Add(this);
				return;
			}
		}
		public IFNode Parent
		{
			get;
			set;
		}
		/// <summary>
		/// Prefers the "Name" key, then "UI", and otherwise returns an empty string.
		/// </summary>
		public string Name
		{
			get
			{
				if (this.Keys.ContainsKey("Name"))
				{
					return this.Keys["Name"];
				}
				if (this.Keys.ContainsKey("UI"))
				{
					return this.Keys["UI"];
				}
				return "";
			}
		}
		public string this[string index]
		{
			get
			{
				if (this.Keys.ContainsKey(index))
				{
					return this.Keys[index];
				}
				return "";
			}
			// Setting a key that exists replaces its value instead of throwing on the duplicate.
			set
			{
				if (this.Keys.ContainsKey(index))
				{
					this.Keys.Remove(index);
				}
				this.Keys.Add(index, value);
			}
		}

		/// <summary>
		/// Truncates toward zero: "3.7" gives 3 and "-2.5" gives -2.
		/// </summary>
		public int Int(string index)
		{
			return (int)this.Float(index);
		}

		/// <summary>
		/// "True" and "False" must match exactly. Other text is parsed as a number and counts as
		/// true from 1 upward, so "1" is true and "0.5" or a missing key is false; non-numeric text
		/// throws from float.Parse.
		/// </summary>
		public bool Bool(string index)
		{
			string op = this[index];

			if (op == "True")
			{
				return true;
			}
			else if (op == "False")
			{
				return false;
			}
			else if (this.Float(index) >= 1)
			{
				return true;
			}
			return false;
		}

		public bool Has(string index)
		{
			return this.Keys.ContainsKey(index);
		}
		/// <summary>
		/// A missing key reads as 0; otherwise float.Parse follows the current culture.
		/// </summary>
		public float Float(string index)
		{
			string text = this[index];
			if (text == "")
			{
				return 0f;
			}
			return float.Parse(text);
		}

		/// <summary>
		/// Prints the depth as dashes before this node's pairs, then recurses with depth+1; at
		/// depth 2 a node prints "|--(Name=a) |".
		/// </summary>
		public void Debug(int x)
		{
			System.Console.Write("|");
			for (int n = 0; n < x; n++)
			{
				System.Console.Write("-");
			}
			foreach (string current in this.Keys.Keys)
			{
				System.Console.Write(string.Concat(new string[]
												{
													"(",
													current,
													"=",
													this.Keys[current],
													") "
												}));
			}
			System.Console.WriteLine("|");
			foreach (IFNode n2 in this.Nodes)
			{
				n2.Debug(x + 1);
			}
		}
	}
	#endregion
}
