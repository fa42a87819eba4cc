/*
 * Text label widget with a fixed 128x30 size. It draws its string at GlobalPos when rendered in
 * the UI, or as a centred cached text image when rendered in the scene. Hit testing succeeds only
 * when IsLink is set, so a plain label never reports a point inside it.
 */
#region --- Using Directive ---
using OpenTK;
using OpenTK.Graphics;

#endregion

namespace Chimp.Core
{
    public class UILabel : ChimpWidget
    {
        public bool IsLink;

        public UILabel(float x, float y, string txt, ChimpWidget p) : base(new Vector2(x, y), new Vector2(128, 30), p)
        {
            Text = txt;
            Color = new Color4(1f, 1f, 1f, 1.0f);
            Alpha = 1.0f;
        }

        public override bool PointInsideWidget(float x, float y)
        {
            return (IsLink && base.PointInsideWidget(x, y));
        }

        public override void OnRender()
        {
            // The UI path uses GlobalAlpha, whereas the scene path below uses Alpha.
            ChimpDraw.TextColor = new Vector4(Color.R, Color.G, Color.B, GlobalAlpha);
            ChimpDraw.Text(GlobalPos, Text);
        }

        public override void OnSceneRender()
        {
            ChimpText.ChimpTextCache ttx = ChimpDraw.CheckText(Text);
            ChimpDraw.BlendMode = ChimpBlend.Alpha;
            ChimpDraw.Image(new Vector4(DrawPos.X - (ttx.Width/2), DrawPos.Y - (ttx.Height/2), ttx.Width,
                                        ttx.Height), ttx.Visual, new Vector4(Color.R, Color.G, Color.B, Alpha));
        }
    }
}
