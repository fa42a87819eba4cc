/*
 * Parses a state block from a token stream, then writes it out as C# source for a class deriving
 * from ChimpState. ParseNode must run first, because it fills Vars and the event nodes that
 * WriteOutput emits through ParseVars and WriteNodes. An optional leading "Auto" token sets Auto.
 * Var, List and Event entries then repeat until "End". Parsing also stops at any unknown token,
 * after a syntax error is printed.
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
    public class AppState : JointNode
    {
        public AppState(string name, JointApp p)
        {
            Auto = false;
            Name = name;
            SetData(p);
        }

        public bool Auto { get; set; }

        public override void WriteOutput()
        {
            l(" public class "+Name+" : ChimpState\n    {");
            ParseVars(Vars);
            WriteNodes();
            l("}");
        }

        public override void ParseNode()
        {
            // Vars is reset on each parse, so a repeated call starts from an empty set.
            Vars = new Dictionary<string, Var>();
            if (PeekTok() == "Auto")
            {
                Auto = true;
                GetTok();
            }

            while (!Eof)
            {
                string tk = GetTok();

                switch (tk)
                {
                    case "Var":
                        GetVars();
                        break;
                    case "List":
                        VarList l = GetVars();
                        SetToList(l);
                        break;
                    case "Event":
                        tk = GetTok();
                        Console.WriteLine("Parsing:" + tk);
                        SetNode(tk, new JointBasic(tk, this));
                        break;
                    case "End":
                        return;
                    default:
                        Console.WriteLine("Syntax error:" + tk + "!");
                        return;
                }
            }
        }
    }
}
