/*
 * Parses a parenthesised expression from the token stream into a flat list of tokens and writes it
 * back as code. A token followed by '[' becomes an array entry whose index expression is parsed as
 * a nested node.
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class Expr:JointNode
	{
		public List<Var> Op=new List<Var>();

		public Expr(JointNode p)
		{
			SetData(p);
		}

		/// <summary>
		/// Op already holds the opening and closing parentheses it read, so the output gains one
		/// extra outer pair.
		/// </summary>
		public override void WriteOutput()
		{
			_cw.Write("(");
				// An entry with sub-expressions is written as name plus comma-separated arguments,
				// in square brackets for arrays and parentheses otherwise.
				foreach(Var v in Op)
				{
					if(v.Exprs.Count>0)
					{
						string b="(";
						string e=")";

						if(v.IsArray)
						{
							b="[";
							e="]";
						}

						_cw.Write(v.Name+b);
						int c=0;
						foreach(JointNode n in v.Exprs)
						{
							n.WriteOutput();
							if(c<v.Exprs.Count-1)
								_cw.Write(",");
							c++;
						}
						_cw.Write(e);
					}
					else
					{
						_cw.Write(v.Name);
					}

				}
			_cw.Write(")");
		}

		public override void ParseNode()
		{
			Console.WriteLine("Expr===="+PeekTok());
			// lcnt tracks nesting depth: for "( a ( b ) )" the inner ")" drops it from 2 to 1 and
			// is kept as a token, while the last one drops it to 0, is added and ends the loop.
			int lcnt=0;
			while(!Eof)
			{
				string t=PeekTok();
				if(t==")")
				{
					lcnt--;
					if(lcnt<1)
					{
						GetTok();
						Op.Add(new Var(")",""));
						break;
					}
				}

				if(t=="(")
					lcnt++;

				GetTok();
				Op.Add(new Var(t,""));

				if(PeekTok()=="[")
				{
					Console.WriteLine("Array in...");
					GetTok();
					Op[Op.Count-1].IsArray=true;
					Op[Op.Count-1].Exprs.Add(ParseExpr());

					if(GetTok()!="]")
					{
						Console.WriteLine("Expecting \"]\".");
						return;
					}
				}
			}
		}
	}
}
