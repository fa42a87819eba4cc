using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Chimp.Core;
using ComponentFactory.Krypton.Toolkit;

namespace ElbeRaIDE
{
    /// <summary>
    /// Main window: the script editor beside the engine view, with their commands.
    /// </summary>
    public class Form1 : KryptonForm
    {
        /// <summary>
        /// The repository and log message last given in the version-control dialog.
        /// </summary>
        public static SvnSettings Svn = new SvnSettings();

        public class SvnSettings
        {
            public string SvnUrl = "";
            public string LogMsg = "";
        }

        public ChimpJointDoc Doc = new ChimpJointDoc { Dock = DockStyle.Fill };
        public ChimpViewport View = new ChimpViewport { Dock = DockStyle.Fill };

        /// <summary>
        /// Where checkout and commit work: the open script's folder, or before one is opened the
        /// folder the IDE runs in.
        /// </summary>
        public string ProjectPath = Environment.CurrentDirectory;

        public Form1()
        {
            Text = "ElbeRaIDE";
            Size = new System.Drawing.Size(1100, 650);
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
            Load += (s, e) => split.SplitterDistance = 520;
            split.Panel1.Controls.Add(Doc);
            split.Panel2.Controls.Add(View);
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Open", null, (s, e) =>
            {
                OpenFileDialog d = new OpenFileDialog { Filter = "Joint scripts|*.joint" };
                if (d.ShowDialog() == DialogResult.OK) Open(d.FileName);
            });
            file.DropDownItems.Add("Save", null, (s, e) => Doc.Save());
            file.DropDownItems.Add("Run", null, (s, e) => RunScript());
            ToolStripMenuItem project = new ToolStripMenuItem("Project");
            project.DropDownItems.Add("Checkout", null, (s, e) => new SvnUrlGetter { Owner = this, Checkout = true }.Show());
            project.DropDownItems.Add("Commit", null, (s, e) => new SvnUrlGetter { Owner = this, Commit = true }.Show());
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(file);
            menu.Items.Add(project);
            Controls.Add(split);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        /// <summary>
        /// Opens a script, coloured, and makes its folder the project and a place to import from.
        /// </summary>
        public void Open(string path)
        {
            Doc.Load(path);
            Doc.HighlightDoc();
            ProjectPath = Path.GetDirectoryName(Path.GetFullPath(path));
            JointSettings.RegPath(ProjectPath);
            Text = "ElbeRaIDE - " + path;
        }

        /// <summary>
        /// Saves the script and plays it in the viewport, in place of what ran there before.
        /// </summary>
        public void RunScript()
        {
            Doc.Save();
            View.ResetChimp();
            View.MakeCurrent();
            JointApp app = new JointApp(Doc.DocPath);
            app.Produce();
            app.Play();
        }

        public void CheckoutProject()
        {
            RunSvn("checkout", "--force", Svn.SvnUrl, ProjectPath);
        }

        /// <summary>
        /// Adds the files svn does not know yet and commits the project with the log message.
        /// </summary>
        public void CommitProject()
        {
            string msg = Path.GetTempFileName();
            File.WriteAllText(msg, Svn.LogMsg);
            RunSvn("add", "--force", ProjectPath);
            RunSvn("commit", "-F", msg, ProjectPath);
            File.Delete(msg);
        }

        static void RunSvn(params string[] args)
        {
            string line = "--non-interactive " + string.Join(" ", args.Select(a => "\"" + a + "\""));
            Console.WriteLine("svn " + line);
            Process.Start(new ProcessStartInfo("svn", line) { UseShellExecute = false }).WaitForExit();
        }
    }
}
