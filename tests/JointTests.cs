/*
 * Compiles small Joint scripts through JointApp, then checks by reflection the types, fields and
 * values of the states they produce. The scripts cover vars, static vars, lists, assignment,
 * Create, method calls, branches, debug output, transients, UI documents, screen filters and
 * imports. Each script's Auto state is read back as the current state through Game.Do. Every test
 * uses its own file name, so the scripts do not overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chimp.Core;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Chimp.Tests
{
    public class JointTests
    {
        /// <summary>
        /// Writes the script to a file and runs it the way the programs do: parse, Produce, Play. It
        /// runs on the game loop, as Play pushes the Auto state onto the engine's stack.
        /// </summary>
        internal static JointApp Run(string name, string script)
        {
            // The script file is written to the working folder under the given name.
            File.WriteAllText(name + ".joint", script);
            return Game.Do(() =>
            {
                JointApp app = new JointApp(name + ".joint");
                app.Produce();
                app.Play();
                return app;
            });
        }

        static object Field(object o, string name)
        {
            // Type.GetField without flags finds only public fields, so the calls here also show
            // that script vars become public fields.
            return o.GetType().GetField(name).GetValue(o);
        }

        [Fact]
        public void AutoStateCompilesAndGoesOnTopOfTheStack()
        {
            // Count reading 42 shows both that the expression was computed and that OnStart ran
            // during Play.
            Run("AutoState", "State Hello Auto\nVar (Int Count)\nEvent OnStart\nCount = (41 + 1)\nEnd\nEnd\n");

            ChimpState top = Game.Do(() => ChimpApp.CurState);
            // The state's class is named after the state and sits in a namespace of the same name.
            Assert.Equal("Hello.Hello", top.GetType().FullName);
            Assert.Equal(42, Field(top, "Count"));
        }

        [Fact]
        public void VarsStaticVarsListsAndSetList()
        {
            // Static on a Var line makes the fields static, and SetList fills a list from bare,
            // unquoted words.
            Run("Vars", "State Vars Auto\nVar (Int Count, String Name)\nVar (Int Total) Static\nList (String Words)\n"
                + "Event OnStart\nSetList Words (alpha, beta)\nEnd\nEnd\n");

            ChimpState top = Game.Do(() => ChimpApp.CurState);
            Type t = top.GetType();
            Assert.Equal(typeof(int), t.GetField("Count").FieldType);
            Assert.Equal(typeof(string), t.GetField("Name").FieldType);
            Assert.True(t.GetField("Total").IsStatic);
            Assert.False(t.GetField("Count").IsStatic);
            Assert.Equal(new[] { "alpha", "beta" }, (List<string>)Field(top, "Words"));
        }

        [Fact]
        public void AssignmentCreateAndMethodCalls()
        {
            // Speed is 3 * 2.5 = 7.5, so Spot is (1, 8.5). Add puts 4 in the list and Insert at 0
            // puts 7 before it, giving [7, 4].
            Run("Calls", "State Calls Auto\nVar (Float Speed, ChimpBase Thing, Vector2 Spot)\nList (Int Numbers)\n"
                + "Event OnStart\nSpeed = (3 * 2.5f)\nThing = Create Base\nThing.ID = (\"thing\")\n"
                + "Spot = Create Vector2((1), (Speed + 1))\nNumbers.Add((4))\nNumbers.Insert((0), (7))\nEnd\nEnd\n");

            ChimpState top = Game.Do(() => ChimpApp.CurState);
            Assert.Equal(7.5f, Field(top, "Speed"));
            Assert.Equal("thing", ((ChimpBase)Field(top, "Thing")).ID);
            Assert.Equal(new Vector2(1, 8.5f), Field(top, "Spot"));
            Assert.Equal(new[] { 7, 4 }, (List<int>)Field(top, "Numbers"));
        }

        [Fact]
        public void IfElseIfAndElseTakeTheirBranches()
        {
            // A takes the ElseIf branch because its || holds, giving 2; for B both tests fail, so
            // Else gives 3; for C the If holds, giving 1.
            Run("Branches", "State Branches Auto\nVar (Int A, Int B, Int C)\nEvent OnStart\n"
                + "If (1 > 2)\nA = (1)\nElseIf (1 > 2 || 2 > 1)\nA = (2)\nElse\nA = (3)\nEnd\n"
                + "If (1 > 2)\nB = (1)\nElseIf (1 > 2)\nB = (2)\nElse\nB = (3)\nEnd\n"
                + "If (2 > 1)\nC = (1)\nElse\nC = (3)\nEnd\nEnd\nEnd\n");

            ChimpState top = Game.Do(() => ChimpApp.CurState);
            Assert.Equal(new object[] { 2, 3, 1 }, new[] { Field(top, "A"), Field(top, "B"), Field(top, "C") });
        }

        [Fact]
        public void DebugMessagePrints()
        {
            // The parentheses inside the string literal must come through as text.
            string printed = Game.Printed(() => Run("Debug", "State Debug Auto\nEvent OnStart\nDebugMessage (\"(Hello) \" + 42)\nEnd\nEnd\n"));
            Assert.Contains("(Hello) 42", printed);
        }

        [Fact]
        public void TransientBegunByAStateGetsItsEvents()
        {
            Run("Transient", "State Starter Auto\nEvent OnStart\nBeginTransient Ticker\nEnd\nEnd\n"
                + "Transient Ticker\nVar (Int Ticks)\nEvent OnBegin\nTicks = (10)\nEnd\n"
                + "Event OnUpdate\nTicks = (Ticks + 1)\nEnd\nEnd\n");

            // TList holds the running transients; the one begun here has a class named after
            // itself, in the namespace of the state that began it.
            ChimpTransient t = Game.Do(() => ChimpApp.TList.Single(x => x.GetType().FullName == "Starter.Ticker"));
            // The transient's State field points to the state that began it.
            Assert.Same(Game.Do(() => ChimpApp.CurState), Field(t, "State"));
            // OnBegin sets Ticks to 10 and OnUpdate adds 1, so more than 12 needs at least three
            // updates after OnBegin.
            Game.WaitFor(() => (int)Field(t, "Ticks") > 12, "OnUpdate after OnBegin");
        }

        [Fact]
        public void UIDocBuildsNestedAndSiblingPartsWithTheirParents()
        {
            // Each UIFrame and UIButton is closed by End, so Ok, Bare and Inner sit in Win, and
            // Deep sits in Inner; Bare has no text argument.
            Run("Panel", "State Paneled Auto\nEvent OnStart\nUseUI Panel\nEnd\nEnd\n"
                + "UI Panel\nUIFrame Win (10) (10) (300) (200) (\"Window\")\n"
                + "UIButton Ok (5) (20) (50) (20) (\"OK\")\nEnd\nUIButton Bare (5) (45) (50) (20)\nEnd\n"
                + "UIFrame Inner (60) (20) (200) (100) (\"Inner\")\nUIButton Deep (5) (20) (50) (20) (\"Deep\")\nEnd\nEnd\n"
                + "End\n");

            Assert.True(UIDoc.Docs.ContainsKey("Panel"));
            ChimpWidget win = Game.Do(() => ChimpUI.UIRoot);
            Assert.Equal("Window", win.Text);
            Assert.Null(win.Parent);
            ChimpWidget ok = win.Widgets.Single(w => w.Text == "OK");
            ChimpWidget inner = win.Widgets.Single(w => w.Text == "Inner");
            Assert.IsType<UIButton>(ok);
            Assert.IsType<UIFrame>(inner);
            Assert.Same(inner, inner.Widgets.Single(w => w.Text == "Deep").Parent);
            Assert.Empty(ok.Widgets);
            // A button given no text gets an empty string.
            Assert.Contains(win.Widgets, w => w.Text == "" && w is UIButton);
        }

        [Fact]
        public void ScreenFilterWritesGlslThatCompilesAndAClassThatSetsItsParameters()
        {
            JointApp app = Run("Filter", "State Filtered Auto\nEnd\n"
                + "ScreenFilter Tint\nTex (Scratch Work, Extra)\nPar (Float Strength, Pixel Color)\nVar (Int I, Pixel Sum)\n"
                + "Shader\nSetPixel Sum To (SourceMap((PixelAX),(PixelAY)))\nLoop I (0) To (4)\n"
                + "SetPixel Sum To (Sum + Extra((PixelAX),(PixelAY)) * Strength)\nEnd\n"
                + "Sum = Sum * Strength ;\nSetPixel DestPixel To (Sum * Color)\nEnd\nEnd\n");

            // The generated GLSL lowercases the var and parameter names, and turns Extra(...) at
            // (PixelAX, PixelAY) into readPixel on gl_TexCoord[0].
            Assert.Contains("sum = sum+readPixel(Extra,gl_TexCoord[0].x,gl_TexCoord[0].y)*strength;", File.ReadAllText("Tint.glsl"));
            float[] got = Game.Do(() =>
            {
                // The filter is created by name in the namespace of the script's state.
                ChimpPostFX fx = (ChimpPostFX)app.AH.TryCreateObject("Filtered.Tint");
                Assert.NotNull(Field(fx, "Scratch"));
                Assert.Null(Field(fx, "Extra"));
                // The Pars become lowercase fields, with Pixel held as a Vector4.
                fx.GetType().GetField("strength").SetValue(fx, 0.25f);
                fx.GetType().GetField("color").SetValue(fx, new Vector4(1, 2, 3, 4));
                fx.SetPars();

                // Reads back from the GL program behind the effect what SetPars has just set.
                int program = EngineTests.Program(fx.Effect);
                float strength;
                float[] color = new float[4];
                int extra;
                GL.GetUniform(program, GL.GetUniformLocation(program, "strength"), out strength);
                GL.GetUniform(program, GL.GetUniformLocation(program, "color"), color);
                GL.GetUniform(program, GL.GetUniformLocation(program, "Extra"), out extra);
                return new[] { strength, color[2], extra };
            });
            // The uniforms must hold strength 0.25, the colour's third component 3, and 2 for
            // Extra.
            Assert.Equal(new[] { 0.25f, 3f, 2f }, got);
        }

        [Fact]
        public void ImportReadsAFileFromARegisteredPath()
        {
            Directory.CreateDirectory("ImportRoot/Lib");
            File.WriteAllText("ImportRoot/Lib/Extra.joint", "State Imported\nVar (Int N)\nEnd\n");
            // Registers ImportRoot as a folder that imports are looked up under.
            JointSettings.RegPath("ImportRoot");

            // Import (Lib.Extra) finds ImportRoot/Lib/Extra.joint, taking each dot as a folder
            // separator.
            Run("Import", "State Importer Auto\nEnd\nImport (Lib.Extra)\n");

            // The imported state is registered under its own name but compiled into the importing
            // script's namespace.
            Assert.Equal("Importer.Imported", Game.Do(() => ChimpApp.States["Imported"].GetType().FullName));
        }
    }
}
