/*
 * Multi-line text editing widget: the lines live in mText, and the caret sits at column EditX on
 * line EditY. A key-down presses the key once and arms auto-repeat, which OnUpdate fires every
 * PressRate milliseconds while KeyIn holds; OnUpdate also flips the caret blink every TickRate
 * milliseconds. PressKey applies the editing keys to the line list and maps letters, digits, space
 * and some punctuation to inserted text, with Shift tracked through UpperIn. OnRender scrolls TopY
 * and LeftX so the caret stays in view, then draws the frame, the clipped lines and the blinking
 * caret.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Audio.OpenAL;
using OpenTK.Audio;
using OpenTK.Input;
using System.Drawing.Imaging;

namespace Chimp.Core
{
    public class UITextArea : ChimpWidget
    {

        List<string> mText = new List<string>();
        public int TickRate { get; set; }
        Key CurKey;
        /// <summary>
        /// EditX and EditY are the caret column and line. PressRate is the repeat interval and
        /// NextPress the tick count of the next repeat, both in milliseconds. TickOn alternates
        /// between 1 and 0 for the blink, and LeftX and TopY are the first visible column and line.
        /// </summary>
        public int EditX = 0, EditY = 0, PressRate = 150, NextPress = 0, TickOn = 1, LeftX = 0, TopY = 0;
        /// <summary>
        /// CurXL caches how many characters fit across the widget; -1 means not yet measured, and
        /// the first render fills it through GetXL.
        /// </summary>
        int NextTick = 0, CurXL = -1;
        public bool KeyIn = false, UpperIn = false;
        public ChimpTexture2D Frame;

        public UITextArea(float x, float y, float w, float h, ChimpWidget p)
            : base(new Vector2(x, y), new Vector2(w, h), p)
        {
            this.Text = "";
            TickRate = 300;
            Frame = new ChimpTexture2D("Res/UI/textarea1.png");
            // The list starts with one empty line so that the caret at 0,0 always has a line to
            // edit.
            mText.Add("");
            EditX = 0;
            EditY = 0;
        }

        public string CurText
        {
            // Reading or writing with EditY past the last line appends a single-space line
            // instead, and the setter then discards the value.
            get
            {
                if (EditY >= mText.Count) { mText.Add(" "); return " "; }
                return mText[EditY];
            }
            set
            {
                if (EditY >= mText.Count) { mText.Add(" "); return; }
                mText[EditY] = value;
            }

        }

        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.ShiftLeft:
                case Key.ShiftRight:
                    UpperIn = true;
                    break;
                default:
                    CurKey = key;
                    KeyIn = true;
                    // The first repeat waits two intervals and later ones one: with PressRate 150,
                    // a key held from tick 1000 repeats at about 1300, 1450 and so on.
                    NextPress = System.Environment.TickCount + (PressRate * 2);
                    PressKey(CurKey);
                    break;
            }
        }

        public override void OnKeyUp(Key key)
        {
            switch (key)
            {
                case Key.ShiftLeft:
                case Key.ShiftRight:
                    UpperIn = false;
                    break;
                default:
                    // Releasing any non-Shift key stops repeating, even when it is not the key
                    // being repeated.
                    KeyIn = false;
                    break;
            }
        }

        public void PressKey(Key key)
        {
            switch (key)
            {
                // Enter splits the line at the caret and moves to the start of the new next line,
                // so "hello" with EditX 2 becomes "he" and "llo".
                case Key.Enter:
                    {
                        String newString;
                        if (EditX < CurText.Length) newString = CurText.Substring(EditX); else newString = " ";
                        if (EditX > 0 && EditX < CurText.Length)
                        { mText[EditY] = CurText.Substring(0, EditX); mText.Insert(EditY + 1, newString); EditY++; EditX = 0; return; }
                        else
                        {
                            // At column 0 the whole line moves down and an empty line is left
                            // behind. At or past the end, a single-space line is inserted below.
                            if (EditX == 0)
                            { mText[EditY] = ""; mText.Insert(EditY + 1, newString); EditY++; EditX = 0; return; }
                            else
                            { mText.Insert(EditY + 1, " "); EditY++; EditX = 0; return; }
                        }
                    }
                // On the first line, Up moves the caret one column left instead.
                case Key.Up: if (EditY > 0) EditY--; else if (EditX > 0) EditX--; return;
                // The caret stays on the last line.
                case Key.Down: if (EditY < mText.Count - 1)EditY++; return;
                // Left and Right wrap across line ends: Left at column 0 goes to the end of the
                // previous line, and Right at the end goes to the start of the next.
                case Key.Left: if (EditX > 0) { EditX--; } else { if (EditY > 0) { EditY--; EditX = CurText.Length; } } return;
                case Key.Right: if (EditX < CurText.Length) EditX++; else if (EditY < mText.Count - 1) { EditX = 0; EditY++; } return;
                case Key.BackSpace:
                    {
                        // At or past the end of a non-empty line, the last character is removed.
                        // The break then leads to the character switch, where BackSpace maps to no
                        // text, so the method returns.
                        if (EditX >= CurText.Length && CurText.Length > 0)
                        {
                            CurText = CurText.Substring(0, CurText.Length - 1);
                            EditX = CurText.Length;
                            break;
                        }
                        else
                        {
                            if (EditX == 0)
                            {
                                // At column 0 the line is joined onto the previous one, and the
                                // caret lands at the join point, the old length of the previous
                                // line.
                                if (EditY > 0)
                                {
                                    EditX = mText[EditY - 1].Length;
                                    mText[EditY - 1] = mText[EditY - 1] + CurText;
                                    mText.RemoveRange(EditY, 1);
                                    EditY--;
                                    return;
                                }
                                else
                                    return;
                            }
                            else
                            {
                                if (EditX > 0 && CurText.Length > 1)
                                {
                                    // Inside the line, the character left of the caret is removed:
                                    // "abc" with EditX 2 becomes "ac" with EditX 1.
                                    CurText = CurText.Substring(0, EditX - 1) + CurText.Substring(EditX);
                                    EditX--;
                                }
                                else
                                {
                                    if (EditX > 0)
                                    {
                                        CurText = "";
                                        EditX = 0;
                                        return;
                                    }
                                    else
                                        return;
                                }
                            }
                            return;
                        }
                    }

                case Key.Delete:
                    // At or past the end, Delete pulls the next line up onto this one; on the last
                    // line it does nothing.
                    if (EditX >= CurText.Length)
                    {
                        if (EditY + 1 < mText.Count)
                        {
                            CurText += mText[EditY + 1];
                            mText.RemoveRange(EditY + 1, 1);
                        }
                        return;
                    }
                    // At column 0 the first character is removed.
                    if (EditX == 0)
                    {
                        if (CurText.Length > 1)
                        {
                            CurText = CurText.Substring(1);
                        }
                        else
                        {
                            CurText = "";
                            EditX = 0;
                        }
                        return;
                    }
                    // Inside the line, the character under the caret is removed.
                    if (EditX > 0)
                    {
                        if (CurText.Length > 1)
                            CurText = CurText.Substring(0, EditX) + CurText.Substring(EditX + 1);
                        else
                        {
                            CurText = "";
                            if (EditY + 1 < mText.Count)
                            {
                                CurText += mText[EditY + 1];
                                mText.RemoveRange(EditY + 1, 1);
                            }
                        }
                        return;
                    }
                    return;

            }
            // Letters map to uppercase and are lowered below unless Shift is held. Shift does not
            // change digits, and keys with no case here leave c empty, so the method returns
            // without a change.
            string c = "";
            switch (key)
            {
                case Key.A: c = "A"; break;
                case Key.B: c = "B"; break;
                case Key.C: c = "C"; break;
                case Key.D: c = "D"; break;
                case Key.E: c = "E"; break;
                case Key.F: c = "F"; break;
                case Key.G: c = "G"; break;
                case Key.H: c = "H"; break;
                case Key.I: c = "I"; break;
                case Key.J: c = "J"; break;
                case Key.K: c = "K"; break;
                case Key.L: c = "L"; break;
                case Key.M: c = "M"; break;
                case Key.N: c = "N"; break;
                case Key.O: c = "O"; break;
                case Key.P: c = "P"; break;
                case Key.Q: c = "Q"; break;
                case Key.R: c = "R"; break;
                case Key.S: c = "S"; break;
                case Key.T: c = "T"; break;
                case Key.U: c = "U"; break;
                case Key.V: c = "V"; break;
                case Key.W: c = "W"; break;
                case Key.X: c = "X"; break;
                case Key.Y: c = "Y"; break;
                case Key.Z: c = "Z"; break;
                case Key.Space:
                    {
                        // Space is inserted at the caret directly and returns, skipping the case
                        // and empty checks below.
                        if (EditX == 0)
                        {
                            mText[EditY] = " " + mText[EditY];
                            EditX += 1; return;
                        }
                        if (EditX >= mText[EditY].Length)
                        {
                            mText[EditY] = mText[EditY] + " ";
                            EditX += 1; return;
                        }
                        mText[EditY] = mText[EditY].Substring(0, EditX) + " " + mText[EditY].Substring(EditX);
                        EditX += 1; return;
                    }
                case Key.Number0: c = "0"; break;
                case Key.Number1: c = "1"; break;
                case Key.Number2: c = "2"; break;
                case Key.Number3: c = "3"; break;
                case Key.Number4: c = "4"; break;
                case Key.Number5: c = "5"; break;
                case Key.Number6: c = "6"; break;
                case Key.Number7: c = "7"; break;
                case Key.Number8: c = "8"; break;
                case Key.Number9: c = "9"; break;
                case Key.Comma: if (UpperIn) c = "<"; else c = ","; break;
                case Key.Period: if (UpperIn) c = ">"; else c = "."; break;
                case Key.Slash: if (UpperIn) c = "?"; else c = "/"; break;
            }
            if (!UpperIn) c = c.ToLower();
            if (c.Length == 0) return;
            // Insertion at the caret: "ac" with EditX 1 and key B without Shift becomes "abc" with
            // EditX 2.
            if (EditX == 0) { CurText = c + CurText; EditX = 1; return; }
            if (EditX >= CurText.Length) { CurText = CurText + c; EditX++; return; }
            CurText = CurText.Substring(0, EditX) + c + CurText.Substring(EditX);
            EditX++;
        }

        public override bool OnUpdate(Vector2 pos)
        {
            // The blink phase flips whenever the tick count passes NextTick, giving TickRate
            // milliseconds on and TickRate off.
            int time = System.Environment.TickCount;
            if (time > NextTick)
            {
                NextTick = time + TickRate;
                TickOn = 1 - TickOn;
            }
            if (KeyIn)
            {
                int ctime = System.Environment.TickCount;
                if (ctime > NextPress)
                {
                    // NextPress advances from its own previous value rather than from now, so
                    // after a slow frame the missed repeats catch up at one per update.
                    NextPress += PressRate;
                    PressKey(CurKey);
                }
            }
            if (KeyIn)
                return true;
            return false;
        }

        /// <summary>
        /// Adds one "-" at a time, draws the string at the origin and reads its width back from
        /// ChimpDraw.TextCache. It stops at the first count whose width reaches the widget width
        /// less 10 pixels.
        /// </summary>
        int GetXL()
        {
            int run = 0, x1 = 0;
            while (true)
            {
                string chr = "";
                for (int i = 0; i < run; i++) chr += "-";
                ChimpDraw.Text(Vector2.Zero, chr);
                int xl = ChimpDraw.TextCache[chr].Width;
                if (xl >= Size.X - 10)
                {
                    x1 = run;
                    break;
                }
                else
                    run++;
            }
            return x1;
        }

        public override void OnRender()
        {
            if (CurXL == -1) CurXL = GetXL();
            // The caret is clamped to the line end first, because moving between lines can leave
            // EditX beyond a shorter line.
            if (EditX > CurText.Length) EditX = CurText.Length;
            // Lines are 20 pixels apart, so ts is the count of visible lines: Size.Y 110 gives 5,
            // and EditY 7 with TopY 0 scrolls TopY to 3.
            int ts = (int)(Size.Y - 10) / 20;
            if (EditY - TopY > ts - 1) TopY = EditY - (ts - 1);
            // Scrolling up or left puts the caret two lines or columns in from the edge, clamped
            // at 0. Scrolling down or right keeps it on the last visible line or column.
            if (EditY < TopY) { TopY = EditY - 2; if (TopY < 0) TopY = 0; }
            if (EditX < LeftX) { LeftX = EditX - 2; if (LeftX < 0) LeftX = 0; }
            int xl = CurXL;
            if (EditX - LeftX > xl - 1) LeftX = EditX - (xl - 1);
            ChimpDraw.BlendMode = ChimpBlend.Alpha;
            ChimpDraw.Image(new Vector4(GlobalPos.X, GlobalPos.Y, Size.X, Size.Y), Frame, new Vector4(Color.R, Color.G, Color.B, GlobalAlpha));
            // Text is drawn from 8 pixels in, shifted 15 pixels left per scrolled column. The
            // caret x adds the measured width of the text before the caret.
            int curLen = 8 - (LeftX * 15);
            int x = ((int)GlobalPos.X) + curLen;
            // Spaces are measured as "A", so the caret offset counts each one at a glyph's width.
            string chr2 = EditX < CurText.Length ? CurText.Substring(0, EditX) : CurText; chr2 = chr2.Replace(" ", "A");
            curLen += ChimpDraw.CheckText(chr2).Width;
            int curPos = (0 + 3) + 20 * (EditY - TopY), y = ((int)GlobalPos.Y) + 3;
            GL.Enable(EnableCap.ScissorTest);
            // GL scissor coordinates count from the window bottom, so the top edge is flipped
            // through ChimpApp.H to clip drawing to the widget rectangle.
            GL.Scissor((int)GlobalPos.X, (int)ChimpApp.H - (int)GlobalPos.Y - (int)Size.Y, (int)Size.X, (int)Size.Y);
            Vector4 col = ChimpDraw.TextColor;
            // Text is drawn in black, and the previous text colour is restored afterwards.
            ChimpDraw.TextColor = new Vector4(0, 0, 0, 1);
            // Drawing starts at the first visible line and stops once the next line would start at
            // or below the bottom edge.
            for (int i = TopY; i < mText.Count; i++)
            {
                ChimpDraw.Text(new Vector2(x, y), mText[i]);
                y += 20;
                if (y >= GlobalPos.Y + Size.Y) break;
            }
            ChimpDraw.TextColor = col;
            // The caret is a tinted 3 by 19 pixel quad, drawn only in the on phase of the blink.
            if (TickOn == 1)
                ChimpDraw.Image(new Vector4(GlobalPos.X + curLen, GlobalPos.Y + curPos, 3, 19), Frame, new Vector4(1, 0.2f, 0.1f, 0.5f));
            GL.Disable(EnableCap.ScissorTest);

        }

    }
}
