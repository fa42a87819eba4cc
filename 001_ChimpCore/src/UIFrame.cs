/*
 * Window frame widget that draws a background image and can carry a title bar, hide, close and
 * resize buttons. The background can optionally be drawn through a distortion pass that uses the
 * scene framebuffer texture. Dragging works through notifications: while a widget is pushed,
 * OnMouseMove sends the mouse delta to its parent as "Drag". OnNotify then moves the frame for the
 * title bar, or grows it and shifts the other buttons for the resize button. OnRender draws at
 * GlobalPos, while OnSceneRender draws centred on DrawPos.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Chimp.Core
{
    public class UIFrame : ChimpWidget
    {
        public UIButton CloseBut;
        public ChimpTexture2D Distort;
        public UIButton HideBut;
        public bool IsActive;
        public bool MouseOver;
        public bool MousePush;

        public UIButton ResizeBut;

        public UIButton TitleBar;
        /// <summary>
        /// px and py hold the mouse position at the previous move while pushed. fp marks whether
        /// they have been taken since the last mouse-up.
        /// </summary>
        private float px, py;

        private bool fp;

        /// <summary>
        ///     A windowed, resizeable frame.
        /// </summary>
        public UIFrame(float x, float y, float w, float h, ChimpTexture2D img, ChimpWidget p) : base(new Vector2(x, y),
                                                                                                     new Vector2(w, h),
                                                                                                     p)
        {
            // Uses the image as given and does not load a distortion texture. Without a title, no
            // buttons are built.
            Image = img;
            DistortBG = false;
            NoRender = false;
        }

        /// <summary>
        ///     A Windowed, moveable, and resizeable frame.
        /// </summary>
        public UIFrame(float x, float y, float w, float h, string title) : base(new Vector2(x, y), new Vector2(w, h),
                                                                                null)
        {
            Text = title;
            // Each titled frame constructs its own ChimpTexture2D objects, but the path cache lets
            // them share the GL textures.
            Image = new ChimpTexture2D("Res/UI/guiframe1.png");
            Distort = new ChimpTexture2D("Res/UI/framenorm1.jpg");
            // A "-1" title skips building the title bar and buttons; UIButton relies on this.
            if (title != "-1")
            {
                Rebuild(w, h, title, true);
            }
            // Runs after Rebuild and moves the root frame's Pos from its top-left to its centre.
            // For example, (10,20) with size 200x100 becomes (110,70), matching the centred scene
            // drawing.
            Pos += new Vector2(Size.X/2, Size.Y/2);
            DistortBG = true;
        }

        public UIFrame(float x, float y, float w, float h, string title, ChimpWidget p)
            : base(new Vector2(x, y), new Vector2(w, h), p)
        {
            Text = title;
            Image = new ChimpTexture2D("Res/UI/guiframe1.png");
            Distort = new ChimpTexture2D("Res/UI/framenorm1.jpg");
            if (title != "-1")
            {
                // A child frame builds plain UI buttons rather than scene buttons, and keeps Pos
                // at its top-left.
                Rebuild(w, h, title, false);
            }
            DistortBG = true;
        }

        public ChimpTexture2D Image { get; set; }
        public bool DistortBG { get; set; }

        /// <summary>
        /// Takes any existing buttons out of Widgets before building new ones. Layout follows the
        /// width: on a 200-wide frame the title bar spans 154 from x 2, hide sits at 156, close at
        /// 178, and resize at (182, h-18).
        /// </summary>
        private void Rebuild(float w, float h, string title, bool scene)
        {
            if (Widgets.Contains(TitleBar))
            {
                Widgets.Remove(TitleBar);
            }
            if (Widgets.Contains(HideBut))
            {
                Widgets.Remove(HideBut);
            }
            if (Widgets.Contains(CloseBut))
            {
                Widgets.Remove(CloseBut);
            }
            if (Widgets.Contains(ResizeBut))
            {
                Widgets.Remove(ResizeBut);
            }

            //scene or ui
            if (scene)
            {
                // Still runs while this frame's Pos is its top-left, so each scene button is
                // offset from that corner.
                TitleBar = new UIButton(2f, 2f, w - 46.0f, 15f, title, this).IsSceneButton();
                HideBut = new UIButton(w - 44, 2f, 20f, 15f, "v", this).IsSceneButton();
                CloseBut = new UIButton(w - 22, 2f, 20f, 15f, "x", this).IsSceneButton();
                ResizeBut = new UIButton(w - 18, h - 18, 18f, 15f, "X", this).IsSceneButton();
            }
            else
            {
                TitleBar = new UIButton(2.0f, 2.0f, w - 46.0f, 15.0f, title, this);
                HideBut = new UIButton(w - 44, 2.0f, 20.0f, 15.0f, "v", this);
                CloseBut = new UIButton(w - 22, 2.0f, 20.0f, 15.0f, "x", this);
                ResizeBut = new UIButton(w - 18, h - 18, 18.0f, 15.0f, "X", this);
            }
        }

        public override void OnEnter()
        {
            MouseOver = true;
        }

        public override void OnExit()
        {
            MouseOver = false;
        }

        /// <summary>
        /// Every move is also passed to the handler. On the first move after a push, fp is false,
        /// so px and py take the current mouse position and the first delta sent is zero. Later
        /// moves send the change since the previous move.
        /// </summary>
        public override void OnMouseMove(float x, float y, float xi, float yi)
        {
            ChimpUI.Handler.OnMouseMove(this, x, y, xi, yi);

            if (MousePush == true)
            {
                if (fp == false)
                {
                    px = ChimpUI.MX;
                    py = ChimpUI.MY;
                    fp = true;
                }
                // Notifies the parent, so a title bar or resize button drags the frame that owns
                // it.
                NotifyParent("Drag", "Move", this, ChimpUI.MX - px, ChimpUI.MY - py);


                px = ChimpUI.MX;
                py = ChimpUI.MY;
            }
        }

        /// <summary>
        /// dat must hold boxed floats for x and y; unboxing any other numeric type throws. A resize
        /// by (dx,dy) grows the frame and moves the resize button by both values, widens the title
        /// bar by dx, and shifts hide and close right by dx. Every message returns an empty string.
        /// </summary>
        public override string OnNotify(string id, string msg, ChimpWidget w, params object[] dat)
        {
            switch (id)
            {
                case "Drag":
                    if (w == TitleBar)
                    {
                        Pos = new Vector2(Pos.X + (float)dat[0], Pos.Y + (float)dat[1]);
                    }
                    if (w == ResizeBut)
                    {
                        Size += new Vector2((float) dat[0], (float) dat[1]);
                        TitleBar.Size = new Vector2(TitleBar.Size.X + (float) dat[0], TitleBar.Size.Y);
                        CloseBut.Pos = new Vector2(CloseBut.Pos.X + (float) dat[0], CloseBut.Pos.Y);
                        HideBut.Pos = new Vector2(HideBut.Pos.X + (float) dat[0], HideBut.Pos.Y);
                        ResizeBut.Pos += new Vector2((float) dat[0], (float) dat[1]);
                    }
                    break;
            }
            return "";
        }


        public override void OnMouseDown(int b)
        {
            MousePush = true;
            ChimpUI.Handler.OnMouseDown(this, b);
        }

        /// <summary>
        /// OnClick fires before OnMouseUp. Clearing fp makes the next drag start from a fresh mouse
        /// position.
        /// </summary>
        public override void OnMouseUp(int b)
        {
            MousePush = false;
            ChimpUI.Handler.OnClick(this, b);
            ChimpUI.Handler.OnMouseUp(this, b);
            fp = false;
        }

        public override void OnSceneRender()
        {
            ChimpDraw.BlendMode = ChimpBlend.Alpha;
            // Alpha and Color are reset to opaque white on each scene draw, so earlier values do
            // not affect this pass; the distortion strength is therefore 0.02.
            Alpha = 1.0f;
            Color = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
            // As in OnRender, DistortBG takes the distortion path.
            if (DistortBG)
            {
                ChimpDraw.ImageDistort(
                                       new Vector4(DrawPos.X - (Size.X/2), DrawPos.Y - (Size.Y/2), Size.X, Size.Y),
                                       DrawRotation, DrawScale,
                                       new Vector4(Color.R, Color.G, Color.B, Alpha),
                                       ChimpScene.FBTex,
                                       Image, Distort, 0.02f*Alpha);
            }
            else
            {
                ChimpDraw.Image(
                                new Vector4(DrawPos.X - (Size.X/2), DrawPos.Y - (Size.Y/2), Size.X, Size.Y),
                                DrawRotation, DrawScale,
                                new Vector4(Color.R, Color.G, Color.B, Alpha),
                                Image, true);
            }
        }

        public override void OnRender()
        {
            ChimpDraw.BlendMode = ChimpBlend.Alpha;
            if (DistortBG)
            {
                DrawImageDistort(ChimpScene.FBTex, Image, Distort, GlobalPos, Size,
                                 new Color4(Color.R, Color.G, Color.B, Alpha), 0.02f*Alpha);
            }
            else
            {
                // BeginDraw sets the GL colour and blending, and turns off depth and alpha tests,
                // before the immediate-mode quad is drawn.
                BeginDraw();
                DrawImage(Image, GlobalPos, Size);
            }
        }

        public void DrawImage(ChimpTexture2D Image, Vector2 gp, Vector2 Size)
        {
            DrawImage(Image, gp, Size, new Color4(1, 1, 1, 1));
        }

        public void DrawImageDistort(ChimpTexture2D src, ChimpTexture2D Image, ChimpTexture2D distort, Vector2 gp,
                                     Vector2 Size, Color4 col, float df)
        {
            ChimpDraw.ImageDistort(
                                   new Vector4(gp.X, gp.Y, Size.X, Size.Y), 0, 1.0f, new Vector4(col.R, col.G, col.B,
                                                                                                 col.A), src, Image,
                                   distort, df);
        }

        /// <summary>
        /// Draws a quad from gp to gp+Size using the full 0..1 texture range, binding unit 0 only
        /// when an image is given.
        /// </summary>
        public void DrawImage(ChimpTexture2D Image, Vector2 gp, Vector2 Size, Color4 col)
        {
            if (Image != null)
            {
                Image.Bind(0);
            }
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0, 0);
            GL.Vertex2(gp);
            GL.TexCoord2(1, 0);
            GL.Vertex2(gp.X + Size.X, gp.Y);
            GL.TexCoord2(1, 1);
            GL.Vertex2(gp + Size);
            GL.TexCoord2(0, 1);
            GL.Vertex2(gp.X, gp.Y + Size.Y);
            GL.End();

            if (Image != null)
            {
                Image.Unbind(0);
            }
        }

        public void BeginDraw()
        {
            GL.Color4(Color.R, Color.G, Color.B, GlobalAlpha);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Disable(EnableCap.AlphaTest);
            GL.Disable(EnableCap.DepthTest);
        }
    }
}
