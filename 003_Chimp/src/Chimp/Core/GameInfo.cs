/*
 * Holds shared game state in static fields and drives one play session. BeginGame must run first:
 * it queues the opening dialogue, starts the flight music, and builds the UI root, the player ship
 * chosen by BeginType and the Space scene with its light, particle fields and post effects.
 * UpdateGame runs each tick: it steps the dialogue queue through ProcessTalk and SetTalkText, sets
 * GameActive and UIActive from whether a dialogue frame is open, steers the camera onto the player
 * and maps heat at the player to the static effect.
 */
using System;
using System.Collections.Generic;
using Chimp.Core.Actors;
using Chimp.Core.PostFX;

namespace Chimp.Core
{
    public static class GameInfo
    {
        //NOTE: this class is a huge get all thing!

        public static bool GameActive = true;
        public static bool UIActive = false;

        //Obtain and set up the resources.
        public static void LoadAudio(string id, string path)
        {
            // Dictionary.Add throws on an id that is already loaded, so each id can be loaded only
            // once.
            Audio.Add(id, new ChimpAudio(path));
        }

        public static void PlayAudio(string id, bool loop, bool stopOther)
        {
            // A source already stored under this id is stopped only when stopOther is set, and is
            // dropped from the map either way before the new source takes the slot. Audio[id]
            // throws if the id was never loaded.
            if (AudioSource.ContainsKey(id))
            {
                if (stopOther == true)
                {
                    AudioSource[id].Stop();
                }
                AudioSource.Remove(id);
            }
            AudioSource.Add(id, Audio[id].Play(loop));
        }

        public static Dictionary<string, ChimpAudio> Audio = new Dictionary<string, ChimpAudio>();
        public static Dictionary<string, ChimpAudioSource> AudioSource = new Dictionary<string, ChimpAudioSource>();

        //Game Talk Shit
        //Ship Start.
        public static ActorImage SunSpr;
        public static ChimpLight Sun;
        public static ShipType BeginType;
        //Game Set Up End
        public static ChimpScene Space;
        public static ActorShip Player;
        //This is for space stars, it's massive amount.
        public static ChimpParticleEmitter Stars;
        public static PostFX_Static XStatic;
        //Current talk showing
        public static GameTalk CurTalk = null;
        public static List<GameTalk> TalkQueue = new List<GameTalk>();

        //Where we start the game up.
        public static void BeginGame()
        {
            // Reads Story/Chapter1/1_ABeautifulSight.talk through QueueTalk and GameTalk.LoadPath,
            // so that file must exist when the game begins.
            QueueTalk("Chapter1/1_ABeautifulSight");
            LoadAudio("Peace1", "Res/Music/GameFlightPeaceful1.ogg");
            PlayAudio("Peace1", true, true);

            //UI IS LOADED UP, THEN THE GAME CONTENT IS LOADED! 
            //THIS IS THE ONLY PLACE WE 'HARD LOAD' OBJECTS.
            ChimpUI.UIRoot = new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "-1", null);
            ChimpUI.UIRoot.NoRender = true;
            Sun = new ChimpLight();
            Sun.Color = new OpenTK.Vector3(0.8f, 0.4f, 0.1f);
            Sun.Range = 800;
            SunSpr = new ActorImage(new ChimpTexture2D("Res/Locale/BaseHQStart/Sun1.png"), 128, 128);
            SunSpr.SetLevel("Heat", 100, 1000);

            // Only ShipType.Scouter builds a ship here, as a ShipBasicScout. MenuEventHandler sets
            // that type before this state starts.
            switch (GameInfo.BeginType)
            {
                case ShipType.Scouter:
                    Player = new ShipBasicScout();
                    break;
            }

            Space = new ChimpScene(4);

            Space.AddObj(Player);
            Player.LayerID = 2;
            Player.SetPos(new OpenTK.Vector2(200, 200));

            Space.AddLight(Sun);
            Space.AddObj(SunSpr);
            SunSpr.LayerID = 1;

            Space.AddPostFX(0, new PostFX_CinematicBloom() { MinLevel = 0.02f, BloomScale = 2.0f, BlurRadius = 0.002f });
            
                //Volumetric Rays!
            Space.AddPostFX(3, new PostFX_VolumetricLighting());

            Stars = new ChimpParticleEmitter();
            Space.AddObj(Stars);
            

            var PE = new ChimpParticleEmitter()
            {
                ScaleMin = 20,
                ScaleMax = 40,
                XRange = 10000,
                YRange = 10000,
                XRnd = 0,
                YRnd = 0,
                ZMin = 0.3f,
                ZMax = 2f,
                Decline = 1,
            };

            PE.ParticleList.Add(new ChimpParticle("Res/Space/Nebula1.png"));
            PE.ParticleList[0].SetLevel("Heat", 100, 500);
            Space.AddObj(PE);

            PE.ColorLow = 0.3f;
            PE.ColorHigh = 0.8f;
            PE.ColorSpeedMin = 0;
            PE.ColorSpeedMax = 0;
            PE.LocalForce = OpenTK.Vector2.Zero;
            PE.WorldForce = OpenTK.Vector2.Zero;

            PE.Burst(20);


            ChimpUI.Handler = new GameEventHandler();

            PE.Emit = false;

            Stars.ParticleList.Add(new ChimpParticle("Res/Locale/BaseHQStart/Star1.png"));
            Stars.ParticleList.Add(new ChimpParticle("Res/Locale/BaseHQStart/Sun1.png"));
            Stars.ParticleList.Add(new ParticleLine());
            Stars.Pos = new OpenTK.Vector2(ChimpApp.W, ChimpApp.H);
            Stars.XRange = 20000;
            Stars.YRange = 20000;
            Stars.XRnd = 0;
            Stars.YRnd = 0;
            Stars.ZMin = 0.02f;
            Stars.ZMax = 1.2f;
            Stars.Scale = 0.25f;
            Stars.LocalForce = OpenTK.Vector2.Zero;
            Stars.WorldForce = Stars.LocalForce;

            Stars.ColorSpeedMin = 0.01f;
            Stars.ColorSpeedMax = 0.08f;
            Stars.ColorLow = 0.2f;
            Stars.ColorHigh = 0.6f;
            Stars.ColorRange = 0.2f;

            Stars.ScaleMin = 0.05f;
            Stars.ScaleMax = 0.2f;
            Stars.Decline = 1f;


            Stars.Emit = false;
            // The star field, with three entries in its particle list, is filled by one burst of
            // 8000.
            Stars.Burst(8000);


            XStatic = new PostFX_Static();
            Space.AddPostFX(0, XStatic);
          
        }

        /// <summary>
        /// Loads a dialogue from "Story/" + p, with GameTalk adding the .talk extension, and
        /// appends it to the queue. It returns the talk so the caller holds the same object.
        /// </summary>
        public static GameTalk QueueTalk(string p)
        {
            //Dialog Path: Chapter1/1_ABeautifulSight
            var t = new GameTalk("Story/" + p);
            TalkQueue.Add(t);
            return t;
        }

        public static GameTalk QueueTalk(GameTalk t)
        {
            TalkQueue.Add(t);
            return t;
        }

        private static UIFrame FTalk;
        public static UIButton BNextTalk;
        public static int NextTalk = -1; //Machine time for when next talk should show.
        public static int TalkTime = 5000; //Time per talk

        /// <summary>
        /// Replaces any open dialogue frame with a new one titled with speaker and listener. It
        /// adds the &gt;&gt;&gt; button that GameEventHandler watches, writes one label per text
        /// line and sets the deadline TalkTime milliseconds from now.
        /// </summary>
        public static void ProcessTalk(GameTalk t)
        {
            if (FTalk != null)
            {
                FTalk.Parent.Widgets.Remove(FTalk);
                FTalk = null;
            }

            FTalk = new UIFrame(80, 80, 750, 250, t.From + " says to " + t.To, ChimpUI.UIRoot);
                {
                    BNextTalk = new UIButton(10, 210, 80, 25, ">>>", FTalk);
                }

            SetTalkText(t.Text);
            NextTalk = System.Environment.TickCount + TalkTime; //5 Seconds per Talk.
            
        }

        public static void UpdateGame()
        {
            //TEXT:
            //Once the current talk is over, process the next one in the queue.
            //If there is no queue, end routine.
            if(CurTalk == null)
            {
                // Idle case: start the oldest queued talk, or close a frame left over from the
                // last one.
                if (TalkQueue.Count > 0)
                {
                    CurTalk = TalkQueue[0];
                    TalkQueue.Remove(CurTalk);
                    
                    ProcessTalk(CurTalk);
                }
                else
                {
                    if (FTalk != null)
                    {
                        FTalk.Parent.Widgets.Remove(FTalk);
                        FTalk = null;
                    }
                }
            }
            else
            {
                    // Past the deadline, a talk with exactly one child node continues into it.
                    // Zero or several children end the chain, and on the next update the next
                    // queued talk starts or the frame closes. Clicking >>> sets NextTalk to -1 in
                    // GameEventHandler, which moves the deadline into the past.
                    if (System.Environment.TickCount > NextTalk)
                    {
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

            }
            //UPDATE:
            if (FTalk != null)
            {
                // An open dialogue frame pauses play; ActorShip.HumanInput returns early while
                // GameActive is false.
                GameInfo.GameActive = false;
                GameInfo.UIActive = true;
            }
            else
            {
                GameInfo.GameActive = true;
                GameInfo.UIActive = false;
            }

            //HUD SCENE UPDATE.
            if (ChimpI.IsKeyDown(OpenTK.Input.Key.ShiftLeft))
            {
                // The flags were just set from FTalk, so on each update where IsKeyDown reports
                // the key, the toggle flips those fresh values. Without the key, they match the
                // dialogue frame again.
                if (GameActive == true)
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
            //Game heat affects us!
            float Heat = Space.GetLevelAt(Player.Pos, "Heat");
            // Heat at the player is scaled by 1/10000 into the static level: a heat of 500 gives
            // 5, then 0.05.
            Heat /= 100;
            XStatic.StaticLevel = Heat * 0.01f;
            
        }

        //Tracking Rotation on the viewport, on a specific object.
        public static void TrackRotation(ChimpBase a, float s)
        {
            // Eases the view rotation toward 180 − a.Rotation by a fraction s of the gap. With
            // Rotation 30, ViewRotation 0 and s 0.2, it moves by 150 × 0.2 = 30.
            Space.ViewRotation += ((-a.Rotation + 180 - Space.ViewRotation) * s);
        }

        //doesn't happen do to rot later.
        public static void TrackActor(ChimpBase a, float s)
        {
            //Tracking, gets limited by zoom speed.
            Space.ViewPos = OpenTK.Vector2.Lerp(Space.ViewPos, a.Pos - new OpenTK.Vector2(ChimpApp.W/2,ChimpApp.H/2), s);

            // ViewPos has just been lerped toward a.Pos less half the screen size. The distance of
            // the actor's drawn position from the screen centre, times 0.8/400 and clamped to
            // 0..0.65, sets the zoom target 0.95 − Dist. For example, 200 px gives 0.4 and a
            // target of 0.55, and 325 px or more gives the lowest target, 0.3. Zoom then closes 3%
            // of its gap per update.
            float Dist = System.Math.Abs((new OpenTK.Vector2(ChimpApp.W / 2, ChimpApp.H / 2) - a.DrawPos).Length);
            //NOTE: With the parallax widths, if the player moves a little offscreen,
            //this will give a speed / zoom boost that may not always be desired.

            Dist /= 400f;
            Dist *= 0.8f;
            if (Dist < 0) { Dist = 0; }
            if (Dist > 0.65f) { Dist = 0.65f; }
            Space.ViewZoom += ( (0.95f-Dist) - Space.ViewZoom) * (0.03f);
            
        }

        public static void DrawGame()
        {
            Space.Draw();
        }

        public static void SetTalkText(List<string> t)
        {
            int l = 0;
            foreach (string s in t)
            {
                // Each line becomes a label 25 px below the last, starting at y 35, so the fourth
                // line sits at 110.
                new UILabel(10,35+(l*25),s,FTalk);
                l++;
            }
            
        }
    }
}
