/*
 * Holds a surface's textures, colours, lighting settings, world matrices and effect. Bind puts
 * them on the GPU before drawing and Unbind releases them afterwards, so the two calls are meant
 * to bracket a draw.
 */
using System;
using System.Collections.Generic;
using OpenTK;

namespace Chimp.Core
{
	public class ChimpMaterial
	{
		public enum LightingType { Directional, Point, Spot };
		public enum MaterialFlags { Lit, X2D, Generic  };

		/// <summary>
		/// A shared static registry of materials keyed by string; nothing in this class adds to it
		/// or reads from it.
		/// </summary>
		public static Dictionary<string,ChimpMaterial> MatMap=new Dictionary<string,ChimpMaterial>();

		public ChimpMaterial(string name)
		{
			Name=name;
			Flags=MaterialFlags.Lit;
			ResetMaterial();
		}

		public ChimpMaterial(string name,MaterialFlags flags)
		{
			Name=name;
			Flags = flags;
			ResetMaterial();
		}

		public LightingType LightType
		{ get; set; }

		public bool NoLit
		{ get; set; }

		public string Name
		{ get; set; }

		public ChimpTexture2D DiffuseMap
		{ get; set; }

		public ChimpTexture2D NormalMap
		{ get; set; }

		public ChimpTexture2D HeightMap
		{ get; set; }

		public ChimpTexture2D GlowMap
		{ get; set; }

		public ChimpTexture2D ModMap
		{ get; set; }

		public Matrix4 WorldMatrix
		{ get; set; }

		public Matrix4 WorldRotationMatrix
		{ get; set; }

		public Vector4 DiffuseColor
		{ get; set; }

		public Vector4 SpecularColor
		{ get; set; }

		public float SpecularPower
		{ get; set; }

		public MaterialFlags Flags
		{ get; set; }

		public ChimpEffect Effect
		{ get; set; }

		public bool AutoEffectParameters
		{ get; set; }

		/// <summary>
		/// Flags is not touched, so the value given to the constructor survives the reset.
		/// </summary>
		public void ResetMaterial()
		{
			DiffuseMap = NormalMap = HeightMap = GlowMap=null;

			Effect=null;
			AutoEffectParameters=true;

			DiffuseColor = new Vector4(1,1,1,1);
			SpecularColor = new Vector4(1,1,1,1);
			SpecularPower = 0;
			LightType = LightingType.Point;
			NoLit=false;
		}

		/// <summary>
		/// The diffuse map goes to texture unit 0 and the normal map to unit 1, which match the
		/// sampler values 0 and 1 set below.
		/// </summary>
		public void Bind()
		{
			if(DiffuseMap!=null)
				DiffuseMap.Bind(0);

			if(NormalMap!=null)
				NormalMap.Bind(1);

			if(Effect!=null)
				Effect.Use();

			// When AutoEffectParameters is false, the effect is bound but no uniforms are pushed,
			// so the caller must set them.
			if(AutoEffectParameters && Effect!=null)
			{
				Effect.SetInt("MaterialLightingBit",NoLit?0:1);
				Effect.SetMat4("NodeWorldMatrix",WorldMatrix,false);
				Effect.SetMat4("NodeRotationMatrix",WorldRotationMatrix,false);
				// The enum cast gives Directional 0, Point 1 and Spot 2.
				Effect.SetInt("MaterialLightType",(int)this.LightType);
				Effect.SetVec4("MaterialDiffuseColor",DiffuseColor);
				Effect.SetVec4("MaterialSpecularColor",SpecularColor);
				Effect.SetFloat("MaterialSpecularPower",SpecularPower);
				Effect.SetInt("MaterialDiffuseMap",0);
				Effect.SetInt("MaterialNormalMap",1);

				// These flags tell the shader whether each sampler has a texture, since the
				// sampler uniforms are set even when no map is bound.
				if(DiffuseMap!=null)
					Effect.SetInt("DiffuseMapping",1);
				else
					Effect.SetInt("DiffuseMapping",0);

				if(NormalMap!=null)
					Effect.SetInt("NormalMapping",1);
				else
					Effect.SetInt("NormalMapping",0);
			}
		}

		/// <summary>
		/// Releases in the reverse order of Bind: effect first, then unit 1, then unit 0.
		/// </summary>
		public void Unbind()
		{
			if(Effect!=null)
				Effect.Fin();

			if(NormalMap!=null)
				NormalMap.Unbind(1);

			if(DiffuseMap!=null)
				DiffuseMap.Unbind(0);
		}
	}
}
