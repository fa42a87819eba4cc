/*
 * Runs the opening credits. OnStart fills parallel credit arrays, starts the theme music, and
 * builds a scene with two lights, a star particle emitter and a static post-effect. OnUpdate shows
 * one credit at a time, growing it until its scale passes 5.5 and then spawning the next one. The
 * camera eases toward each credit, and the static level follows the credit's scale. Once every
 * entry has been shown, or button 0 has been pressed and released, the state pushes IntroPart2.
 */
using System;
using Chimp.Core.Actors;
using OpenTK;
using Chimp.Core.Physics;
using System.Drawing;
using Chimp.Core.PostFX;

namespace Chimp.Core
{
    #region Intro screens
    #region Chimp Loader part 1

    /// <summary>
    /// Loads the Chimpathy in Flash style,
    /// </summary>
    public class IntroPart1 : ChimpState
    {
        public UIFrame WidgetFrame;
        public UIButton NewButton;
        public static UIButton NewFrame;

        public ChimpTexture2D tex;

        public static UIButton GalEdit, PlanEdit, LocEdit, ShipEdit, PilotEdit;

        public static ChimpScene DesignScene;

        public ChimpSprite TestSprite1;
        public ChimpLight TestLight1;

        public static ChimpAudio ThemeMusic;
        public static ChimpAudioSource ThemeSource;

        public static UIButton NewPilot, ResumePilot, Options, ExitGame;


        /// <summary>
        /// NeedCred starts true, so the first OnUpdate creates CurCred before the later lines
        /// dereference it.
        /// </summary>
        public bool NeedCred = true;
        public float CredS = 0.001f;
        /// <summary>
        /// Seeded from the tick count, so credit positions and angles differ on each run.
        /// </summary>
        Random rnd = new Random(Environment.TickCount);
        /// <summary>
        /// Credit and CreditTex are parallel arrays of length 7, indexed by CredI. An entry with a
        /// texture is shown as an image; otherwise its string is shown as text.
        /// </summary>
        public string[] Credit;
        public ChimpTexture2D[] CreditTex;
        public int CredI = 0;

        public static ChimpParticleEmitter StarsPE;

        PostFX.PostFX_Static XStat;

        ChimpBase CurCred;

        public override void OnStart()
        {
            base.OnStart();

            Credit = new string[7];
            CreditTex = new ChimpTexture2D[7];
            Credit[0] = "ElbeRa Software";
            CreditTex[0] = new ChimpTexture2D("Res/Logo/ElbeRaLogo1.png");

            CreditTex[1] = new ChimpTexture2D("Res/Logo/StarKniteLogo1.png");

            Credit[2] = "A Jordan Lee Blake Game";
            Credit[3] = "Programming:J.Blake";
            Credit[4] = "Original Music:J.Blake";
            Credit[5] = "Wrote & Directed By Jordan Lee Blake";

            ChimpUI.Handler = new MenuEventHandler();

            //Start the music!!
            ThemeMusic = new ChimpAudio("Res/Music/Theme1.ogg");
            ThemeSource = ThemeMusic.Play(true);
            //Creat the scene!!

            DesignScene = new ChimpScene(1);
            TestLight1 = new ChimpLight();
            TestLight1.SetPos(new Vector2( 250, 250));
            TestLight1.ID = "TestLight1";
            ChimpLight light2 = new ChimpLight();
            light2.Pos = new Vector2(400, 80);
            light2.ID = "light2";

            DesignScene.AddLight(TestLight1);
            DesignScene.AddLight(light2);
                
            StarsPE = new ChimpParticleEmitter();

            StarsPE.ParticleList.Add( new ParticleLine());
            
            StarsPE.ParticleList.Add ( new ChimpParticle("Res/Locale/BaseHQStart/Star1.png"));
            StarsPE.Emit = true;
            StarsPE.XRnd = 000;
            StarsPE.RateMin = 005;
            StarsPE.RateMax = 020;
            StarsPE.YRnd = 000;
            StarsPE.XRange = 8000;
            StarsPE.YRange = 8000;
            StarsPE.ScaleMin = 0.02f;
            StarsPE.ScaleMax = 0.25f;
            StarsPE.ZMin = 0.01f;
            StarsPE.ZMax = 0.02f;
            StarsPE.ZVel = 1.03f;
            StarsPE.Decline = 0.94f;
            StarsPE.WorldForce = new Vector2(0,  0);
            StarsPE.LocalForce = new Vector2(0,  0             );
            // Centres the emitter on the screen. The 8000 ranges set above spread the stars far
            // beyond the window.
            StarsPE.Pos = new Vector2(ChimpApp.W / 2, ChimpApp.H / 2);

            DesignScene.AddObj(StarsPE);
            StarsPE.ColorLow = 0.4f;
            StarsPE.ColorHigh = 0.6f;
            StarsPE.ColorRange = 0.1f;
            StarsPE.EnergyMin = 300;
            StarsPE.EnergyMax = 500;

            DesignScene.ViewZoom  = 0.9f;
            DesignScene.ViewPos = new Vector2(-200, 0);


            DesignScene.AddPostFX(0, new PostFX.PostFX_Static() { StaticLevel = 0.02f });
            // Reads the effect back as the last entry of PostFXList so that OnUpdate can drive its
            // StaticLevel.
            XStat = DesignScene.PostFXList[DesignScene.PostFXList.Count - 1] as PostFX.PostFX_Static;
              
               


            ChimpNotify.Notify("Welcome to ChimpSpace!", "Welcome to the Chimp Designer!", true);
        }

        float ang = 0.0f;

        bool exit = false;
        public float CredR;

        public override void OnUpdate()
        {
            // Leaves on release rather than press. While button 0 is held only the flag is set,
            // and the first update after release pushes IntroPart2. The return skips the rest of
            // the update.
            if (ChimpUI.BUT[0] == true)
            {
                exit = true;
            }
            else if (exit == true)
            {
                ChimpApp.PushState("IntroPart2");
                return;
            }

            DesignScene.Update(new Vector2(0, 0));
            
            if (NeedCred == true)
            {
                // After all 7 entries have been shown, the intro moves on instead of indexing past
                // the arrays.
                if (CredI >= Credit.Length)
                {
                    ChimpApp.PushState("IntroPart2");
                    return;
                }

                // Removes the previous credit so that only one credit is in the scene at a time.
                if (CurCred != null)
                {
                    DesignScene.RemoveObj(CurCred);
                }
                
                CredR = (float)rnd.NextDouble() * 360;

                if (CreditTex[CredI] == null)
                {
                    CurCred = new ActorText(Credit[CredI], 512, 256);
                    CurCred.ID = "CurCredit";
                    (CurCred as ActorText).Color = new Vector4(0.6f, 0.7f, 0.6f, 0.8f);
                    
                }
                else
                {
                    CurCred = new ActorImage(CreditTex[CredI], 256, 128);

                    ((ActorImage)(CurCred)).ImageColor = new Vector4(0.3f, 0.3f, 0.3f, 0.5f);
                }
                DesignScene.AddObj(CurCred);
                // Random.Next excludes its upper bound, so each axis is offset from screen centre
                // by -750 to 749.
                CurCred.Pos = new Vector2(ChimpApp.W / 2 + rnd.Next(-750, 750), ChimpApp.H / 2 + rnd.Next(-750, 750));
                // The scale starts at 0.2 and is multiplied by 1.015 each update. Reaching 5.5
                // takes about 223 updates, since ln(27.5)/ln(1.015) ≈ 222.6.
                CredS = 0.20f;
                CurCred.Rotation = CredR;
                // The credit keeps the rolled angle, while the view eases toward its negation.
                CredR = -CredR;
                    


                NeedCred = false;
                CredI++;

                Console.WriteLine("CreditStart");
                

            }
            CredS *= 1.015f;


            // Each update moves the camera 6% of the remaining distance toward the credit's offset
            // from screen centre. A gap of 100 closes by 6, then by 5.64.
            DesignScene.ViewPos = DesignScene.ViewPos + ((CurCred.Pos - new Vector2(ChimpApp.W / 2,
                                                        ChimpApp.H / 2)) - DesignScene.ViewPos) * 0.06f;

            
            CurCred.Scale = CredS;

            // Rotation eases 1% of the remaining angle per update, so it trails far behind the
            // camera position.
            DesignScene.ViewRotation = DesignScene.ViewRotation +(CredR - DesignScene.ViewRotation) * 0.01f;
                
            float cps =  ((CredS / 5.5f));
            // The target static is CredS × 0.00245. That is about 0.0005 at scale 0.2 and 0.0135
            // at 5.5, and the level moves 15% toward the target each update.
            XStat.StaticLevel += ((cps * 100 * 0.3f) * 0.00045f - XStat.StaticLevel) * 0.15f;
            // Passing 5.5 flags the next credit, which replaces this one on the following update.
            if (CredS > 5.5f) { NeedCred = true; }

        }

        public override void OnDraw()
        {

           
            ang += 0.2f;
            base.OnDraw();

            DesignScene.Draw();
           
            // Rendered after the scene so the UI draws on top.
            ChimpUI.RenderUI();

        }


    }
    #endregion
    #endregion
}
