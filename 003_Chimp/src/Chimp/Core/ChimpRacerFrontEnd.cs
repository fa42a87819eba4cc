/*
 * Builds a scene holding one light, a ChimpRBP object and two sprites made from the same hull
 * image when the state starts, then updates it with a zero vector and draws it each frame. OnStart
 * must run first because both OnUpdate and OnDraw use ts1.
 */
using Chimp.Core.Physics;
using OpenTK;
using Chimp.Core.Actors;

namespace Chimp.Core
{
    public class ChimpRacerFrontEnd : ChimpState
    {
        public ChimpVP pm;
        public ChimpScene ts1;
        public ChimpVPhysicsBody b1, b2;


        public override void OnStart()
        {
            base.OnStart();
                ts1 = new ChimpScene(1);
                ChimpLight l1 = new ChimpLight();
                ts1.AddLight(l1);

                ChimpRBP p = new ChimpRBP(0, 10);

                // t1 and t2 load the same hull image at different sizes, and t2 is then placed at
                // y 600 while t1 sits at y 10.
                ChimpSprite t1 = new ChimpSprite("Res/Actor/Hull/ShipHull1", "png", new Vector2(64, 64), 20, 1);
                ChimpSprite t2 = new ChimpSprite("Res/Actor/Hull/ShipHull1", "png", new Vector2(1000, 128), 0, 10);

                t2.SetPos(new Vector2(200, 600));
                t1.SetPos(new Vector2(200, 010));
                

                ts1.AddObj(p);
                ts1.AddObj(t1);
                ts1.AddObj(t2);
                
        }
        
        public override void OnUpdate()
        {
            ts1.Update(Vector2.Zero);

        }

        public override void OnDraw()
        {
            ts1.Draw();           
        }
    }
}
