/*
 * A dialog that collects a repository URL and a log message. On Select it stores both in
 * Form1.Svn, closes, and, if a URL was entered, runs the owner's checkout or commit as the
 * Checkout and Commit flags request.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ElbeRaIDE
{
    public partial class SvnUrlGetter : KryptonForm
    {
        public string Picked
        {
            get
            {
                return picked;
            }
            set
            {
                picked = value;
            }
        }
        public bool Done
        {
            get
            {
                return done;
            }
            set
            {
                done = value;
            }
        }
        public Form1 Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }
        public bool Checkout = false;
        public bool Commit = false;

        public SvnUrlGetter()
        {
            InitializeComponent();
            // "NotSet" marks an absent URL; the click handler also maps an empty URL to it.
            Picked = "NotSet";

            Owner = null;
            Done = false;
        }

        private void kryptonContextMenu1_Opening(object sender, CancelEventArgs e)
        {

        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommitLog.Paste();
        }

        private void kryptonButton1_Click(object sender, EventArgs e)
        {
            // A blank URL still sets Done and is still written to Form1.Svn as "NotSet"; it only
            // skips the checkout and commit calls.
            Picked = URL.Text;
            if (Picked == "")
                Picked = "NotSet";
            Done = true;
            Form1.Svn.SvnUrl = Picked;
            Form1.Svn.LogMsg = CommitLog.Text;
            // The dialog closes before the project operations run. When both flags are set,
            // checkout runs before commit, and Owner must already be assigned.
            this.Close();

            if(Picked != "NotSet")
            {
                if (Checkout)
                    Owner.CheckoutProject();
                if (Commit)
                    Owner.CommitProject();

            }
        }
    }
}
