/*
 * Simulates bodies as point nodes joined by fixed-length links. Each OnUpdate moves free nodes by
 * their carried force and by gravity, then runs 100 relaxation passes. In each pass, every node's
 * force is nudged toward the point at rest distance from each linked node, and all positions then
 * advance by their force. Bodies built by CreateChain or CreateBox take part only after AddBody
 * copies their nodes into Nodes.
 */
using System;
using System.Collections.Generic;
using OpenTK;

namespace Chimp.Core.Physics
{
	public class ChimpVP : ChimpBase
	{
		/// <summary>
		/// Added straight to each free node's position once per update, not scaled by frame time;
		/// positive y points down in the DoGL projection.
		/// </summary>
		public Vector2 Gravity = new Vector2(0, 45.98f);

		public ChimpVPhysicsBody CreateChain(float x, float y, float xi, float yi, int num, float mass)
		{

			ChimpVPhysicsBody Ret = new ChimpVPhysicsBody();

			ChimpVPhysicsNode last = null;
			// Builds num/2 nodes (num 10 gives 5), spaced by (xi, yi) from (x, y), each linked to
			// the one before it.
			for (int i = 0; i < (num / 2); i++)
			{
				ChimpVPhysicsNode n = GenNode(ref x, ref y, xi, yi, mass);

				if (last != null)
				{
					last.LinkTo(n);
				}
				last = n;
				Ret.Nodes.Add(n);
			}
			return Ret;
		}


		private static ChimpVPhysicsNode GenNode(ref float x, ref float y, float xi, float yi, float mass)
		{
			ChimpVPhysicsNode n = new ChimpVPhysicsNode(x, y, mass);
			x += xi;
			y += yi;
			return n;
		}

		public ChimpVPhysicsBody CreateBox(float x, float y, float w, float h, float mass)
		{

			ChimpVPhysicsBody Ret = new ChimpVPhysicsBody();

			// w and h are half sizes, so the corners sit at x±w, y±h. The links join all six
			// corner pairs, four sides and two diagonals; the repeated nw-se link is ignored by
			// LinkTo.
			ChimpVPhysicsNode sw = new ChimpVPhysicsNode(x - w, y - h, mass);
			ChimpVPhysicsNode nw = new ChimpVPhysicsNode(x + w, y - h, mass);
			ChimpVPhysicsNode ne = new ChimpVPhysicsNode(x + w, y + h, mass);
			ChimpVPhysicsNode se = new ChimpVPhysicsNode(x - w, y + h, mass);

			Ret.Nodes.Add(sw);
			Ret.Nodes.Add(nw);
			Ret.Nodes.Add(ne);
			Ret.Nodes.Add(se);

			sw.LinkTo(nw);
			nw.LinkTo(se);        //Criss-Cross
			nw.LinkTo(ne);       //Vert

			se.LinkTo(ne);       //top


			sw.LinkTo(ne);
			nw.LinkTo(se);        //Diagnals

			sw.LinkTo(se);

			return Ret;

		}

		public List<ChimpVPhysicsNode> Nodes = new List<ChimpVPhysicsNode>();

		public void AddBody(ChimpVPhysicsBody b)
		{
			this.Nodes.AddRange(b.Nodes);
		}

		public override bool OnUpdate(Vector2 pos)
		{
			base.OnUpdate(pos);
			foreach (ChimpVPhysicsNode n in Nodes)
			{
				if (n.Static == false)
				{
					n.Pos += n.Force;
					n.Pos += Gravity;
					// Mass multiplies the carried force on each update, so a mass of 0.9 keeps 90%
					// of the force for the next one.
					n.Force *= n.Mass;
				}
			}


			for (int i = 0; i < 100; i++)
			{
				foreach (ChimpVPhysicsNode n in Nodes)
				{
					int j = 0;
					foreach (ChimpVPhysicsNode nn in n.Links)
					{
						float dx = nn.Pos.X - n.Pos.X;
						float dy = nn.Pos.Y - n.Pos.Y;
						float dist = n.LinkDist[j];

						// The angle from n to nn is turned by 180 degrees and passed to ChimpMath
						// in degrees, which makes This the point at rest distance from nn toward
						// n. With n at (0,0), nn at (10,0) and a rest length of 8, This is (2,0)
						// and the force grows by (0.0012,0).
						float angle = (float)Math.Atan2(dy, dx);
						angle = MathHelper.RadiansToDegrees(angle);
						angle += 180;

						Vector2 This = new Vector2(nn.Pos.X + ChimpMath.Cos(angle) * dist, nn.Pos.Y + ChimpMath.Sin(angle) * dist);


						float scale = 0.0006f;

						if (n.Static == false)
						{
							n.Force += new Vector2((This.X - n.Pos.X) * scale, (This.Y - n.Pos.Y) * scale);
						}
						j++;
					}
				}
				// Positions advance only after every node's force for this pass has been summed,
				// so all forces in a pass are computed from the same positions.
				foreach (ChimpVPhysicsNode n in Nodes)
				{
					n.Pos += n.Force;
				}
			}
			return false;
		}
	}
}
