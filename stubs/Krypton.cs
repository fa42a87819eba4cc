// Stand-in for the Krypton toolkit controls, which no registry here serves: each is the plain
// Windows Forms control, with only the members the IDE touches.
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonForm : Form
    {
    }

    public class KryptonRichTextBox : RichTextBox
    {
        /// <summary>
        /// Set by the designer code; a rich text box shows no mnemonics anyway.
        /// </summary>
        public bool UseMnemonic { get; set; }

        /// <summary>
        /// Mono's rich text box selects nothing for some ranges that cross a line end, and then
        /// throws when colouring that empty selection; an empty selection has nothing to colour.
        /// </summary>
        public new Color SelectionColor
        {
            get { return base.SelectionColor; }
            set
            {
                if (SelectionLength > 0)
                {
                    base.SelectionColor = value;
                }
            }
        }

        /// <summary>
        /// A click or an arrow key past the end of a line whose last run is coloured puts Mono's
        /// caret after the line break, still on that line; a typed Enter then leaves an empty line
        /// that Lines throws on. The caret goes back to the end of its line, as on Windows.
        /// </summary>
        protected override void OnSelectionChanged(System.EventArgs e)
        {
            if (SelectionLength == 0 && GetFirstCharIndexOfCurrentLine() < GetFirstCharIndexFromLine(GetLineFromCharIndex(SelectionStart)))
            {
                Select(SelectionStart - 1, 0);
                return;
            }
            base.OnSelectionChanged(e);
        }
    }

    public class KryptonTextBox : TextBox
    {
    }

    public class KryptonButton : Button
    {
        public KryptonButton()
        {
            Values = new KryptonValues(this);
        }

        public KryptonValues Values { get; private set; }
    }

    public class KryptonLabel : Label
    {
        public KryptonLabel()
        {
            Values = new KryptonValues(this);
            AutoSize = true;
        }

        public KryptonValues Values { get; private set; }
    }

    /// <summary>
    /// The text a button or label shows.
    /// </summary>
    public class KryptonValues
    {
        readonly Control owner;

        public KryptonValues(Control owner)
        {
            this.owner = owner;
        }

        public string Text
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    public class KryptonContextMenuItems
    {
    }
}
