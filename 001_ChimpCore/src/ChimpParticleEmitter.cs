/*
 * Spawns particles into the emitter's scene by copying templates from ParticleList. While Emit is
 * set, each OnUpdate reseeds the shared random generator and spawns a random count between RateMin
 * and RateMax. Burst spawns a fixed count on demand. Every spawn picks a template at random, asks
 * it for a fresh instance through RequestNew, and fills that instance's energy, impulse, position,
 * scale, color, layer and depth from the emitter's ranges. The pID counter gives each spawned
 * particle its own ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;

namespace Chimp.Core
{
    public class ChimpParticleEmitter : ChimpBase
    {
        public List<ChimpParticle> ParticleList { get; set; }
        public Boolean Emit { get; set; }
        public int RateMin { get; set; }
        public int RateMax { get; set; }
        public float Direction { get; set; }

        public float EnergyMin { get; set; }
        public float EnergyMax { get; set; }
        public int MaxSpawn { get; set; }
        /// <summary>
        /// Count of particles spawned so far by this emitter; it becomes the suffix of each
        /// particle ID and only grows.
        /// </summary>
        private int pID;
        public Vector2 LocalForce { get; set; }
        public Vector2 WorldForce { get; set; }

        //Var Params.
        public float XRange { get; set; }
        public float YRange { get; set; }
        public float XRnd { get; set; }
        public float YRnd { get; set; }
        //Scale/Rot
        public float Decline { get; set; }
        public float ScaleMin { get; set; }
        public float ScaleMax { get; set; }
        //Fake 3d bits.
        public float ZVel { get; set; }
        public float ZMin { get; set; }
        public float ZMax { get; set; }
        public float ColorLow { get; set; }
        public float ColorHigh { get; set; }
        public float ColorRange { get; set; }
        public float ColorSpeedMin { get; set; }
        public float ColorSpeedMax { get; set; }
        public int LayerID { get; set; }
        /// <summary>
        /// Templates added here are the only source SpawnParticle copies from, so at least one is
        /// needed before any spawn.
        /// </summary>
        public void AddType(ChimpParticle p)
        {
            ParticleList.Add(p);
        }
        public ChimpParticleEmitter()
        {
            LayerID = 0;
            ParticleList = new List<ChimpParticle>();


            RateMin = 50;
            RateMax = 80;
            MaxSpawn = 5000;
            Direction = 0;
            EnergyMin = 1;
            EnergyMax = 2;
            ScaleMin = 0.2f;
            ScaleMax = 1;
            XRnd = 3;
            YRnd = 3;
            ZVel = 1f;
            LocalForce = new Vector2(0, 5);
            WorldForce = new Vector2(0, 0);
            XRange = 3;
            YRange = 3;
            Decline = 0.96f;
            ZMin = 0.01f;
            ZMax = 0.1f;
            Emit = true;

            ColorLow = 0.9f;
            ColorHigh = 1.1f;
            ColorRange = 0.1f;
            ColorSpeedMax = 0.1f;
            ColorSpeedMin = 0.05f;


        }
        /// <summary>
        /// Ignores Emit and the rate range, so a burst still spawns while emission is switched off.
        /// </summary>
        public void Burst(int num)
        {
            for (int i = 0; i < num; i++)
            {
                SpawnParticle();
            }
        }
        /// <summary>
        /// Seeded from the tick count, and reseeded on every update from its own next number, so
        /// updates inside one tick still differ.
        /// </summary>
        Random rnd = new Random(System.Environment.TickCount);
        public override Boolean OnUpdate(Vector2 pos)
        {

            rnd = new Random(rnd.Next());
            if (Emit == true)
            {
                // Random.Next excludes its upper bound, so the defaults 50 and 80 give 50 to 79
                // particles per update.
                int num = rnd.Next(RateMin, RateMax);
                for (int i = 0; i < num; i++)
                {
                    SpawnParticle();
                }
            }


            return false;
        }
        public void SpawnParticle()
        {


            // With an empty list this yields 0, the clamp turns it into -1, and the lookup below
            // throws.
            int cID = rnd.Next(0, ParticleList.Count);
            if (cID >= ParticleList.Count)
            {
                cID = ParticleList.Count - 1;
            }

            ChimpParticle o = ParticleList[cID];
            // r keeps the template once o is replaced by the new instance, so the visual, levels
            // and ranges are read from the template.
            ChimpParticle r = o;
            o = o.RequestNew();


            o.Visual = r.Visual;
            o.Decline = Decline;
            // Uniform between EnergyMin and EnergyMax; with the defaults 1 and 2, a draw of 0.25
            // gives 1.25.
            o.Energy = EnergyMin + ((float)rnd.NextDouble() * (EnergyMax - EnergyMin));
            // Random starting impulse centred on zero; XRnd 3 gives an X part between -1.5 and
            // 1.5.
            o.I = new Vector2(((float)rnd.NextDouble() * XRnd) - (XRnd / 2), ((float)rnd.NextDouble() * YRnd) - (YRnd / 2));
            // Copied into locals because Rotate takes ref arguments, and properties can't be
            // passed by ref.
            Vector2 cf = LocalForce;
            float cd = Direction;


            o.I += ChimpMath.Rotate(ref cf, ref cd);

            o.I += WorldForce;

            // Spawn point is the emitter's own Pos plus a jitter centred on it, up to half of
            // XRange or YRange either way.
            o.Pos = new Vector2(this.Pos.X, this.Pos.Y) + new Vector2(((float)rnd.NextDouble() * XRange) - (XRange / 2), ((float)rnd.NextDouble() * YRange) - (YRange / 2));

            o.Scale = ScaleMin + ((float)rnd.NextDouble() * (ScaleMax - ScaleMin));

            // Emitter ID, then "p", then the running count; an emitter "e" gives "ep0", "ep1" and
            // so on.
            o.ID = this.ID + "p" + pID;

            o.ZVel = ZVel;

            // Each bound is moved by up to half of ColorRange; ColorLow 0.9 with range 0.1 lands
            // between 0.85 and 0.95.
            o.ColorLow = ColorLow + (-ColorRange / 2 + ((float)rnd.NextDouble() * ColorRange));
            o.ColorHigh = ColorHigh + (-ColorRange / 2 + ((float)rnd.NextDouble() * ColorRange));
            // The starting color modifier falls between this particle's own jittered bounds.
            o.ColorMod = o.ColorLow + ((float)rnd.NextDouble() * (o.ColorHigh - o.ColorLow));


            o.LayerID = LayerID;

            o.ColorSpeed = ColorSpeedMin + ((float)rnd.NextDouble() * (ColorSpeedMax - ColorSpeedMin));

            o.Levels = r.Levels;
            o.Ranges = r.Ranges;

            o.Z = ZMin + ((float)rnd.NextDouble() * (ZMax - ZMin));

            // Counter is bumped only after the particle is in the scene, so the ID used above
            // stays unique.
            this.Scene.AddObj(o);
            pID++;
        }
        public override void OnDraw(Vector2 pos)
        {
        }
    }
}
