/*
 * Declares the ShipType values and the application subclass. The constructor passes a 1024 by 600
 * size, a title and false to ChimpApp. DoInit initialises the UI, drawing and audio systems,
 * registers six states under string names, and pushes IntroPart1 to start.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
namespace Chimp.Core
{
    public enum ShipType
    {
        
        Light,
        Heavy,
        Stealth,
        Transport,
        Fighter,
        Scouter,
        Police,
        Millitary
    }


    public  class VelnoRoer : ChimpApp
    {
        
        public UIFrame UIRoot;

		public VelnoRoer() : base(1024, 600, "Chimpathy Design<r (c)Brightmoor Labs .11", false)
        {
        }

        //this handels any specific init stuff
        //This handles all loading of states!! Loaded in order registered!!
        public override void DoInit()
        {

            ChimpUI.InitUI();
            ChimpDraw.InitChimpDraw();
            ChimpAudio.InitAudio();

            // Each state is registered under a string name. PushState calls such as the
            // "IntroPart2" ones in IntroPart1 look up these exact strings, so a renamed key must
            // also change at every caller.
            ChimpApp.RegState(new IntroPart1(), "IntroPart1");
            ChimpApp.RegState(new PilotCreator(), "PilotCreator");
            ChimpApp.RegState(new IntroPart2(), "IntroPart2");

            ChimpApp.RegState(new BounderMenu(), "BounderMenu");
            ChimpApp.RegState(new ShipSelector(), "ShipSelector");
            ChimpApp.RegState(new GameNormalMode(), "GameNormalMode");
            ChimpApp.PushState("IntroPart1");
        }
        public override void DoPostRender()
        {
        }
      
       
    }
    
}
