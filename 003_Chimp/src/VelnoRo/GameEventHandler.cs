using Chimp.Core;

using OpenTK;
using OpenTK.Graphics.OpenGL;
/// <summary>
/// Event handler for chimpengine event model.
/// </summary>

namespace VelnoRo
{
    public class GameEventHandler : ChimpEventHandler
    {
        public override void OnClick(ChimpWidget w, int b)
        {
            // The ">>>" button ends the current panel's wait at once, so the next UpdateGame
            // advances it.
            if (w == GameInfo.BNextTalk)
                GameInfo.NextTalk = -1;
        }
    }
  
}
