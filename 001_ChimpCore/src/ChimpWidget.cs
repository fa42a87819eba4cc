/*
 * Node of the UI widget tree, whose constructor links each widget to its parent. Position and
 * alpha are relative and are resolved up the parent chain. UpdateWidget eases colour and alpha
 * toward their targets and recurses into children. UIUpdate hit-tests children first, keeps
 * ChimpUI.Over in step with enter and exit, and polls keys. On a fresh button press it captures
 * the pointer in ChimpUI.Push[0]. UIRender draws each widget, then its children in reverse order.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Input;
using System.Collections.Generic;

namespace Chimp.Core
{
	public class ChimpWidget : ChimpBase
	{
		public ChimpWidget(Vector2 pos, Vector2 size, ChimpWidget p)
		{	
			this.Pos = pos;
			this.Size = size;
			// The UI thread may walk the parent's children at any time, so this widget has its own
			// list before it joins them.
			Widgets = new List<ChimpWidget>();
			if(p != null)
			{
				this.Parent = p;
				// The widget is added to both the parent's Widgets and Nodes.
				p.Widgets.Add(this);
				p.Nodes.Add(this);
			}
			Text = "";
			// Alpha starts at 0 and colour at black. UpdateWidget then eases them toward 0.6 and
			// the grey TargetColor, so a new widget fades in.
			Alpha = 0;
			this.Color = Color4.Black;
			TargetAlpha = 0.6f;
			TargetColor = new Color4(0.35f,0.35f,0.35f,0.35f);
		}
		public ChimpWidget Parent
		{get;set;}
		public List<ChimpWidget> Widgets
		{get;set;}
		
		public float Alpha
		{get;set;}
		public float TargetAlpha
		{get;set;}
		public Vector2 GlobalPos
		{
			get
			{
				// Sums Pos up to the root: a parent at (10,20) and a child Pos of (5,5) give
				// (15,25).
				Vector2 v = Vector2.Zero;
				if(Parent != null)
					v = Parent.GlobalPos;
				return Pos + v;
			}
		}
		public float GlobalAlpha
		{
			get
			{
				// Multiplies alpha down the chain: a parent at 0.5 and a child at 0.6 give 0.3.
				float f = 1;
				if(Parent!=null)
					f = Parent.GlobalAlpha;
				return f*this.Alpha;
			}
		}
		public float AlphaSpeed = 0.01f;
		
		public Color4 Color
		{get;set;}
		public Color4 TargetColor
		{get;set;}
		public float ColorSpeed = 0.02f;
		
		public string Text
		{get; set;}
		
		//Passes id message to Object & Parent, calls OnNotify
		public string NotifyParent(string id, string msg, ChimpWidget w, params object[] dat)
		{
			// The root's OnNotify text comes first: a root returning "a" and this widget returning
			// "b" give "ab".
			string s = "";
			if(Parent != null)
				s = Parent.NotifyParent(id,msg,w,dat);
			return s + OnNotify(id,msg,w,dat);
		}
		public virtual string OnNotify(string id, string msg, ChimpWidget w, params object[] dat)
		{
			return "";
		}
		public void UpdateWidget()
		{
			Color4 c = Color;
			// Each call closes ColorSpeed (2%) of the gap in each channel. The colour's own A is
			// set to 1, so TargetColor's A is not used.
			float r = c.R + (TargetColor.R-c.R) * ColorSpeed;
			float g = c.G + (TargetColor.G-c.G) * ColorSpeed;
			float b = c.B + (TargetColor.B-c.B) * ColorSpeed;
			
			
			Color = new Color4(r,g,b,1);
			
			// From 0 toward 0.6 at speed 0.01 this gives 0.006, then 0.01194.
			Alpha += (TargetAlpha - Alpha) * AlphaSpeed;
			foreach(ChimpWidget wid in Widgets.ToArray())
			{
				wid.UpdateWidget();
			}
		}
		public virtual void OnEnter()
		{
		}
		public virtual void OnExit()
		{
		}
		public virtual void OnWithin()
		{
			
		}
		//Mouse Methods
		public virtual void OnMouseMove(float x, float y, float xi, float yi)
		{
			
		}
		public virtual void OnMouseDown(int b)
		{
			
		}
		public virtual void OnMouseUp(int b)
		{
			
		}
		public virtual void OnMouse(int b)
		{
			
		}
		
		//Keyboard Methods
		public virtual void OnKeyDown(Key key)
		{
		}
		public virtual void OnKeyUp(Key key)
		{
		}
		public virtual void OnKey(Key key)
		{
			
		}	
		/// <summary>
		/// Keys this widget last saw held. OnKeyDown fires once on the press, OnKey on every poll
		/// while held, and OnKeyUp once on release.
		/// </summary>
		Dictionary<Key,bool> LastKey = new Dictionary<Key, bool>();
		/// <summary>
		/// Called only from UIUpdate while the pointer is inside, so a release made elsewhere is
		/// reported the next time this widget is polled.
		/// </summary>
		public void CheckKey(Key k)
		{
			if(ChimpI.IsKeyDown(k))
			{
				if(!LastKey.ContainsKey(k))
				{
					OnKeyDown(k);
					LastKey.Add(k,true);
				}
				OnKey(k);
			}
			else
			{
				if(LastKey.ContainsKey(k))
				{
					OnKeyUp(k);
					LastKey.Remove(k);
				}
			}
		}
		/// <summary>
		/// Button states last seen here, refreshed only while the pointer is inside, so a press
		/// edge is measured against them.
		/// </summary>
		bool[] TmpBut = new bool[255];
		/// <summary>
		/// Children are checked before the parent. The first child that returns true stops the
		/// walk, so the deepest hit gets the input. Like UpdateWidget, it walks a copy, as the game
		/// adds and removes widgets while the UI thread runs.
		/// </summary>
		public bool UIUpdate()
		{
			foreach(ChimpWidget w2 in Widgets.ToArray())
			{
				if(w2.UIUpdate())
					return true;
			}
			
			if(!PointInsideWidget(ChimpUI.MX,ChimpUI.MY))
			{
				if(ChimpUI.Over == this)
				{
					OnExit();
					ChimpUI.Over = null;
				}
				return false;
			}
			else
			{
				if(ChimpUI.Over != this)
				{
					// OnEnter runs on this widget before the old Over gets OnExit.
					OnEnter();
					
					if(ChimpUI.Over != null)
					{
						ChimpUI.Over.OnExit();
						ChimpUI.Over = null;
					}
					ChimpUI.Over = this;
				}
				else
				{
					OnWithin();
					
				}
			}
			CheckKey(Key.A);
			CheckKey(Key.B);
			CheckKey(Key.C);
			CheckKey(Key.D);
			CheckKey(Key.E);
			CheckKey(Key.F);
			CheckKey(Key.G);
			CheckKey(Key.H);
			CheckKey(Key.I);
			CheckKey(Key.J);
			CheckKey(Key.K);
			CheckKey(Key.L);
			CheckKey(Key.M);
			CheckKey(Key.N);
			CheckKey(Key.O);
			CheckKey(Key.P);
			CheckKey(Key.Q);
			CheckKey(Key.R);
			CheckKey(Key.S);
			CheckKey(Key.T);
			CheckKey(Key.U);
			CheckKey(Key.V);
			CheckKey(Key.W);
			CheckKey(Key.X);
			CheckKey(Key.Y);
			CheckKey(Key.Z);
			
			CheckKey(Key.ShiftLeft);
			CheckKey(Key.ShiftRight);
			CheckKey(Key.Space);
			CheckKey(Key.Enter);
			CheckKey(Key.Delete);
			CheckKey(Key.BackSpace);
			CheckKey(Key.Comma);
			CheckKey(Key.Period);
			
			CheckKey(Key.Number0);
			CheckKey(Key.Number1);
			CheckKey(Key.Number2);
			CheckKey(Key.Number3);
			CheckKey(Key.Number4);
			CheckKey(Key.Number5);
			CheckKey(Key.Number6);
			CheckKey(Key.Number7);
			CheckKey(Key.Number8);
			CheckKey(Key.Number9);
			
			CheckKey(Key.Minus);
			CheckKey(Key.Plus);
			CheckKey(Key.Slash);
			
			CheckKey(Key.Left);
			CheckKey(Key.Right);
			CheckKey(Key.Up);
			CheckKey(Key.Down);
			
			for(int i = 0; i < 3; i++)
			{
				if(ChimpUI.BUT[i] && !TmpBut[i])
				{
					OnMouseDown(i);
					// This capture makes ChimpUI's thread send mouse events to this widget and
					// skip UIUpdate until all three buttons are up.
					ChimpUI.Push[0] = this;
				}
				TmpBut[i] = ChimpUI.BUT[i];
				
			}
			
			// The base OnUpdate returns true, so a hit widget stops its parents and later siblings
			// from being checked.
			return OnUpdate(Vector2.Zero);
		}
		private void DoMouseMove()
		{
			OnMouseMove(ChimpUI.MX - GlobalPos.X,ChimpUI.MY - GlobalPos.Y,
			            ChimpUI.XI, ChimpUI.YI);
		}
		
		public void UIRender()
		{
			if(!NoRender)
			{
				ChimpUI.Handler.OnBeforeRender(this);
				OnRender();
				ChimpUI.Handler.OnAfterRender(this);
			}
			// Children are drawn last index first, so Widgets[0] ends on top, which matches
			// UIUpdate testing Widgets[0] first. NoRender hides only this widget, not its
			// children.
			for(int i = 0; i < Widgets.Count; i++)
			{
				Widgets[Widgets.Count-1-i].UIRender();
			}
		}
		public bool NoRender = false;
		public bool Entered = false;
		public virtual bool PointInsideWidget(float x, float y)
		{
			Vector2 gp = GlobalPos;
			// Edges count as inside: GlobalPos (10,10) with Size (20,5) contains (30,15).
			if( x >= gp.X &&
				y >= gp.Y && 
				x <= gp.X + Size.X &&
				y <= gp.Y + Size.Y)
				return true;
			return false;
		}
		public override bool OnUpdate (Vector2 pos)
		{
			//This must be the base. ChimpUI's thread updates its own root before this call.
			if(Parent == null && ChimpUI.UIRoot != this)
			{
				UpdateWidget();
			}
			return true;
		}
		public virtual void OnRender()
		{
		}
		public virtual void OnSceneRender()
		{
		}
		public override void OnDraw (Vector2 pos)
		{
			OnSceneRender();
		}
	}
}
