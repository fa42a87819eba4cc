/*
 * Tests drive the engine through Game, which runs each piece of work on the game window's own
 * thread between frames, so calls that need the GL context or the live app go inside Game.Do and
 * their results come back out for the asserts. Changes that appear only after later frames are
 * awaited with Game.WaitFor. The state stack, window size and FX node maps are global, so tests
 * restore or clear them where later tests depend on them. Private fields such as a shader's GL
 * program or a text area's lines are read by reflection. GL state is read back with GL.GetUniform
 * and GL.ReadPixels to check what drawing really set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Chimp.Core;
using Chimp.Core.Physics;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Xunit;

namespace Chimp.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Logs its lifecycle calls in order; pause and resume call the base first so the state's
        /// own handling still runs.
        /// </summary>
        class Logged : ChimpState
        {
            public List<string> Log = new List<string>();
            public override void OnStart() { Log.Add("start"); }
            public override void OnStop() { Log.Add("stop"); }
            public override void OnPause() { base.OnPause(); Log.Add("pause"); }
            public override void OnResume() { base.OnResume(); Log.Add("resume"); }
        }

        [Fact]
        public void StateStackPushesNowOrOnTheNextTickPopsAndReplacesReRegisteredStates()
        {
            Logged a = new Logged(), b = new Logged(), a2 = new Logged();
            Game.Do(() =>
            {
                ChimpApp.RegState("StackA", a);
                ChimpApp.RegState(b, "StackB");
                ChimpApp.PushState("StackA");
                // The delayed push lands on a later tick, so within this same Do the top is still
                // a.
                ChimpApp.PushStateDelayed("StackB");
                Assert.Same(a, ChimpApp.CurState);
            });
            Game.WaitFor(() => ChimpApp.CurState == b, "the delayed push");
            // b going on top pauses a after its start.
            Assert.Equal(new[] { "start", "pause" }, a.Log);

            // Popping b stops it and resumes a, which becomes the top again.
            Game.Do(() => ChimpApp.PopState());
            Assert.Same(a, Game.Do(() => ChimpApp.CurState));
            Assert.Equal(new[] { "start", "stop" }, b.Log);
            Assert.Equal("resume", a.Log[2]);

            // Registering a new state under a name already on the stack replaces the old one both
            // there and in States, and the old one is stopped.
            Game.Do(() => ChimpApp.RegState("StackA", a2));
            Assert.NotSame(a, Game.Do(() => ChimpApp.CurState));
            Assert.Equal("stop", a.Log[3]);
            Assert.Same(a2, ChimpApp.States["StackA"]);
        }

        [Fact]
        public void HeatAtAPointFallsOffWithDistanceAndEndsAtTheRange()
        {
            // near is 4 away with level 2 over range 10; far is 96 away, beyond its range 10, and
            // adds nothing. The expected 1.2 equals 2 × (1 − 4/10).
            float heat = Game.Do(() =>
            {
                ChimpScene s = new ChimpScene(1);
                ChimpBase near = new ChimpBase { Pos = new Vector2(0, 0) };
                near.SetLevel("Heat", 2, 10);
                ChimpBase far = new ChimpBase { Pos = new Vector2(100, 0) };
                far.SetLevel("Heat", 5, 10);
                s.AddObj(near);
                s.AddObj(far);
                // Right at the point, with no range for heat.
                s.AddObj(new ChimpBase { Pos = new Vector2(4, 0) });
                return s.GetLevelAt(new Vector2(4, 0), "Heat");
            });
            Assert.Equal(1.2f, heat, 4);
        }

        class Counted : ChimpBase
        {
            public int Updates;
            public override bool OnUpdate(Vector2 pos) { Updates++; return false; }
        }

        class Quick : ChimpJob
        {
        }

        [Fact]
        public void SceneJobsUpdateEveryObjectAndEndedJobsAreDone()
        {
            // 1001 objects, each counting its own OnUpdate calls.
            Counted[] all = Enumerable.Range(0, 1001).Select(i => new Counted { ID = "c" + i }).ToArray();
            ChimpScene s = Game.Do(() => new ChimpScene(1));
            foreach (Counted c in all) s.AddObj(c);
            // Each draw lets the scene's jobs make another pass.
            Game.WaitFor(() => { s.Draw(); return all.All(c => c.Updates > 0); }, "every object to be updated");

            // Removal also drops the object from ObjectMap under its ID.
            s.RemoveObj(all[5]);
            Assert.False(s.ObjectMap.ContainsKey("c5"));

            // An empty job only has to start and end for the monitor to mark it done.
            Quick q = new Quick();
            q.BeginJob();
            Game.WaitFor(() => q.JobDone, "the monitor to see the job end");
            // The Running list is locked while it is read.
            lock (ChimpJob.Running) Assert.DoesNotContain(q, ChimpJob.Running);
        }

        [Fact]
        public void ResizingTheWindowResizesTheView()
        {
            try
            {
                // The new size reaches W and H only on later frames, hence the wait; Mid is half
                // of 900 × 500.
                Game.Do(() => ChimpApp.Cur.ClientSize = new System.Drawing.Size(900, 500));
                Game.WaitFor(() => ChimpApp.W == 900 && ChimpApp.H == 500, "the new size");
                Assert.Equal(new Vector2(450, 250), ChimpApp.Mid);
            }
            finally
            {
                // Puts back the size the other tests are written for, even when an assert fails.
                Game.Do(() => ChimpApp.Cur.ClientSize = new System.Drawing.Size(1024, 600));
                Game.WaitFor(() => ChimpApp.W == 1024 && ChimpApp.H == 600, "the old size");
            }
        }

        /// <summary>
        /// Texture2DNode into xReadTexture2DNode, times a whole-number ConstantFloat, into a node's Diffuse input.
        /// </summary>
        static ChimpFXNode[] Graph()
        {
            // Node types have to be set up before GetNodeType can find them by name.
            ChimpFX.InitXenoFX();
            ChimpFXNode tex = ChimpFX.GetNodeType("Texture2DNode").CreateNew();
            ChimpFXNode read = ChimpFX.GetNodeType("xReadTexture2DNode").CreateNew();
            xConstantFloat twice = (xConstantFloat)ChimpFX.GetNodeType("ConstantFloat").CreateNew();
            ChimpFXNode times = ChimpFX.GetNodeType("Multiply").CreateNew();
            // Built directly, with a single Vector4 input named Diffuse as the graph's end.
            ChimpFXNode material = new ChimpFXNode("Material", EffectNodeType.Function);
            material.AddIn(EffectParameterType.Vector4, "Diffuse", "Surface colour");
            twice.PropFloatValue = 2;
            twice.UIPos = new Vector2(30, 40);
            // Each link points an input at another node's first output.
            read.In[0].To = tex.Out[0];
            times.In[0].To = read.Out[0];
            times.In[1].To = twice.Out[0];
            material.In[0].To = times.Out[0];
            return new[] { tex, read, twice, times, material };
        }

        /// <summary>
        /// The GL program handle of an effect, read from its private _Program field, for querying
        /// uniforms.
        /// </summary>
        internal static int Program(ChimpEffect e)
        {
            return (int)typeof(ChimpEffect).GetField("_Program", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e);
        }

        [Fact]
        public void FxGraphBecomesAFragmentShaderThatCompiles()
        {
            ChimpFXNode[] g = Graph();
            // The names given to GetNodeType create the x-prefixed node classes; Multiply gives
            // xOperatorMultiply.
            Assert.Equal(new[] { typeof(xTexture2DNode), typeof(xReadTexture2DNode), typeof(xConstantFloat), typeof(xOperatorMultiply) },
                g.Take(4).Select(n => n.GetType()));

            // A second product beside the first, the square of the constant, and the two multiplied.
            ChimpFXNode square = ChimpFX.GetNodeType("Multiply").CreateNew();
            ChimpFXNode both = ChimpFX.GetNodeType("Multiply").CreateNew();
            square.In[0].To = g[2].Out[0];
            square.In[1].To = g[2].Out[0];
            both.In[0].To = g[3].Out[0];
            both.In[1].To = square.Out[0];
            g[4].In[0].To = both.Out[0];

            // The shader is written to Graph.glsl in the working directory and then read back.
            ChimpFX.ConvertGraphToShader(g[4], "Graph.glsl");
            string glsl = File.ReadAllText("Graph.glsl");
            // The node feeding Diffuse ends up in fDif.
            Assert.Contains("fDif = " + both.PropNodeName + "_OutputValue;", glsl);
            Assert.Contains(both.PropNodeName + "_OutputValue = " + g[3].PropNodeName + "_OutputValue * " + square.PropNodeName + "_OutputValue;", glsl);
            // Each of the three Multiply nodes must get its own name, or their output variables
            // would clash in the shader.
            Assert.Equal(3, new[] { g[3], square, both }.Select(n => n.PropNodeName).Distinct().Count());
            // Compiles the shader on the game thread; a compile error would throw there and fail
            // the test through Game.Do.
            Game.Do(() => new ChimpEffect(null, "Graph.glsl"));
        }

        [Fact]
        public void FxGraphWrittenAndReadBackIsTheSameGraph()
        {
            ChimpFXNode[] g = Graph();
            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file);
            // All parameters are written first, then all nodes, and they are read back in the same
            // order.
            foreach (ChimpFXNode n in g) n.WriteParameters(w);
            foreach (ChimpFXNode n in g) n.WriteNode(w);

            file.Position = 0;
            BinaryReader r = new BinaryReader(file);
            // The maps are static, so entries left by earlier graphs are cleared first.
            ChimpFXNode.ParMap.Clear();
            ChimpFXNode.NodeMap.Clear();
            // The loop reads one parameter for each input and output of every node.
            for (int i = g.Sum(n => n.In.Count + n.Out.Count); i > 0; i--)
            {
                ChimpEffectPar p = ChimpFXNode.ReadParameter(r);
                ChimpFXNode.ParMap.Add(p.ThisName, p);
            }
            // One node is read for each node written, keeping the order.
            ChimpFXNode[] back = g.Select(n => ChimpFXNode.ReadNode(r)).ToArray();
            foreach (ChimpFXNode n in back) ChimpFXNode.NodeMap.Add(n.PropNodeName, n);
            // Links are resolved only after both maps are full, so a link to a node read later can
            // still be found.
            foreach (ChimpEffectPar p in ChimpFXNode.ParMap.Values) p.EstablishLinks();

            Assert.Equal(g.Select(n => n.GetType()), back.Select(n => n.GetType()));
            Assert.Equal(g.Select(n => n.ID), back.Select(n => n.ID));
            Assert.Equal(2f, ((xConstantFloat)back[2]).PropFloatValue);
            Assert.Equal(new Vector2(30, 40), back[2].UIPos);
            Assert.Same(back[0], back[1].In[0].To.Owner);
            Assert.Same(back[1], back[3].In[0].To.Owner);
            Assert.Same(back[2], back[3].In[1].To.Owner);
            Assert.Same(back[3], back[4].GetIn("Diffuse").To.Owner);
            Assert.Equal("OutputValue", back[4].In[0].To.ID);
        }

        [Fact]
        public void ChainAndBoxFallUnderGravityAndKeepTheirLinks()
        {
            ChimpVP world = new ChimpVP();
            ChimpVPhysicsBody chain = world.CreateChain(0, 0, 10, 0, 8, 0.5f);
            ChimpVPhysicsBody box = world.CreateBox(100, 0, 5, 5, 0.5f);
            world.AddBody(chain);
            world.AddBody(box);
            // The test expects exactly four nodes in this chain.
            Assert.Equal(4, chain.Nodes.Count);
            Vector2[] start = world.Nodes.Select(n => n.Pos).ToArray();

            // Five steps with no outside force.
            for (int step = 0; step < 5; step++)
            {
                world.Update(Vector2.Zero);
            }

            for (int i = 0; i < start.Length; i++)
            {
                // Each node drops by exactly five times gravity, one step's worth per update.
                Assert.Equal(start[i].Y + 5 * world.Gravity.Y, world.Nodes[i].Pos.Y, 2);
                ChimpVPhysicsNode n = world.Nodes[i];
                for (int j = 0; j < n.Links.Count; j++)
                {
                    // Gravity moves all the nodes equally, so every link keeps its rest length.
                    Assert.Equal(n.LinkDist[j], (n.Links[j].Pos - n.Pos).Length, 2);
                }
            }
            // Each link is listed at both of its ends, so halving the count gives 6 links.
            Assert.Equal(6, box.Nodes.Sum(n => n.Links.Count) / 2);
        }

        [Fact]
        public void TextAreaKeysTypeSplitJoinAndMove()
        {
            UITextArea t = Game.Do(() => new UITextArea(0, 0, 200, 100, null));
            // The live list of lines, so later asserts see every edit.
            List<string> lines = (List<string>)typeof(UITextArea).GetField("mText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(t);
            // A keystroke is a down followed by an up.
            Action<Key> type = k => { t.OnKeyDown(k); t.OnKeyUp(k); };

            // Holding left shift makes H a capital; Number4 and Number2 type digits.
            t.OnKeyDown(Key.ShiftLeft);
            type(Key.H);
            t.OnKeyUp(Key.ShiftLeft);
            foreach (Key k in new[] { Key.I, Key.Space, Key.Number4, Key.Number2 }) type(k);
            Assert.Equal(new[] { "Hi 42" }, lines);

            type(Key.Left);
            type(Key.Left);
            // Two Lefts move the caret from 5 to 3, and Enter splits "Hi 42" there, moving the
            // caret to the start of the new line.
            type(Key.Enter);
            Assert.Equal(new[] { "Hi ", "42" }, lines);
            Assert.Equal(new[] { 0, 1 }, new[] { t.EditX, t.EditY });

            // Backspace at the start of a line joins it onto the line above, leaving the caret at
            // the join.
            type(Key.BackSpace);
            Assert.Equal(new[] { "Hi 42" }, lines);
            Assert.Equal(new[] { 3, 0 }, new[] { t.EditX, t.EditY });

            // Delete removes the character under the caret at 3, the '4'.
            type(Key.Delete);
            Assert.Equal(new[] { "Hi 2" }, lines);
            type(Key.Enter);
            type(Key.Left);
            Assert.Equal(new[] { 3, 0 }, new[] { t.EditX, t.EditY });
            type(Key.Delete);
            Assert.Equal(new[] { "Hi 2" }, lines);
            // The caret reaches 4, the end of "Hi 2".
            type(Key.Right);
            Assert.Equal(4, t.EditX);

            // On the last line the caret stays there.
            type(Key.Down);
            // Right at the end of the last line keeps the caret at 4, so the space is added at the
            // end.
            type(Key.Right);
            type(Key.Space);
            Assert.Equal(new[] { "Hi 2 " }, lines);
            Assert.Equal(new[] { 5, 0 }, new[] { t.EditX, t.EditY });
        }

        [Fact]
        public void LayoutFrameWrapsRowsOrLinesUpInARowOrAColumn()
        {
            UILayoutFrame f = new UILayoutFrame(0, 0, 100, 100, null);
            // Three 40 × 20 widgets in a 100 × 100 frame.
            ChimpWidget[] w = Enumerable.Range(0, 3).Select(i => new ChimpWidget(Vector2.Zero, new Vector2(40, 20), f)).ToArray();
            Func<Vector2[]> placed = () => { f.OnRender(); return w.Select(x => x.Pos).ToArray(); };

            // Steps of 44 are 40 plus a gap of 4; a third widget at x 88 would reach 128, past
            // 100, so it wraps down to y 24.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(44, 0), new Vector2(0, 24) }, placed());
            f.MultiLine = false;
            // Without MultiLine all three stay in one row, even past the frame's edge.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(44, 0), new Vector2(88, 0) }, placed());
            f.LeftToRight = false;
            // A column instead, stepping 24 down.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 24), new Vector2(0, 48) }, placed());
            f.MultiLine = true;
            f.AutoFit = true;
            // With AutoFit each widget is resized to BlockSize and the step becomes 36.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 36), new Vector2(0, 72) }, placed());
            Assert.Equal(f.BlockSize, w[2].Size);
        }

        [Fact]
        public void FrameResizesByItsCornerButton()
        {
            UIFrame f = Game.Do(() =>
            {
                // A bare state on top, so that no game state takes the mouse.
                ChimpApp.RegState("Bare", new ChimpState());
                // Bare stays on top for the rest of the test.
                ChimpApp.PushState("Bare");
                UIFrame x = new UIFrame(100, 100, 200, 150, "Resizable", null);
                ChimpUI.SetRoot(x);
                return x;
            });
            // A page the engine can't read throws, and the UI goes on.
            Assert.ThrowsAny<Exception>(() => Game.Do(() => ChimpUI.SetPage("NoSuchPage")));
            // The centre of the resize button, in window coordinates.
            Vector2 grip = f.ResizeBut.GlobalPos + f.ResizeBut.Size / 2;
            Vector2 close = f.CloseBut.Pos;

            // The drag moves the grip by 30 right and 20 down, with frames in between so the UI
            // sees each step.
            Game.Press(grip.X, grip.Y);
            Game.Move(grip.X + 30, grip.Y + 20);
            Game.Release(grip.X + 30, grip.Y + 20);

            // 200 × 150 grows by the drag to 230 × 170, and the corner stays where it was.
            Assert.Equal(new Vector2(230, 170), f.Size);
            Assert.Equal(new Vector2(100, 100), f.Pos);
            // The close button moves right by the same 30.
            Assert.Equal(close + new Vector2(30, 0), f.CloseBut.Pos);
            Assert.Equal(184, f.TitleBar.Size.X);
        }

        [Fact]
        public void PageNodesBuildButtonsWithTheirParents()
        {
            // Each node gets its kind as its Name.
            Func<string, IFNode, IFNode> node = (name, parent) => { IFNode n = new IFNode(name, parent); n["Name"] = name; return n; };
            IFNode top = node("Button", null);
            node("Button", top);
            // top holds a Button and a Frame that holds another Button.
            node("Button", node("Frame", top));

            ChimpWidget w = Game.Do(() => ChimpUI.NewWidget(top));
            // The built widget gets exactly one child, and that child's Parent is the built
            // widget.
            Assert.Same(w, Assert.Single(w.Widgets).Parent);
        }

        [Fact]
        public void FramesInASceneDrawPlainOrDistortedAsTheyAsk()
        {
            // Passes if neither frame throws while it draws.
            Game.Do(() =>
            {
                new UIFrame(0, 0, 64, 64, new ChimpTexture2D("Res/UI/guiframe1.png"), null).OnSceneRender();
                new UIFrame(0, 0, 64, 64, "Distorted").OnSceneRender();
            });
        }

        [Fact]
        public void DrawingTakesItsBlendModeLightAndTiling()
        {
            float[] got = Game.Do(() =>
            {
                ChimpDraw.BlendMode = ChimpBlend.Alpha;
                ChimpDraw.Rect(new Vector4(0, 0, 1, 1), Vector4.One);
                ChimpDraw.BlendMode = ChimpBlend.Additive;
                ChimpDraw.Rect(new Vector4(0, 0, 1, 1), Vector4.One);
                // Additive blending sets One as the destination factor.
                int dst = GL.GetInteger(GetPName.BlendDst);

                // The lit overload leaves the lit mode set in its shader.
                ChimpTexture2D art = new ChimpTexture2D("Res/UI/guiframe1.png");
                ChimpLight light = new ChimpLight();
                ChimpDraw.Image(new Vector4(0, 0, 8, 8), 0, 1, Vector4.One, art, art, art, light);
                // XQuadLit is a private static effect, reached by reflection.
                ChimpEffect lit = (ChimpEffect)typeof(ChimpDraw).GetField("XQuadLit", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                int mode;
                GL.GetUniform(Program(lit), GL.GetUniformLocation(Program(lit), "BasicMode"), out mode);

                // A red over blue texture drawn with V scaled by 2 repeats every half of the quad.
                System.Drawing.Bitmap bands = new System.Drawing.Bitmap(1, 2);
                bands.SetPixel(0, 0, System.Drawing.Color.Red);
                bands.SetPixel(0, 1, System.Drawing.Color.Blue);
                ChimpDraw.BlendMode = ChimpBlend.Alpha;
                // V scaled by 2 tiles the texture twice over the quad; the scale is set back to
                // One at once so that later draws are not tiled.
                ChimpDraw.UVScale = new Vector3(1, 2, 1);
                ChimpDraw.Image(new Vector4(0, 0, 4, 8), new ChimpTexture2D(bands), Vector4.One);
                ChimpDraw.UVScale = Vector3.One;
                byte[] a = new byte[4], b = new byte[4];
                // GL rows count from the bottom, so H − 2 is row 1 from the top and H − 6 is row
                // 5. Over 8 rows the bands run red, red, blue, blue, red, red, blue, blue, so both
                // rows are red and the red and blue differences are 0.
                GL.ReadPixels(1, (int)ChimpApp.H - 2, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, a);
                GL.ReadPixels(1, (int)ChimpApp.H - 6, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, b);
                return new float[] { dst, mode, a[0] - b[0], a[2] - b[2] };
            });
            Assert.Equal(new float[] { (int)BlendingFactorDest.One, 0, 0, 0 }, got);
        }

        [Fact]
        public void TextThatChangesEveryFrameKeepsFewTextures()
        {
            int cached = Game.Do(() =>
            {
                // 300 distinct strings; a cache of 1 to 299 entries shows that not every string
                // keeps its own texture.
                for (int i = 0; i < 300; i++) ChimpDraw.Text(Vector2.Zero, "Count " + i);
                return ChimpDraw.TextCache.Count;
            });
            Assert.InRange(cached, 1, 299);
        }

        [Fact]
        public void BlurBaseEffectTakesItsRadius()
        {
            float[] got = Game.Do(() =>
            {
                ChimpBase b = new ChimpBase();
                b.SetBaseFX_Blur();
                // The effect is bound before its radius is set.
                b.BaseEffect.Use();
                b.SetFX_Blur(0.125f);
                int program = Program(b.BaseEffect);
                float radius;
                int source;
                GL.GetUniform(program, GL.GetUniformLocation(program, "BlurRadius"), out radius);
                GL.GetUniform(program, GL.GetUniformLocation(program, "SourceMap"), out source);
                b.BaseEffect.Fin();
                return new[] { radius, source };
            });
            // The radius set above, with the source map on texture unit 0.
            Assert.Equal(new[] { 0.125f, 0f }, got);
        }
    }
}
