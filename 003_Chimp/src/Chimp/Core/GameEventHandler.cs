namespace Chimp.Core
{
    //NOTE: legacy, but we'll keep it as is until naming is changed.
    public class GameEventHandler : ChimpEventHandler
    {
        public override void OnClick(ChimpWidget w, int b)
        {
            if (w == GameInfo.BNextTalk)
            {
                // Setting the deadline to -1 makes the next UpdateGame tick treat the current talk
                // as expired, so clicking skips ahead.
                GameInfo.NextTalk = -1;
            }
        }
    }
}
