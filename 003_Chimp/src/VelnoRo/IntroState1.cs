/*
 * Runs the opening sequence as two game states that share one scene, one star emitter and one
 * static post effect. IntroPart1 creates these in OnStart and publishes them through static
 * fields, so IntroPart1.OnStart must run before IntroPart2.OnStart. IntroPart1 shows credits one
 * at a time, each growing while the camera eases toward it, and hands over to IntroPart2 when the
 * credits run out or button 0 is released. IntroPart2 swaps the theme for the menu song, retunes
 * the shared emitter and view, scrolls two blocks of story text, and moves to BounderMenu on a
 * release. ChimpRacerFrontEnd builds its own small scene.
 */
using System;
using System.Collections.Generic;

using OpenTK;

using Chimp.Core;
using Chimp.Core.Actors;
using Chimp.Core.Physics;
using Chimp.Core.PostFX;

namespace VelnoRo
{
    public enum ShipType { Light, Heavy, Stealth, Transport, Fighter, Scouter, Police, Millitary }

    public class IntroPart2 : ChimpState
    {
        /// <summary>
        /// Only stage 0 has a case in OnUpdate. It scrolls the story text until the shared
        /// emitter's ZVel drops below 0.02; after that Stage is 1 and the text stops moving.
        /// </summary>
        int Stage = 0;

        private ChimpAudio MenuSong;

        public static ChimpAudioSource MenuSource;


        List<ChimpBase> T1;
        List<ChimpBase> T2;
        List<ChimpBase> T3;
        List<ChimpBase> T4;



        public override void OnStart()
        {
            base.OnStart();

            // Reads a static set in IntroPart1.OnStart, which must already have run, and stops the
            // theme it started.
            IntroPart1.ThemeSource.Stop();

            MenuSong = new ChimpAudio("Res/Music/MenuSong1.ogg");
            MenuSource = MenuSong.Play(true);



			// Retunes the emitter IntroPart1 built instead of making a new one, so the star field
			// carries over between the two states. The emitter moves to (W/2, 2500), spreads 3000
			// wide by 300 tall and applies a world force of (0, -25).
			IntroPart1.StarsPE.WorldForce = new Vector2(0, -25);
			IntroPart1.StarsPE.ZMin = 0.001f;
			IntroPart1.StarsPE.ZMax = 0.9f;
			IntroPart1.StarsPE.ZVel = 1f;
			IntroPart1.StarsPE.RateMin = 5;
			IntroPart1.StarsPE.RateMax = 15;
			IntroPart1.StarsPE.Pos = new Vector2(ChimpApp.W /2,2500);
			IntroPart1.StarsPE.YRange = 300;
			IntroPart1.StarsPE.XRange = 3000;
			IntroPart1.StarsPE.Decline = 0.98f;

            //scene
			IntroPart1.DesignScene.ViewPos = Vector2.Zero;
			// Together with the ViewPos reset, clears the camera pan and rotation left behind by
			// the credit sequence.
			IntroPart1.DesignScene.ViewZoom = 0.95f;
			IntroPart1.DesignScene.ViewRotation = 0;

            // The blocks start at y 800 and 1800, so the second trails the first by 1000 units
            // while both scroll at the same speed.
            T1 = CreateList(ChimpApp.W / 2, 800,
                "On the brink of a great scientific discovery,",
                "Humanity was brought to it's knees by global warming",
                "Nature was dying, and Earth did not hold the answers",
                "Born out of desperation, a global unity was struck as the race to the -",
                "stars begun once more.");

            T2 = CreateList(ChimpApp.W / 2, 1800,
              "You are Captain Evander. Of the Starship Orion",
              "Your mission is clear: Find life-sustaining resources",
              "Your secondary mission:Find and make contact with alien life.");
        }
        /// <summary>
        /// Builds one ActorText per string, stacked 30 units apart from (x, y); three strings at y
        /// 800 land at 800, 830 and 860. Each actor is added to the shared scene, enlarged 1.45
        /// times and tinted. The list is returned so IncList can move the block as a unit.
        /// </summary>
        public List<ChimpBase> CreateList(float x, float y, params string[] txt)
        {
            float off = 0;
            List<ChimpBase> ret = new List<ChimpBase>();


            foreach (string s in txt)
            {
                ActorText at = new ActorText(s, 512, 256);
                at.Pos = new Vector2(x, y + off);
                off += 30;
				IntroPart1.DesignScene.AddObj(at);

				at.Scale *= 1.45f;

                at.Color = new Vector4(0.45f, 0.25f, 0.25f, 0.6f);

                ret.Add(at);
            }

            return ret;
        }
        /// <summary>
        /// Shifts every actor in the list by (xi, yi) and multiplies its scale by s. An s of 1
        /// leaves the size unchanged, so OnUpdate's calls only scroll.
        /// </summary>
        public void IncList(List<ChimpBase> l, float xi, float yi, float s)
        {
            foreach (ChimpBase cb in l)
            {
                cb.Pos += new Vector2(xi, yi);
                cb.Scale *= s;
            }
        }


        /// <summary>
        /// Set while button 0 is held. The exit happens on the first update after the button is
        /// released, so one press triggers a single transition.
        /// </summary>
        private bool exit = false;


        public float Ang;
        public override void OnUpdate()
        {
            base.OnUpdate();


            if (ChimpUI.BUT[0]) exit = true;
			else if (exit)
			{
				MenuSource.Stop();
				ChimpApp.PushState("BounderMenu");
				return;
			}

            Ang += 0.1f;

            IntroPart1.DesignScene.Update(Vector2.Zero);

            switch (Stage)
            {
                case 0:
                    // At -0.8 per update, each block rises 80 units every 100 updates.
                    IncList(T1, 0f, -0.8f, 1);
                    IncList(T2, 0f, -0.8f, 1);

					if (IntroPart1.StarsPE.ZVel < 0.02f)
						Stage++;
                    break;
            }
        }

        public override void OnDraw()
        {
            base.OnDraw();
		    IntroPart1.DesignScene.Draw();
        }
    }


    public class IntroPart1 : ChimpState
    {
        public UIFrame WidgetFrame;
        public UIButton NewButton;
        public static UIButton NewFrame;


        public ChimpTexture2D tex;
        public static UIButton GalEdit;

        public static UIButton PlanEdit;

        public static UIButton LocEdit;

        public static UIButton ShipEdit;

        public static UIButton PilotEdit;

		/// <summary>
		/// Kept static so IntroPart2 can keep drawing into the same scene.
		/// </summary>
		public static ChimpScene DesignScene;


		public ChimpSprite TestSprite1;

		public ChimpLight TestLight1;


		public static ChimpAudio ThemeMusic;
		public static ChimpAudioSource ThemeSource;

        public static UIButton NewPilot;
        public static UIButton ResumePilot;
        public static UIButton Options;
        public static UIButton ExitGame;

        /// <summary>
        /// Starts true so the first OnUpdate creates a credit before CurCred is dereferenced
        /// further down. It becomes true again once the current credit grows past scale 5.5.
        /// </summary>
        public bool NeedCred = true;

        /// <summary>
        /// Parallel arrays indexed by CredI. An entry with a texture is shown as an image;
        /// otherwise its string is shown as text.
        /// </summary>
        public string[] Credit;
        public ChimpTexture2D[] CreditTex;

        public int CredI = 0;

        /// <summary>
        /// Resets to 0.2 for each credit and is multiplied by 1.015 every update, so it passes 5.5
        /// after 223 updates (0.2 × 1.015^223 ≈ 5.53).
        /// </summary>
        public float CredS = 0.001f;

        /// <summary>
        /// Random angle in degrees given to the credit, then negated to become the target the view
        /// rotation eases toward.
        /// </summary>
        public float CredR = 0;

        private ChimpBase CurCred;



        /// <summary>
        /// Static so IntroPart2 can retune the same star field.
        /// </summary>
        public static ChimpParticleEmitter StarsPE;

        PostFX_Static XStat;

        private Random rnd = new Random(Environment.TickCount);

        public override void OnStart()
        {
            base.OnStart();




            // The credit loop runs to Credit.Length, so CreditTex needs at least as many slots.
            Credit = new string[7];
            CreditTex = new ChimpTexture2D[7];

            Credit[0] = "ElbeRa Software";
            CreditTex[0] = new ChimpTexture2D("Res/Logo/ElbeRaLogo1.png");

            CreditTex[1] = new ChimpTexture2D("Res/Logo/StarKniteLogo1.png");

            Credit[2] = "A Morgan Kade Game";

            Credit[3] = "Programming:M.Kade";

            Credit[4] = "Original Music:M.Kade";

            Credit[5] = "Wrote & Directed By Morgan Kade";

            
            ChimpUI.Handler = new MenuEventHandler();

			ThemeMusic = new ChimpAudio("Res/Music/Theme1.ogg");
			// Loops until IntroPart2 stops it through ThemeSource.
			ThemeSource = ThemeMusic.Play(true);

			DesignScene = new ChimpScene(1);
			
			
			
			TestLight1 = new ChimpLight();
			TestLight1.SetPos(new Vector2( 250,250));
			TestLight1.ID = "TestLight1";

			ChimpLight l2 = new ChimpLight();
			l2.Pos = new Vector2(400, 80);
			l2.ID = "light2";


			DesignScene.AddLight(TestLight1);
			DesignScene.AddLight(l2);



            ChimpParticleEmitter SPE = new ChimpParticleEmitter();
            StarsPE = SPE;


            SPE.ParticleList.Add(new ParticleLine());
            SPE.ParticleList.Add(new ChimpParticle("Res/Locale/BaseHQStart/Star1.png"));

            SPE.Emit = true;

            SPE.XRnd = 0; ;
            SPE.RateMin = 5;
            SPE.RateMax = 20;
            SPE.YRnd = 0;
            SPE.XRange = 8000;
            SPE.YRange = 8000;
            SPE.ScaleMin = 0.02f;
            SPE.ScaleMax = 0.25f;
            SPE.ZMin = 0.01f;
            SPE.ZMax = 0.02f;
            SPE.ZVel = 1.03f;

            SPE.Decline = 0.94f;
            SPE.WorldForce = new Vector2(0, 0);
            SPE.LocalForce = new Vector2(0, 0);

            SPE.Pos = new Vector2(ChimpApp.W / 2, ChimpApp.H / 2);



            DesignScene.AddObj(SPE);

            SPE.ColorLow = 0.4f;
            SPE.ColorHigh = 0.6f;
            SPE.ColorRange = 0.1f;

            SPE.EnergyMin = 300;
            SPE.EnergyMax = 500;



            DesignScene.ViewZoom = 0.9f;
            DesignScene.ViewPos = new Vector2(-200, 0);



            // Keeps the last entry of PostFXList as XStat so OnUpdate can drive its StaticLevel
            // from the credit scale.
            DesignScene.AddPostFX(0, new PostFX_Static() { StaticLevel = 0.02f });
            XStat = DesignScene.PostFXList[DesignScene.PostFXList.Count-1] as PostFX_Static;

            ChimpNotify.Notify("Welcome to ChimpSpace!", "Welcome to the Chimp Designer!", true);
        }



        float ang = 0;

        private bool exit = false;

        public override void OnUpdate()
        {
            // Releasing button 0 skips any remaining credits and goes straight to IntroPart2.
            if (ChimpUI.BUT[0])exit = true;
            else if (exit)
            {
                ChimpApp.PushState("IntroPart2");
                return;
            }

            DesignScene.Update(new Vector2(0, 0));


            if (NeedCred)
            {
                // After the last credit, CredI equals Credit.Length (7) and the intro moves on.
                if (CredI >= Credit.Length)
                {
                    ChimpApp.PushState("IntroPart2");
                    return;
                }



                // Only one credit stays in the scene: the previous one is removed before the next
                // is built.
                if (CurCred != null)DesignScene.RemoveObj(CurCred);
                //create new des
                CredR = (float)rnd.NextDouble() * 360;

                if (CreditTex[CredI] == null)
                {
                    CurCred = new ActorText(Credit[CredI], 512, 256); CurCred.ID = "CurCredit";

                    ActorText at = CurCred as ActorText;
                    at.Color = new Vector4(0.6f, 0.7f, 0.6f, 0.8f);
                }
                else
                {
                    CurCred = new ActorImage(CreditTex[CredI], 256,128);
                    ActorImage ai = CurCred as ActorImage;
                    ai.ImageColor = new Vector4(0.3f, 0.3f, 0.3f, 0.5f);
                }



                DesignScene.AddObj(CurCred);

                // Placed up to 750 units from screen centre on each axis.
                CurCred.Pos = new Vector2(ChimpApp.W / 2 + rnd.Next(-750,750), ChimpApp.H / 2 + rnd.Next(-750, 750));

                CredS = 0.2f;

                CurCred.Rotation = CredR;
                CredR = -CredR;
                NeedCred = false;

                CredI++;
                Console.WriteLine("CreditStart");
            }



           

            CredS *= 1.015f;
            // The view pans 6% of the remaining distance per update toward the credit's offset
            // from screen centre. It approaches smoothly without overshooting.
            DesignScene.ViewPos += ((CurCred.Pos - new Vector2(ChimpApp.W / 2, ChimpApp.H / 2)) - DesignScene.ViewPos) * 0.06f;
            CurCred.Scale = CredS;

            // Eases 1% per update toward the negated credit angle.
            DesignScene.ViewRotation += (CredR - DesignScene.ViewRotation) *0.01f;


            float f1 = CredS / 5.5f;

            // The static level eases 15% per update toward CredS / 5.5 × 0.0135. That is about
            // 0.0005 when a credit appears at 0.2 and 0.0135 when it reaches 5.5, so noise rises
            // as each credit grows.
            XStat.StaticLevel += (f1 * 100 * 0.3f * 0.00045f - XStat.StaticLevel) * 0.15f;


            if (CredS > 5.5f)
            {
                NeedCred = true;
            }
        }


        public override void OnDraw()
        {
            ang += 0.2f;

            base.OnDraw();




			DesignScene.Draw();


            ChimpUI.RenderUI();
        }

    }


    /// <summary>
    /// Standalone state with its own scene holding one light, a ChimpRBP and two sprites. The scene
    /// is updated with no offset and drawn each frame.
    /// </summary>
    public class ChimpRacerFrontEnd : ChimpState
    {
		public ChimpVP pm;
		public ChimpScene ts1;
		public ChimpVPhysicsBody b1, b2;

		public override void OnStart()
		{
			base.OnStart();


			ts1 = new ChimpScene(1);

			ChimpLight cl = new ChimpLight();
			ts1.AddLight(cl);

			ChimpRBP rb = new ChimpRBP(0, 10);

			ChimpSprite cs1 = new ChimpSprite("Res/Actor/Hull/ShipHull1", "png", new Vector2(64,64), 20, 1);
			ChimpSprite cs2 = new ChimpSprite("Res/Actor/Hull/ShipHull1", "png", new Vector2(1000, 128), 0, 10);

			cs2.SetPos(new Vector2(200,600));

			cs1.SetPos(new Vector2(200,10));

			ts1.AddObj(rb);
			ts1.AddObj(cs1);
			ts1.AddObj(cs2);
        }

		public override void OnUpdate()
		{
			ts1.Update(Vector2.Zero);
		}

		public override void OnDraw()
		{
			ts1.Draw();
		}
    }


}
