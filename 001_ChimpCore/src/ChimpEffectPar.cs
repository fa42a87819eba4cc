/*
 * Holds one named effect parameter with a type and raw float or vector values, plus by-name links
 * to an owning ChimpFXNode and a target parameter. EstablishLinks turns OwnerName and ToName into
 * object references through the static ChimpFXNode maps, so it can only run once those maps hold
 * the named entries.
 */
using System;
using OpenTK;

namespace Chimp.Core
{
	public class ChimpEffectPar
	{
		public ChimpEffectPar()
		{
			ThisName = "";
		}

		public ChimpEffectPar(string id, EffectParameterType type)
		{
			this.ID = id;
			this.To = null;
			this.Type = type;
			this.RawValue = 0;
			this.RawVec3 = OpenTK.Vector3.Zero;
			this.RawVec4 = OpenTK.Vector4.Zero;
			this.RawVec2 = OpenTK.Vector2.Zero;

			ToName = "";
			this.ThisName = "";
		}

		public string ID
		{
			get;
			set;
		}

		public string ThisName
		{
			get;
			set;
		}

		public EffectParameterType Type{get;set;}

		public float RawValue
		{
			get;
			set;
		}

		public Vector2 RawVec2
		{
			get;
			set;
		}

		public Vector3 RawVec3
		{
			get;
			set;
		}

		public Vector4 RawVec4
		{
			get;
			set;
		}

		public ChimpFXNode Owner
		{
			get;
			set;
		}

		public string OwnerName
		{
			get;
			set;
		}

		public ChimpEffectPar To
		{
			get;
			set;
		}

		public string ToName
		{
			get;
			set;
		}

		/// <summary>
		/// A ToName of "None" leaves To unset; any other ToName, and every OwnerName, must be a key
		/// in its map or the Dictionary indexer throws.
		/// </summary>
		public void EstablishLinks()
		{
			if (ToName != "None")
			{
				To = ChimpFXNode.ParMap[ToName];
			}
			Owner = ChimpFXNode.NodeMap[OwnerName];
		}
	}
}
