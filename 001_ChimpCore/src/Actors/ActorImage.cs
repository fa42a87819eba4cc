/*
 * Draws one texture as a W-by-H quad centred on the actor's draw position, using its draw rotation
 * and scale, in both the normal pass and the shape pass. Both constructors set a white opaque tint
 * and alpha blending. They differ only in whether the texture is loaded from a path or passed in.
 */
using OpenTK;

namespace Chimp.Core.Actors
{
    public class ActorImage : ChimpBase
    {
        public float H;
        public Vector2[] OPos = new Vector2[1024];
        public float[] ORot = new float[1024];

        public float[] OScale = new float[1024];

        public float W;

        /// <summary>
        /// A path that was already loaded shares its GL texture through the ChimpTexture2D path
        /// cache.
        /// </summary>
        public ActorImage(string path, int w, int h)
        {
            W = w;
            H = h;
            Image = new ChimpTexture2D(path);
            ImageColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            ImageBlend=ChimpBlend.Alpha;
        }

        public ActorImage(ChimpTexture2D img, int w, int h)
        {
            W = w;
            H = h;
            Image = img;
            ImageColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
            ImageBlend = ChimpBlend.Alpha;
        }

        public ChimpTexture2D Image { get; set; }

        public Vector4 ImageColor { get; set; }

        public ChimpBlend ImageBlend { get; set; }

        public override void OnDraw(Vector2 pos)
        {
            // The pos argument is replaced by DrawPos. The quad's top-left is DrawPos minus half
            // the size, so DrawPos (100,50) with W 64 and H 32 gives (68,34).
            pos = DrawPos;
            ChimpDraw.BlendMode = ImageBlend;
            ChimpDraw.Image(
                            new Vector4(pos.X - (W/2), pos.Y - (H/2), W,
                                        H), DrawRotation, DrawScale, ImageColor, Image, true);
        }

        public override void OnDrawShape(Vector2 pos)
        {
            ChimpDraw.ShapeBlit(
                                new Vector4(DrawPos.X - (W/2), DrawPos.Y - (H/2), W, H),
                                DrawRotation, DrawScale, Image, true);
        }
    }
}
