/*
 * Post effect that draws the source once per scene light with Lighten blending, so the lights'
 * shader results add up.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Chimp.Core.PostFX
{
	
	public class PostFX_VolumetricLighting : ChimpPostFX
	{
		public PostFX_VolumetricLighting ()
		{
			this.Effect = new ChimpEffect(null,"Res/Shader/PostFX_VolumetricLighting.glsl");
			Effect.SetInt("SourceMap",0);
			Effect.SetInt("ObjectMap",1);
		}
		public override void OnDrawPostFX (ChimpTexture2D src)
		{
			Effect.Use();
			ChimpDraw.BlendMode = ChimpBlend.Lighten;
	
			foreach(ChimpLight l in Scene.LightList)
			{
				// Light position is normalised with Y flipped: (200,150) on an 800 by 600 screen
				// gives (0.25, 0.75).
				Effect.SetVec2("LightPos",new Vector2(l.DrawPos.X/ChimpApp.W, 1-(l.DrawPos.Y/ChimpApp.H)));
				Effect.SetVec3("LightCol",l.Color);
				Effect.SetFloat("LightRange",l.Range*0.1f);
				Effect.SetVec3("ShadowCol", new Vector3(0.2f,0.2f,0.2f));
				ChimpDraw.Image(new Vector4(0,0,ChimpApp.W,ChimpApp.H),src,new Vector4(1,1,1,1));
			}
			Effect.Fin();
		}
	}
}
