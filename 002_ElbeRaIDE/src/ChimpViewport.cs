/*
 * Runs the engine inside an OpenTK GL control. Mouse handlers write position deltas and button
 * flags into static ChimpUI fields. A 16 ms timer calls OnUpdate on the current state and every
 * transient, then calls Refresh, which raises OnPaint to clear, draw the same objects and swap
 * buffers. The first paint makes the context current and resets the engine.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Chimp.Core;

namespace ElbeRaIDE
{
    public partial class ChimpViewport : GLControl
    {
        /// <summary>
        /// Static, so once any viewport has reset the engine, later instances skip that step and
        /// OnResize works for all of them.
        /// </summary>
        static bool Created = false;

        public ChimpViewport()
        {
            InitializeComponent();
        }

        public static void ResetEngine()
        {
            ChimpApp.ResetGL();
            ChimpApp.ActiveState.Clear();
        }

        public void ResetChimp()
        {
            ChimpApp.ActiveState.Clear();
        }

        protected override void OnResize(EventArgs e)
        {
            // A resize can arrive before the first paint has made the context current, so GL calls
            // wait until then.
            if (!Created) return;
            ChimpApp.W = ClientSize.Width;
            ChimpApp.H = ClientSize.Height;
            ChimpApp.DoGL();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            ChimpUI.XI = 0;
            ChimpUI.YI = 0;
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // The delta is the motion since the previous event: if MX was 100 and e.X is 105, then
            // XI becomes 5.
            ChimpUI.XI = e.X - ChimpUI.MX; ChimpUI.YI = e.Y - ChimpUI.MY;
            ChimpUI.MX = e.X; ChimpUI.MY = e.Y;
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    // Index 0 holds the left button and 1 the right; other buttons leave BUT
                    // unchanged.
                    ChimpUI.BUT[0] = true;
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    ChimpUI.BUT[1] = true;
                    break;
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    ChimpUI.BUT[0] = false;
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    ChimpUI.BUT[1] = false;
                    break;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            if (!DesignMode)
            {
                
                ChimpApp.W = ClientSize.Width;
                ChimpApp.H = ClientSize.Height;

                if (!Created)
                {
                    this.MakeCurrent();
                    ResetEngine();
                    Created = true;
                }

                if (!DesignMode)
                {
                    GL.Clear(ClearBufferMask.ColorBufferBit);

                    if (ChimpApp.CurState != null) ChimpApp.CurState.OnDraw();

                    foreach (ChimpTransient c in ChimpApp.TList)
                    {
                        c.OnDraw();
                    }

                    SwapBuffers();

                    // Zeroing after each frame means the states see each mouse delta in one update
                    // only.
                    ChimpUI.XI = 0;
                    ChimpUI.YI = 0;
                }
            }
        }

        void UpdateChimp()
        {
            if (ChimpApp.CurState != null) ChimpApp.CurState.OnUpdate();

            foreach (ChimpTransient c in ChimpApp.TList)
            {
                c.OnUpdate();
            }

            this.Refresh();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            UpdateChimp();
        }
    }
}
