using System.Linq;
using System.Windows.Forms;
using Chimp.Core;

namespace ElbeRaIDE
{
    /// <summary>
    /// The editor's completion popup: names from JR that begin with the word at the caret.
    /// </summary>
    public class CodeComplete : Form
    {
        readonly ChimpJointDoc doc;
        readonly ListBox list = new ListBox { Dock = DockStyle.Fill };
        public JointReflection JR;
        public string ActiveKey = "";
        public string PrevKey = "";

        public CodeComplete(ChimpJointDoc doc)
        {
            this.doc = doc;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Controls.Add(list);
            list.DoubleClick += (s, e) => Choose();
            list.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Choose(); };
        }

        /// <summary>
        /// Lists the names beginning with ActiveKey: members of the class PrevKey names, or of the
        /// type of the var it names, else the classes. Shows the popup when there are any. A
        /// closed popup does nothing: the editor makes a new one before it shows again.
        /// </summary>
        public void UpdateReflection()
        {
            if (IsDisposed) return;
            list.Items.Clear();
            if (JR == null) return;
            JMember scope = JR.Root.Members.FirstOrDefault(c => c.Name == PrevKey);
            if (scope == null)
            {
                JMember v = JR.Root.Members.SelectMany(c => c.Members).FirstOrDefault(m => m.Name == PrevKey && m.HasTag("Var"));
                if (v != null) scope = JR.GetTypeFor(v);
            }
            foreach (JMember m in (scope ?? JR.Root).Members)
            {
                if (m.Name.StartsWith(ActiveKey)) list.Items.Add(m.Name);
            }
            if (list.Items.Count == 0)
            {
                Hide();
                return;
            }
            list.SelectedIndex = 0;
            Show();
            // Typing goes on in the editor while the popup shows.
            doc.Controls.OfType<RichTextBox>().First().Focus();
        }

        /// <summary>
        /// Puts the chosen name in place of the word at the caret.
        /// </summary>
        void Choose()
        {
            if (list.SelectedItem == null) return;
            doc.ChangeKey((string)list.SelectedItem);
            Hide();
        }
    }
}
