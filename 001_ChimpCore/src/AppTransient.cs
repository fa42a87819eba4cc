/*
 * Parses a transient block (a name, then Var, List and Event sections up to End) and writes it as
 * C# source for a class derived from ChimpTransient. The generated constructor stores the
 * ChimpState and calls OnBegin. WriteOutput uses the Name and Vars that ParseNode fills.
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class AppTransient:JointNode
	{
		public AppTransient(JointNode p)
		{
			SetData(p);
		}

		public override void WriteOutput()
		{
			l(" public class "+Name+" : ChimpTransient\n    {");
			l("public ChimpState State = null;");
			l("public "+Name+"(ChimpState s)\n{");
				l("State=s;\nOnBegin();\n}\n");
			ParseVars(Vars);
			WriteNodes();
			l("}");
		}

		public override void ParseNode()
		{
			Name=GetTok();
			Vars=new Dictionary<string,Var>();
			while(!Eof)
			{
				string t=GetTok();
				switch(t)
				{
					case "Var":
						GetVars();
					break;

					case "List":
						VarList vl=GetVars();
						SetToList(vl);
					break;

					case "Event":
						t=GetTok();
						Console.WriteLine("Parsing:"+t);
						this.SetNode(t,new JointBasic(t,this));
						Console.WriteLine("ET:"+PeekTok());
					break;

					case "End":
						return;

					// End returns normally; any other unknown token prints an error and stops
					// parsing, keeping whatever was read before it.
					default:
						Console.WriteLine("Transient -Syntax error:"+t+"!");
						return;
				}
			}
		}

	}
}
