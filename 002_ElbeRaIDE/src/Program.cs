using System;
using System.Windows.Forms;

namespace ElbeRaIDE
{
    static class Program
    {
        /// <summary>
        /// Starts the editor, opening the .joint file given, if any.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Form1 f = new Form1();
            if (args.Length > 0)
            {
                f.Shown += (s, e) => f.BeginInvoke((Action)(() => f.Open(args[0])));
            }
            Application.Run(f);
        }
    }
}
