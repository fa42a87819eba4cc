/*
 * Creates OpenGL 2D textures from a blank bitmap of a given size, from a supplied Bitmap, or from
 * an image file, and binds or unbinds them on numbered texture units. File textures are cached by
 * path. A later request for the same path copies the cached texture's GL name, size, format and
 * ImageID instead of uploading again, so those instances share one GL texture. Every creation path
 * enables texturing, uploads, then unbinds and disables again, leaving no texture bound. UnitBound
 * records, per unit, whether Bind or Unbind ran last.
 */
#region --- Using Directive ---
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics.OpenGL;

#endregion
using System.Drawing.Imaging;
namespace Chimp.Core
{
    public class ChimpTexture2D : ChimpTexture
    {
        /// <summary>
        /// Indexed directly by texture unit number.
        /// </summary>
        public static bool[] UnitBound = new bool[256];

        /// <summary>
        /// Keyed by the exact path string. Only the path constructor adds to it, so textures built
        /// from bitmaps or sizes are never reused.
        /// </summary>
        private static readonly Dictionary<string, ChimpTexture2D> TexCache =
            new Dictionary<string, ChimpTexture2D>();

        static ChimpTexture2D()
        {
            for (int i = 0; i < 255; i++)
            {
                UnitBound[i] = false;
            }
        }

        /// <summary>
        /// Builds a width-by-height texture from a new blank bitmap. It uses the Replace texture
        /// environment, so drawn colour comes from the texture alone.
        /// </summary>
        public ChimpTexture2D(int width, int height)
        {
            Bitmap tb = new Bitmap(width, height);
            BitmapData buf =
                tb.LockBits(
                            new Rectangle(0, 0, tb.Width, tb.Height),
                            ImageLockMode.ReadOnly,
                            System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            GL.Enable(EnableCap.Texture2D);

            GL.GenTextures(1, out Texture);
            GL.BindTexture(TextureTarget.Texture2D, Texture);
            GL.TexEnv(TextureEnvTarget.TextureEnv,
                      TextureEnvParameter.TextureEnvMode,
                      (float)All.Replace);

            GL.TexParameter(
                            TextureTarget.Texture2D,
                            TextureParameterName.TextureMinFilter,
                            (float)All.Linear);

            GL.TexParameter(
                            TextureTarget.Texture2D,
                            TextureParameterName.TextureMagFilter,
                            (float)All.Linear);

            GL.TexImage2D(
                          TextureTarget.Texture2D,
                          0,
                          PixelInternalFormat.Rgb32f,
                          tb.Width,
                          tb.Height,
                          0,
                          OpenTK.Graphics.OpenGL.PixelFormat.Rgb,
                          PixelType.UnsignedByte,
                          buf.Scan0);
            Width = tb.Width;
            Height = tb.Height;
            Format = TextureFormat.Rgb;

            tb.UnlockBits(buf);
            tb.Dispose();

            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.Disable(EnableCap.Texture2D);
        }

        public ChimpTexture2D(Bitmap bitmap)
        {
            FromBits(bitmap);
        }

        /// <summary>
        /// A path that is not on disk ends the process with exit code -1.
        /// </summary>
        public ChimpTexture2D(string path)
        {
            // A cache hit returns before the Add below, so only the first instance created for a
            // path is stored.
            if (TexCache.ContainsKey(path))
            {
                ChimpTexture2D tex = TexCache[path];
                Width = tex.Width;
                Height = tex.Height;
                Texture = tex.Texture;
                Format = tex.Format;
                ImageID = tex.ImageID;
                return;
            }

            if (System.IO.File.Exists(path))
            {
                // The bitmap is disposed after the upload; FromBits only locks and reads it.
                using (Bitmap b = new Bitmap(path)) FromBits(b);
            }
            else
            {
                Environment.Exit(-1);
                FromBits(new Bitmap(64, 64));
            }

            TexCache.Add(path, this);
        }

        /// <summary>
        /// Locks the bitmap as 32-bit ARGB, which GDI+ lays out in memory in BGRA byte order; this
        /// matches the Bgra upload format. Modulate multiplies the texture by the current colour,
        /// which lets draw calls tint images. The caller keeps ownership of the bitmap.
        /// </summary>
        private void FromBits(Bitmap TextureBitmap)
        {
            BitmapData tb =
                TextureBitmap.LockBits(
                                       new Rectangle(0, 0, TextureBitmap.Width, TextureBitmap.Height),
                                       ImageLockMode.ReadOnly,
                                       System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            GL.Enable(EnableCap.Texture2D);

            GL.GenTextures(1, out Texture);
            GL.BindTexture(TextureTarget.Texture2D, Texture);
            GL.TexEnv(
                      TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode,
                      (float)All.Modulate);

            GL.TexParameter(
                            TextureTarget.Texture2D,
                            TextureParameterName.TextureMinFilter,
                            (float)All.Linear);
            GL.TexParameter(
                            TextureTarget.Texture2D,
                            TextureParameterName.TextureMagFilter,
                            (float)All.Linear);

            GL.TexImage2D(
                          TextureTarget.Texture2D,
                          0,
                          PixelInternalFormat.Rgba,
                          TextureBitmap.Width,
                          TextureBitmap.Height,
                          0,
                          OpenTK.Graphics.OpenGL.PixelFormat.Bgra,
                          PixelType.UnsignedByte,
                          tb.Scan0);
            Width = TextureBitmap.Width;
            Height = TextureBitmap.Height;
            Format = TextureFormat.Rgba;

            // Unlocking must wait until TexImage2D has run, because the upload reads directly from
            // Scan0.
            TextureBitmap.UnlockBits(tb);

            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.Disable(EnableCap.Texture2D);
        }


        /// <summary>
        /// Selects the unit for both client arrays and texture state before enabling and binding.
        /// The unit number must fit within UnitBound's 256 entries.
        /// </summary>
        public override void Bind(int TexUnit)
        {
            UnitBound[TexUnit] = true;
            GL.ClientActiveTexture(TextureUnit.Texture0 + TexUnit);
            GL.ActiveTexture(TextureUnit.Texture0 + TexUnit);
            GL.Enable(EnableCap.Texture2D);
            GL.BindTexture(TextureTarget.Texture2D, Texture);
        }

        /// <summary>
        /// Leaves the unit with no texture bound and texturing disabled.
        /// </summary>
        public override void Unbind(int TexUnit)
        {
            UnitBound[TexUnit] = false;
            GL.ClientActiveTexture(TextureUnit.Texture0 + TexUnit);
            GL.ActiveTexture(TextureUnit.Texture0 + TexUnit);
            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.Disable(EnableCap.Texture2D);
        }
    }
}
