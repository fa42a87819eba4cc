using Chimp.Core.Actors;

namespace Chimp.Core
{    
    //NOTE: loading is slow, so this is all oil paint and designed before game load.
    //it has UI/ sound to obfiscate the loading of Gameinfo later.
    //Simple actor renderer that displays the excellent starship we designed.
    //And allows for pilot creation.
    public class PilotCreator : ChimpState
    {
        
        public UIFrame GPane;

        public static UITextArea MinPlan, MaxPlan, PlanInfo;

        public static UILayoutFrame GLay;


        //__________________________ PLANN PANE _________________________________//
        public static UITextArea PilotName, CallSign, Species;

        public static UIButton CreatePilot;


        #region STATE
        public override void OnStart()
        {
            ChimpUI.SetRoot(new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "-1"));
            ChimpUI.UIRoot.NoRender = true;

            //_______STANDARD PANE_______//
            GPane = new UIFrame(50, 30, ChimpApp.W - 200, ChimpApp.H - 50, "Create Pilot", ChimpUI.UIRoot);
            GPane.TargetAlpha = 0.55f;

            new UILabel(20, 30, "Birth Name", GPane);
            PilotName = new UITextArea(125, 30, 200, 18, GPane);

            new UILabel(20, 55, "CallSign", GPane);
            CallSign = new UITextArea(125, 55, 200, 18, GPane);

            new UILabel(20, 80, "Species", GPane);
            Species = new UITextArea(125, 80, 200, 18, GPane);

            // The shared Back button is reassigned on every start. MenuEventHandler pops the state
            // when it is clicked.
            G.Back = new UIButton(GPane.Size.X-60, 25, 50, 18, "Back", GPane);


            CreatePilot = new UIButton(20, 110, 100, 30, "Continue" , GPane);
        }

        public override void OnUpdate()
        {
            // This reuses IntroPart1's scene, so that scene must already exist before this state
            // starts.
            IntroPart1.DesignScene.Update(OpenTK.Vector2.Zero);
        }

        public override void OnDraw()
        {
            IntroPart1.DesignScene.Draw();
            // The UI is drawn explicitly here, after the scene.
            ChimpUI.RenderUI();
        }
        #endregion
    }
}
