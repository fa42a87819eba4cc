using System;
using System.Linq;
using System.Threading;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using Chimp.Core;
using Chimp.Core.Actors;
using Chimp.Core.PostFX;
/// <summary>
/// Handles the basic and complex ship movements and reactions to input.
/// Derived classes such as ShipBasicScout call HumanInput from their update.
/// </summary>

namespace VelnoRo
{
    /// <summary>
    /// Ship actor: input sets a spin impulse and thrust, and a per-ship job thread applies them to
    /// position and rotation every 10 ms.
    /// </summary>
    public class ActorShip : ChimpSprite
    {
        public Vector2 Mov { get; set; }
        public Vector2 Drag { get; set; }

        public JobUpdateShip JobUpdate;
       

        /// <summary>
        /// Last sampled mouse position; xi and yi hold the change since the previous PollInput
        /// call.
        /// </summary>
        float mx, my;
        float xi, yi;
        float RotI = 0f; //Used for a realistic spin when
        //moving the mouse

        public void PollInput()
        {
            // Delta before overwrite: with mx at 100 and the mouse now at 130, xi becomes 30.
            xi = ChimpUI.MX - mx;
            yi = ChimpUI.MY - my;
            mx = ChimpUI.MX;
            my = ChimpUI.MY;
        }

        public ActorShip(string spr, int w, int h)
            : base(spr, "png", new Vector2(w,h), 20, 0.5f)
        {
            Mov = new Vector2(0, 0);
            Drag = new Vector2(0.99f, 0.99f);
            // The first mouse delta is measured from where the mouse is now.
            mx = ChimpUI.MX;
            my = ChimpUI.MY;
            JobUpdate = new JobUpdateShip(this);
        }
        public virtual void HumanInput()
        {
            // Polled while the game is paused too, so the mouse moved meanwhile adds no spin.
            PollInput();
            if (!GameInfo.GameActive) return;
            // Horizontal mouse motion adds spin, so a 30 pixel move adds 1.5 to RotI.
            RotI += (xi) * 0.05f;

            //Movement
            if (ChimpUI.BUT[1])
            {
                // Thrust of 0.5 along the unrotated Y axis, turned to the ship's facing before
                // being added to Mov.
                Vector2 nm = new Vector2(0, 0.5f);
                float r = Rotation;
                Mov += ChimpMath.Rotate(ref nm, ref r);
            }
            
        }

        /// <summary>
        /// A sub class used for threading per ship.
        /// </summary>
        public class JobUpdateShip : ChimpJob
        {
            public ActorShip S { get; set; }
            public JobUpdateShip(ActorShip s)
            {
                S = s;
                BeginJob();
            }

            /// <summary>
            /// Runs until the process ends and never returns, so this ship keeps updating even
            /// after it leaves the scene.
            /// </summary>
            public override void PerformJob()
            { while (true) { S.UpdateShip(); Thread.Sleep(10); } }
        }
        public void UpdateShip()
        {
            //Perform movement
            Pos += Mov;
            // This runs on the job thread, while HumanInput writes RotI and Mov on the update
            // thread without any locking.
            Rotation += RotI;

            // Spin decays by 4% per tick, so an impulse falls to about half after 17 ticks.
            RotI *= 0.96f;

            //Drag only applies to the movment vectors
            Mov = new Vector2(Mov.X * Drag.X, Mov.Y * Drag.Y);

            // Heat grows with speed and spin: Mov length 2 with RotI 0.5 gives 25, against a cap
            // of 500.
            SetLevel("Heat", Mov.Length * 10 + Math.Abs(RotI) * 10, 500);
        }
    }


    /// <summary>
    /// Basic scout derived class
    /// </summary>
    public class ShipBasicScout : ActorShip
    {
        public ShipBasicScout()
            : base("Res/Actor/Players/BasicScoutClass", 64, 64)
        {
            
        }
        public override bool OnUpdate(Vector2 pos)
        {
            base.OnUpdate(pos);

            HumanInput();

            return false;
        }
    }
}
