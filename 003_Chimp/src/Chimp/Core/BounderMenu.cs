/*
 * Runs the main menu. OnStart starts a looping menu song, builds the static BG scene from
 * full-screen images, a star particle field and a bloom pass, then mounts a hidden full-screen UI
 * root holding a translucent menu frame with the New Game button. OnDraw eases the bloom strength,
 * bloom threshold, view zoom and view rotation toward fixed end values every frame, then draws BG.
 * Music, BG and NewGame are static, so MenuEventHandler and ShipSelector can reach them once this
 * state has started.
 */
using System.Linq;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics.ES11;
using OpenTK.Input;
using System.Runtime.Serialization.Formatters.Binary;
using Chimp.Core.Actors;
using Chimp.Core.PostFX;


namespace Chimp.Core
{
    //Main Menu In Game 
    public class BounderMenu : ChimpState
    {
        #region LEGACY SHIT?
        //Audio Control Interface

        //Start Menu
        //AUDIO
        //THIS IS USE,FUL:
        public static ChimpAudioSource Music;
        public ChimpAudio Song1;
        public ChimpAudioSource Song1Source;

        //DB CORP BACKGROUND.
        public static ChimpScene BG;

        //____________________MAIN MENU SELECTION____________________//
        public static UIFrame MenuF;
        public static UIButton NewGame;
        #endregion
        /// <summary>
        /// Starting values for the intro animation in OnDraw: the view starts rotated 2000 and
        /// zoomed 8, and bloom starts at 0.1 scale and 0.01 threshold.
        /// </summary>
        private float ViewAng = 2000, BloomScale = 0.1f, MinLev = 0.01f, Zoom = 8.0f;
        private Chimp.Core.PostFX.PostFX_CinematicBloom Bloom;
        
        #region STATE
        public override void OnStart()
        {
            #region AUDIO
            ///////// MAIN MENU SONG ////////////
            Song1 = new ChimpAudio("Res/Music/MenuSong2.ogg");
            Song1Source = Song1.Play(true);
            // Kept static so MenuEventHandler can stop this song when a ship is chosen.
            Music = Song1Source;
            #endregion

            BG = new ChimpScene(4);

            #region SUNSET SCENE
            
            ActorImage BaseHouse = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/NasaBuild1.png")
                , (int)ChimpApp.W, (int)ChimpApp.H);
            BaseHouse.SetPos(new OpenTK.Vector2(ChimpApp.W / 2, ChimpApp.H / 2));
            BaseHouse.LayerID = 3;

            //Add Layers into scene, ordered from top to down
            BG.AddObj(BaseHouse);

            // Installed here and again in the main menu part below, so the later instance is the
            // one left in place.
            ChimpUI.Handler = new MenuEventHandler();
            
            ActorImage GrassLand = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/GrassFG1.png")
                                        , (int)ChimpApp.W, (int)ChimpApp.H);
            GrassLand.SetPos(BaseHouse.Pos);
            BG.AddObj(GrassLand);
            GrassLand.LayerID = 3;

            //NOTE: Indice here has to be adjusted.

            BG.AddPostFX(0, new PostFX_CinematicBloom() { BloomScale=12,MinLevel=0.88f,BlurRadius = 0.0013f });

            BaseHouse.ImageColor = new OpenTK.Vector4(1.0f, 1.0f, 1.0f, 1.0f);

            // The effect was added at index 0 just above, so this cast reads it back. The values
            // in its initializer are overwritten by the first OnDraw.
            Bloom = BG.PostFXList[0] as PostFX_CinematicBloom;

            UIFrame Header = new UIFrame(300, 150, 200, 100, "Testing!");
            UILabel ElbeRa = new UILabel(400, 100, "(c)ElbeRa 2011", null);

            BG.AddObj(Header);
            BG.AddObj(ElbeRa);
            Header.LayerID = 3;
            ElbeRa.LayerID = 3;

            //NOTE: NightSky overlay
            ActorImage NightSkyOver = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/NightSky1.png"),
                                             (int)ChimpApp.W, (int)ChimpApp.H);
            NightSkyOver.Pos = GrassLand.Pos;
            BG.AddObj(NightSkyOver);

            ChimpParticleEmitter Stars = new ChimpParticleEmitter();
            Stars.ParticleList.Add(new ChimpParticle("Res/Locale/BaseHQStart/Star1.png"));
            Stars.Emit = false;
            Stars.Pos = GrassLand.Pos;
            Stars.XRange = 4500;
            Stars.YRange = 600;
            Stars.Decline = 1f;
            Stars.ZMin = 0.6f;
            Stars.ZMax = 1f;
            Stars.ScaleMin = 0.1f;
            Stars.ScaleMax = 0.2f;
            Stars.ColorLow = 0.6f;
            Stars.ColorHigh = 1f;
            Stars.ColorRange = 0.2f;
            Stars.LocalForce = OpenTK.Vector2.Zero;
            Stars.WorldForce = Stars.LocalForce;
            Stars.XRnd = 0;
            Stars.YRnd = 0;
            Stars.LayerID = 1;
            BG.AddObj(Stars);
            // The field is filled by a single burst of 800 particles.
            Stars.Burst(800);
            #endregion

            #region MAIN MENU
            ChimpUI.Handler = new MenuEventHandler();
            UIFrame UIF = new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "", null);
            UIF.NoRender = true;
            ChimpUI.SetRoot(UIF);

            //tranparent menu.
            MenuF = new UIFrame(80, 80, 250, 350, "BounderOS (c)N.A.T.O 2753", ChimpUI.UIRoot);
            MenuF.TargetAlpha = 0.8f;

            NewGame = new UIButton(5, 25, 100, 25, "New Game!", MenuF);
            #endregion


        }

        public override void OnUpdate()
        {
           
        }

        public override void OnDraw()
        {
            // Each frame closes 2% of the gap to 8: from 0.1 the first step gives 0.1 + 7.9 × 0.02
            // = 0.258. The gap shrinks geometrically, so the value approaches 8 without reaching
            // it.
            if (BloomScale < 8)
            {
                BloomScale += (8 - BloomScale) * 0.02f;
            }
            if (MinLev < 0.1f)
            {
                MinLev += (0.1f - MinLev) * 0.02f;
            }
            // Zoom closes 6% of its gap to 1 per frame, so 8 becomes 8 − 7 × 0.06 = 7.58.
            if (Zoom > 1.0f)
            {
                Zoom += (1 - Zoom) * 0.06f;
            }
            // The view angle decays 5% per frame toward 0: 2000, then 1900, then 1805.
            ViewAng *= 0.95f;

            BG.ViewRotation = ViewAng;
            BG.ViewZoom = Zoom;

            // Written every frame, so these eased values replace the scale 12 and threshold 0.88
            // given when the bloom was created.
            Bloom.BloomScale = BloomScale;
            Bloom.MinLevel = MinLev;
            
            BG.Draw();

        }
        #endregion
    }
}
