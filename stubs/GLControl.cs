// Stand-in for OpenTK's GLControl, which no registry here serves: a Windows Forms control with a
// real OpenGL context, made on Mono's X11 backend for the control's own window.
using System;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        IGraphicsContext context;
        IWindowInfo window;

        public GLControl()
        {
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        static object XplatUIX11(string field)
        {
            Type x = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            return x.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Toolkit.Init();
            // Only an X11 window info is made here, on any platform, unlike OpenTK's GLControl,
            // which picks the one for the running platform.
            window = Utilities.CreateX11WindowInfo((IntPtr)XplatUIX11("DisplayHandle"), (int)XplatUIX11("ScreenNo"),
                Handle, (IntPtr)XplatUIX11("RootWindow"), IntPtr.Zero);
            context = new GraphicsContext(GraphicsMode.Default, window);
            context.MakeCurrent(window);
            ((IGraphicsContextInternal)context).LoadAll();
        }

        public void MakeCurrent()
        {
            context.MakeCurrent(window);
        }

        public void SwapBuffers()
        {
            context.SwapBuffers();
        }
    }
}
