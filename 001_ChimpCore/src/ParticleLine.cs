/*
 * Draws a particle as a small dot plus a short line trailing from LastPos to its current screen
 * position, with LastPos easing toward the particle each frame. Brightness comes from a random Z
 * chosen at construction.
 */
using System;
using OpenTK;
using OpenTK.Input;
using System.Drawing;

namespace Chimp.Core
{
	public class ParticleLine : ChimpParticle
	{
		private bool First = true;

		public ParticleLine()
		{
			// Z lies between 0.01 and 0.04, which gives a Shade of 0.058 to 0.082 below.
			this.Z = 0.01f + (float)new Random().NextDouble() * 0.03f;
		}

		public Vector2 LastPos
		{
			get;
			set;
		}

		public override ChimpParticle RequestNew()
		{
			return new ParticleLine();
		}


		public override void OnDraw(Vector2 pos)
		{


			// The pos argument is replaced by GetPos(DrawPos).
			pos = GetPos(DrawPos);

			// On the first draw the trail starts at the particle itself, giving a zero-length
			// line.
			if (First)
			{
				LastPos = pos;
				First = false;
			}

			#region Draw Line

			float Life = 0.3f;
			// A tail more than 50 pixels behind is pulled in first: with LastPos (0,0) and pos
			// (100,0), LastPos becomes (30,0), the line runs from 30 to 100, and the final Lerp
			// leaves LastPos at (51,0).
			if ((pos - LastPos).LengthFast > 50)
			{

				LastPos = Vector2.Lerp(LastPos, pos, Life);
			}

			float Shade = 0.05f + Z * 0.8f;
			ChimpDraw.BlendMode = ChimpBlend.Alpha;
			ChimpDraw.Rect(new Vector4(pos.X - 1, pos.Y - 1, 2, 2), new Vector4(Shade, Shade, Shade, Shade));





			OpenTK.Graphics.OpenGL.GL.LineWidth(2);

			OpenTK.Graphics.OpenGL.GL.Enable(OpenTK.Graphics.OpenGL.EnableCap.Blend);
			OpenTK.Graphics.OpenGL.GL.BlendFunc(OpenTK.Graphics.OpenGL.BlendingFactorSrc.One, OpenTK.Graphics.OpenGL.BlendingFactorDest.OneMinusSrcAlpha);
			OpenTK.Graphics.OpenGL.GL.Disable(OpenTK.Graphics.OpenGL.EnableCap.AlphaTest);
			OpenTK.Graphics.OpenGL.GL.Begin(OpenTK.Graphics.OpenGL.BeginMode.Lines);

			// The tail end is drawn at a fifth of the head's shade, so the line fades toward
			// LastPos.
			OpenTK.Graphics.OpenGL.GL.Color4(new Vector4(Shade * 0.2f, Shade * 0.2f, Shade * 0.2f, Shade * 0.2f));

			OpenTK.Graphics.OpenGL.GL.Vertex2(LastPos);

			OpenTK.Graphics.OpenGL.GL.Color4(new Vector4(Shade, Shade, Shade, Shade));



			OpenTK.Graphics.OpenGL.GL.Vertex2(pos);


			OpenTK.Graphics.OpenGL.GL.End();

			LastPos = Vector2.Lerp(LastPos, pos, Life);
			#endregion
		}
	}
}
