/*
 * Represents one physics point with a position, mass, carried force and a list of linked nodes,
 * each with the rest length measured when the link was made. It draws itself as a small circle of
 * line segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;

namespace Chimp.Core.Physics
{
	public class ChimpVPhysicsNode : ChimpBase
	{
		public List<ChimpVPhysicsNode> Links = new List<ChimpVPhysicsNode>();

		public Vector2 Force = Vector2.Zero;

		/// <summary>
		/// LinkDist[j] is the rest length of Links[j]; LinkTo keeps the two indices in step.
		/// </summary>
		public float[] LinkDist = new float[5096];

		public ChimpVPhysicsNode(float x, float y, float mass)
		{

			Pos = new Vector2(x, y);
			this.Mass = mass;
		}

		public float Mass
		{
			get;
			set;
		}

		public bool Static
		{
			get;
			set;
		}

		/// <summary>
		/// Linking is mutual and measured from current positions: the call adds n, stores their
		/// distance, then has n link back, and n's call back here returns at the Contains check.
		/// </summary>
		public void LinkTo(ChimpVPhysicsNode n)
		{
			if (Links.Contains(n))
			{
				return;
			}
			else
			{
				Links.Add(n);
				float dx = (n.Pos.X - Pos.X);
				float dy = (n.Pos.Y - Pos.Y);

				float dist = ((float)Math.Sqrt((dx * dx) + (dy * dy)));
				LinkDist[Links.Count - 1] = dist;
				n.LinkTo(this);
			}
		}
		public override void OnDraw(Vector2 pos)
		{
			GL.Enable(EnableCap.Blend);
			GL.Color4(0.3f, 0.3f, 0.3f, 0.5f);
			GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.One);

			GL.LineWidth(4);
			GL.Begin(BeginMode.Lines);

			// Seventy-two segments, one every 5 degrees, form a circle of radius 8 times DrawScale
			// around DrawPos, drawn with additive blending.
			for (int A = 0; A < 360; A += 5)
			{
				LineSeg(A);
				LineSeg(A + 5);
			}

			GL.End();
			GL.LineWidth(1);


		}

		private void LineSeg(int a)
		{
			float px = ChimpMath.Cos(a) * 8 * DrawScale;
			float py = ChimpMath.Sin(a) * 8 * DrawScale;
			GL.Vertex2(DrawPos.X + px, DrawPos.Y + py);
		}
	}
}
