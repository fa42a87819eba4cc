/*
 * Draws the Text string at the actor's draw position, offset by the alignment that
 * ChimpDraw.TextAlign returns for that string. The shape pass blits the cached text image at the
 * same offset, using the cached width and height.
 */
using OpenTK;

namespace Chimp.Core.Actors
{
    public class ActorText : ChimpBase
    {
        public float Blur = 0.05f;
        public Vector4 Color = new Vector4(0.2f, 0.1f, 0.1f, 0.5f);

        public ActorText(string txt, int w, int h) : base(w, h)
        {
            Text = txt;
        }

        public string Text { get; set; }

        public override void OnDraw(Vector2 pos)
        {
            ChimpDraw.TextColor = Color;
            ChimpDraw.Text(DrawPos + ChimpDraw.TextAlign(Text), Text);
        }

        public override void OnDrawShape(Vector2 pos)
        {
            // The cache entry supplies both the blit size and the texture, so the shape matches
            // the drawn text.
            ChimpText.ChimpTextCache ttx = ChimpDraw.CheckText(Text);
            ChimpDraw.ShapeBlit(
                                new Vector4(DrawPos.X + ChimpDraw.TextAlign(Text).X,
                                            DrawPos.Y + ChimpDraw.TextAlign(Text).Y, ttx.Width, ttx.Height), DrawRotation,
                                DrawScale,
                                ttx.Visual, false);
        }
    }
}
