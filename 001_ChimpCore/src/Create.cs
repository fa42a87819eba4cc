/*
 * Parses and emits a constructor call in the code generator. After the type, an optional
 * parenthesised, comma-separated argument list is read into Expr, and WriteOutput prints the call
 * as C#.
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class Create : JointNode
	{

		public Create(string t, JointNode p)
		{
			CurType = TypeName(t);
			this.Expr = new List<JointNode>();
			SetData(p);
		}

		public string CurType
		{
			get;
			set;
		}

		public List<JointNode> Expr
		{
			get;
			set;
		}

		/// <summary>
		/// Commas go only between arguments: two expressions a and b print as "new T(a,b)", and
		/// none prints "new T()".
		/// </summary>
		public override void WriteOutput()
		{
			if (Expr.Count == 0)
			{
				_cw.Write("new " + this.CurType + "()");
			}
			else
			{
				_cw.Write("new " + this.CurType + "(");
				int x = 0;
				Console.WriteLine("Writing " + this.Expr.Count.ToString() + " Expressions.");
				foreach (JointNode n in this.Expr)
				{
					n.WriteOutput();
					if (x < (this.Expr.Count - 1))
					{
						_cw.Write(",");
					}
					x++;
				}
				_cw.Write(")");
			}
		}

		#region Parse
		public override void ParseNode()
		{

			// Without a "(" nothing is read and Expr stays empty. After an argument, any token
			// other than "," or ")" starts another argument.
			if (PeekTok() == "(")
			{
				GetTok();
				while (!Eof)
				{
					this.Expr.Add(ParseExpr());
					if (PeekTok() == ",")
					{
						GetTok();
						continue;
					}
					else if (PeekTok() == ")")
					{
						GetTok();
						break;
					}
				}
			}
		}
		#endregion

	}
}
