/*
 * Creates an empty OpenGL 2D texture of width by height with a depth-component internal format and
 * linear filtering, and records its size in the ChimpTexture base. A temporary bitmap of the same
 * size is locked to supply the data pointer for the upload, then unlocked and disposed.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.Drawing.Imaging;

namespace Chimp.Core
{
    public class ChimpTextureDepth : ChimpTexture
    {
        public ChimpTextureDepth(int width, int height)
        {
            System.Drawing.Bitmap bitmap = new Bitmap(width, height);
            BitmapData bitmap_data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0,
                bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            GL.Enable(EnableCap.Texture2D);

            // Generate a texture handle
            GL.GenTextures(1, out this.Texture);

            // Select the texture
            GL.BindTexture(TextureTarget.Texture2D, this.Texture);
            GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (float)TextureEnvMode.Replace);

            //filtering options
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float)TextureMagFilter.Linear);

            // The upload reads the locked bitmap memory as unsigned-byte depth values, so the
            // bitmap must stay locked until this call returns.
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.DepthComponent, bitmap.Width, bitmap.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.DepthComponent, PixelType.UnsignedByte, bitmap_data.Scan0);

            Width = bitmap.Width;
            Height = bitmap.Height;

            Format = TextureFormat.Rgb;

            bitmap.UnlockBits(bitmap_data);
            bitmap.Dispose();

            // Unbinding and disabling 2D texturing afterwards leaves no texture bound, so later
            // draw calls do not sample this one by accident.
            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.Disable(EnableCap.Texture2D);
        }
    }
}
