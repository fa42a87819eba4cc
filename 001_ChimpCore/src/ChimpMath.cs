/*
 * Gives 2D helpers for taking degree-based sines and cosines, rotating and scaling points about
 * the coordinate origin, and transforming points or a rectangle's four corners about a pivot. Most
 * operations come as a ref-output form plus a returning wrapper that calls it.
 */
using System;
using System.Drawing;
using OpenTK;

namespace Chimp.Core
{
	public static class ChimpMath
	{
		public static Vector2 Point(float x,float y)
		{
			return new Vector2(x,y);
		}

		public static float Distance(Vector2 p1,Vector2 p2)
		{
			return (p2-p1).Length;
		}

		public static float Cos(float degrees)
		{
			return ((float)(Math.Cos(MathHelper.DegreesToRadians(degrees))));
		}

		public static float Sin(float degrees)
		{
			return ((float)(Math.Sin(MathHelper.DegreesToRadians(degrees))));
		}

		/// <summary>
		/// Counter-clockwise rotation by a degrees: (1,0) rotated by 90 gives (cos 90, sin 90),
		/// about (0,1).
		/// </summary>
		public static void Rotate(ref Vector2 p, ref float a,ref Vector2 res)
		{
	        res.X=p.X*Cos(a)-p.Y*Sin(a);
	        res.Y=p.X*Sin(a)+p.Y*Cos(a);
		}

		public static Vector2 Rotate(ref Vector2 p,ref float a)
		{
			Vector2 res=new Vector2();
			Rotate(ref p,ref a, ref res);
			return res;
		}

		public static void Scale(ref Vector2 p, ref float s,ref Vector2 res)
		{
			res.X=p.X*s;
			res.Y=p.Y*s;
		}

		public static Vector2 Scale(ref Vector2 p,ref float s)
		{
			Vector2 res=new Vector2();
			Scale(ref p,ref s,ref res);
			return res;
		}

		/// <summary>
		/// Rotation happens before scaling, both about origin: p=(2,0), origin=(1,0), a=90, s=2
		/// gives temp (1,0), then (0,1), then (0,2), so res is (1,2).
		/// </summary>
		public static void Transform2D(ref Vector2 p,ref Vector2 origin,ref float a,ref float s,ref Vector2 res)
		{
			//Calculate Origin in relation to cur pos
			Vector2 temp=p-origin;
			//Rotate point around new origin position
			Vector2 temp2=Rotate(ref temp,ref a);
			//Scale Point from new origin
			Vector2 temp3=Scale(ref temp2,ref s);
			//Get final Result
			res=temp3+origin;
		}

		/// <summary>
		/// Reads rect as X, Y, width Z, height W and returns its centre: (10,20,4,6) gives (12,23).
		/// </summary>
		public static void GetOrigin(ref Vector4 rect,ref Vector2 res)
		{
			res.X=rect.X+rect.Z*0.5f;
			res.Y=rect.Y+rect.W*0.5f;
		}

		public static Vector2 GetOrigin(ref Vector4 rect)
		{
			Vector2 res=new Vector2();
			GetOrigin(ref rect,ref res);
			return res;
		}

		/// <summary>
		/// Rotates and scales the corners about the rectangle's centre, writing them in the order
		/// top-left, top-right, bottom-right, bottom-left; res needs at least four elements.
		/// </summary>
		public static void TransformRect(ref Vector4 rect,ref Vector2[] res,ref float a,ref float s)
		{
			Vector2 o=new Vector2();
			//Get Origin
			GetOrigin(ref rect,ref o);

			Transform2D(new Vector2(rect.X,rect.Y),ref o,ref a,ref s,ref res[0]); //TL
            Transform2D(new Vector2(rect.X+rect.Z,rect.Y),ref o,ref a,ref s,ref res[1]);//TR
            Transform2D(new Vector2(rect.X+rect.Z,rect.Y+rect.W),ref o,ref a,ref s,ref res[2]); //BR
            Transform2D(new Vector2(rect.X,rect.Y+rect.W),ref o,ref a,ref s,ref res[3]); //BL
		}

		public static Vector2[] TransformRect(ref Vector4 rect,ref float a,ref float s)
		{
			Vector2[] res=new Vector2[]{
				new Vector2(),
				new Vector2(),
				new Vector2(),
				new Vector2()};
			TransformRect(ref rect,ref res,ref a, ref s);
			return res;
		}

		/// <summary>
		/// Takes pos by value so a temporary vector, as in TransformRect, can be passed where the
		/// other overload needs a ref.
		/// </summary>
		public static void Transform2D(Vector2 pos,ref Vector2 origin,ref float a,ref float s,ref Vector2 res)
		{
			Transform2D(ref pos,ref origin,ref a,ref s,ref res);
		}

		public static Vector2 Transform2D(ref Vector2 p,ref Vector2 origin,ref float a,ref float s)
		{
			Vector2 res=new Vector2();
			Transform2D(ref p ,ref origin, ref a, ref s, ref res);
			return res;
		}
	}
}
