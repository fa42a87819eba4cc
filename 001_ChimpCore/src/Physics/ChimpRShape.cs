/*
 * Declares a shape type whose static CreateBox builds and returns a new ChimpRShape.
 */
using OpenTK;

namespace Chimp.Core.Physics {
    public class ChimpRShape {
        public static ChimpRShape CreateBox(float x, float y, float w, float h, ChimpRBody b, float d) {
            ChimpRShape s = new ChimpRShape();

            return s;
        }
    }
}
