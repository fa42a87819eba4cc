/*
 * Parses a block of script statements into a list of statement nodes and writes them out as C#.
 * SmartTok peeks ahead for the first token that identifies a statement and rewinds; ParseNode then
 * builds the matching nested node into Order. Blocks nest: an IF parses its condition and a stub
 * JointBasic as its body, which stops at Else, ElseIf or End so the IF can pick up the next
 * branch. WriteOutput writes each node in Order, wrapped in an override method when the block is
 * named.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chimp.Core
{
	public class JointBasic : JointNode
	{
		/// <summary>
		/// Stub blocks are If and Else bodies and write only their statements; named blocks also
		/// write the method header and braces.
		/// </summary>
		public bool Stub;
		public List<JointNode> Order = new List<JointNode>();
		public List<string> Output = new List<string>();
		public JointBasic(JointNode n)
		{
			Stub = true;
			SetData(n);
		}

		public JointBasic(string name, JointNode n)
			: base(name, n)
		{
			Stub = false;
		}

		public string CodeName{get;set;}

		/// <summary>
		/// Falls back to the parent's writer when this node has none yet.
		/// </summary>
		public string nl(string t)
		{
			if (_cw == null)
			{
				_cw = this.Parent._cw;
			}
			_cw.WriteLine(t);
			return t;
		}
		/// <summary>
		/// Looks ahead to the first keyword that fixes the statement kind, then rewinds _i so the
		/// statement parser sees every token. Eof gives "End"; Else and ElseIf end a block.
		/// </summary>
		public string SmartTok()
		{
			// Scanning stops at the first recognised token, so "x = Foo(1)" is SetVar because "="
			// comes before "(", while "Foo(1)" is CallMeth.
			int i = _i;
			while (!Eof)
			{
				string t = GetTok();
				switch (t)
				{
					case "Create":
						_i = i;
						return "Create";

					case "=":

						_i = i;
						return "SetVar";

					case "(":
						_i = i;
						return "CallMeth";

					case "SetList":
						_i = i;
						return "SetList";

					case "If":
						_i = i;
						return "If";
					case "BeginTransient":
						_i = i;
						return "BeginTransient";
					case "StopTransient":
						_i = i;
						return "StopTransient";
					case "DebugMessage":
						_i = i;
						return "DebugMessage";
					case "End":
					case "Else":
					case "ElseIf":
						_i = i;
						return t;
					case "UseUI":
						_i = i;
						return t;

				}
			}
			return "End";
		}
		#region Parse
		/// <summary>
		/// SmartTok has already rewound to the start of the statement, so each branch begins
		/// reading at its first token.
		/// </summary>
		public override void ParseNode()
		{
			while (!Eof)
			{
				string t = SmartTok();
				switch (t)
				{
					case "UseUI":
						{
							// UseUI's ParseNode reads the next token as the document name, so the
							// keyword is consumed here first.
							GetTok();
							UseUI u = new UseUI(this);
							Order.Add(u);
							continue;
						}


					case "BeginTransient":
						{
							BeginTransient tr = new BeginTransient(this);
							Order.Add(tr);
							continue;
						}


					case "CallMeth":
						{

							Console.WriteLine("CallMeth=" + PeekTok());
							CallMeth m = new CallMeth(this);
							Order.Add(m);
							continue;
						}

					case "If":
						{
							// Consumes the If keyword, so IF.ParseNode starts at the condition.
							GetTok();
							IF f = new IF(this);
							Order.Add(f);
							continue;
						}



					case "SetVar":
						{
							SetVar sv = new SetVar(this);
							Order.Add(sv);
							continue;
						}

					case "SetList":
						{
							// Consumes SetList and the list name, which must be a variable of the
							// parent. A missing name is printed, and the Vars indexer that follows
							// then throws KeyNotFoundException.
							GetTok(); string lrm = GetTok();
							Console.WriteLine("SetList " + lrm);
							if (!Parent.Vars.ContainsKey(lrm))
							{
								Console.WriteLine("List:" + lrm + " not found in state.");
							}
							Var lr = Parent.Vars[lrm];
							DataList list = new DataList(lr, this);
							Order.Add(list);

							continue;
						}

					case "DebugMessage":
						{
							Order.Add(new DebugMessage(this));
							continue;
						}

					// Else and ElseIf are left unread so the enclosing IF can see which branch
					// follows.
					case "Else":
					case "ElseIf":
						return;

					// End closes this block and is consumed here.
					case "End":
						GetTok();
						return;

					case "Call":
						continue;

					case "Create":
					// Create, and any other token without its own branch, consumes one token and
					// ends the block.
					default:
						{
							GetTok(); return;
						}
				}
			}
		}
		#endregion

		#region Output

		/// <summary>
		/// Named blocks become "public override void Name() { ... }"; each node in Order writes its
		/// own statement in between.
		/// </summary>
		public override void WriteOutput()
		{
			if (!Stub)
			{
				nl("public override void " + Name + "()");
				nl("{");
			}
			Console.WriteLine("Order:" + Order.Count);
			foreach (JointNode n in Order)
			{
				n.WriteOutput();
			}
			if (!Stub)
			{
				nl("}");
			}
		}

		public class DebugMessage : JointNode
		{
			public Expr Msg;
			public DebugMessage(JointNode p)
			{
				SetData(p);
			}

			public override void WriteOutput()
			{
				w("Console.WriteLine(");
				Msg.WriteOutput();
				l(");");
			}

			/// <summary>
			/// The DebugMessage keyword is skipped if present, and the rest is parsed as one
			/// expression that WriteOutput wraps in Console.WriteLine.
			/// </summary>
			public override void ParseNode()
			{
				if (PeekTok() == "DebugMessage") { GetTok(); }
				Msg = ParseExpr() as Expr;
			}
		}

		public class BeginTransient : JointNode
		{
			public BeginTransient(JointNode n)
			{
				SetData(n);
			}

			/// <summary>
			/// Emits a call that constructs the transient class named in the script with this as
			/// its argument, e.g. BeginTransient(new Spark(this));
			/// </summary>
			public override void WriteOutput()
			{
				l("BeginTransient(new " + Name + "(this));");
			}

			public override void ParseNode()
			{
				if (PeekTok() == "BeginTransient") { GetTok(); }
				Name = GetTok();
			}
		}


		public class CallMeth : JointNode
		{
			public List<string> Parts = new List<string>();
			public List<Expr> Pars = new List<Expr>();
			public string MethName { get; set; }
			public Var AV { get; set; }
			public CallMeth(JointNode p)
			{
				Name = "CallMeth";
				MethName = "";
				SetData(p);
			}

			/// <summary>
			/// Parts are joined without spaces and arguments are separated by " , ": Parts obj .
			/// Run with two arguments print "obj.Run(a , b);".
			/// </summary>
			public override void WriteOutput()
			{
				foreach (string s in Parts)
				{
					w(s);
				}
				w("(");
				foreach (Expr n in Pars)
				{

					n.WriteOutput();
					if (n != Pars[Pars.Count - 1])
					{
						w(" , ");
					}
				}
				l(");");
			}

			/// <summary>
			/// Every token before the first "(" is collected as the method path. Inside the
			/// parentheses, only an argument starting with "(" is handed to Expr; commas are
			/// skipped, ")" ends the list, and any other token prints an error and stops parsing.
			/// </summary>
			public override void ParseNode()
			{
				bool Done;

				while (!Eof)
				{
					Done = false;
					string tk = PeekTok();
					switch (tk)
					{
						case ".":
							GetTok();
							Parts.Add(".");
							break;

						case "(":
							Done = true;
							break;

						default:
							GetTok();
							Parts.Add(tk);
							break;
					}
					if (Done)
					{
						break;
					}
				}

				if (PeekTok() == "(")
				{
					GetTok();
					while (!Eof)
					{
						string tk = PeekTok();
						switch (tk)
						{
							case "(":
								Pars.Add(new Expr(this));
								continue;

							case ")":
								GetTok();
								break;

							case ",":
								GetTok();
								continue;

							default:
								Console.WriteLine("Malformed Method Call:" + tk);
								return;

						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// ElseIf holds a nested IF for the next branch, so an If/ElseIf/Else chain is a linked
		/// list of IF nodes with the Else body on the last one.
		/// </summary>
		public class IF : JointNode
		{
			public Expr IfExpr;

			public IF ElseIf;

			public JointBasic IfCode;

			public JointBasic ElseCode;

			public IF(JointNode p)
			{
				Name = "If";
				SetData(p);
			}

			/// <summary>
			/// Writes "if( cond )" and the body in braces. A following ElseIf prints "else " and
			/// then the nested if; otherwise an Else body prints as "else{...}" on a new line.
			/// </summary>
			public override void WriteOutput()
			{
				w("     if(");
				IfExpr.WriteOutput();
				w(" )\n{\n");
				IfCode.WriteOutput();
				w("}");

				if (ElseIf != null)
				{
					w("else ");
					ElseIf.WriteOutput();
				}
				else
				{
					if (ElseCode != null)
					{
						l("");
						w("else{");
						ElseCode.WriteOutput();
						w("}");
					}
				}
			}

			/// <summary>
			/// The body is a stub JointBasic that stops at Else, ElseIf or End without consuming
			/// Else or ElseIf, so the token peeked here picks the branch: ElseIf recurses into a
			/// new IF, and Else parses one more body.
			/// </summary>
			public override void ParseNode()
			{
				IfExpr = new Expr(this);
				IfCode = new JointBasic(this);

				string tk = PeekTok();
				switch (tk)
				{
					case "ElseIf":
						if (ElseCode != null)
						{
							Console.WriteLine("Can not ElseIf after a Else construct");
							return;
						}
						GetTok();
						ElseIf = new IF(this);
						return;

					case "Else":
						GetTok();
						ElseCode = new JointBasic(this);
						return;

					case "End":
						return;
				}


			}


		}

		#endregion
	}
}
