using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Chimp.Core;
using OpenTK.Input;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Chimp.Tests
{
    /// <summary>
    /// The game's Designer window, run as Program.Main runs it, on a thread of its own. Tests hand it
    /// work that runs between frames, and input that goes through the window's own events.
    /// </summary>
    public class Game : VelnoRoer
    {
        static Game app;
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static long frames;

        public override void DoUpdate()
        {
            frames++;
            Action a;
            while (work.TryTake(out a))
            {
                a();
            }
        }

        static Game Window
        {
            get
            {
                lock (work)
                {
                    if (app == null)
                    {
                        Thread t = new Thread(() => { app = new Game(); app.Run(); });
                        t.IsBackground = true;
                        t.Start();
                        // The window ends before the run does, so its thread never dies holding
                        // the UI lock that ChimpUI's thread waits on.
                        AppDomain.CurrentDomain.ProcessExit += (s, e) => { work.Add(() => app.Exit()); t.Join(10000); };
                        while (app == null || frames < 2)
                        {
                            Thread.Sleep(20);
                        }
                    }
                    return app;
                }
            }
        }

        /// <summary>
        /// Runs f on the window's thread between two frames and gives back its result.
        /// </summary>
        public static T Do<T>(Func<T> f)
        {
            Game w = Window;
            T result = default(T);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            if (!done.Wait(60000))
            {
                throw new TimeoutException("The game loop did not run the work.");
            }
            if (error != null)
            {
                throw new Exception("On the game loop: " + error.Message, error);
            }
            return result;
        }

        public static void Do(Action a)
        {
            Do(() => { a(); return 0; });
        }

        public static void Frames(int n)
        {
            long end = Do(() => frames) + n;
            while (Do(() => frames) < end)
            {
                Thread.Sleep(5);
            }
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!Do(condition))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Waited in vain for " + what);
                }
                Thread.Sleep(10);
            }
        }

        public static void Move(float x, float y)
        {
            Do(() => Window.OnMouseMove(new MouseMoveEventArgs((int)x, (int)y, 0, 0)));
            Frames(2);
        }

        public static void Press(float x, float y, MouseButton b = MouseButton.Left)
        {
            Move(x, y);
            Do(() => Window.OnMouseDown(new MouseButtonEventArgs((int)x, (int)y, b, true)));
            Frames(2);
        }

        public static void Release(float x, float y, MouseButton b = MouseButton.Left)
        {
            Do(() => Window.OnMouseUp(new MouseButtonEventArgs((int)x, (int)y, b, false)));
            Frames(2);
        }

        public static void Click(float x, float y)
        {
            Press(x, y);
            Release(x, y);
        }

        public static void Click(ChimpWidget w)
        {
            Click(w.GlobalPos.X + w.Size.X / 2, w.GlobalPos.Y + w.Size.Y / 2);
        }

        public static ChimpState Push(string state)
        {
            return Do(() => { ChimpApp.PushState(state); return ChimpApp.CurState; });
        }

        /// <summary>
        /// What the program prints to the console while a runs.
        /// </summary>
        public static string Printed(Action a)
        {
            TextWriter old = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                a();
            }
            finally
            {
                Console.SetOut(old);
            }
            return log.ToString();
        }
    }

    /// <summary>
    /// Runs a class's tests in the order they are written, for tests that play the game on in turn.
    /// </summary>
    public class InWrittenOrder : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase
        {
            return cases.OrderBy(c => ((IReflectionMethodInfo)c.TestMethod.Method).MethodInfo.MetadataToken);
        }
    }
}
