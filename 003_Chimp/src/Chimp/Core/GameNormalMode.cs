using Chimp.Core.Actors;
using Chimp.Core.PostFX;

namespace Chimp.Core
{
    //This is the ingame level of dutybound.
    public class GameNormalMode : ChimpState
    {
        #region STATE
        
        public override void OnStart()
        {
            base.OnStart();

            //Default UI.
            ChimpUI.SetRoot(new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "Drag to tweak entire ui position", null));
            ChimpUI.UIRoot.NoRender = true;

            //handling basic game set up, as if we only had one mode.
            //Useful for debugging, and allows us to play the game as
            //a prototype with minimal work needed on my part.
            GameInfo.BeginGame();

        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            //LOGIC TO UPDATE SCENE INFO for GameInfo
            GameInfo.UpdateGame();

        }

        public override void OnDraw()
        {
            base.OnDraw();

            // The UI is not drawn here. Only the Space scene is drawn.
            GameInfo.DrawGame();

        }
        #endregion
    }
}
