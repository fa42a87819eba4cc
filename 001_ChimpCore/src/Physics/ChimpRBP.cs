/*
 * Holds a body type with a list of nodes, and a ChimpRBP whose constructor stores the newest
 * instance in the static Active field. Its update only runs the base update and returns false.
 */
using System.Collections.Generic;
using OpenTK;
using OpenTK.Input;
using Chimp.Core;

namespace Chimp.Core.Physics
{
    public class ChimpVPhysicsBody : ChimpBase
    {
        public List<ChimpVPhysicsNode> Nodes = new List<ChimpVPhysicsNode>();


        public ChimpVPhysicsBody()
        {
        }
    }

    public class ChimpRBP : ChimpBase
    {
        public static ChimpRBP Active;
        public ChimpRBP(float gravx, float gravy)
        {
            Active = this;
        }


        public override bool OnUpdate(Vector2 pos)
        {
            base.OnUpdate(pos);
            return false;
        }
    }
}
