using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Threading;

namespace Chimp.Core
{
	//ChimpUI is the interface for the Chimp UI System
	public static class ChimpUI
	{
		public static ChimpWidget UIRoot{get;set;}
		public static float MX, MY, MZ, XI, YI, ZI;
		/// <summary>
		/// Index 0-2 are the mouse buttons. Push[0] holds the widget that captured the mouse on
		/// press.
		/// </summary>
		public static bool[] BUT = new bool[255];
		public static ChimpWidget[] Push = new ChimpWidget[255];
		public static ChimpWidget Over, Active;
		/// <summary>
		/// Not used below. The update loop sleeps for 1 ms.
		/// </summary>
		private static int TickRate = 35;
		/// <summary>
		/// Guards UIRoot between the update thread, SetPage, RenderUI and ChimpApp's update tick,
		/// in which states build and change their UI.
		/// </summary>
		internal static readonly System.Threading.Mutex UILock = new Mutex();
		
		public static void InitUI()
		{
			// Starts the update thread only once, even if this is called again.
			if(initonce) return;
			ChimpI.Init();
			UpdateThread = new Thread(THREAD_UpdateUI);
			UpdateThread.IsBackground = true;
			UpdateThread.Start();
			initonce = true;
		}
		
		public class JobInputUpdate : ChimpJob
		{
			public override void PerformJob()
			{
				
				while(true)
				{
					Thread.Sleep(8);
				}
			}
		}
		public static ChimpEventHandler Handler = new ChimpEventHandler();
		public static void SetRoot(ChimpWidget w)
		{
			UIRoot = w;
		}
		
		private static Thread UpdateThread;
		public static void SetPage(string path)
		{
			UILock.WaitOne();
			try
			{
				JointNode j = new JointNode(path);
				j.Root.Debug(1);
				ChimpWidget w = ParseNode(j.Root, null);

				UIRoot = w;
			}
			finally
			{
				UILock.ReleaseMutex();
			}
		}
		/// <summary>
		/// Only "Button" builds a widget. For any other name w stays null, and the node's children
		/// are left out with it.
		/// </summary>
		public static ChimpWidget NewWidget(IFNode n)
		{
			ChimpWidget w = null;
			switch(n.Name)
			{
				case "Frame":
					break;
				case "Button":
					UIButton b = new UIButton(0,0,0,0,"", null);
					ParseFrame(n,b);
					w = b;
					break;
				case "SystemWindow":
					break;
			}
			foreach(IFNode n2 in n.Nodes)
			{
				ChimpWidget wn = NewWidget(n2);
				if(w != null && wn != null)
				{
					wn.Parent = w;
					w.Widgets.Add(wn);
				}
			}
			return w;
		}
		private static void ParseFrame(IFNode n, UIFrame f2)
		{
			ParseWidget(n,f2);
			ParseImage(n,f2);
		}
		private static void ParseImage(IFNode n, UIFrame f2)
		{
			if(n.Has("Image"))
			{
				ChimpTexture2D tex = new ChimpTexture2D(n["Image"]);
				f2.Image = tex;
			}
		}
		private static void ParseWidget(IFNode n, ChimpWidget w)
		{
		}
		private static ChimpWidget ParseNode(IFNode n, ChimpWidget p)
		{	
			ChimpWidget w = NewWidget(n);
			
			return w;
		}
		/// <summary>
		/// Needs at least three button values. XI and YI are the movement since the last call. For
		/// example, going from x 100 to 104 gives XI = 4.
		/// </summary>
		public static void SetInput(float x, float y, params bool[] but)
		{
			BUT[0] = but[0];
			BUT[1] = but[1];
			BUT[2] = but[2];
			XI = x-MX;
			YI = y-MY;
			MX = x; MY = y;
		}
		public static void THREAD_UpdateUI()
		{
			while(true)
			{
				UILock.WaitOne();
				if(UIRoot != null)
				{
					ChimpUI.UIRoot.UpdateWidget();
					if(Push[0] == null && UIRoot != null)
					{
						ChimpUI.UIRoot.UIUpdate();
					}
					if(Push[0] != null)
					{
						// On release the widget is exited if the pointer has left it, and then it
						// receives OnMouseUp.
						// Any of the three buttons captures, so the capture ends when all are up.
						if(!ChimpUI.BUT[0] && !ChimpUI.BUT[1] && !ChimpUI.BUT[2])
						{
							if(!Push[0].PointInsideWidget(MX,MY))
							{
								Push[0].OnExit();
								Over = null;
							}
							Push[0].OnMouseUp(0);
							Push[0] = null;
						}
						else
							Push[0].OnMouse(0);
						if(Push[0] != null)
						{
							Push[0].OnMouseMove(MX,MY,XI,YI);
							Push[0].OnUpdate(Vector2.Zero);
						}
					}
				}
				UILock.ReleaseMutex();
					Thread.Sleep(1);
			}
		}
		public static void RenderUI()
		{
			UILock.WaitOne();
			if(UIRoot != null)
				UIRoot.UIRender();
			
			UILock.ReleaseMutex();
			// The cursor triangle is drawn after the lock is released, from MX and MY, which may
			// be changing at the time.
			GL.Begin(BeginMode.Triangles);
			GL.Color4(0.4f,1,1,0.8f);
			GL.Vertex2(MX,MY);
			GL.Color4(0.2f,0.6f,0.6f,0.4f);
			GL.Vertex2(MX+20,MY);GL.Vertex2(MX,MY+20);
			GL.End();
		}
		public static bool initonce = false;
	}
}
