/*
 * Game-play state that hands its work to GameInfo: OnStart sets an invisible UI root and calls
 * BeginGame, while OnUpdate and OnDraw call UpdateGame and DrawGame after the base handlers.
 */
using Chimp.Core;
using Chimp.Core.PostFX;
using Chimp.Core.Actors;

using OpenTK;
using OpenTK.Graphics.OpenGL;
/// <summary>
/// Basic ChimpEngine State that will house the game state!
/// </summary>

namespace VelnoRo
{
    public class GameNormalMode : ChimpState
    {
        public override void OnStart()
        {
            base.OnStart();

            //To tweak the UI
            UIFrame root = new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "Drag to tweak entire ui position", null);
            root.NoRender = true;
            ChimpUI.SetRoot(root);

            // BeginGame creates the Space scene and the Player that UpdateGame and DrawGame use,
            // so it has to run before them.
            GameInfo.BeginGame();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            GameInfo.UpdateGame();
        }

        public override void OnDraw()
        {
            base.OnDraw();

            GameInfo.DrawGame();
        }
    }
}
