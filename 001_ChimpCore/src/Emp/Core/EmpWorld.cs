/*
 * Declares an internal EmpWorld class that holds nothing but an empty constructor.
 */
using Chimp.Core;
using Chimp.Core.Physics;
using OpenTK.Graphics.OpenGL;
using OpenTK;



namespace Emp.Core
{
    class EmpWorld
    {
        public EmpWorld() { }
    }
}
