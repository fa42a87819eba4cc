/*
 * Builds and draws the title menu. OnStart starts the looping menu music and builds a scene from a
 * background image, a foreground image and a night sky image, with a burst of star particles and a
 * bloom effect. It then swaps the UI root for an invisible full-screen frame that holds the menu
 * window and its New Game button. OnDraw eases bloom, zoom and view rotation toward resting values
 * before drawing, so OnStart must run first. Music, BG and NewGame are static so other states and
 * the menu event handler can reach them.
 */
using Chimp.Core;
using Chimp.Core.PostFX;
using Chimp.Core.Actors;

using OpenTK;
using OpenTK.Graphics.OpenGL;
/// <summary>
/// Main menu mode of the game
/// </summary>

namespace VelnoRo
{
    public class BounderMenu : ChimpState
    {
        /// <summary>
        /// Holds the same source as Song1Source, kept static so the menu event handler can stop the
        /// music when the game starts.
        /// </summary>
        public static ChimpAudioSource Music;

        //Song1 stuff
        public ChimpAudio Song1;
        public ChimpAudioSource Song1Source;

        //Scene items
        public static ChimpScene BG;

        
        public static UIFrame MenuF;
        public static UIButton NewGame;

        PostFX_CinematicBloom Bloom;

        public override void OnStart()
        {
            //Load some assets!
            Song1 = new ChimpAudio("Res/Music/MenuSong2.ogg");
            Song1Source = Song1.Play(true);
            Music = Song1Source;

            BG = new ChimpScene(4);
            //Create a background that is flat
            ActorImage img = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/NasaBuild1.png"), (int)ChimpApp.W, (int)ChimpApp.H);
            img.SetPos(new Vector2(ChimpApp.W / 2f, ChimpApp.H / 2f));
            img.LayerID = 3;
            BG.AddObj(img);
            ChimpUI.Handler = new MenuEventHandler();

            //Create a foreground that is flat
            ActorImage img2 = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/GrassFG1.png"), (int)ChimpApp.W, (int)ChimpApp.H);
            img2.SetPos(img.Pos);
            BG.AddObj(img2);
            img2.LayerID = 3;

            // The bloom is the first effect added, so the read at index 0 below finds it.
            BG.AddPostFX(0,new PostFX_CinematicBloom() { BloomScale = 12, MinLevel=0.88f, BlurRadius = 0.0013f});

            img.ImageColor = new Vector4(1f,1f,1f,1f);

            // The as cast gives null if that entry is not a PostFX_CinematicBloom, and OnDraw
            // would then fail when it sets its fields.
            Bloom = BG.PostFXList[0] as PostFX_CinematicBloom;

            UIFrame t1 = new UIFrame(300,150,200,100,"Testing!");
            UILabel f1 = new UILabel(400,100,"(c)ElbeRa 2011",null);

            BG.AddObj(t1);
            BG.AddObj(f1);
            t1.LayerID = f1.LayerID = 3;


            //Create a flat background
            ActorImage img3 = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/NightSky1.png"), (int)ChimpApp.W, (int)ChimpApp.H);
            img3.Pos = img2.Pos;
            BG.AddObj(img3);

            //Create an emitter on our parralax layer to display the static 
            ChimpParticleEmitter em = new ChimpParticleEmitter();
            em.ParticleList.Add(new ChimpParticle("Res/Locale/BaseHQStart/Star1.png"));

            em.Emit = false;
            em.Pos = img2.Pos;

            em.XRange = 4500;
            em.YRange = 600;
            
            em.Decline = 1;

            em.ZMin = 0.6f;
            em.ZMax = 1f;

            em.ScaleMin = 0.1f;
            em.ScaleMax = 0.2f;
            
            em.ColorLow = 0.6f;
            em.ColorHigh = 1f;
            em.ColorRange = 0.2f;

            em.LocalForce = Vector2.Zero;
            em.WorldForce = em.LocalForce;

            //Align with actor
            em.XRnd = 0;
            em.YRnd = 0;

            em.LayerID = 1;

            BG.AddObj(em);

            em.Burst(800);

            ChimpUI.Handler = new MenuEventHandler();
            
            //Main buttons
            //load another GUI and release the old one
            UIFrame menu = new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "", null);
            menu.NoRender = true;

            // MenuF below is parented to ChimpUI.UIRoot, so the new root has to be set first.
            ChimpUI.SetRoot(menu);

            MenuF = new UIFrame(80, 80, 250, 350, "BounderOS (c)N.A.T.O 2753", ChimpUI.UIRoot);

            MenuF.TargetAlpha = 0.8f;

            NewGame = new UIButton(5, 25, 100, 25, "New Game!", MenuF);


           
        }

        public override void OnUpdate()
        {

        }

        /// <summary>
        /// These start away from their resting values and OnDraw moves them a fixed fraction per
        /// call, so the settling speed follows the frame rate.
        /// </summary>
        float ViewAng = 2000;
        float BloomScale = 0.1f;
        float MinLev = 0.01f;
        float Zoom = 8;
        public override void OnDraw()
        {
            if (BloomScale < 8)
                BloomScale += (8 - BloomScale) * 0.02f;

            if (MinLev < 0.1f)
                MinLev += (0.1f - MinLev) * 0.02f;

            // Zoom moves 6% of the gap to 1 each frame: 8 becomes 7.58, then about 7.19.
            if (Zoom > 1)
                Zoom += (1 - Zoom) * 0.06f;

            // Plain decay toward zero: 2000 becomes 1900 after one frame and about 12 after 100
            // frames.
            ViewAng *= 0.95f;

            BG.ViewRotation = ViewAng;
            BG.ViewZoom = Zoom;

            // The eased values are copied into the bloom effect on every frame before the scene
            // draws with it.
            Bloom.BloomScale = BloomScale;
            Bloom.MinLevel = MinLev;

            BG.Draw();
        }
    }
}
