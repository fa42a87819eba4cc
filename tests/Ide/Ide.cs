using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ElbeRaIDE;

namespace ElbeRaIDE.Tests
{
    /// <summary>
    /// The IDE's main window, run as Main runs it, on a thread of its own. Tests act on it on that
    /// thread, as its menus and buttons do.
    /// </summary>
    static class Ide
    {
        static Form1 form;

        public static Form1 Form
        {
            get
            {
                lock (typeof(Ide))
                {
                    if (form == null)
                    {
                        ManualResetEventSlim shown = new ManualResetEventSlim();
                        Thread t = new Thread(() =>
                        {
                            Form1 f = new Form1();
                            // The engine view is painted once, as a user sees it, before a test acts:
                            // it starts the engine on its first paint, which empties the state stack.
                            // Refreshing the form alone does not paint the view at once under Mono.
                            f.Shown += (s, e) => { f.View.Refresh(); form = f; shown.Set(); };
                            Application.Run(f);
                        });
                        t.SetApartmentState(ApartmentState.STA);
                        t.IsBackground = true;
                        t.Start();
                        shown.Wait();
                    }
                    return form;
                }
            }
        }

        public static T Do<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public static void Do(Action a)
        {
            Form.Invoke(a);
        }

        public static RichTextBox Editor
        {
            get { return Do(() => Form.Doc.Controls.OfType<RichTextBox>().First()); }
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!Do(condition))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("Waited in vain for " + what);
                }
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Clicks a menu item, such as File, Run.
        /// </summary>
        public static void Menu(string menu, string item)
        {
            Do(() => ((ToolStripMenuItem)Form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == menu))
                .DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick());
        }

        /// <summary>
        /// A new folder holding one script, opened in the editor.
        /// </summary>
        public static string OpenNew(string script)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ide-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "demo.joint");
            File.WriteAllText(path, script);
            Do(() => Form.Open(path));
            return path;
        }

        public static string Run(string program, string args, string dir = null)
        {
            ProcessStartInfo i = new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir ?? "" };
            Process p = Process.Start(i);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}
