using System;
using System.Collections.Generic;
using System.Linq;

using Chimp.Core;
using Chimp.Core.PostFX;
using Chimp.Core.Actors;

using OpenTK;
using OpenTK.Graphics.OpenGL;
/// <summary>
/// Game assets are loaded here and Update/Draw methods are contained here
/// </summary>

namespace VelnoRo
{
    /// <summary>
    /// Global game state: scene, player, audio and the talk queue, used by GameNormalMode and the
    /// event handlers.
    /// </summary>
    public static class GameInfo
    {
        /// <summary>
        /// Controls game state/mode flags
        /// </summary>
        public static bool GameActive = true;
        public static bool UIActive = false;

        public static Dictionary<string, ChimpAudio> Audio = new Dictionary<string, ChimpAudio>();
        public static Dictionary<string, ChimpAudioSource> AudioSource = new Dictionary<string, ChimpAudioSource>();
        public static void LoadAudio(string id, string path)
        {
            // Dictionary.Add throws if the id is already loaded, so each id must be loaded only
            // once.
            Audio.Add(id, new ChimpAudio(path));
        }
        public static void PlayAudio(string id, bool loop, bool stopOther)
        {
            // Only one source is tracked per id. Without stopOther the old source is forgotten but
            // keeps playing.
            if (AudioSource.ContainsKey(id))
            {
                if(stopOther)
                    AudioSource[id].Stop();

                AudioSource.Remove(id);
            }

            AudioSource.Add(id, Audio[id].Play(loop));
        }

        public static ActorImage SunSpr;
        public static ChimpLight Sun;

        public static ShipType BeginType;

        //Level list
        public static ChimpScene Space;
        public static ActorShip Player;

        public static ChimpParticleEmitter Stars;

        //Story variables
        public static GameTalk CurTalk = null;
        public static List<GameTalk> TalkQueue = new List<GameTalk>();
        public static int NextTalk = -1;
        public static int TalkTime = 5000;

        /// <summary>
        /// Queue's a talk item off of a gametalk. Gametalks data is loaded into a seperate class
        /// off of the .talk file.
        /// </summary>
        /// <param name="p">Path of N_CONVO.talk</param>
        /// <returns>Intance of talk data node</returns>
        public static GameTalk QueueTalk(string p)
        {
            // ".talk" is added by LoadPath, so p is a path under Story/ with no extension.
            return QueueTalk(new GameTalk("Story/" + p));
        }
        public static GameTalk QueueTalk(GameTalk t)
        {
            TalkQueue.Add(t);
            return t;
        }

        /// <summary>
        /// Game begins from here
        /// </summary>
        public static void BeginGame()
        {
            QueueTalk("Chapter1/1_ABeautifulSight");
            LoadAudio("Peace1", "Res/Music/GameFlightPeaceful1.ogg");
            PlayAudio("Peace1", true, true);

            //Create an empty widget to house our hud items
            ChimpUI.UIRoot = new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "-1", null);
            // Set before the switch on BeginType. If the type matches no case, Player stays null
            // and later calls fail.
            ChimpUI.UIRoot.NoRender = true;

            //Light that shines at the player...
            Sun = new ChimpLight();
            Sun.Color = new Vector3(0.8f,0.4f,0.1f);
            Sun.Range = 800;
            
           

            //Sun AOE
            SunSpr = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/Sun1.png"), 128, 128);
            // This raises the level of "Heat" around the sun, which UpdateGame reads to drive the
            // static effect.
            SunSpr.SetLevel("Heat", 100, 1000);
          

            //Just scouter so far...
            switch (BeginType)
            {
                case ShipType.Scouter:
                    Player = new ShipBasicScout();
                    break;
            }
           
            //Create level at our core HQ
            Space = new ChimpScene(4);
            Space.AddObj(Player);
            // The player goes on layer 2, between the foreground sun on layer 1 and the stars.
            Player.LayerID = 2; //Mid layer so FG debri can be over it
            Player.SetPos(new Vector2(200,200));
            Space.AddLight(Sun);

            Space.AddObj(SunSpr);
            SunSpr.LayerID = 1; //Very FG and bloomed up!

            //Lens flare
            Space.AddPostFX(0, new PostFX_CinematicBloom() { MinLevel = 0.02f, BloomScale = 2f, BlurRadius = 0.002f });

            //Exposure affect
            Space.AddPostFX(3, new PostFX_VolumetricLighting());
           

            //Stars
            Stars = new ChimpParticleEmitter();
            Space.AddObj(Stars);
            //Nebula
            ChimpParticleEmitter ch = new ChimpParticleEmitter();
            ch.ScaleMin = 20;
            ch.ScaleMax = 40;
            ch.XRange = 10000;
            ch.YRange = 10000;
            ch.XRnd = 0;
            ch.YRnd = 0;
            ch.ZMin = 0.3f;
            ch.ZMax = 2f;
            ch.Decline = 1f;
            ch.ParticleList.Add(new ChimpParticle("Res/Space/Nebula1.png"));
            ChimpParticle pch = ch.ParticleList[0];
            pch.SetLevel("Heat", 100, 500);

            Space.AddObj(ch);

            
            //Star properities
            ch.ColorLow = 0.3f;
            ch.ColorHigh = 0.8f;
            ch.ColorSpeedMin = 0f;
            ch.ColorSpeedMax = 0f;
            ch.LocalForce = Vector2.Zero;
            ch.WorldForce = Vector2.Zero;
            // The nebula is filled once with a burst, then Emit is turned off so no more particles
            // appear.
            ch.Burst(20);

            //We only wanted to be bursted
            ChimpUI.Handler = new GameEventHandler();
            ch.Emit = false;

            Stars.ParticleList.Add(new ChimpParticle("Res/Locale/BaseHQStart/Star1.png"));
            Stars.ParticleList.Add(new ChimpParticle("Res/Locale/BaseHQStart/Sun1.png"));
            Stars.ParticleList.Add(new ParticleLine());

            Stars.Pos = new Vector2(ChimpApp.W, ChimpApp.H);

            Stars.XRange = 20000f;
            Stars.YRange = 20000f;
            Stars.XRnd = 0f;
            Stars.YRnd = 0f;
            Stars.ZMin = 0.02f;
            Stars.ZMax = 1.2f;
            Stars.Scale = 0.25f;
            Stars.LocalForce = Vector2.Zero;
            Stars.WorldForce = Stars.LocalForce;
            Stars.ColorSpeedMin = 0.01f;
            Stars.ColorSpeedMax = 0.08f;
            Stars.ColorLow = 0.2f;
            Stars.ColorHigh = 0.6f;
            Stars.ColorRange = 0.2f;
            Stars.ScaleMin = 0.05f;
            Stars.ScaleMax = 0.2f;
            Stars.Decline = 1;
            Stars.Emit = false;
            // 8000 stars are created at once across a 20000 x 20000 area, and none are added
            // later.
            Stars.Burst(8000);


            //Make it all bloomy and fuzzy fangly like ~^^
            PostFX_Static cs = new PostFX_Static();
            Space.AddPostFX(0,cs);

            // Kept so that UpdateGame can set the static strength from heat every frame.
            XStatic = cs;
        }

        public static PostFX_Static XStatic;

        static UIFrame FTalk = null;
        public static UIButton BNextTalk;
        
        /// <summary>
        /// This will process a talk node from a Gametalk instance.
        /// It will create the UI to display the conversation data.
        /// </summary>
        /// <param name="t">Talk node to process</param>
        public static void ProcessTalk(GameTalk t)
        {
            //Replace if new!
            if (FTalk != null)
            {
                // Removes the old panel from its parent so that only one talk panel is shown at a
                // time.
                FTalk.Parent.Widgets.Remove(FTalk);
                FTalk = null;
            }
                //Make an incoming transmition from
                FTalk = new UIFrame(80, 80, 750, 250, t.From + " says to " + t.To, ChimpUI.UIRoot);

                BNextTalk = new UIButton(10, 210, 80, 25, ">>>", FTalk);

                SetTalkText(t.Text);

                // This sets the deadline for the panel to advance automatically, 5000 ms from now
                // unless the button is pressed.
                NextTalk = Environment.TickCount + TalkTime;
        }

        /// <summary>
        /// Adds line labels to the incoming transmition
        /// so the player can read the text and speed up the game.
        /// </summary>
        /// <param name="t">Text list to write to the lines</param>
        public static void SetTalkText(List<string> t)
        {
            int i = 0;
            foreach (string txt in t)
            {
                // Lines are placed 25 pixels apart, starting at y 35. More than about seven lines
                // will reach the button at y 210.
                UILabel l = new UILabel(10, 35 + i * 25, txt, FTalk);
                i++;
            }
        }

        public static void UpdateGame()
        {
            //Already handled this talk then
            if (CurTalk == null)
            {
                // An empty queue with a panel still showing means the last conversation has
                // finished, so the panel is removed.
                if (TalkQueue.Count > 0)
                {
                    CurTalk = TalkQueue[0];
                    TalkQueue.Remove(CurTalk);
                    ProcessTalk(CurTalk);
                }
                else if(FTalk != null)
                {
                    //No more talks so removet it :)
                    FTalk.Parent.Widgets.Remove(FTalk);
                    FTalk = null;
                }
                    
            }
            else if (Environment.TickCount > NextTalk)
            {
                //advance! 
                if (CurTalk.Nodes.Count == 1)
                {
                    CurTalk = CurTalk.Nodes[0];
                    ProcessTalk(CurTalk);
                }
                else
                {
                    CurTalk = null;
                }
                
            }

            // Any open talk panel pauses flight input and gives control to the UI.
            if (FTalk != null)
            {
                GameActive = false;
                UIActive = true;
            }
            else
            {
                GameActive = true;
                UIActive = false;
            }

            //FTalk master
            if (ChimpI.IsKeyDown(OpenTK.Input.Key.ShiftLeft))
            {
                if (GameActive)
                {
                    GameActive = false;
                    UIActive = true;
                }
                else
                {
                    GameActive = true;
                    UIActive = false;
                }

            }
            
            TrackActor(Player, 0.12f);
            TrackRotation(Player, 0.2f);

            //Compute XStatic level
            float heat = Space.GetLevelAt(Player.Pos, "Heat");
            // Heat 500 gives a static level of 0.05.
            heat /= 100;
            XStatic.StaticLevel = heat * 0.01f;
        }
        public static void TrackRotation(ChimpBase a, float s)
        {
            // The view turns toward 180 minus the ship's rotation, closing 20% of the gap each
            // frame. No wrap is applied, so a large angle difference makes it spin the long way
            // round.
            Space.ViewRotation += ((-a.Rotation + 180) - Space.ViewRotation) * s;
        }
        public static void TrackActor(ChimpBase a, float s)
        {
            Space.ViewPos = Vector2.Lerp(Space.ViewPos, a.Pos - new Vector2(ChimpApp.W / 2f, ChimpApp.H / 2f), s);

            // The farther the ship is drawn from the screen centre, the more the view zooms out.
            // Distance 400 gives d 0.8, which is capped at 0.65, so the zoom settles at 0.3.
            float d = Math.Abs((new Vector2(ChimpApp.W / 2f, ChimpApp.H / 2f) - a.DrawPos).Length);
            d /= 400;
            d *= 0.8f;

            if(d < 0)
                d = 0f;

            if (d > 0.65f)
                d = 0.65f;

            Space.ViewZoom +=  (0.95f-d -Space.ViewZoom) * 0.03f;
        }

        public static void DrawGame()
        {
            Space.Draw();
        }
    }
}
