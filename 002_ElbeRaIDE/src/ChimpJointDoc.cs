/*
 * A script editor control. Its rich text box's TextChanged handler rebuilds a JointReflection from
 * the whole text on each change. After a line break it copies the previous line's leading
 * whitespace; otherwise it recolours the caret's line by matching each token against Words.
 * AutoLight guards the control's own edits: while it is false the handler only rebuilds the
 * reflection, so Load, AddText, Paste, ChangeKey and the Sync button turn it off around their
 * changes. A timer polls the token under the caret and, once that token has stayed the same for
 * CompleteWait milliseconds, places the CodeComplete popup beside the caret.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Chimp.Core;
using System.IO;
using Chimp;

namespace ElbeRaIDE
{
    public partial class ChimpJointDoc : UserControl
    {
        /// <summary>
        /// Highlight tries these rules in list order and stops at the first match, so an earlier
        /// rule wins over a later one for the same token.
        /// </summary>
        public List<Keyword> Words = new List<Keyword>();
        public CodeComplete CC = null;

        /// <summary>
        /// ActiveSI and ActiveEI are the document start and end indexes of the token under the
        /// caret. HighlightLine sets them, and ChangeKey uses them to replace that token.
        /// </summary>
        public int ActiveSI = 0;
        public int ActiveEI = 0;
        /// <summary>
        /// While false, EditArea_TextChanged returns right after rebuilding JR, so edits made by
        /// this class do not trigger indenting or highlighting.
        /// </summary>
        bool AutoLight = true;
        public string ActiveKey = "";
        /// <summary>
        /// LastLine and LastChar record the caret line and index from the last change the handler
        /// processed; -1 means none yet.
        /// </summary>
        public int LastLine = -1;
        public int LastChar = -1;
        private ListBox IS = null;
        public string LastKey = "";
        /// <summary>
        /// CompleteOn is the Environment.TickCount deadline after which the popup may show for the
        /// current token.
        /// </summary>
        public int CompleteOn = -1;
        public int CompleteWait = 1500;
        public bool ShownComplete = false;
        public string PrevKey = "";
        /// <summary>
        /// Rebuilt from the full text on every TextChanged and handed to the popup when it is
        /// shown.
        /// </summary>
        public JointReflection JR = null;

        public ChimpJointDoc()
        {
            InitializeComponent();
            DocPath = "";
            NewWord("State", Color.DarkTurquoise);
            NewWord("Event", Color.Blue);
            NewWord("End", Color.Blue);
            NewWord("If", Color.DarkRed);
            NewWord("Else", Color.DarkRed);
            NewWord("ElseIf", Color.DarkRed);
            NewWord("BeginTransient", Color.DarkViolet);
            NewWord("StopTransient", Color.DarkTurquoise);
            NewWord("Number", Color.LightCyan);
            NewWord("String", Color.Red);
            NewWord("Transient", Color.DarkTurquoise);
            NewWord("DebugMessage", Color.DarkSlateGray);
            NewWord("Create", Color.Maroon);
            NewWord("=", Color.DarkMagenta);
            NewWord("+", Color.DarkMagenta);
            NewWord("*", Color.DarkMagenta);
            NewWord("/", Color.DarkMagenta);
            NewWord("-", Color.DarkMagenta);
            // "~" matches any token; this rule requires the previous token to be ".", so a name
            // after a dot is coloured ForestGreen.
            NewWord("~", Color.ForestGreen, ".");
            // The Prev "~" places no condition on the previous token, and Next "." requires the
            // following token to be a dot. Because the rule above comes first, a token with a dot
            // on both sides stays ForestGreen.
            NewWord("~", Color.Indigo, "~", ".");
            NewWord("Static", Color.DodgerBlue);
            NewWord("Var", Color.MediumOrchid);
            NewWord("Float", Color.Red);
            NewWord("Int", Color.Red);
            NewWord("Bool", Color.DarkViolet);

            CC = new CodeComplete(this);
            CC.Show();
            CC.Hide();
        }
        public void NewWord(string k, Color w, params string[] o)
        {
            Words.Add(new Keyword(k, w, o));
        }
        public void HighlightDoc()
        {
            // Highlight itself does not check AutoLight; only this whole-document entry point
            // does.
            if (!AutoLight) return;
            Highlight(0, EditArea.TextLength);
        }
        public void Save()
        {
            // Without a path there is nowhere to write, so the call does nothing.
            if (DocPath == "") return;
            FileStream fs = new FileStream(DocPath, FileMode.Create, FileAccess.Write);
            TextWriter tw = new StreamWriter(fs);
            try
            {
                // Each line is written with WriteLine, so every line, the last included, ends with
                // a line break.
                foreach (string l in EditArea.Lines)
                {
                    tw.WriteLine(l);
                }
                tw.Flush();
                fs.Flush();
            }
            finally
            {
                tw.Close();
            }
            tw = null;
            fs = null;
        }
        public void Load(string p)
        {
            DocPath = p;
            string t = "";
            FileStream fs = new FileStream(DocPath, FileMode.Open, FileAccess.Read);
            TextReader tr = new StreamReader(fs);
            t += tr.ReadToEnd();
            tr.Close();
            t += "\n";
            // The text is assigned with AutoLight off, so the handler only rebuilds JR and does
            // not indent or colour the newly loaded text.
            AutoLight = false;
            EditArea.Text = t;
            AutoLight = true;
            // The caret of the script open before counts for nothing in this one.
            LastChar = -1;
        }
        public void Highlight(int s1, int s2)
        {
            // The range is clamped to at least one character. For example, Highlight(10, 10)
            // becomes 10..11, and an empty document makes s2 = 1, which exceeds TextLength 0 and
            // returns.
            if (s1 < 0) s1 = 0;
            if (s2 < s1 + 1) s2 = s1 + 1;
            if (s2 > EditArea.TextLength) return;

            int sl = s2 - s1;
            // The user's selection is saved because colouring works by selecting each token; it is
            // restored at the end.
            int ss = EditArea.SelectionStart;
            int sla = EditArea.SelectionLength;

            EditArea.Select(s1, sl);
            string find = EditArea.SelectedText;
            string lt = "";
            
            // Token offsets from this node are relative to s1, so each span is shifted by s1
            // before selecting.
            JointNode n = new JointNode(find, "");
            
            while (n._i < sl)
            {
                int i = n._i;
                string t = n.GetTok();
                // The previous token (lt) and the next token (p) let Keyword rules such as the "~"
                // ones depend on their neighbours.
                string p = n.PeekTok();
                int ii = n._i;
                bool isKey = false;
                foreach (Keyword w in Words)
                {
                    if (w.Match(t, lt, p))
                    {
                        isKey = true;
                        Color col = w.WorkCol;
                        // The span runs from before GetTok to after it, so it also covers any
                        // blanks GetTok skipped.
                        EditArea.Select(s1 + i, ii - i);
                        EditArea.SelectionColor = col;
                        break;
                    }
                }
                // Any token that no rule matched is painted DarkGray.
                if (!isKey)
                {
                    Color col = Color.DarkGray;
                    EditArea.Select(s1 + i, ii - i);
                    EditArea.SelectionColor = col;
                }
                lt = t;
            }
            EditArea.Select(ss, sla);
        }
        public void AddText(string t)
        {
            AutoLight = false;
            EditArea.Text += t;
            // The caret goes two characters before the end. For example, a TextLength of 50 puts
            // it at 48; text shorter than 2 puts it at 0.
            EditArea.SelectionStart = Math.Max(0, EditArea.TextLength - 2);
            EditArea.ScrollToCaret();
            AutoLight = true;
        }
        private void EditArea_TextChanged(object sender, EventArgs e)
        {
            // The flag's value on entry is kept so the catch can put it back if a step throws
            // midway.
            bool autoLight = AutoLight;
            try
            {
                JR = new JointReflection(new JointApp(EditArea.Text, ""));
                if (!AutoLight)
                    return;
                if (EditArea.TextLength == 0)
                    return;
                // A caret that moved back, as after a deletion, is only recorded and gets no
                // indenting or highlighting.
                if (EditArea.SelectionStart < LastChar)
                {
                    LastChar = EditArea.SelectionStart;
                    return;
                }
                LastChar = EditArea.SelectionStart;
                // Turned off so the Paste below, which raises this event again, only rebuilds JR.
                AutoLight = false;
                int selectedLine = EditArea.GetLineFromCharIndex(EditArea.SelectionStart);
                // A caret at a line's first character means a line break was just typed, so the
                // line above is the one to copy the indent from.
                if (EditArea.GetFirstCharIndexOfCurrentLine() == EditArea.SelectionStart)
                {
                    LastLine = selectedLine - 1;
                    
                    if (LastLine < EditArea.Lines.Length && LastLine >= 0)
                    {
                        bool autoInd = false;
                        LastChar = EditArea.SelectionStart;
                        string ind = "";
                        string theLine = EditArea.Lines[LastLine];
                        // The scan collects the line's leading spaces and tabs and stops at the
                        // first other character.
                        for (int i = 0; i < theLine.Length; i++)
                        {

                            string t = theLine[i].ToString();
                            bool stop = false;
                            switch (t)
                            {
                                case " ":
                                    ind += " ";
                                    break;
                                case "  ":
                                    ind += "   ";
                                    break;
                                case "\t":
                                    ind += "\t";
                                    break;
                                default:
                                    stop = true;
                                    break;
                            }
                            if (stop)
                            {
                                break;
                            }
                        }
                        if (ind != null && ind.Length > 0)
                        {
                            // The indent is inserted through the system clipboard, so the
                            // clipboard holds the indent afterwards.
                            Clipboard.SetText(ind);
                            Paste("");
                        }
                    }
                }
                else
                {
                    LastLine = selectedLine;
                    LastChar = EditArea.SelectionStart;
                    HighlightLine();
                }
                AutoLight = true;
            }
            catch (Exception h)
            {
                // A failed edit leaves indenting and highlighting as they were.
                AutoLight = autoLight;
            }
            
        }
        /// <summary>
        /// Finds the token under the caret on its line and stores it as ActiveKey with its document
        /// range, then recolours the whole line.
        /// </summary>
        void HighlightLine()
        {
            int s1 = EditArea.GetFirstCharIndexOfCurrentLine();
            int line = EditArea.GetLineFromCharIndex(s1);
            if (line < EditArea.Lines.Length)
            {
                string incLine = EditArea.Lines[line];
                JointNode n = new JointNode(incLine, "");
                while (!n.Eof)
                {
                    int i = n._i;
                    string t = n.GetTok();
                    int ii = n._i;
                    // GetTok skips the blanks before the token, which are not part of it.
                    while (i < ii && char.IsWhiteSpace(incLine[i])) i++;
                    int pos = EditArea.SelectionStart - s1;
                    // Both ends are inclusive, so a caret just after a token's last character
                    // still counts as on it. For example, with i = 0, ii = 7 and two leading
                    // blanks, i becomes 2, and a caret at 7 matches, giving ActiveSI = s1 + 2 and
                    // ActiveEI = s1 + 7.
                    if (pos >= i && pos <= ii)
                    {
                        ActiveKey = t;
                        ActiveSI = s1 + i;
                        ActiveEI = s1 + ii;
                        break;
                    }
                }
            }
            // Lines of zero or one character are not recoloured.
            if (EditArea.Lines[line] != null && EditArea.Lines[line].Length > 1)
            {
                Highlight(s1, s1 + EditArea.Lines[line].Length);
            }
        }
        /// <summary>
        /// Does nothing when no token is active. Otherwise it replaces the ActiveSI..ActiveEI range
        /// with k and recolours the line with AutoLight off.
        /// </summary>
        public void ChangeKey(string k)
        {
            if (ActiveKey != "")
            {
                AutoLight = false;
                EditArea.Select(ActiveSI, ActiveEI - ActiveSI);
                EditArea.SelectedText = k;
                HighlightLine();
                AutoLight = true;
                // The caret lands just after the inserted text, measured from the old start.
                EditArea.SelectionStart = ActiveSI + k.Length;
            }
        }
        public void UpdateCodeComplete()
        {
            // A disposed popup is replaced by a new one, which receives the current reflection.
            if (CC.IsDisposed)
            {
                CC = new CodeComplete(this)
                {
                    JR = this.JR
                };
            }
            if (ActiveKey == "")
            {
                CC.Close();
                return;
            }
            Point p = EditArea.PointToScreen(EditArea.GetPositionFromCharIndex(EditArea.SelectionStart));
            int x, y;
            // The popup is placed 35 pixels right of and 100 pixels above the caret's screen
            // point, and its size is fixed at 150 by 250.
            x = p.X + 35;
            y = p.Y - 100;
            CC.ActiveKey = ActiveKey;
            CC.PrevKey = PrevKey;
            CC.UpdateReflection();
            CC.Update();
            CC.Location = new Point(x, y);
            CC.Size = new Size(150, 250);
        }
        /// <summary>
        /// Re-tokenizes the whole text and returns token i, counted from 0, or "" when there are no
        /// more than i tokens.
        /// </summary>
        public string GetWord(int i)
        {
            int selStart = EditArea.SelectionStart;
            string text = EditArea.Text;
            JointNode n = new JointNode(text, "");
            int k = 0;
            while (!n.Eof)
            {
                string t = n.GetTok();
                if (k == i)
                    return t;
                k++;
            }
            return "";
        }
        public int CurrentWord()
        {
            int selStart = EditArea.SelectionStart;
            string text = EditArea.Text;
            JointNode n = new JointNode(text, "");
            int k = 0;

            while (!n.Eof)
            {
                int s = n._i;
                string t = n.GetTok();
                int e = n._i;
                // The start s is taken before GetTok skips blanks, so a caret in whitespace counts
                // toward the following token. With both bounds inclusive, a caret on a shared
                // boundary goes to the earlier token.
                if (selStart >= s && selStart <= e)
                {
                    return k;
                }
                k++;
            }
            // When no token contains the caret, the result equals the token count.
            return k;
        }
        public int WordCount()
        {
            string text = EditArea.Text;
            JointNode n = new JointNode(text, "");
            int k = 0;

            while (!n.Eof)
            {

                string t = n.GetTok();
                k++;

            }
            return k;
        }
        public void Paste(string t)
        {
            // With AutoLight off, the TextChanged raised by pasting only rebuilds JR.
            AutoLight = false;

            EditArea.Paste();
            AutoLight = true;
        }
        
        /// <summary>
        /// Runs on every tick of the 1 ms timer and tokenizes the whole text several times each
        /// tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            ActiveKey = GetWord(CurrentWord());
            // PrevKey is the token two before the current one. For example, current token 5 gives
            // token 3, while current token 0 or 1 gives token 0.
            PrevKey = GetWord(CurrentWord() > 1 ? CurrentWord() - 2 : 0);
            
            if (ActiveKey != LastKey)
            {
                LastKey = ActiveKey;
                // A new token under the caret restarts the wait: it must stay unchanged for
                // CompleteWait ms (1500 by default) before the popup shows.
                CompleteOn = Environment.TickCount + CompleteWait;
                ShownComplete = false;
            }
            else if(Environment.TickCount > CompleteOn)
            {
                // ShownComplete makes the popup update happen once for each settled token, not on
                // every later tick.
                if (!ShownComplete)
                {
                    ShownComplete = true;

                    CC.JR = this.JR;
                    if (JR != null)
                    {
                        CC.UpdateReflection();
                    }
                    UpdateCodeComplete();
                }
            }            
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditArea.Cut();
        }

        private void clipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditArea.Copy();
        }

        private void pastToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Paste("");
        }

        private void kryptonButton1_Click(object sender, EventArgs e)
        {
            // Recolours the whole document on demand with AutoLight off, so the colouring raises
            // no indenting.
            AutoLight = false;
            Highlight(0, EditArea.Text.Length);
            AutoLight = true;
        }
    }
}
