/*
 * Renders strings to textures with System.Drawing and draws them as OpenGL quads. CreateText
 * measures the string with a 512 by 512 scratch bitmap and draws it in white on a transparent
 * bitmap with 20 pixels of padding. It wraps that bitmap in a ChimpTexture2D and records the
 * measured size. DrawText binds that texture and draws it through the text effect with its own
 * alpha blending. Init has to run before either, since it creates the scratch bitmap, material and
 * effect.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
namespace Chimp.Core {
    public class ChimpText {


        private static Bitmap TmpMap;
        public static Font CurrentFont { get; set; }

        private static ChimpMaterial TextMat;
        private static ChimpEffect TextEffect;

        public static void Init() {
            SetFont(FontFamily.GenericMonospace, 10);
            TmpMap = new Bitmap(512, 512);
            TextMat = new ChimpMaterial("DefaultTextMaterial");
            TextEffect = new ChimpEffect("","Content/Shader/XenoMaterial_Text.fragment");

            TextMat.Effect = TextEffect;
        }

        public static void SetFont(FontFamily family, int size) {
            CurrentFont =  new Font(family, size);
        }

        public static ChimpTextCache CreateText(string text) {

            Graphics _gfx = Graphics.FromImage(TmpMap);
            SizeF size = _gfx.MeasureString(text, ChimpText.CurrentFont);
            // Sizes are truncated: a measure of 100.6 by 15.2 gives a 120 by 35 bitmap, with a
            // recorded Width of 100 and Height of 15.
            Bitmap bitmap = new Bitmap((int)size.Width + 20, (int)size.Height + 20);
            Graphics gfx = Graphics.FromImage(bitmap);
            gfx.SmoothingMode = SmoothingMode.HighQuality;
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            gfx.Clear(Color.Transparent);
            gfx.DrawString(text, CurrentFont, Brushes.White, 0, 0);
            ChimpTextCache cache = new ChimpTextCache(bitmap, (int)size.Width, (int)size.Height);
            
            _gfx.Dispose();
            gfx.Dispose();
            // The texture holds its own copy of the pixels.
            bitmap.Dispose();

            return cache;
        }

        public class ChimpTextCache {

            public ChimpTextCache(Bitmap bitmap, int width, int height) {
                Visual = new ChimpTexture2D(bitmap);
                Width = width;
                Height = height;
            }

            public ChimpTexture2D Visual { get; set; }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        /// <summary>
        /// Sets alpha blending itself, independent of ChimpDraw.BlendMode, and passes the color
        /// through both GL.Color4 and the MaterialDiffuseColor uniform.
        /// </summary>
        public static void DrawText(ChimpTextCache cache, int x, int y, Color color) {
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Disable(EnableCap.AlphaTest);
            GL.Color4(color);
            TextMat.DiffuseMap = cache.Visual;
            cache.Visual.Bind(0);
            TextEffect.Use();
            TextEffect.SetInt("MaterialDiffuseMap", 0);
            TextEffect.SetVec4("MaterialDiffuseColor", new Vector4(color.R/255.0f, color.G/255.0f, color.B/255.0f, color.A/255.0f));
            
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0, 0); GL.Vertex2(x, y);
            // The quad is Width + 20 by Height + 25, with texture coordinates spanning the whole
            // bitmap; for a Width of 100 and Height of 15 that is 120 by 40.
            GL.TexCoord2(1, 0); GL.Vertex2(x + cache.Width +20, y);
            GL.TexCoord2(1, 1); GL.Vertex2(x + cache.Width+20, y + cache.Height+25);
            GL.TexCoord2(0, 1); GL.Vertex2(x, y + cache.Height+25);
            GL.End();
            TextEffect.Fin();
            cache.Visual.Unbind(0);
        }
    }

}
