using System.Collections.Generic;
using Chimp.Core.Actors;

namespace Chimp.Core
{    
    //NOTE: This is a second intro part that pans the camera offscreen
    //And brings in the main menu with some character crafting,
    //but compared to the regular menu it's only shown once.
    //Takes place at night, then later is sunset and fully
    //loads the regular menu.

    public class IntroPart2 : ChimpState
    {
        //Stage offset in multipart routines, this stage will be progressed later.
        int Stage = 0;

        //Music for Intro
        private ChimpAudio MenuSong;
        public static ChimpAudioSource MenuSource;

        //TEXT TO SHOW I CREATED THIS GUY.
        List<ChimpBase> T1, T2, T3, T4;

        public float Ang;

        #region STATE
        public override void OnStart()
        {
            base.OnStart();

            // IntroPart1 must already have started, or ThemeSource and StarsPE are null here.
            IntroPart1.ThemeSource.Stop();
            //Audio
            MenuSong = new ChimpAudio("Res/Music/MenuSong1.ogg");
            MenuSource = MenuSong.Play(true);

            //Position end of particles to begin destination
            IntroPart1.StarsPE.WorldForce = new OpenTK.Vector2(0, -25);
            IntroPart1.StarsPE.ZMin = 0.001f;
            IntroPart1.StarsPE.ZMax = 0.9f;
            IntroPart1.StarsPE.ZVel = 1;
            IntroPart1.StarsPE.RateMin = 5;
            IntroPart1.StarsPE.RateMax = 15;
            IntroPart1.StarsPE.Pos = new OpenTK.Vector2(ChimpApp.W/2, 2500);
            IntroPart1.StarsPE.YRange = 300;
            IntroPart1.StarsPE.XRange = 3000;
            IntroPart1.StarsPE.Decline = 0.98f;
            IntroPart1.DesignScene.ViewPos = OpenTK.Vector2.Zero;
            
            //Necessary to reset the design scene so we can add
            //Widgets
            IntroPart1.DesignScene.ViewZoom = 0.95f;
            IntroPart1.DesignScene.ViewRotation = 0;

            T1 = CreateList(ChimpApp.W / 2.0f, 800, 
                "On the brink of a great scientific discovery,",
                "Humanity was brought to it's knees by global warming",
                "Nature was dying, and Earth did not hold the answers",
                "Born out of desperation, a global unity was struck as the race to the -",
                "stars begun once more.");

            T2 = CreateList(ChimpApp.W / 2.0f, 1800, 
                "You are Captain Evander. Of the Starship Orion"
                ,"Your mission is clear: Find life-sustaining resources"
                ,"Your secondary mission:Find and make contact with alien life.");

        }

        public List<ChimpBase> CreateList(float x, float y, params string[] txt)
        {
            float SpacerHigh = 0;
            List<ChimpBase> ToReturn = new List<ChimpBase>();
            foreach (string s in txt)
            {
                //Text Here!
                ActorText AT3 = new ActorText(s, 512, 256);
                AT3.Pos = new OpenTK.Vector2(x, y + SpacerHigh);
                // Lines are spaced 30px apart. For example, five lines starting at y = 800 land at
                // 800, 830, 860, 890 and 920.
                SpacerHigh += 30;
                IntroPart1.DesignScene.AddObj(AT3);
                AT3.Scale *= 1.45f;
                AT3.Color = new OpenTK.Vector4(0.45f, 0.25f, 0.25f, 0.6f);
                ToReturn.Add(AT3);
            }
            return ToReturn;

        }

        /// <summary>
        /// This shifts each item by (xi, yi) and multiplies its scale by s, so s = 1 leaves the
        /// size unchanged.
        /// </summary>
        public void IncList(List<ChimpBase> l, float xi, float yi, float s)
        {
            foreach (ChimpBase Cb in l)
            {
                Cb.Pos = Cb.Pos + new OpenTK.Vector2(xi, yi);
                Cb.Scale *= s;
            }
        }

        bool exit;

        //TEXT PROCESSOR FOR THIS ROUTINE
        public override void OnUpdate()
        {
            base.OnUpdate();

            //Cancel button here. 
            if (ChimpUI.BUT[0])
            {
                exit = true;
            }
            else if (exit)
            {
                IntroPart2.MenuSource.Stop();
                ChimpApp.PushState("BounderMenu");
                return;
            }
            Ang += 0.1f;

            

            IntroPart1.DesignScene.Update(OpenTK.Vector2.Zero);

            //Scrolling Text Here
            switch (Stage)
            {
                case 0:
                    IncList(T1, 0, -0.8f, 1);
                    IncList(T2, 0, -0.8f, 1);

                    // Stage moves on once the emitter's ZVel drops below 0.02. It is set to 1
                    // above and is not changed in this class.
                    if (IntroPart1.StarsPE.ZVel < 0.02f)
                    {
                        Stage++;
                    }
                    break;
            }
        }

        public override void OnDraw()
        {
            base.OnDraw();
            IntroPart1.DesignScene.Draw();
        }
        //Scenario:
        //Already explored the solar system
        //Already found carbon based oxygen rich planet.
        //Roll it to the End.
        #endregion
    }
}
