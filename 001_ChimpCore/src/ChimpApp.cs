/*
 * Runs the engine's main window. It keeps a stack of registered states and, each frame, updates
 * and draws the top one along with every transient in TList. It also sets up a pixel-space 2D
 * projection. States are registered by id into States, then pushed or popped; only the top of
 * ActiveState is updated and drawn, and the state below it gets OnPause and OnResume around it.
 * Updates run under ChimpUI.UILock, and a delayed push takes the place of a whole update. Most
 * fields are static, so Cur, W, H and Mid describe the last window reset or resized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using OpenTK.Graphics;

namespace Chimp.Core
{
	public class ChimpApp : GameWindow
	{

		#region Properties

		public static ChimpRenderTarget FrameBufferTarget;
		public static ChimpTexture2D FrameBuffer;
		public static ChimpTextureDepth FrameDepth;

		public static ChimpApp Cur = null;
		public static double FrameTime = 0;

		/// <summary>
		/// Stack of active states; the last element is the top that CurState returns and the only
		/// state updated and drawn.
		/// </summary>
		public static List<ChimpState> ActiveState = new List<ChimpState>();
		/// <summary>
		/// Id queued by PushStateDelayed; an empty string means nothing is queued, and a second
		/// call before the next update replaces the first id.
		/// </summary>
		static string DelayState = "";
		public static Dictionary<string, ChimpState> States = new Dictionary<string, ChimpState>();

		public List<ChimpScreenFilter> Filters { get; set; } = new List<ChimpScreenFilter>();

		public static float W = 0;
		public static float H = 0;

		/// <summary>
		/// Computed while W and H are still 0, so it is (0,0) until ResetGL or OnResize recomputes
		/// it as the window centre, e.g. (400,300) for 800×600.
		/// </summary>
		public static Vector2 Mid = new Vector2(W / 2, H / 2);

		#endregion

		#region Transients

		/// <summary>
		/// Transients added here are updated after the current state in every normal update and
		/// drawn after it in every frame.
		/// </summary>
		public static List<ChimpTransient> TList = new List<ChimpTransient>();

		public static void BeginTransient (ChimpTransient t)
		{
			TList.Add (t);
		}

		#endregion

		#region Basics

		public ChimpApp()
			: base(800, 600, GraphicsMode.Default, "OpenTK Quick Start Sample")
		{

			VSync = VSyncMode.Off;

			W = 800;
			H = 600;
			ResetEngine();
		}

		public ChimpApp(int width, int height, string title, bool full)
			: base(width, height, GraphicsMode.Default, title, (full) ? GameWindowFlags.Fullscreen : GameWindowFlags.Default)
		{
			VSync = VSyncMode.Off;
			W = width;
			H = height;
			ResetEngine();
		}

		#region States

		public static ChimpState CurState
		{
			get
			{
				if (ActiveState.Count == 0)
				{
					return null;
				}
				return ActiveState[ActiveState.Count - 1];
			}
		}

		/// <summary>
		/// Registering an id already in States first drops the old entry, popping it if it is on
		/// top, so Add does not throw on a repeated id.
		/// </summary>
		public static void RegState(string id, ChimpState s)
		{
			CheckState(id);
			States.Add(id, s);
		}

		/// <summary>
		/// Only the top of the stack is compared, so a state lower in ActiveState stays there after
		/// its id is removed.
		/// </summary>
		public static void CheckState(string id)
		{
			if (States.ContainsKey(id))
			{
				if (CurState == States[id])
				{
					PopState();
				}
				States.Remove(id);
			}
		}
		/// <summary>
		/// Same as the other RegState with the arguments swapped.
		/// </summary>
		public static void RegState(ChimpState s, string id)
		{
			CheckState(id);
			States.Add(id, s);
		}

		/// <summary>
		/// Takes effect at the start of the next OnUpdateFrame, inside the UI lock.
		/// </summary>
		public static void PushStateDelayed(string id)
		{
			DelayState = id;
		}

		/// <summary>
		/// The id must be registered, or the Dictionary indexer throws KeyNotFoundException after
		/// the old top has already had OnPause called. ChimpUI.Push[0], Over and UIRoot are set to
		/// null before the new state's OnStart runs.
		/// </summary>
		public static void PushState(string id)
		{
			Console.WriteLine("Pushing:" + id);
			if (ActiveState.Count != 0)
			{
				ActiveState[ActiveState.Count - 1].OnPause();
			}
			ChimpState s = States[id];
			ActiveState.Add(s);
			ChimpUI.Push[0] = null;
			ChimpUI.Over = null;
			ChimpUI.UIRoot = null;
			s.OnStart();
		}

		/// <summary>
		/// Calls OnStop on the top, removes it, then calls OnResume on the new top if one remains;
		/// an empty stack is a no-op.
		/// </summary>
		public static void PopState()
		{
			if (ActiveState.Count == 0)
			{
				return;
			}
			CurState.OnStop();

			// The top entry goes, even when the same state is also lower in the stack.
			ActiveState.RemoveAt(ActiveState.Count - 1);
			if (CurState != null)
			{
				CurState.OnResume();
			}

		}
		#endregion

		public void ResetEngine()
		{
			// ResetEngine makes this window the static Cur before the GL setup runs.
			Cur = this;
			ResetGL();
		}
		public static bool initonce = false;
		/// <summary>
		/// Re-runs input, text, UI and draw setup on every call, but the job system only on the
		/// first, guarded by initonce. Depth testing is enabled and then DoGL turns it off again,
		/// so it ends disabled.
		/// </summary>
		public static void ResetGL()
		{
			ChimpI.Init(); 
			ChimpText.Init();
			GL.ClearColor(System.Drawing.Color.Black);
			if (!initonce)
			{
				ChimpJob.InitJobSystem();
			}
			Mid = new Vector2(W / 2, H / 2);
			ChimpUI.InitUI();
			ChimpDraw.InitChimpDraw();
			initonce = true;
			GL.ClearColor(System.Drawing.Color.Black);
			GL.Enable(EnableCap.DepthTest);
			DoGL();
		}

		#region Filters
		public ChimpScreenFilter AddFilter(ChimpScreenFilter f)
		{
			Filters.Add(f); return f;
		}
		#endregion

		/// <summary>
		/// DoInit runs after the clear colour and depth test are set; the base DoInit calls DoGL,
		/// which turns depth testing back off.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			GL.ClearColor(System.Drawing.Color.Black);
			GL.Enable(EnableCap.DepthTest);
			DoInit();
		}

		/// <summary>
		/// Runs once when the window loads; a program overrides it to register and push its states.
		/// </summary>
		public virtual void DoInit()
		{
			DoGL();
		}

		public virtual void DoUpdate()
		{
		}

		public virtual void DoPreRender()
		{
		}

		public virtual void DoPostRender()
		{
		}

		/// <summary>
		/// Copies the new client size into the static W, H and Mid, then rebuilds the viewport and
		/// projection.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			W = ClientSize.Width;
			H = ClientSize.Height;
			Mid = new Vector2(W / 2, H / 2);
			DoGL();
		}
		/// <summary>
		/// Maps one unit to one pixel with the origin at top-left and y growing downward (left 0,
		/// right W, bottom H, top 0). Depth writes and depth testing are turned off, so draw order
		/// alone decides what ends up on top.
		/// </summary>
		public static void DoGL()
		{
			GL.Viewport(new Rectangle(0, 0, (int)W, (int)H));
			GL.MatrixMode(MatrixMode.Projection);
			GL.LoadIdentity();

			Matrix4 OtM = Matrix4.CreateOrthographicOffCenter(0, W, H, 0, -1, 1);
			GL.LoadMatrix(ref OtM);

			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();
			GL.DepthMask(false);
			GL.Disable(EnableCap.DepthTest);
		}

		/// <summary>
		/// On a frame where a delayed push is pending, the push replaces the normal update:
		/// DoUpdate, the state's OnUpdate and the transients are skipped, and FrameTime keeps its
		/// previous value.
		/// </summary>
		protected override void OnUpdateFrame(FrameEventArgs e)
		{
			if (ChimpI.IsKeyDown(Key.Escape))
			{
				Exit();
			}

			// The whole update body runs while ChimpUI.UILock is held; it is released at the end.
			ChimpUI.UILock.WaitOne();
			if (DelayState != "")
			{
				string s = DelayState;
				DelayState = "";
				PushState(s);
			}
			else
			{
				FrameTime = e.Time;
				DoUpdate();

				if (CurState != null)
				{
					CurState.OnUpdate();
				}
				foreach (ChimpTransient t in TList)
				{
					t.OnUpdate();
				}
			}
			ChimpUI.UILock.ReleaseMutex();
		}

		/// <summary>
		/// Frame counts frames since the last report. When TickCount passes NextTick, the count
		/// becomes Fps and is printed, so 60 frames in a second prints FPS:60. NextTick starts at
		/// 0, so the first frame reports at once.
		/// </summary>
		int Fps = 0;
		int Frame = 0;
		int NextTick = 0;

		protected override void OnRenderFrame(FrameEventArgs e)
		{
			// The pre- and post-render hooks run before the current state and the transients draw,
			// so the state is drawn over whatever the hooks draw.
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);


			if (Filters.Count > 0)
			{
				DoPreRender();

				foreach (ChimpScreenFilter f in Filters)
				{
				}
				DoPostRender();
			}
			else
			{
				DoPreRender();
				DoPostRender();
			}
			if (CurState != null)
			{
				CurState.OnDraw();
			}
			foreach (ChimpTransient t in TList)
			{
				t.OnDraw();

			}



			Frame++;
			if (Environment.TickCount > NextTick)
			{
				Fps = Frame;
				NextTick = Environment.TickCount + 1000;
				Frame = 0;
				Console.WriteLine("FPS:" + Fps);
			}
			this.SwapBuffers();
		}
		#endregion
	}
}
