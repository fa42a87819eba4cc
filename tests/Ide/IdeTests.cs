/*
 * Drives the IDE's main window, through the Ide helper, with real mouse clicks and keys sent by
 * xdotool. The tests check keyword colours, indenting on Enter, member completion, saving, running
 * a script in the engine viewport, and Subversion checkout and commit. Most tests open a copy of
 * Demo in a new temporary folder. Two tests call Keyword and CodeComplete directly, without going
 * through the editor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Chimp.Core;
using Xunit;

namespace ElbeRaIDE.Tests
{
    public class IdeTests
    {
        const string Demo = "State Demo Auto\nVar (Int Count, Float Speed)\nEvent OnStart\n    Count = (3)\nUseUI Panel\nEnd\n"
            + "Event OnDraw\nChimpUI.RenderUI()\nEnd\nEnd\n"
            + "UI Panel\nUIFrame Win (20) (20) (260) (160) (\"Hello from the joint\")\nEnd\n";

        /// <summary>
        /// Colours are compared through ToArgb because Color equality also compares whether a
        /// colour is named, so a named colour and the same value read from the editor would differ.
        /// </summary>
        static Color ColourAt(int start, int length)
        {
            // Reading the colour selects the range, which moves the editor's selection as a side
            // effect.
            return Ide.Do(() => { RichTextBox e = Ide.Editor; e.Select(start, length); return e.SelectionColor; });
        }

        /// <summary>
        /// Clicks past the end of a line and types there, End first, with real keys, as a user
        /// does; "\n" is the Enter key. Returns once the editor holds them all.
        /// </summary>
        static void Type(int line, string text)
        {
            Point past = Ide.Do(() =>
            {
                RichTextBox e = Ide.Editor;
                // A screen point 20 pixels in from the editor's right edge and 4 pixels below the
                // top of the line, placed past its text for xdotool.
                return e.PointToScreen(new Point(e.Width - 20, e.GetPositionFromCharIndex(e.GetFirstCharIndexFromLine(line)).Y + 4));
            });
            // The length before typing is the baseline that the final wait measures growth
            // against.
            int length = Ide.Do(() => Ide.Editor.TextLength);
            Ide.Run("xdotool", "mousemove " + past.X + " " + past.Y + " click 1");
            // Mono drops the keys pressed in about a second after a click.
            Thread.Sleep(1500);
            // End puts the caret at the end of the line even if the click lands within the text.
            Ide.Run("xdotool", "key End");
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // Each piece after the first is preceded by Return, and each key is typed 50 ms
                // after the one before it.
                Ide.Run("xdotool", (i > 0 ? "key Return " : "") + "type --delay 50 \"" + lines[i] + "\"");
            }
            // The check uses >= because auto-indent adds characters beyond those typed.
            Ide.WaitFor(() => Ide.Editor.TextLength >= length + text.Length, "the keys to arrive");
        }

        [Fact]
        public void OpeningAScriptColoursItsKeywords()
        {
            Ide.OpenNew(Demo);

            Assert.Equal(Color.DarkTurquoise.ToArgb(), ColourAt(0, 5).ToArgb());
            Assert.Equal(Color.MediumOrchid.ToArgb(), ColourAt(16, 3).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), ColourAt(21, 3).ToArgb());
        }

        [Fact]
        public void EnterOnAnIndentedLineKeepsTheIndentAndTheNewLinesAreColoured()
        {
            Ide.OpenNew(Demo);
            Type(3, "\nSpeed = (2)\nIf (Speed > 1)");

            Assert.Equal(new[] { "    Speed = (2)", "    If (Speed > 1)" }, Ide.Do(() => Ide.Editor.Lines.Skip(4).Take(2).ToArray()));
            int line5 = Ide.Do(() => Ide.Editor.GetFirstCharIndexFromLine(5));
            // Offset line5 + 4 skips the indent to reach "If", which is two characters long.
            Assert.Equal(Color.DarkRed.ToArgb(), ColourAt(line5 + 4, 2).ToArgb());
        }

        [Fact]
        public void CompletionListsTheStatesMembersPutsTheChoiceInPlaceAndSaveWritesIt()
        {
            string path = Ide.OpenNew(Demo);
            Type(3, "\nDemo . Co");

            Ide.WaitFor(() => Ide.Form.Doc.CC.Visible, "the completion popup");
            // The completion list is a private field, so it is read by reflection.
            ListBox list = (ListBox)typeof(CodeComplete).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Ide.Form.Doc.CC);
            // Of Demo's vars, Count and Speed, only Count starts with "Co".
            Assert.Equal(new[] { "Count" }, Ide.Do(() => list.Items.Cast<string>().ToArray()));
            Point item = Ide.Do(() => list.PointToScreen(new Point(10, list.GetItemRectangle(0).Y + 5)));
            // Double-clicks the first item.
            Ide.Run("xdotool", "mousemove " + item.X + " " + item.Y + " click --repeat 2 --delay 100 1");
            Ide.WaitFor(() => !Ide.Form.Doc.CC.Visible, "the choice");

            // The choice replaces the typed "Co" with "Count" in place.
            Assert.Equal("    Demo . Count", Ide.Do(() => Ide.Editor.Lines[4]));
            Ide.Menu("File", "Save");
            // The saved file holds the inserted line between the original ones, with "\n" line
            // ends.
            Assert.Contains("    Count = (3)\n    Demo . Count\nUseUI Panel\n", File.ReadAllText(path));
        }

        [Fact]
        public void RunPlaysTheScriptInTheViewport()
        {
            Ide.OpenNew(Demo);
            Ide.Menu("File", "Run");
            Ide.Menu("File", "Run");

            // The compiled state's class is named after the state and sits in a namespace of the
            // same name.
            Assert.Equal("Demo.Demo", Ide.Do(() => ChimpApp.CurState.GetType().FullName));
            // UIRoot takes its text from the UIFrame's title in Demo.
            Assert.Equal("Hello from the joint", Ide.Do(() => ChimpUI.UIRoot.Text));
            long window = Ide.Do(() => (long)Ide.Form.View.Handle);
            Ide.WaitFor(() =>
            {
                // Screenshots of the viewport window are taken again and again until its title bar
                // is drawn.
                Ide.Run("import", "-window " + window + " viewport.png");
                using (Bitmap shot = new Bitmap("viewport.png"))
                {
                    // The title bar's text, at 20 to 280 and 20 to 35 in the viewport, is light.
                    return Enumerable.Range(20, 260).Any(x => Enumerable.Range(20, 15).Any(y => shot.GetPixel(x, y).GetBrightness() > 0.6f));
                }
            }, "the frame to show in the viewport");
        }

        [Fact]
        public void CheckoutBringsTheRepositoryAndCommitRecordsTheEditWithItsLog()
        {
            string repo = Path.Combine(Path.GetTempPath(), "repo-" + System.Guid.NewGuid().ToString("N"));
            // Makes a new repository whose first revision, r1, holds shared.joint from the seed
            // folder.
            Ide.Run("svnadmin", "create " + repo);
            string seed = Directory.CreateDirectory(repo + "-seed").FullName;
            File.WriteAllText(Path.Combine(seed, "shared.joint"), "State Shared\nEnd\n");
            Ide.Run("svn", "import -q -m Start " + seed + " file://" + repo);
            string path = Ide.OpenNew(Demo);
            string project = Path.GetDirectoryName(path);

            // Checking out into the folder of the open script must bring shared.joint in beside
            // demo.joint.
            Ide.Do(() => Pick(new SvnUrlGetter { Owner = Ide.Form, Checkout = true }, "file://" + repo, ""));
            Assert.True(File.Exists(Path.Combine(project, "shared.joint")));

            Ide.Menu("File", "Save");
            Ide.Do(() => Pick(new SvnUrlGetter { Owner = Ide.Form, Commit = true }, "file://" + repo, "Edited in the IDE"));

            string log = Ide.Run("svn", "log -l 1 -v file://" + repo);
            // The commit is the second revision, and it adds demo.joint at the repository root
            // with the given log message.
            Assert.Contains("r2 |", log);
            Assert.Contains("A /demo.joint", log);
            Assert.Contains("Edited in the IDE", log);
            // Empty svn status output means nothing is left uncommitted in the project folder.
            Assert.Equal("", Ide.Run("svn", "status", project));
        }

        /// <summary>
        /// Fills in the dialog and presses Select.
        /// </summary>
        static void Pick(SvnUrlGetter dialog, string url, string log)
        {
            // The controls are found by their names.
            dialog.Show();
            dialog.Controls["URL"].Text = url;
            dialog.Controls["CommitLog"].Text = log;
            ((Button)dialog.Controls["kryptonButton1"]).PerformClick();
        }

        [Fact]
        public void KeywordsMatchOnTheirNeighbours()
        {
            // In these cases Match takes the word, then what comes before it, then what follows
            // it. The keyword "End" must match the whole word, so "Ends" fails.
            Assert.True(new Keyword("End", Color.Blue).Match("End", "x", "y"));
            Assert.False(new Keyword("End", Color.Blue).Match("Ends", "", ""));
            // A third argument of "." means the word must follow ".", and "~" as the keyword
            // matches Count.
            Keyword afterDot = new Keyword("~", Color.Green, ".");
            Assert.True(afterDot.Match("Count", ".", ""));
            Assert.False(afterDot.Match("Count", "Demo", ""));
            // Here the word must be followed by "."; "~" as the word before it matches "anything".
            Keyword beforeDot = new Keyword("~", Color.Indigo, "~", ".");
            Assert.True(beforeDot.Match("Demo", "anything", "."));
            Assert.False(beforeDot.Match("Demo", "", "("));
        }

        [Fact]
        public void CompletionOffersAStatesMembersItsVarsTypesOrTheStates()
        {
            // Ship has Fuel and Speed, and the Auto state Dock has Docked, whose type is Ship.
            JointReflection jr = new JointReflection(new JointApp("State Ship\nVar (Int Fuel, Int Speed)\nEvent OnStart\nEnd\nEnd\n"
                + "State Dock Auto\nVar (Ship Docked)\nEnd\n", ""));
            // Made on the form's thread, because the popup is itself a form.
            CodeComplete cc = Ide.Do(() => new CodeComplete(Ide.Form.Doc) { JR = jr });
            ListBox list = (ListBox)typeof(CodeComplete).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cc);
            // Sets the word before the caret and the start being typed, then refreshes the list
            // from the reflection.
            System.Func<string, string, string[]> offers = (prev, start) => Ide.Do(() =>
            {
                cc.PrevKey = prev;
                cc.ActiveKey = start;
                cc.UpdateReflection();
                return list.Items.Cast<string>().ToArray();
            });

            // A state's name lists its own vars, and a var typed as a state lists that state's
            // vars; an unknown word falls back to the state names.
            Assert.Equal(new[] { "Fuel" }, offers("Ship", "F"));
            Assert.Equal(new[] { "Speed" }, offers("Docked", "S"));
            Assert.Equal(new[] { "Dock" }, offers("Nothing", "D"));
            Assert.Empty(offers("Ship", "X"));
            // With no matches the popup stays hidden.
            Assert.False(Ide.Do(() => cc.Visible));
            Ide.Do(() => cc.Close());
            // The editor's timer asks a closed popup again before it makes a new one.
            offers("Ship", "F");
            // After Close, a further update must not show the popup again.
            Assert.False(Ide.Do(() => cc.Visible));
        }
    }
}
