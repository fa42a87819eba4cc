
/*
 * Player ship with a 64 by 64 sprite; each update runs the base update, then reads mouse input
 * through HumanInput.
 */
namespace Chimp.Core
{
    public class ShipBasicScout : ActorShip
    {
        public ShipBasicScout()
            : base("Res/Actor/Players/BasicScoutClass", 64, 64)
        {
            
        }

        public override bool OnUpdate(OpenTK.Vector2 pos)
        {
            base.OnUpdate(pos);
            //Player Input
            HumanInput();

            return false;
        }
    }
}
