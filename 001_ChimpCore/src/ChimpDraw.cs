/*
 * Draws 2D quads and text through OpenGL immediate mode, driven by static state that callers set
 * beforehand: Color, TextColor, UVScale and BlendMode are read by later draw calls. InitChimpDraw
 * has to run first, since the effect-based calls dereference the four effects it builds. Those
 * calls activate an effect, set its uniforms and bind extra textures to units 1 and 2. They then
 * hand off to BasicImage, which applies the blend mode, binds the main texture to unit 0 and emits
 * one quad from ChimpMath.TransformRect's corners. Text is rendered by ChimpText and kept in a
 * string-keyed texture cache.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Chimp.Core
{
    public class ChimpDraw
    {
        /// <summary>
        /// Current tint. Its alpha, 0.85 by default, is what the three-argument Col and SetCol
        /// reuse.
        /// </summary>
        public static Vector4 Color = new Vector4(1, 1, 1, 0.85f);
        /// <summary>
        /// Read as red, green, blue and alpha in 0..1; Text scales each by 255 into a
        /// System.Drawing color.
        /// </summary>
        public static Vector4 TextColor = new Vector4(1, 1, 1, 1);
        public static Vector3 Rotation = new Vector3(0, 0, 0);
        public static Vector3 UVScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Rendered text is cached by its string. Once it holds MaxTextCache strings, a new one
        /// empties it and frees its textures, so text that changes every frame does not pile up.
        /// </summary>
        public static Dictionary<string, ChimpText.ChimpTextCache> TextCache = new Dictionary<string, ChimpText.ChimpTextCache>();
        const int MaxTextCache = 256;

        /// <summary>
        /// Read by Bind on every quad drawn through this class; ChimpText.DrawText sets its own
        /// alpha blending instead.
        /// </summary>
        public static ChimpBlend BlendMode=ChimpBlend.Alpha;

        static ChimpEffect XQuadLit;
        static ChimpEffect XFrameDistort;
        static ChimpEffect XShapeBlit, XShapeComposite;

        /// <summary>
        /// Has to run before Image, the four-argument Rect, ImageDistort, ShapeBlit or
        /// ShapeComposite, which all call into these effects; Rect(pos, col) and Image(pos, tex,
        /// Color) do not need it.
        /// </summary>
        public static void InitChimpDraw() {
            XQuadLit = new ChimpEffect("", "Res/Shader/QuadLit.glsl");
            XFrameDistort = new ChimpEffect("", "Res/Shader/FrameDistort.glsl");
            XShapeBlit = new ChimpEffect(null, "Res/Shader/ShapeBlit.glsl");
            XShapeComposite = new ChimpEffect(null, "Res/Shader/ShapeComposite.glsl");
        }

        public static Vector4 Col(float r, float g, float b, float a) {
            return new Vector4(r, g, b, a);
        }
        /// <summary>
        /// Keeps the current alpha: with the default Color, Col(1, 0, 0) gives (1, 0, 0, 0.85).
        /// </summary>
        public static Vector4 Col(float r, float g, float b) {
            return Col(r, g, b, Color.W);
        }

        public static Vector4 Col1(float r, float g, float b) {
            return Col(r, g, b, 1f);
        }

        public static Vector4 SetCol(float r, float g, float b, float a) {
            Color = Col(r, g, b, a);
            return Color;
        }
        public static Vector4 SetCol(float r, float g, float b) {
            Color = Col(r, g, b);
            return Color;
        }

        public static Vector4 SetCol1(float r, float g, float b) {
            Color = Col1(r, g, b);
            return Color;
        }

        public static void Begin() {
            Rotation = new Vector3(0, 0, 0);
        }

        public static void End() {
            
        }

        /// <summary>
        /// Passes a null texture, so BasicImage binds nothing to unit 0 and the quad effect draws
        /// in its basic mode with col.
        /// </summary>
        public static void Rect(Vector4 pos, float a, float s, Vector4 col) {
            Image(pos, a, s, col, null, false);
        }

        /// <summary>
        /// src goes to unit 0 through BasicImage, img to unit 1 and norm to unit 2, matching the
        /// sampler numbers set below; img and norm are bound without a null check, so null throws.
        /// </summary>
        public static void ImageDistort(Vector4 pos, float a, float s, Vector4 col, ChimpTexture2D src, ChimpTexture2D img, ChimpTexture2D norm, float distort) {
            
            XFrameDistort.Use();
            XFrameDistort.SetInt("SourceMap", 0);
            XFrameDistort.SetInt("FrameMap", 1);
            XFrameDistort.SetInt("DistortMap", 2);
            XFrameDistort.SetVec4("FrameCol", col);
            XFrameDistort.SetFloat("DistortStrength", distort);

            img.Bind(1);
            norm.Bind(2);
            BasicImage(ref pos, ref a, ref s, ref col, src, false);
            norm.Unbind(2);
            img.Unbind(1);
            
            XFrameDistort.Fin();
        }



        /// <summary>
        /// normMap, specMap and l are used without null checks, so each must be set. Textures are
        /// unbound in the reverse order they were bound.
        /// </summary>
        public static void Image(Vector4 pos, float a, float s, Vector4 col, ChimpTexture2D diffMap, ChimpTexture2D normMap, ChimpTexture2D specMap, ChimpLight l) {
            
            XQuadLit.Use();
            XQuadLit.SetVec3("LightCol", l.Color);
            XQuadLit.SetVec3("LightSpec", l.Specular);
            XQuadLit.SetFloat("LightShine", l.Shine);
            XQuadLit.SetVec4("QuadCol", col);
            // The light position is divided by ChimpApp.W and ChimpApp.H, with a fixed z of 0.2;
            // for example, a Pos.X of 400 over a W of 800 gives x 0.5.
            XQuadLit.SetVec3("LightPos", new Vector3(l.Pos.X / ChimpApp.W, l.Pos.Y / ChimpApp.H, 0.2f));
            XQuadLit.SetInt("DiffMap", 0);
            XQuadLit.SetInt("NormMap", 1);
            XQuadLit.SetInt("SpecMap", 2);
            XQuadLit.SetInt("BasicMode", 0);
            normMap.Bind(1);
            specMap.Bind(2);
            // BasicImage draws with the lit mode set above and binds diffMap to unit 0.
            BasicImage(ref pos, ref a, ref s, ref col, diffMap, false);
            specMap.Unbind(2);
            normMap.Unbind(1);
            XQuadLit.Fin();




        }


        public static void ShapeBlit(Vector4 pos, float a, float s, ChimpTexture2D shape, bool flipuv) {
            Vector4 col = new Vector4(1, 1, 1, 1);
            XShapeBlit.Use();
            XShapeBlit.SetInt("SourceMap", 0);
           
            BasicImage(ref pos, ref a, ref s, ref col, shape, flipuv);
            
            XShapeBlit.Fin();
        }

        public static void ShapeComposite(Vector4 pos, ChimpTexture2D src, ChimpTexture2D shape, bool flipuv) {
            Vector4 col = new Vector4(1, 1, 1, 1);
            XShapeComposite.Use();
            XShapeComposite.SetInt("SourceMap", 0);
            XShapeComposite.SetInt("KeyMap", 1);
            // These are locals because BasicImage takes them by reference; 0 and 1 are what it
            // passes on to ChimpMath.TransformRect.
            float a=0;
            float s=1;
            shape.Bind(1);
            BasicImage(ref pos, ref a, ref s, ref col, src, flipuv);
            shape.Unbind(1);
            XShapeComposite.Fin();
        }
        /// <summary>
        /// Same effect as the lit overload, but with BasicMode 1 and no light uniforms or extra
        /// textures set.
        /// </summary>
        public static void Image(Vector4 pos, float a, float s, Vector4 col, ChimpTexture2D tex, bool flipuv) {
            
            XQuadLit.Use();
            XQuadLit.SetVec4("QuadCol", col);
            XQuadLit.SetInt("DiffMap", 0);
            XQuadLit.SetInt("BasicMode",1);
            BasicImage(ref pos, ref a, ref s, ref col, tex, flipuv);
            XQuadLit.Fin();
        }

        /// <summary>
        /// The effect-based drawers all end here. Texture coordinates follow the corner order: with
        /// flipuv false, y is 1 and corners 0 to 3 get (0,1), (1,1), (1,0), (0,0); with flipuv true
        /// they get (0,0), (1,0), (1,1), (0,1). A null tex skips binding and unbinding unit 0.
        /// </summary>
        public static void BasicImage(ref Vector4 pos, ref float a, ref float s, ref Vector4 col, ChimpTexture2D tex, bool flipuv) {
            float y = flipuv ? 0 : 1;
            
            Bind();
            GL.Color4(col);
            if (tex != null) {
                tex.Bind(0);
            }

            Vector2[] corns = ChimpMath.TransformRect(ref pos, ref a, ref s);

            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0, y);
            // Unit 1 gets a second coordinate, the corner divided by ChimpApp.W and ChimpApp.H,
            // only while ChimpTexture2D.UnitBound[1] is set; ImageDistort, the lit Image and
            // ShapeComposite bind a texture to unit 1 before calling here.
            if (ChimpTexture2D.UnitBound[1]) {
                GL.MultiTexCoord2(TextureUnit.Texture1, corns[0].X / ChimpApp.W, corns[0].Y / ChimpApp.H);
            }
            GL.Vertex2(corns[0]);
            GL.TexCoord2(1, y);
            if (ChimpTexture2D.UnitBound[1]) {
                GL.MultiTexCoord2(TextureUnit.Texture1, corns[1].X / ChimpApp.W, corns[1].Y / ChimpApp.H);
            }
            GL.Vertex2(corns[1]);
            GL.TexCoord2(1, 1-y);
            if (ChimpTexture2D.UnitBound[1]) {
                GL.MultiTexCoord2(TextureUnit.Texture1, corns[2].X / ChimpApp.W, corns[2].Y / ChimpApp.H);
            }
            GL.Vertex2(corns[2]);
            GL.TexCoord2(0, 1-y);
            if (ChimpTexture2D.UnitBound[1]) {
                GL.MultiTexCoord2(TextureUnit.Texture1, corns[3].X / ChimpApp.W, corns[3].Y / ChimpApp.H);
            }
            GL.Vertex2(corns[3]);
            GL.End();

            if (tex != null) {
                tex.Unbind(0);
            }
            Unbind();
        }

        /// <summary>
        /// Reads pos as x, y, width and height and draws an axis-aligned quad, with no effect and
        /// no texture bound by this call.
        /// </summary>
        public static void Rect(Vector4 pos, Vector4 col) {
            Bind();
            GL.Color4(col);
            GL.Begin(BeginMode.Quads);
            GL.Vertex2(pos.X, pos.Y);
            GL.Vertex2(pos.X + pos.Z, pos.Y);
            GL.Vertex2(pos.X + pos.Z, pos.Y + pos.W);
            GL.Vertex2(pos.X, pos.Y + pos.W);
            GL.End();
            Unbind();
        }

        /// <summary>
        /// Gives an offset that centres text on a point: a measured width of 100 and height of 20
        /// give (-50, -10). Like Text, it can add to the cache.
        /// </summary>
        public static Vector2 TextAlign(string txt) {
            ChimpText.ChimpTextCache cache = CheckText(txt);
            return new Vector2(-cache.Width / 2, -cache.Height / 2);
        }

        public static void Text(Vector2 pos, string txt) {
            ChimpText.ChimpTextCache cache = CheckText(txt);
            // Position is truncated to whole pixels. Keep TextColor components within 0..1, since
            // Color.FromArgb throws for a value outside 0..255.
            ChimpText.DrawText(cache, (int)(pos.X), (int)(pos.Y), System.Drawing.Color.FromArgb((int)(TextColor.W * 255), (int)(TextColor.X * 255), (int)(TextColor.Y * 255), (int)(TextColor.Z * 255)));
        }

        /// <summary>
        /// Null text is replaced by "-".
        /// </summary>
        public static ChimpText.ChimpTextCache CheckText(string txt) {
            ChimpText.ChimpTextCache cache = null;
            if (txt == null) {
                txt = "-";
            }
            // The text itself is the cache key.
            if (ChimpDraw.TextCache.ContainsKey(txt)) {
                cache = ChimpDraw.TextCache[txt];
            }
            else {
                // Eviction is all or nothing: with 256 entries, a 257th distinct string deletes
                // every cached texture and leaves only itself cached. A ChimpTextCache held from
                // an earlier call can then refer to a deleted texture.
                if (ChimpDraw.TextCache.Count >= MaxTextCache) {
                    foreach (ChimpText.ChimpTextCache old in ChimpDraw.TextCache.Values) {
                        GL.DeleteTexture(old.Visual.Texture);
                    }
                    ChimpDraw.TextCache.Clear();
                }
                cache = ChimpText.CreateText(txt);
                ChimpDraw.TextCache.Add(txt, cache);
            }
            return cache;
        }

        /// <summary>
        /// Sets the GL blend state from BlendMode. Any value not listed leaves the current state
        /// unchanged. Mod does not touch alpha testing.
        /// </summary>
        static void Bind() {
            switch (BlendMode) {
                case ChimpBlend.Lighten:
                    GL.Enable(EnableCap.Blend);
                    GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.One);
                    GL.Disable(EnableCap.AlphaTest);
                    return;
                case ChimpBlend.Alpha:
                    GL.Enable(EnableCap.Blend);
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                    GL.Disable(EnableCap.AlphaTest);
                    return;
                case ChimpBlend.Mod:
                    GL.Enable(EnableCap.Blend);
                    GL.BlendFunc(BlendingFactorSrc.DstColor, BlendingFactorDest.SrcColor);
                    return;
                case ChimpBlend.Additive:
                    GL.Enable(EnableCap.Blend);
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
                    GL.Disable(EnableCap.AlphaTest);
                    return;
            }
        }


        /// <summary>
        /// Does nothing, so the blend state that Bind set stays in force for whatever draws next.
        /// </summary>
        static void Unbind() {

        }

        /// <summary>
        /// Reads pos as x, y, width and height and uses no effect and no rotation; UVScale scales
        /// the texture coordinates.
        /// </summary>
        public static void Image(Vector4 pos, ChimpTexture2D tex, Vector4 Color) {
            
            Bind();
            GL.Color4(Color);
            if (tex != null) {
                tex.Bind(0);
            }
            else {
                GL.Disable(EnableCap.Texture2D);
            }


            GL.Begin(BeginMode.Quads);

            // With UVScale (2, 2, 1), u runs from 0 to 2, and v runs from 2 at pos.Y down to 0 at
            // pos.Y + pos.W.
            GL.TexCoord2(0, 1 * UVScale.Y); GL.Vertex2(pos.X, pos.Y);
            
            GL.TexCoord2(1 * UVScale.X, 1 * UVScale.Y); GL.Vertex2(pos.X + pos.Z, pos.Y);
            
            GL.TexCoord2(1 * UVScale.X, 0 * UVScale.Y); GL.Vertex2(pos.X + pos.Z, pos.Y + pos.W);
            
            GL.TexCoord2(0, 0 * UVScale.Y); GL.Vertex2(pos.X, pos.Y + pos.W);
            GL.End();
            if (tex != null) {
                tex.Unbind(0);
            }
            Unbind();
        }





    }
}
