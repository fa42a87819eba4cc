/*
 * Keeps a global snapshot of keyboard and mouse state, fed by the running app's window events.
 * Nothing is recorded until Init has run while ChimpApp.Cur is set. Init subscribes the private
 * handlers, which mark each key and button as pressed or released in static dictionaries and track
 * the pointer position and how far it last moved. Each mouse move and button change is then pushed
 * to ChimpUI through ToUI, while key state is only read back through IsKeyDown.
 */
using System.Collections.Generic;
using OpenTK.Input;

namespace Chimp.Core
{
	public class ChimpI
	{
		static Dictionary<MouseButton, bool> Buttons = new Dictionary<MouseButton, bool>();
		static Dictionary<Key, bool> Keys = new Dictionary<Key, bool>();
		public static float mMX = 0;
		public static float mMY = 0;
		public static float mXI = 0;
		public static float mYI = 0;
		static MouseDevice Mouse;
		static bool initdone;
		
		/// <summary>
		/// Hooks the running window's keys and mouse once. The IDE viewport has no ChimpApp and feeds
		/// ChimpUI itself.
		/// </summary>
		public static void Init()
		{
			// Returning while ChimpApp.Cur is null leaves initdone false, so a later call made
			// once the app exists still hooks the events. The flag then stops a second
			// subscription, which would make every handler fire twice.
			if (initdone || ChimpApp.Cur == null)
				return;
			ChimpApp.Cur.KeyDown += Keyboard_KeyDown;
			ChimpApp.Cur.KeyUp += Keyboard_KeyUp;
			ChimpApp.Cur.MouseDown += ButtonDown;
			ChimpApp.Cur.MouseUp += Mouse_ButtonUp;
			ChimpApp.Cur.MouseMove += Mouse_Move;
			initdone = true;
		}
		static void Mouse_Move(object sender, MouseMoveEventArgs e)
		{
			// The increment is measured from the last reported position, so the first move after
			// start reports its offset from 0,0.
			mXI = e.X - mMX;
			mYI = e.Y - mMY;
			mMX = e.X;
			mMY = e.Y;
			ToUI();
		}
		/// <summary>
		/// The UI reads the left, right and middle buttons as BUT[0], BUT[1] and BUT[2].
		/// </summary>
		static void ToUI()
		{
			ChimpUI.SetInput(mMX, mMY, IsMouseDown(MouseButton.Left), IsMouseDown(MouseButton.Right), IsMouseDown(MouseButton.Middle));
		}
		static void Keyboard_KeyUp(object obj, KeyboardKeyEventArgs e)
		{
			if (Keys.ContainsKey(e.Key))
				Keys.Remove(e.Key);
			Keys.Add(e.Key, false);
		}
		static void Keyboard_KeyDown(object obj, KeyboardKeyEventArgs e)
		{
			if (Keys.ContainsKey(e.Key))
				Keys.Remove(e.Key);
			Keys.Add(e.Key, true);
		}
		static void Mouse_ButtonUp(object sender, OpenTK.Input.MouseButtonEventArgs e)
		{
			Buttons.Remove(e.Button);
			Buttons.Add(e.Button, false);
			ToUI();
		}
		public static void ButtonDown(object obj, MouseButtonEventArgs evt)
		{
			if (Buttons.ContainsKey(evt.Button))
				Buttons.Remove(evt.Button);
			Buttons.Add(evt.Button, true);
			ToUI();
		}
		public static void ButtonUp(object obj, MouseButtonEventArgs evt)
		{ 
		}
		public static bool IsMouseDown(MouseButton button)
		{
			if (Buttons.ContainsKey(button) && Buttons[button])
				return true;
			return false;
		}
		public static bool IsKeyDown(Key key) 
        {
			if (!Keys.ContainsKey(key))
				return false;
			return Keys[key]; 
		}
		public static float MouseX() { return mMX; }
		public static float MouseY() { return mMY; }
		public static float MouseXI() { return mXI; }
		public static float MouseYI() { return mYI; }
	}
}
