/*
 * Base for post-processing passes. Render sets shader parameters through OnSetPars, draws into the
 * EffectTex render texture and returns it. With LayerID -1, the subclass's OnDrawPostFX works on
 * the source image. With a layer set, that layer's scene objects are first drawn into TempFB. The
 * source is then copied in with alpha blending, and the effect on TempFB is added over it with
 * Lighten blending. Fill draws a full-screen quad from several bound textures.
 */
using OpenTK;

namespace Chimp.Core
{
	public class ChimpPostFX : ChimpBase
	{
		public ChimpEffect Effect{get;set;}
		public ChimpTexture2D EffectTex{get;set;}
		public ChimpRenderTarget EffectRT{get;set;}
		public ChimpTexture2D TempFB{get;set;}
		public ChimpTexture2D Src{get;set;}
		public int LayerID = -1;
		public ChimpPostFX ()
		{
			EffectTex = new ChimpTexture2D((int)ChimpApp.W,(int)ChimpApp.H);
			EffectRT = new ChimpRenderTarget();
		}
		
		public virtual void OnPreRender()
		{
			
		}
		
		public ChimpTexture2D Render(ChimpTexture2D src)
		{
			Src = src;
			SetPars();
			OnPreDrawPostFX(src);
			if(LayerID > -1)
			{
				if(TempFB == null)
				{
					TempFB = new ChimpTexture2D((int)ChimpApp.W,(int)ChimpApp.H);
				}
				EffectRT.Bind();
				EffectRT.AttachTexture(TempFB);
				OpenTK.Graphics.OpenGL.GL.Clear(OpenTK.Graphics.OpenGL.ClearBufferMask.ColorBufferBit);
				foreach(ChimpBase b in Scene.ObjectList)
				{
					if(b.LayerID == this.LayerID)
						b.Draw(-Scene.ViewPos);
				}
				EffectRT.Unbind();
			}
			EffectRT.Bind();
			EffectRT.AttachTexture(EffectTex);	
			if(LayerID == -1)
			{	
				OnDrawPostFX(src);
				OnRender();
			}
			else
			{
				ChimpDraw.BlendMode = ChimpBlend.Alpha;
				ChimpDraw.Image(new Vector4(0,0,ChimpApp.W,ChimpApp.H),src,new Vector4(1,1,1,1));
				ChimpDraw.BlendMode = ChimpBlend.Lighten;
				OnDrawPostFX(TempFB);
				OnRender();
			}
			EffectRT.Unbind();
			// Every call returns the same EffectTex, so the next Render replaces its contents.
			return EffectTex;
		}
		public virtual void SetPars()
		{
			Effect.Use();
			OnSetPars();
			Effect.Fin();
		}
		public virtual void OnSetPars()
		{
			
		}
		
		public virtual void OnPreDrawPostFX(ChimpTexture2D tex)
		{
			
		}
		

		public virtual void OnRender()
		{
		}
		public void UseShader()
		{
			Effect.Use();
		}
		public void StopShader()
		{
			Effect.Fin();
		}
		
		public void Fill(ChimpBlend b, params ChimpTexture2D[] tex)
		{
		
			// Textures after the first are bound to units 1, 2 and so on. tex[0] goes to
			// BasicImage, so at least one texture is needed.
			int i = 0;
			foreach(ChimpTexture2D t in tex)
			{
				if(i>0)
					t.Bind(i);
				i++;
			}			
			ChimpDraw.BlendMode = b;
			float ro = 0;
			float sc = 1;
			Vector4 col = new Vector4(1,1,1,1);
			Vector4 sp = new Vector4(0,0,ChimpApp.W,ChimpApp.H);
			ChimpDraw.BasicImage(ref sp,ref ro, ref sc, ref col,tex[0],false);
		
			i=0;
			foreach(ChimpTexture2D t in tex)
			{
				if(i>0)
					t.Unbind(i);
				i++;
			}			
		}
		
		public virtual void OnDrawPostFX(ChimpTexture2D src)
		{
			
		}
	}
}
