/*
 * Enumerations for the drawing code: the channel layout a ChimpTexture declares and the blend
 * modes ChimpDraw can be switched to, such as the Alpha mode the UI widgets use.
 */
using OpenTK;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;
using Chimp.Core;

namespace Chimp.Core
{
    // Texture format for ChimpTexture.
    public enum TextureFormat
    {
        Alpha,
        Rgb,
        Rgba,
    };

    // Blend mode for ChimpDraw.
    public enum ChimpBlend
    {
        Solid,
        Alpha,
        Additive,
        Mod,
        ModX2,
        ModX4,
        Subtract,
        Lighten,
        Darken,
        Burn,
        SoftLight,
        HardLight,
        OR,
        XOR,
        NOT
    };
}
