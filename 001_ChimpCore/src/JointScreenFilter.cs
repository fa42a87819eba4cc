/*
 * Parses a screen filter block and turns it into a GLSL fragment shader plus a C# ChimpPostFX
 * class. After the name, the Tex, Par and Var sections fill texture, uniform and local variable
 * lists. The Shader section translates its statements into GLSL text in CodeList, and Event
 * sections add child nodes. Shader writes its declarations from those lists at the moment it is
 * reached, so the sections it depends on have to come before it. WriteOutput saves CodeList as
 * Name.glsl and emits a class with the following members: fields for each texture and parameter,
 * Use and Stop methods for render targets, a constructor that creates the Work textures, and
 * OnSetPars, which binds sampler units and uniform values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Chimp.Core
{
    public class JointScreenFilter : JointNode
    {
        /// <summary>
        /// The last token copied by the default shader branch; spacing is decided from it.
        /// </summary>
        string ltok = "";
        /// <summary>
        /// Texture names in declaration order, which sets their sampler units in OnSetPars.
        /// </summary>
        public List<string> TexList = new List<string>();
        /// <summary>
        /// Shader uniforms; names are stored in lower case.
        /// </summary>
        public List<Var> ParList = new List<Var>();
        /// <summary>
        /// Locals declared at the top of main(); names are stored in lower case.
        /// </summary>
        public List<Var> WorkList = new List<Var>();

        public string CodeList = "";
        /// <summary>
        /// Set to true for textures marked Work; only those get a screen-sized texture and render
        /// target in the generated constructor.
        /// </summary>
        public Dictionary<string, bool> ScratchMap = new Dictionary<string, bool>();

        public JointScreenFilter(JointNode p)
        {
            SetData(p);
        }

        public override void WriteOutput()
        {
            // The shader file goes to the working directory under the filter's name, matching the
            // path given to ChimpEffect below.
            System.IO.File.WriteAllText(Name + ".glsl", CodeList);

            l("public class " + Name + " : ChimpPostFX\n{\n");

            l("public " + Name + "()\n{\n Effect = new ChimpEffect(null,\"" + Name + ".glsl\");\n");
            foreach (string s in TexList)
            {
                // Every TexList name has an entry, since the Tex section adds to both collections
                // together.
                bool w = ScratchMap[s];
                if (w == true)
                {
                    // Work textures match the app's current width and height.
                    l(s + " = new ChimpTexture2D((int)ChimpApp.W,(int)ChimpApp.H);");
                    l(s + "RT = new ChimpRenderTarget();\n");
                }
            }
            l("\n}\n");


            foreach (string s in TexList)
            {
                l("\npublic ChimpTexture2D " + s + " = null;\n");
                l("\npublic ChimpRenderTarget " + s + "RT = null;\n");

                // The generated Use method binds the target, attaches the texture and clears it
                // before drawing; the Stop method unbinds the target.
                l("\npublic void Use" + s + "()\n{\n");
                l("\n   " + s + "RT.Bind();");
                l("\n   " + s + "RT.AttachTexture(" + s + ");");
                l("\nGL.Clear(ClearBufferMask.ColorBufferBit);");
                l("\n}\n");


                l("\npublic void Stop" + s + "()\n{\n");
                l("\n   " + s + "RT.Unbind();");
                l("\n}\n");
            }


            foreach (Var v in ParList)
            {
                string ty = "";
                switch (v.CurType.ToLower())
                {
                    case "vec4": ty = "Vector4"; break;
                    case "vec3": ty = "Vector3"; break;
                    case "pixel": ty = "Vector4"; break;
                    case "float": ty = "float"; break;
                    case "int": ty = "int"; break;
                }

                l("public " + ty + " " + v.Name + ";");
            }


            l("public override void OnSetPars()\n{\n");

            // SourceMap always takes unit 0, and declared textures follow from 1; Tex(Blur Work,
            // Mask) gives Blur 1 and Mask 2.
            l(" Effect.SetInt(" + "\"SourceMap\"" + "," + 0 + ");");
            int idx = 1;
            foreach (string s in TexList)
            {
                l("Effect.SetInt(" + "\"" + s + "\"" + "," + idx + ");\n");
                idx++;
            }

            foreach (Var v in ParList)
            {
                switch (v.CurType.ToLower())
                {
                    case "vec4":
                        l("Effect.SetVec4(" + "\"" + v.Name + "\"" + "," + v.Name + ");\n");
                        break;
                    case "vec3":
                        l("Effect.SetVec3(" + "\"" + v.Name + "\"" + "," + v.Name + ");\n");
                        break;
                    case "pixel":
                        l("Effect.SetVec4(" + "\"" + v.Name + "\"" + "," + v.Name + ");\n");
                        break;
                    case "float":
                        l("Effect.SetFloat(" + "\"" + v.Name + "\"" + "," + v.Name + ");\n");
                        break;
                    case "int":
                        l("Effect.SetInt(" + "\"" + v.Name + "\"" + "," + v.Name + ");\n");
                        break;
                }
            }

            l("\n}\n");

            // Event handlers are written inside the generated class, before its closing brace.
            foreach (string s in Nodes.Keys)
            {
                JointNode joint = Nodes[s];
                joint.WriteOutput();
            }

            l("\n}\n");
        }

        public override void ParseNode()
        {
            // The first token of the block is the filter's name; it becomes the class name and the
            // .glsl file name.
            Name = GetTok();

            CodeList = "";
            while (!Eof)
            {

                string tok = GetTok();
                switch (tok)
                {
                    case "Event":
                        // The peeked token is then consumed as the handler's name, so the node is
                        // keyed by that name.
                        string nx = PeekTok();

                        JointBasic c = new JointBasic(GetTok(), this);
                        c.Stub = false;
                        SetNode(nx, c);
                        break;
                    case "Shader":
                        // Uniforms are declared from whatever Tex and Par entries exist at this
                        // point.
                        CodeList += "\nuniform sampler2D SourceMap;";

                        foreach (string s in TexList)
                        {
                            CodeList += "\nuniform sampler2D " + s + ";\n\n";
                        }

                        foreach (Var v in ParList)
                        {
                            CodeList += "\nuniform " + v.CurType.ToLower() + " " + v.Name + ";\n\n";
                        }
                        // readPixel is the helper that the texture reads produced by ReadExpr
                        // call.
                        CodeList += "\n\nvec4 readPixel(sampler2D tex,float u,float v)\n{\nvec2 uv;\nuv.x=u;\nuv.y=v;\nreturn texture2D(tex,uv);\n}\n\n";
                        CodeList += "void main()\n{\n";

                        foreach (Var v in WorkList)
                        {
                            CodeList += "\n" + v.CurType.ToLower() + " " + v.Name + ";\n\n";
                        }


                        // Starts at 1 for main()'s own brace; each Loop adds one and each End
                        // removes one, so the End that reaches 0 closes main() and ends the
                        // shader.
                        int Indent = 1;
                        while (!Eof)
                        {
                            string tk = GetTok();
                            Console.WriteLine("ST=" + tk);
                            bool brk = false;
                            switch (tk)
                            {
                                case "SetPixel":
                                    // Lowercased so it matches the lowercased variable names;
                                    // DestPixel maps to the fragment output.
                                    string setname = GetTok().ToLower();

                                    if (setname == "destpixel")
                                    {
                                        setname = "gl_FragColor";
                                    }
                                    if (PeekTok() == "To")
                                    {
                                        GetTok();
                                    }
                                    string setexpr = "";
                                    // SetPixel DestPixel To (c) becomes "gl_FragColor = c;".
                                    ReadExpr(ref setexpr);

                                    CodeList += "\n" + setname + " = " + setexpr + ";\n\n";
                                    break;

                                case "Loop":
                                    string fstart = "";
                                    string fend = "";

                                    // Loop i (0) To (5) becomes for(i=0;i<5;i++){, with an End
                                    // token closing the body.
                                    string fvar = GetTok().ToLower();

                                    ReadExpr(ref fstart);
                                    if (PeekTok() == "To")
                                    {
                                        GetTok();
                                    }
                                    ReadExpr(ref fend);

                                    CodeList += "for(" + fvar + "=" + fstart + ";" + fvar + "<" + fend + ";" + fvar + "++)\n{\n";
                                    Indent++;
                                    Console.WriteLine("For=" + fvar + " " + fstart + " To " + fend);
                                    break;


                                case "End":
                                    CodeList += "\n}\n";
                                    Indent--;
                                    if (Indent == 0)
                                    {
                                        brk = true;
                                    }
                                    break;
                                // Any other token is copied into the GLSL with spaces
                                // around it, except that the spacing next to "." is dropped so
                                // member access stays intact.
                                default:
                                    // Tokens a . x come out as " a.x ".
                                    string PSpace = " ";
                                    string NSpace = " ";
                                    if (ltok == ".")
                                    {
                                        PSpace = "";
                                    }
                                    if (PeekTok() == ".")
                                    {
                                        NSpace = "";
                                    }
                                    if (tk == ".")
                                    {
                                        PSpace = "";
                                        NSpace = "";
                                    }
                                    

                                    switch (tk)
                                    {
                                        case "PixelAX":
                                            tk = "gl_TexCoord[0].x";
                                            break;
                                        case "PixelAY":
                                            tk = "gl_TexCoord[0].y";
                                            break;
                                        case "DestPixel":
                                            tk = "gl_FragColor";
                                            break;
                                    }
                                    // Par and Var names are declared in lower case, so their uses are too.
                                    if (ParList.Concat(WorkList).Any(v => v.Name == tk.ToLower()))
                                    {
                                        tk = tk.ToLower();
                                    }
                                    
                                    CodeList += PSpace + tk + NSpace;

                                    // A semicolon also gets blank lines after it, which keeps
                                    // statements on separate lines.
                                    if (tk == ";")
                                    {
                                        CodeList += "\n\n";
                                    }
                                    ltok = tk;
                                    break;
                            }

                            if (brk) { break; }
                        }
                        break;
                    // Reads a list such as Tex(A Work, B), where Work after a name marks it as a
                    // scratch texture.
                    case "Tex":
                        GetTok(); //(
                        while (!Eof)
                        {
                            TexList.Add(GetTok());
                            if (PeekTok()=="Work")
                            {
                                Console.WriteLine("Set To Work:" + TexList[TexList.Count - 1]);
                                GetTok();
                                // A repeated texture name makes this Add throw.
                                ScratchMap.Add(TexList[TexList.Count - 1], true);
                            }
                            else
                            {
                                ScratchMap.Add(TexList[TexList.Count - 1], false);
                            }
                            if (PeekTok() == ")")
                            {
                                GetTok();
                                break;
                            }
                            else if (PeekTok() == ",")
                            {
                                GetTok();
                            }
                        }
                        break;
                    case "Par":
                        GetTok();//(
                        while (!Eof)
                        {

                            string rty = GetTok();
                            // Replace works on substrings, so any "Pixel" inside the type text
                            // becomes "vec4".
                            rty = rty.Replace("Pixel", "vec4");
                            string rnm = GetTok().ToLower();

                            ParList.Add(new Var(rnm, rty));
                            Console.WriteLine("Par:" + rnm + " T:" + rty);
                            if (PeekTok() == ")")
                            {
                                GetTok();
                                break;
                            }
                            else if (PeekTok() == ",")
                            {
                                GetTok();
                            }
                        }
                        break;
                    case "Var":
                        GetTok();//(
                        while (!Eof)
                        {

                            string rty = GetTok();
                            rty = rty.Replace("Pixel", "vec4");
                            string rnm = GetTok();

                            Console.WriteLine("Var:" + rnm + " T:" + rty);
                            WorkList.Add(new Var(rnm.ToLower(), rty));
                            if (PeekTok() == ")")
                            {
                                GetTok();
                                break;
                            }
                            else if (PeekTok() == ",")
                            {
                                GetTok();
                            }
                        }
                        break;
                    // End closes the filter block and returns to the caller's parse.
                    case "End":
                        return;
                }
            }
        }

        /// <summary>
        /// Reads one parenthesised expression into ex, starting with the token that opens it, which
        /// is discarded unchecked. d counts open parentheses until the matching ")" is consumed.
        /// Each token is lowercased and appended, except that PixelAX and PixelAY become texture
        /// coordinates and texture names become readPixel calls. A final pass then drops the
        /// unmatched closing parenthesis.
        /// </summary>
        void ReadExpr(ref string ex)
        {
            GetTok();//(
            int d = 1;
            ex = "";
            while (d > 0)
            {
                // Nested "(" raises the depth, and the else branch below still copies the token
                // itself.
                if (PeekTok() == "(")
                {
                    d++;

                }
                if (PeekTok() == "PixelAX")
                {
                    ex += "gl_TexCoord[0].x";
                }
                else if (PeekTok() == "PixelAY")
                {
                    ex += "gl_TexCoord[0].y";
                }
                else if (TexList.Contains(PeekTok()) || PeekTok() == "SourceMap")
                {
                    //Read from texture

                    ex += "readPixel(" + PeekTok() + ",";

                    string ux = "";

                    GetTok();
                    if (PeekTok() == "(")
                    {
                        GetTok();
                    }

                    ReadExpr(ref ux);
                    ex += ux;
                    ux = "";
                    if(PeekTok()==",")
                    {
                        GetTok();
                    }

                    ex += ",";
                    ReadExpr(ref ux);
                    ex += ux + ")";

                    if (PeekTok() == ")")
                    {
                        GetTok();
                    }
                    // The read took all its tokens, so the token after it is left for the next pass.
                    continue;
                }
                else
                {
                    // Lowercasing keeps uses of Par and Var names matching their lowercased
                    // declarations.
                    ex += PeekTok().ToLower();
                }
                // Every other branch consumes its one token here.
                if (GetTok() == ")")
                {
                    d--;
                }
            }

            //Remove Parentheses

            int i = 0;
            // Keeps every character except a ")" that would take the depth below zero; "a+b)"
            // becomes "a+b".
            string npar = "";

                for (int j = 0; j < ex.Length; j++)
                {
                    char ch = ex[j];
                    if (ch.ToString() == "(")
                    {
                        i++;
                    }
                    char c2 = ex[j];
                    if (c2.ToString() == ")")
                    {
                        i--;
                        if (i >= 0)
                        {
                            npar += ex[j].ToString();
                        }
                    }
                    else
                    {
                        npar += ex[j].ToString();
                    }


                }
            

            ex = npar;
        }

    }
}
