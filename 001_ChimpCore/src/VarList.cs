/*
 * Parses a variable list of the form ( type name, type name ) into Vars; a trailing Static marks
 * every entry and the list itself static. Parsing stops with a message if the opening "(" is
 * missing, or if a name token occurs anywhere inside the blacklist string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chimp.Core
{
    public class VarList : JointNode
    {
        public List<Var> Vars = new List<Var>();
        public String VarList_BlackList = "!@#$%^&*(_+-={}[]<>./|\\~`\\\" ";

        public Boolean IsStatic;
        
        public VarList(JointNode p) : base(p) 
        {
            
        }

        public override void ParseNode()
        {
            if (GetTok() != "(")
            {
                Console.WriteLine("Expeted \"(\".");
                return;
            }
            while (!Eof)
            {
                string dname = GetTok();
                // String.Contains tests for a substring, so any token that occurs within the
                // blacklist text is rejected.
                if (VarList_BlackList.Contains(dname))
                {
                    Console.WriteLine("Unexpected token in varlist stream.");
                    return;
                }
                if (dname == ",")
                {
                    continue;
                }
                else if (dname == ")")
                {
                    if (PeekTok() == "Static")
                    {
                        foreach(Var v in Vars)
                        {
                            v.IsStatic = true;

                        }
                        IsStatic = true;
                        GetTok();
                    }
                    break;
                }
                // The token already read is the type; the next one is the name, so "int count"
                // adds Var("count", "int").
                Vars.Add(new Var(GetTok(), dname));
                Console.WriteLine("Adding Var:" + Vars[Vars.Count - 1].Name + " Type:" + dname);

            }

        }


    }
}
