using System;
using System.Threading;

namespace Chimp.Core
{
    //NOTE: Taking on the role of chimp base

    public class ActorShip : ChimpSprite
    {
        public ActorShip(string spr, int w, int h) : base(spr, "png", new OpenTK.Vector2(w, h), 20, 0.50f) { 
            Mov = new OpenTK.Vector2(0, 0);
            // A drag of 0.99 per axis keeps 99% of the velocity on each update tick.
            Drag = new OpenTK.Vector2(0.99f, 0.99f);
            // The first mouse delta is measured from where the mouse is now.
            mx = ChimpUI.MX;
            my = ChimpUI.MY;

            //Create Multithreaded Job
            JobUpdate = new JobUpdateShip(this);
        }

        #region INPUT
        //Vector update
        public OpenTK.Vector2 Mov { get; set; }
        public OpenTK.Vector2 Drag { get; set; }

        //New Mouse Input System so we can implement
        //the mod device input mapping later.
        //Front End, not
        public virtual void HumanInput()
        {
            // Polled while the game is paused too, so the mouse moved meanwhile adds no spin.
            PollInput();
            if (GameInfo.GameActive == false)
            {
                return;
            }
          
            // Horizontal mouse movement adds rotational impulse, which UpdateShip applies and
            // decays.
            RotI += xi * 0.05f;
            
            //Mouse left-click
            if (ChimpUI.BUT[1] == true)
            {
                OpenTK.Vector2 inp = new OpenTK.Vector2(0f,0.5f);
                float rr = Rotation;
                // Thrust is a 0.5 push rotated to the ship's current heading.
                Mov += ChimpMath.Rotate(ref inp, ref rr);
            }
        }

        //Mouse velocity affect on ship rotation.
        private float mx, my, xi, yi;
        private float RotI;
        public void PollInput()
        {
            xi = ChimpUI.MX - mx;
            yi = ChimpUI.MY - my;
            mx = ChimpUI.MX;
            my = ChimpUI.MY;
        }
        #endregion

        //This routine is sent into ChimpApp, because if it's in it's
        //underlying action, the job needs to be built into the actor
        //and not the app, since the app will loop and needs to keep working
        //not keep individual actors build of this as an object.
        #region UNIQUE PARALLEL FUNCTION

        //NOTE: WE DON'T SUPPORT SATURN's ATOMIC MEM SHIT YET,
        //WE NEED TO MAKE SURE TO ONLY USE FLOAT, NOT DOUBLE OR INT
        //FOR A FEW VALUES! TO BE SAFE.
        //ALWAYS PERFORM HEAVY MATHS ON THREADED FUNCTIONS,
        //RESERVE VECTOR LERP'S AND ALIKE FOR THE DRAW CYCLE, 
        //OR IN CASES LIKE THESE!
        //Also, keep in mind this can be done with a lambda very smoothly.

        //This setup is usefule when dealing with single-calculation per tick.
        public void UpdateShip()
        {
            Pos += Mov;
                Rotation += RotI;
            // The rotation impulse decays by 4% per tick, and velocity drag follows. This runs off
            // the main thread roughly every 10ms.
            RotI *= 0.96f;
            Mov = new OpenTK.Vector2(Mov.X * Drag.X, Mov.Y * Drag.Y);

            // Faster movement or spin raises the ship's heat, which GameInfo turns into screen
            // static.
            SetLevel("Heat", Mov.Length*10 + Math.Abs(RotI)*10, 500);
            //Poll input, etc.
            //in the event of a multithread CRASH!
            //The chances of a complete error are EXTREMELY LOW
            //and a game crash is unlikely, at worst the actor would
            //'twitch' or stutter a bit in behavior until the next
            //untethered cycle.
        }

        #region THREAD / JOB
        //////////
        public JobUpdateShip JobUpdate;
        
        public class JobUpdateShip : ChimpJob
        {
            public ActorShip S { get; set; }

            public JobUpdateShip(ActorShip s)
            {
                this.S = s;
                BeginJob();
            }

            //Set Ship and begin running
            public override void PerformJob()
            {
                // This loop never exits. The thread keeps updating the ship for as long as the
                // process lives.
                while (true)
                {
                    S.UpdateShip();
                    Thread.Sleep(10);
                }
            }
        }
        #endregion

        #endregion
    }
}
