/*
 * Holds two menu states. PilotCreator sets an invisible full-screen UI root holding a translucent
 * form with name, call sign and species fields and Back and Continue buttons. It updates and draws
 * IntroPart1.DesignScene and then renders the UI. ShipSelector builds a window with two ship panes
 * and two Select buttons and draws BounderMenu's background scene. The buttons are static so
 * MenuEventHandler can match clicks against them.
 */
using Chimp.Core;
using Chimp.Core.PostFX;
using Chimp.Core.Actors;

using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace VelnoRo
{
    public class PilotCreator : ChimpState
    {
        public UIFrame GPane;
        public static UITextArea MinPlan, MaxPlan, PlanInfo;
        public static UILayoutFrame GLay;
        public static UITextArea PilotName, CallSign, Species;
        public static UIButton CreatePilot;
        public override void OnStart()
        {
            ChimpUI.SetRoot(new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "-1", null));
            ChimpUI.UIRoot.NoRender = true;

            // Sized from the window: a 1024 by 768 window gives a pane 824 wide and 718 tall.
            GPane = new UIFrame(50, 30, ChimpApp.W-200, ChimpApp.H-50, "Create Pilot", ChimpUI.UIRoot);
            GPane.TargetAlpha = 0.55f;

            UILabel l;

            // Labels sit at x 20 with their text fields at x 125, on rows 25 pixels apart.
            l = new UILabel(20,30,"Birth Name",GPane);
            PilotName = new UITextArea(125,30,200,18,GPane);

            l = new UILabel(20,55,"CallSign",GPane);
            CallSign = new UITextArea(125,55,200,18,GPane);

            l = new UILabel(20,80,"Species",GPane);
            Species = new UITextArea(125,80,200,18,GPane);

            // Placed 60 in from the pane's right edge; MenuEventHandler pops this state when it is
            // clicked.
            G.Back = new UIButton(GPane.Size.X - 60, 25, 50, 18,"Back",GPane);
            CreatePilot = new UIButton(20, 110, 100, 30, "Continue", GPane);
        }

        public override void OnUpdate()
        {
            IntroPart1.DesignScene.Update(Vector2.Zero);
        }

        public override void OnDraw()
        {
            IntroPart1.DesignScene.Draw();
            // The UI is rendered after the scene so it draws on top.
            ChimpUI.RenderUI();
        }
    }
    public class ShipSelector : ChimpState
    {
        public static UIFrame MenuF;

        public static UIFrame ShipLight, ShipHeavy;

        public static UIButton Ship1,Ship2;

        public override void OnStart()
        {
            //To tweak the UI
            UIFrame root = new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "Ship Selection", null);
            root.NoRender = true;
            ChimpUI.SetRoot(root);

            MenuF = new UIFrame(100, 100, ChimpApp.W - 200, 400, "Select your ordinance",ChimpUI.UIRoot);

            UIFrame f;
            // The panes start at 10% and 60% of the window width and are 30% wide. The buttons
            // start at 15% and 65% and are 20% wide, so each is centred under its pane at 25% or
            // 75%.
            f = new UIFrame(MenuF.Size.X*0.1f, 40, MenuF.Size.X*0.3f, 200, new ChimpTexture2D("Res/Actor/Hull/ShipHull1.png"), MenuF);
            ShipLight = f;
            
            f = new UIFrame(MenuF.Size.X * 0.6f, 40, MenuF.Size.X * 0.3f, 200,"-1", MenuF);
            f.DistortBG = false;
            ShipHeavy = f;

            

            Ship1 = new UIButton(MenuF.Size.X* 0.15f, 245, MenuF.Size.X*0.2f, 25, "Select", MenuF);
            Ship2 = new UIButton(MenuF.Size.X * 0.65f, 245, MenuF.Size.X * 0.2f, 25, "Select", MenuF);
        }

        public override void OnUpdate()
        {
           
        }

        public override void OnDraw()
        {
            //Draw the menu UI background
            BounderMenu.BG.Draw();
        }
    }
}
