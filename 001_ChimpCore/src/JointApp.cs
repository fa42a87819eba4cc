/*
 * Turns a parsed script into C# source, then compiles and starts it. ParseNode reads the top-level
 * tokens: it splices Import files into the input and collects states, UI documents, screen filters
 * and transients. CreateOutput opens a randomly named .cs file. WriteOutput fills it with a
 * RegisterClasses class, the class for each UI, filter and transient, and the state nodes, all
 * inside one namespace, and CloseOutput flushes it. Play then needs that file on disk and an Auto
 * state: it loads the file with CS-Script, creates the Auto state's class, and runs RegAll to
 * register every state and UI and push the Auto state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Chimp.Core;
using CSScriptLibrary;

namespace Chimp.Core
{
    public class JointApp : JointNode
    {
        /// <summary>
        /// States keyed by their declared name, which is also the name of their generated class.
        /// </summary>
        public Dictionary<string, AppState> Apps = new Dictionary<string, AppState>();
        /// <summary>
        /// The state marked Auto, which Play needs; a later Auto state replaces an earlier one.
        /// </summary>
        private AppState AutoState = null;
        public List<AppTransient> TList = new List<AppTransient>();
        public string CSPath = "";
        public string AppName { get; set; }
        public List<JointUI> IList = new List<JointUI>();
        public List<JointScreenFilter> FList = new List<JointScreenFilter>();

        public ChimpState CurState { get; set; }

        /// <summary>
        /// Application window subclass that carries an auto state name next to the size, title and
        /// fullscreen flag given to ChimpApp.
        /// </summary>
        public class HostApp : ChimpApp
        {
            public string AutoState { get; set; }
            public HostApp(string auto, int w, int h, string title, bool full)
                : base(w, h, title, full)
            {
                AutoState = auto;
            }
        }

        public HostApp Host;

        public JointApp(string code, string tmp)
            : base(code, tmp)
        {

        }
        public JointApp(string path)
            : base(path)
        {
        }
        public override void CreateOutput()
        {
            Console.WriteLine("created:");
            do
            {
                // Draws a numeric .cs file name in the working directory, looping again while a
                // file by that name already exists.
                CSPath = new Random(System.Environment.TickCount).Next(0, 5000000) + "_"
                    + new Random(System.Environment.TickCount).Next(0, 5000000) + ".cs";
            }
            while (File.Exists(CSPath));
            _cf = new FileStream(CSPath, FileMode.Create, FileAccess.Write);
            _cw = new StreamWriter(_cf);
        }
        /// <summary>
        /// Both writers are flushed before the stream is closed, so buffered generated code reaches
        /// the file Play loads.
        /// </summary>
        public override void CloseOutput()
        {
            _cf.Flush();
            _cw.Flush();
            _cw = null;
            _cf.Close();
            _cf = null;
            Console.WriteLine("Closed:");
        }
        /// <summary>
        /// CreateOutput must have run first, because every write here goes through the writer it
        /// opens.
        /// </summary>
        public override void WriteOutput()
        {
            WriteCSharpHeader();

            l("\npublic class RegisterClasses : RegisterStuff\n{\n");
            l("\n   public override void RegAll()\n{\n");

            foreach (string ix in Apps.Keys)
            {
                AppState joint = Apps[ix];
                // For a state named Game this emits ChimpApp.RegState("Game",new Game());.
                l("\n ChimpApp.RegState(\"" + joint.Name + "\",new " + joint.Name + "());");
            }
            foreach (JointUI ui in IList)
            {
                l("\nUIDoc.RegDoc(\"" + ui.Name + "\",new " + ui.Name + "());\n\n");
            }
            // The Auto state is pushed after every state and UI is registered, so the first state
            // can use them straight away. Without one, Play says so and runs nothing.
            if (AutoState != null)
                l("\n ChimpApp.PushState(\"" + AutoState.Name + "\");");
            l("\n}\n}\n");

            // These classes are written after RegisterClasses closes, but still inside the
            // namespace opened by the header.
            foreach (JointUI ui in IList)
            {
                ui.WriteOutput();
            }
            foreach (JointScreenFilter fl in FList)
            {
                fl.WriteOutput();
            }

            foreach (AppTransient t in TList)
            {
                t.WriteOutput();
            }

            // Writes the child nodes, which include the states set with SetNode during parsing.
            WriteNodes();
            WriteCSharpFooter();
        }
        public void WriteCSharpHeader()
        {
            Console.WriteLine("Wrote");
            _cw.WriteLine(@"using System;");
            _cw.WriteLine(@"using System.IO;");
            _cw.WriteLine(@"using System.Collections.Generic;");
            _cw.WriteLine(@"using Chimp.Core;");
            _cw.WriteLine(@"using Chimp.Core.Actors;");
            _cw.WriteLine(@"using Chimp.Core.PostFX;");

            l("using OpenTK;");
            l("using OpenTK.Graphics.OpenGL;");

            // The namespace is the Auto state's name, under which Play looks up its types.
            _cw.WriteLine(@"namespace " + (AutoState != null ? AutoState.Name : AppName)+"\n{");
        }
        public void WriteCSharpFooter()
        {
            _cw.WriteLine("}");
        }
        public override void ParseNode()
        {
            while (!Eof)
            {
                string tok = GetTok();
                switch (tok)
                {
                    // Import (A.B) reads tokens up to ")" and builds the relative path from them
                    // before loading it.
                    case "Import":
                        if (PeekTok() == "(")
                        {

                            GetTok();
                            string imp = "";
                            while (!Eof)
                            {
                                bool brk = false;
                                string en = GetTok();
                                switch (en)
                                {
                                    case ")":
                                        brk = true;
                                        break;
                                    case ".":
                                        // A dotted import such as A.B becomes the path A/B.
                                        imp += Path.DirectorySeparatorChar;
                                        break;
                                    default:
                                        imp += en;
                                        break;
                                }
                                if (brk == true)
                                {
                                    break;
                                }



                            }
                            string cod = JointSettings.LoadImport(imp);

                            // The imported code is inserted at the current read position, so the
                            // loop parses it next, before the rest of the file.
                            _file = _file.Insert(_i,cod);




                            Console.WriteLine("Imported:" + imp.Replace(Path.DirectorySeparatorChar, '.'));
                            Console.WriteLine("ImportedCode:\n" + cod);
                            
                        }
                        else
                        {
                            // A missing "(" stops the whole parse, and nothing after the Import is
                            // read.
                            Console.WriteLine("Import format is 'Import (Lib)'");
                            return;
                        }
                        break;
                    case "UI":
                        IList.Add(new JointUI(this));
                        break;
                    case "ScreenFilter":
                        FList.Add(new JointScreenFilter(this));
                        break;
                    case "Transient":
                        AppTransient sx = new AppTransient(this);
                        TList.Add(sx);
                        break;
                    // The token after State is its name; AppName ends up holding the last state's
                    // name.
                    case "State":
                        Console.WriteLine("Parsing App");
                        string stag = GetTok();
                        AppName = stag;
                        AppState app = new AppState(stag, this);
                        if (app.Auto == true)
                        {
                            AutoState = app;
                        }
                        // Dictionary.Add throws if two states share a name.
                        Apps.Add(stag, app);
                        app.Name = stag;
                        SetNode(stag, app);
                        break;

                }
            }
        }

        /// <summary>
        /// Needs CloseOutput to have run so CSPath holds the full generated source.
        /// </summary>
        public virtual void Play(params object[] pars)
        {
            if (AutoState == null)
            {
                Console.WriteLine("No state was declared Auto. This must be done first.");
                return;
            }
            AH = new AsmHelper(CSScript.Load(CSPath));
            // The state class sits in a namespace of the same name, so "Game" is created as
            // "Game.Game"; RegAll later registers its own separate instance.
            CurState = (ChimpState)AH.TryCreateObject(AutoState.Name + "." + AutoState.Name);

            // The as cast gives null if the created object is not a RegisterStuff, and then the
            // RegAll call throws.
            RegisterStuff g = AH.TryCreateObject(AutoState.Name + ".RegisterClasses") as RegisterStuff;
            
            g.RegAll();

            Console.WriteLine("About to smoke joint.");

            Console.WriteLine("Smoked.");
        }

    }
}
