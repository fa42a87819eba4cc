/*
 * A 2D particle that each update moves by a step, shrinks its depth, loses energy and pulses a
 * colour modifier. It removes itself from the scene once its energy runs out. Depth Z drives both
 * placement and look: GetPos scales the position about the screen centre by Z, and Prep turns Z
 * into a brightness and size factor. Both draw passes call Prep first, which stores the projected
 * position in TmpPos for the drawing that follows.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Chimp.Core
{
    /// <summary>
    ///     A 2D particle
    /// </summary>
    public class ChimpParticle : ChimpBase
    {
        /// <summary>
        /// When true, ColorMod rises toward ColorHigh; when false, it falls toward ColorLow.
        /// </summary>
        private bool ColorDir = true;
        private Vector2 TmpPos;


        public ChimpParticle(string path)
        {
            Visual = new ChimpTexture2D(path);
            Color = new Vector4(0, 0, 0, 0);
            Energy = 0;
            Z = 0.01f;
        }

        public ChimpParticle()
        {
            Color = new Vector4(0, 0, 0, 0);
            Energy = 0;
            Visual = null;
            Z = 0.2f;
        }

        public float ZVel { get; set; }

        public float Energy { get; set; }

        public Vector4 Color { get; set; }

        public ChimpTexture2D Visual { get; set; }

        public float Decline { get; set; }

        public Vector2 I { get; set; }

        public float Z { get; set; }

        public float ColorLow { get; set; }
        public float ColorHigh { get; set; }
        public float ColorMod { get; set; }
        public float ColorSpeed { get; set; }

        public virtual ChimpParticle RequestNew()
        {
            return (new ChimpParticle());
        }

        /// <summary>
        /// Passes the offset from the screen centre, together with Z, to ChimpMath.Scale, then adds
        /// the centre back. On an 800x600 screen the centre is (400,300), so pos (500,300) enters
        /// the scale as offset (100,0).
        /// </summary>
        public Vector2 GetPos(Vector2 pos)
        {
            var scr = new Vector2(ChimpApp.W, ChimpApp.H);
            scr *= 0.5f;
            pos -= scr;
            float s = Z;
            pos = ChimpMath.Scale(ref pos, ref s);

            pos = scr + pos;
            return pos;
        }

        public override void OnDraw(Vector2 pos)
        {
            float mod = Prep();
            pos = TmpPos;
            // Particles lying more than 128 pixels outside the screen on any side are not drawn.
            if (pos.X < -128 || pos.X > (ChimpApp.W + 128) || pos.Y < -128 || pos.Y > (ChimpApp.H + 128))
            {
                return;
            }
            float sca = Scale;
            // Prep gives mod = 0.1 + 0.9·Z, so Z 0.5 gives 0.55. Multiplying by 3 gives 1.65,
            // which is then multiplied by ColorMod. The result scales both the size of the fixed
            // 32x32 quad and every colour channel, alpha included.
            mod *= 3.0f;
            mod *= ColorMod;
            ChimpDraw.BlendMode = ChimpBlend.Alpha;
            ChimpDraw.Image(
                            new Vector4(
                                        pos.X -
                                        (16f),
                                        pos.Y -
                                        (16f),
                                        32f,
                                        32f), DrawRotation, mod*DrawScale, new Vector4(mod, mod, mod, mod), Visual, false);
        }

        /// <summary>
        /// This pass has no off-screen check, and the blend mode stays at Lighten as Prep set it.
        /// </summary>
        public override void OnDrawShape(Vector2 pos)
        {
            float mod = Prep();
            pos = TmpPos;

            ChimpDraw.ShapeBlit(
                                new Vector4(
                                            pos.X -
                                            (16f),
                                            pos.Y -
                                            (16f),
                                            32f,
                                            32f), DrawRotation, mod*DrawScale,Visual, false);
        }

        private float Prep()
        {
            Vector2 dp = DrawPos;
            float mod = 0.1f + (Z*0.9f);
            ChimpDraw.BlendMode = ChimpBlend.Lighten;
            dp = GetPos(dp);
            TmpPos = dp;
            return mod;
        }

        private static Vector2 DoRect(Vector2 pos, float s)
        {
            GL.TexCoord2(0, 0);
            GL.Vertex2(pos.X - s, pos.Y - s);
            GL.TexCoord2(1, 0);
            GL.Vertex2(pos.X + s, pos.Y - s);
            GL.TexCoord2(1, 1);
            GL.Vertex2(pos.X + s, pos.Y + s);
            GL.TexCoord2(0, 1);
            GL.Vertex2(pos.X - s, pos.Y + s);
            return pos;
        }


        public override bool OnUpdate(Vector2 pos)
        {
            Pos += I;
            Z *= ZVel;
            Energy *= Decline;
            if (Energy < 0.005f)
            {
                Scene.RemoveObj(this);
                Scene = null;
            }
            // ColorMod moves by ColorSpeed per update and bounces between ColorLow and ColorHigh,
            // clamped to each end before it turns around.
            if (ColorDir)
            {
                ColorMod += ColorSpeed;
                if (ColorMod >= ColorHigh)
                {
                    ColorMod = ColorHigh;
                    ColorDir = false;
                }
            }
            else
            {
                ColorMod -= ColorSpeed;
                if (ColorMod <= ColorLow)
                {
                    ColorMod = ColorLow;
                    ColorDir = true;
                }
            }
            return false;
        }
    }
}
