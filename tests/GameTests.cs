/*
 * Plays the running game through its screens, from the opening credits to free flight, with each
 * GameTests test starting from the state the test before it left. The written-order orderer keeps
 * that sequence. Reads and writes of game state go through Game.Do so they happen on the game
 * loop, and reads of scene objects also take the scene's object lock through InScene. TalkTests
 * reads one talk file saved in three encodings and checks that both talk parsers agree on it.
 * ProgramTests starts the built program as a process of its own and ends it through xdotool.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Chimp.Core;
using Chimp.Core.Actors;
using OpenTK;
using OpenTK.Input;
using Xunit;

namespace Chimp.Tests
{
    /// <summary>
    /// Plays the game on from the intro to flight, a step a test, in the order they are written.
    /// </summary>
    [TestCaseOrderer("Chimp.Tests.InWrittenOrder", "Tests")]
    public class GameTests
    {
        /// <summary>
        /// Looks at the scene's objects on the game loop, under the lock its update threads hold
        /// while they add particles.
        /// </summary>
        static T InScene<T>(ChimpScene scene, Func<ChimpBase[], T> look)
        {
            // Taking the lock inside Game.Do means the wait, the look and the release all happen
            // on the game loop thread, while it is not running a frame.
            return Game.Do(() =>
            {
                // ObjectLock is a Mutex, which only the thread that took it may release, so
                // WaitOne and ReleaseMutex must stay within this one Game.Do call.
                scene.ObjectLock.WaitOne();
                // look sees an array copy of ObjectList, and finally releases the mutex even when
                // look throws (for example a Single with no match), so a failing assertion leaves
                // the update threads free to go on.
                try { return look(scene.ObjectList.ToArray()); }
                finally { scene.ObjectLock.ReleaseMutex(); }
            });
        }

        [Fact]
        public void IntroCreditsZoomAndAClickMovesOn()
        {
            // Fetches the intro instance registered under its name, so the test can later compare
            // it against whatever state is current.
            IntroPart1 intro = (IntroPart1)Game.Do(() => ChimpApp.States["IntroPart1"]);
            // Pops states until the intro is on top, so the test starts at the credits whatever
            // state was current before.
            Game.Do(() => { while (ChimpApp.CurState != intro) ChimpApp.PopState(); });
            // After three frames the first credit has begun: CredI is at least 1, and some scene
            // object carries the credit's current scale, still above 0.2 while it zooms.
            Game.Frames(3);
            Assert.True(intro.CredI >= 1);
            Assert.True(InScene(IntroPart1.DesignScene, all => all.Any(o => o.Scale == intro.CredS && o.Scale > 0.2f)));

            // A press alone must not move on: the intro is still current until the button is
            // released.
            Game.Press(500, 300);
            Assert.Same(intro, Game.Do(() => ChimpApp.CurState));
            Game.Release(500, 300);
            Game.WaitFor(() => ChimpApp.CurState is IntroPart2, "IntroPart2");
        }

        [Fact]
        public void TheLastCreditMovesOn()
        {
            IntroPart1 intro = (IntroPart1)Game.Push("IntroPart1");
            // Setting CredI to Credit.Length (one past the last index) and raising NeedCred makes
            // the intro act as if its last credit had ended, which must lead to IntroPart2.
            Game.Do(() => { intro.CredI = intro.Credit.Length; intro.NeedCred = true; });
            Game.WaitFor(() => ChimpApp.CurState is IntroPart2, "IntroPart2");
        }

        [Fact]
        public void StoryScrollsUpAndAClickOpensTheMenu()
        {
            // Relies on the previous test having left IntroPart2 current.
            Assert.IsType<IntroPart2>(Game.Do(() => ChimpApp.CurState));
            // Single fails if no story line, or more than one, starts with this text; every call
            // reads the position afresh through InScene.
            Func<float> y = () => InScene(IntroPart1.DesignScene, all => all.OfType<ActorText>().Single(t => t.Text.StartsWith("On the brink")).Pos.Y);
            float start = y();
            Game.Frames(5);
            // Five frames later the line's Y must have dropped below its first reading.
            Assert.True(y() < start);

            Game.Click(500, 300);
            Game.WaitFor(() => ChimpApp.CurState is BounderMenu, "BounderMenu");
        }

        [Fact]
        public void MenuFrameDragsAndNewGameOpensTheShipSelector()
        {
            Game.Push("BounderMenu");
            Game.Frames(5);
            Assert.True(Game.Do(() => BounderMenu.BG.ViewZoom) < 8);
            Assert.StartsWith("BounderOS", BounderMenu.MenuF.Text);
            Assert.Equal("New Game!", BounderMenu.NewGame.Text);

            // The drag starts 10 by 5 pixels inside the title bar, taken from its GlobalPos, and
            // ends 40 by 30 further on.
            Vector2 at = BounderMenu.MenuF.Pos;
            Vector2 grip = BounderMenu.MenuF.TitleBar.GlobalPos + new Vector2(10, 5);
            Game.Press(grip.X, grip.Y);
            Game.Move(grip.X + 40, grip.Y + 30);
            Game.Release(grip.X + 40, grip.Y + 30);
            // The frame must move by exactly the pointer's offset: a frame at (100, 50) ends at
            // (140, 80).
            Assert.Equal(at + new Vector2(40, 30), BounderMenu.MenuF.Pos);

            Game.Click(BounderMenu.NewGame);
            Game.WaitFor(() => ChimpApp.CurState is ShipSelector, "ShipSelector");
        }

        [Fact]
        public void SelectStopsTheMenuMusicAndStartsFlight()
        {
            Game.Push("BounderMenu");
            // The selector is pushed over the menu, so choosing a ship leaves the menu beneath it,
            // with its music playing.
            Game.Push("ShipSelector");

            // Printed gathers what the game writes during the click and the state change, so the
            // sound log line can be looked for.
            string printed = Game.Printed(() =>
            {
                Game.Click(ShipSelector.Ship1);
                Game.WaitFor(() => ChimpApp.CurState is GameNormalMode, "GameNormalMode");
            });
            Assert.Contains("Sound: stop Res/Music/MenuSong2.ogg", printed);
            Assert.IsType<ShipBasicScout>(GameInfo.Player);
        }

        [Fact]
        public void FlightTalksInTurnThenTheShipTurnsAndThrusts()
        {
            Assert.IsType<GameNormalMode>(Game.Do(() => ChimpApp.CurState));
            // Names the current talk as "From>To", or gives null when no talk is showing.
            Func<string> talk = () => Game.Do(() => GameInfo.CurTalk == null ? null : GameInfo.CurTalk.From + ">" + GameInfo.CurTalk.To);
            // The facing is read before the talks, so the later check shows that the mouse moves
            // made while they were showing had no effect.
            float facing = GameInfo.Player.Rotation;
            Assert.Equal("Orion>Captain Evander", talk());
            // GameActive stays false while a talk is showing.
            Assert.False(GameInfo.GameActive);

            Game.Click(GameInfo.BNextTalk);
            Assert.Equal("Captain Evander>Orion", talk());
            // The second talk's line is shown as a widget beside the next button, in the same
            // parent.
            Assert.Contains("What a beautiful sight.", Game.Do(() => GameInfo.BNextTalk.Parent.Widgets.Select(w => w.Text).ToArray()));
            Game.Click(GameInfo.BNextTalk);
            Game.Click(GameInfo.BNextTalk);
            Game.WaitFor(() => GameInfo.GameActive, "the talks to end");
            // The mouse moved during the talks, which adds no spin.
            Game.Frames(10);
            Assert.Equal(facing, GameInfo.Player.Rotation);

            float turned = GameInfo.Player.Rotation;
            // Moving the pointer across the screen, from 300 to 500 on X, must turn the ship
            // within ten frames.
            Game.Move(300, 300);
            Game.Move(500, 300);
            Game.Frames(10);
            Assert.NotEqual(turned, GameInfo.Player.Rotation);

            Vector2 at = GameInfo.Player.Pos;
            // Holding the right button for ten frames must move the ship by more than one unit.
            Game.Press(500, 300, MouseButton.Right);
            Game.Frames(10);
            Game.Release(500, 300, MouseButton.Right);
            Assert.True((GameInfo.Player.Pos - at).Length > 1);
            // The view keeps chasing the ship until ViewPos comes within 5 units of Player.Pos
            // minus ChimpApp.Mid.
            Game.WaitFor(() => (GameInfo.Space.ViewPos - (GameInfo.Player.Pos - ChimpApp.Mid)).Length < 5, "the view to follow");
        }

        /// <summary>
        /// Queued talks show first in, first out; a talk with several answers ends the conversation.
        /// </summary>
        [Fact]
        public void TalkQueueRunsInOrderAndABranchingTalkEnds()
        {
            GameTalk first = new GameTalk("First", null);
            GameTalk branching = new GameTalk("Choose", null);
            // These two answers are not kept in variables; they are reached only through
            // branching, which is given to them as their parent.
            new GameTalk("Yes", branching);
            new GameTalk("No", branching);
            // Both talks are queued in one step on the game loop, so the first is shown before the
            // second.
            Game.Do(() => { GameInfo.QueueTalk(first); GameInfo.QueueTalk(branching); });

            Game.WaitFor(() => GameInfo.CurTalk == first && !GameInfo.GameActive, "the first talk");
            // Setting NextTalk to -1 here must bring up the queued branching talk.
            Game.Do(() => GameInfo.NextTalk = -1);
            Game.WaitFor(() => GameInfo.CurTalk == branching, "the second talk");
            // The same value on the talk with two answers ends the conversation: CurTalk becomes
            // null and play resumes, with neither answer shown.
            Game.Do(() => GameInfo.NextTalk = -1);
            Game.WaitFor(() => GameInfo.CurTalk == null && GameInfo.GameActive, "the talks to end");
        }
    }

    public class TalkTests
    {
        static string Said(string from, string to, IEnumerable<string> text)
        {
            // For example, ("Bob", "", ["Fine."]) gives "Bob>: Fine.", and two lines are joined
            // with " | ".
            return from + ">" + to + ": " + string.Join(" | ", text);
        }

        /// <summary>
        /// In each of the encodings the editor saves, and in both versions of the game.
        /// </summary>
        [Fact]
        public void TalkFileGivesAChainOfPartsEachWithItsOwnSpeakers()
        {
            // UTF-8 with a byte order mark (the true argument) plus UTF-16 in little- and
            // big-endian order; WriteAllText writes each encoding's mark at the start of the file.
            foreach (Encoding e in new[] { new UTF8Encoding(true), Encoding.Unicode, Encoding.BigEndianUnicode })
            {
                // Text before the first "-" line is dropped. "-Ann>Bob" opens a part with a
                // speaker and a listener, while "-Bob" gives only a speaker, so its To is empty.
                System.IO.File.WriteAllText("Chain.talk", "dropped before any tag\n-Ann>Bob\nHello.\nHow are you?\n-Bob\nFine.\n", e);
                GameTalk t = new GameTalk("Chain");
                // The second part hangs from the first as its only child, rather than standing
                // beside it.
                GameTalk next = Assert.Single(t.Nodes);
                Assert.Equal("Ann>Bob: Hello. | How are you?", Said(t.From, t.To, t.Text));
                Assert.Equal("Bob>: Fine.", Said(next.From, next.To, next.Text));
                Assert.Same(t, next.Parent);
                Assert.Empty(next.Nodes);

                // The VelnoRo parser must read the same file into the same speakers, lines and
                // chain.
                VelnoRo.GameTalk v = new VelnoRo.GameTalk("Chain");
                Assert.Equal("Ann>Bob: Hello. | How are you?", Said(v.From, v.To, v.Text));
                Assert.Equal("Bob>: Fine.", Said(v.Nodes[0].From, v.Nodes[0].To, v.Nodes[0].Text));
            }
        }
    }

    public class ProgramTests
    {
        static string Run(string program, params string[] args)
        {
            Process p = Process.Start(new ProcessStartInfo(program, string.Join(" ", args)) { UseShellExecute = false, RedirectStandardOutput = true });
            // All output is read before WaitForExit, because waiting first could stall a program
            // that fills the output pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>
        /// Starts the program and ends it through its window, once with Escape and once by closing it.
        /// OpenTK 2.0 lists no WM_DELETE_WINDOW in the window's WM_PROTOCOLS, so a window manager closes
        /// it by killing its X connection, as xdotool's windowkill does; Xlib then ends the process
        /// with code 1.
        /// </summary>
        [Fact]
        public void TheDesignerOpensAfterTheJointAndEndsOnEscapeOrClose()
        {
            foreach (bool escape in new[] { true, false })
            {
                // Lists the windows named Chimpathy that are already open, so that the new window
                // can be told apart from them.
                string before = Run("xdotool", "search", "--name", "Chimpathy");
                Process p = Process.Start(new ProcessStartInfo("mono", "Chimp.exe") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                string output = "";
                // Reads line by line until CreditStart is printed. Each read may take up to 60
                // seconds, and a null line means the output has closed.
                while (!output.Contains("CreditStart"))
                {
                    System.Threading.Tasks.Task<string> line = p.StandardOutput.ReadLineAsync();
                    if (!line.Wait(60000) || line.Result == null)
                    {
                        p.Kill();
                        Assert.Fail("The intro never started:\n" + output);
                    }
                    output += line.Result + "\n";
                }
                // The editor state must be pushed before the intro.
                Assert.True(output.IndexOf("Pushing:GalaxyEditor") < output.IndexOf("Pushing:IntroPart1"));
                // --sync waits until a visible matching window exists, and the first id missing
                // from the earlier list is taken as this run's window.
                string window = Run("xdotool", "search", "--sync", "--onlyvisible", "--name", "Chimpathy").Split('\n').First(w => w != "" && !before.Contains(w));
                if (escape)
                {
                    // The pointer is moved into the window before Escape is held down for half a
                    // second.
                    Run("xdotool", "mousemove", "--window", window, "100", "100", "keydown", "Escape", "sleep", "0.5", "keyup", "Escape");
                }
                else
                {
                    Run("xdotool", "windowkill", window);
                }
                bool ended = p.WaitForExit(30000);
                if (!ended)
                {
                    // A program still running after 30 seconds is killed, so it does not outlast
                    // the test.
                    p.Kill();
                }
                Assert.True(ended, "The program went on running.");
                Assert.Equal(escape ? 0 : 1, p.ExitCode);
            }
        }
    }
}
