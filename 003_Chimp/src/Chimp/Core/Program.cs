using System;
using Chimp.Core;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Chimp.Core.Actors;
using OpenTK.Graphics;

namespace Chimp.Core
{
    class Program
    {

        public static VelnoRoer Designer;

        static void Main(string[] args)
        {


           // The joint file is loaded, produced and then played; its imports come from Joints.
           JointSettings.RegPath("Joints");
           JointApp M = new JointApp("Joints/GalaxyEditor.joint");
            M.Produce();
            M.Play( ); 
            Designer = new VelnoRoer();

            Designer.Run();               

        }
    }
}
