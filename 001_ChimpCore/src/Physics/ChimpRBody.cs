/*
 * Rigid body whose constructor takes a mass but keeps no state.
 */
namespace Chimp.Core.Physics
{
    public class ChimpRBody
    {
        public ChimpRBody(float mass)
        {
        }
    }
}
