/*
 * Button widget that draws a shared texture tinted by a colour easing toward the normal, hover or
 * pushed colour, with its text on top. The texture is loaded into a static field by the first
 * button constructed and reused by every later one. OnRender draws with GL immediate calls at
 * GlobalPos. OnSceneRender draws centred on DrawPos.
 */
using OpenTK;
using OpenTK.Graphics;

namespace Chimp.Core
{
    public class UIButton : UIFrame
    {
        private static ChimpTexture2D ButImg;
        public OpenTK.Graphics.Color4 NormalColor = new Color4(0.6f, 0.6f, 0.6f, 0.5f);
        public OpenTK.Graphics.Color4 OverColor = new Color4(0.8f, 0.8f, 0.8f, 0.85f);
        public OpenTK.Graphics.Color4 PushColor = new Color4(1.0f, 1.0f, 1.0f, 0.92f);

        /// <summary>
        /// Passing "-1" as the title keeps UIFrame from building a title bar and buttons for this
        /// button.
        /// </summary>
        public UIButton(float x, float y, float w, float h, string text, ChimpWidget p) : base(x, y, w, h, "-1", p)
        {
            Text = text;

            if (ButImg == null)
            {
                ButImg = new ChimpTexture2D("Res/UI/guibutton2.png");
            }
            Image = ButImg;
        }

        /// <summary>
        /// Blends each channel linearly: t 0 gives c1, t 1 gives c2, and t 0.5 gives the midpoint.
        /// </summary>
        public Color4 LerpColor(Color4 c1, Color4 c2, float t)
        {
            return new Color4(c1.R + ((c2.R - c1.R)*t), c1.G + ((c2.G - c1.G)*t), c1.B + ((c2.B - c1.B)*t),
                              c1.A + ((c2.A - c1.A)*t));
        }

        /// <summary>
        /// Moves Pos to a centre point offset by the parent's Pos plus half this button's size. It
        /// returns this so the call can be chained onto the constructor.
        /// </summary>
        public UIButton IsSceneButton()
        {
            Pos += Parent.Pos + (Size/2);
            return this;
        }

        public override void OnSceneRender()
        {
            Color4 col;
            if (MousePush)
            {
                col = PushColor;
            }
            else if (MouseOver)
            {
                col = OverColor;
            }
            else
            {
                col = NormalColor;
            }
            // Moving 20% of the remaining gap each frame leaves 0.8^n of the gap after n frames,
            // so about 67% of the change is done after 5 frames.
            TargetColor = LerpColor(TargetColor, col, 0.2f);
            ChimpDraw.BlendMode = ChimpBlend.Alpha;
            ChimpText.ChimpTextCache ttx = ChimpDraw.CheckText(Text);
            ChimpDraw.Image(new Vector4(DrawPos.X - (Size.X/2), DrawPos.Y - (Size.Y/2), Size.X, Size.Y),
                            DrawRotation, DrawScale,
                            new Vector4(TargetColor.R, TargetColor.G, TargetColor.B, Alpha), Image, false);
            ChimpDraw.Image(
                            new Vector4(DrawPos.X - (ttx.Width/2), DrawPos.Y - (ttx.Height/2), ttx.Width, ttx.Height),
                            DrawRotation, DrawScale,
                            new Vector4(1, 1, 1, 1), ttx.Visual, true);
        }

        public override void OnRender()
        {
            Color4 col;
            if (MousePush)
            {
                col = PushColor;
            }
            else if (MouseOver)
            {
                col = OverColor;
            }
            else
            {
                col = NormalColor;
            }
            TargetColor = LerpColor(TargetColor, col, 0.2f);
            BeginDraw();
            DrawImage(Image, GlobalPos, Size, TargetColor);
            ChimpDraw.Text(GlobalPos + (Size/2.0f) + ChimpDraw.TextAlign(Text), Text);
        }
    }
}
