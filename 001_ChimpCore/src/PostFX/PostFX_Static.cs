/*
 * Draws an animated TV-static effect over a source image. Before each draw, two 256×256 textures
 * are redrawn with random noise through render targets, but no more often than ChangeRate allows.
 * The draw then binds them with the source to a static shader and blends a full-screen image.
 */
using System;
using Chimp.Core;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Chimp.Core.PostFX
{
	public class PostFX_Static:ChimpPostFX
	{
		private readonly Random rnd = new Random();
		/// <summary>
		/// Milliseconds between noise refreshes, compared against Environment.TickCount.
		/// </summary>
		public int ChangeRate=25;
		public ChimpTexture2D StaticMap;
		public ChimpRenderTarget EffectRT2=new ChimpRenderTarget();
		public ChimpRenderTarget EffectRT3=new ChimpRenderTarget();
		public ChimpTexture2D ColorMap;
		public int NextChange;
		public float StaticLevel;

		public PostFX_Static()
		{
			// The sampler units are set once here and again on each draw: source 0, static 1,
			// colour 2.
			Effect=new ChimpEffect("","Res/Shader/PostFX_Static.glsl");
			Effect.Use();
				Effect.SetInt("SourceMap",0);
				Effect.SetInt("StaticMap",1);
				Effect.SetInt("ColorMap",2);
			Effect.Fin();
			StaticMap=new ChimpTexture2D(256,256);
			ColorMap=new ChimpTexture2D(256,256);
		}

		public override void OnPreDrawPostFX ( ChimpTexture2D tex )
		{
			UpdateFX();
		}

		public override void OnDrawPostFX(ChimpTexture2D src)
		{
			Effect.Use();
				Effect.SetFloat("StaticLevel",StaticLevel);
				Effect.SetInt("SourceMap",0);
				Effect.SetInt("StaticMap",1);
				Effect.SetInt("ColorMap",2);
				StaticMap.Bind(1);
				ColorMap.Bind(2);
				// The source image fills the window size ChimpApp.W by ChimpApp.H with Lighten
				// blending.
				ChimpDraw.BlendMode=Core.ChimpBlend.Lighten;
				ChimpDraw.Image(new Vector4(0,0,ChimpApp.W,ChimpApp.H),src,new Vector4(1,1,1,1));
				ColorMap.Unbind(2);
				StaticMap.Unbind(1);
			Effect.Fin();
		}

		private void UpdateFX()
		{
			int tnow=Environment.TickCount;
			// Throttling: with NextChange 1000, a tick of 1010 sets it to 1035 and redraws, while
			// a tick of 1020 returns at once.
			if(tnow>NextChange)
				NextChange=tnow+ChangeRate;
			else
				return;

			EffectRT2.Bind();
				EffectRT2.AttachTexture(StaticMap);
				ChimpDraw.BlendMode=ChimpBlend.Alpha;
				// The static map is filled with 6×2 cells of random red and green; across 256×256
				// that is 43 columns by 128 rows.
				for(int py=0;py<StaticMap.Height;py+=2)
				{
					for(int px=0;px<StaticMap.Width;px+=6)
					{
						float l=(float)rnd.NextDouble();
						float r=(float)rnd.NextDouble();
						ChimpDraw.Rect(new Vector4(px,ChimpApp.H-py,6,2),new Vector4(l,r,0,1));
					}
				}
			EffectRT2.Unbind();

			//Color Map
			EffectRT3.Bind();
				EffectRT3.AttachTexture(ColorMap);
				GL.Clear(ClearBufferMask.ColorBufferBit);

				ChimpDraw.BlendMode=ChimpBlend.Alpha;
				// The colour map gets one 8-pixel-high band per row, each with a random RGB
				// colour, over a cleared target.
				for(int py=0;py<ColorMap.Height;py++)
				{
					double rndv=rnd.NextDouble();
					ChimpDraw.Rect(new Vector4(0,ChimpApp.H-py,ColorMap.Width,8),new Vector4((float)rnd.NextDouble(),(float)rnd.NextDouble(),(float)rnd.NextDouble(),1));
				}
			EffectRT3.Unbind();
		}
	}
}
