/*
 * Reads a parenthesised, comma-separated list of tokens into Data, then writes C# source through
 * _cw that clears the variable V and adds each token back to it in order.
 */
using System;
using System.Collections.Generic;

namespace Chimp.Core
{
    public class DataList : JointNode
    {
        public Var V { get; set; }
        public List<string> Data { get; set; }
        public DataList(Var v, JointNode p)
        {
            V = v;
            Data = new List<string>();
            SetData(p);
        }
        public override void ParseNode()
        {
            //check to see if it's an opening paren!
            if (GetTok() != "(")
            { Console.WriteLine("Expecting \"(\"."); }
            // A missing "(" is only reported. The token already read is dropped, and collection
            // still runs until ")" or end of input, skipping commas.
            while (!Eof)
            {
                String token = GetTok();
                if (token == ",")
                    continue;
                if (token == ")")
                    break;
                Data.Add(token);
            }
        }
        public override void WriteOutput()
        {
            Console.WriteLine("Writing DataL2ist...");
            String qm = "", qe = "";
            String tt = V.CurType;
            // Only a String variable gets its items wrapped as verbatim literals. For example,
            // name L with items a and b gives L.Clear(); L.Add(@"a"); L.Add(@"b");, while other
            // types write each token as it is.
            switch (tt)
            {
                case "String":
                    qm = "@\"";
                    qe = "\"";
                    break;
            }
            _cw.WriteLine( V.Name + ".Clear();");
            foreach (String a in Data)
            {
                _cw.WriteLine(V.Name + ".Add(" + qm + a + qe + ");");
            }
        }
    }
}
