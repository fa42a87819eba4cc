/*
 * Starts the program. Main runs a JointApp built from a joint file. VelnoRoer is the game window;
 * its DoInit sets up UI, drawing and audio, registers each game state under a name, and pushes
 * IntroPart1 as the first state.
 */
using System;
using Chimp.Core;
using Chimp.Core.Actors;
using Chimp.Core.PostFX;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Chimp.Core.Physics;

namespace VelnoRo
{
	/// <summary>
	/// Game Window, registers the game states and starts the intro.
	/// </summary>
	public class VelnoRoer : ChimpApp
	{
		public UIFrame UIRoot;
		public VelnoRoer() : base(1024,600, "Chimpathy Design<r (c)Northwind Forge .11", false)
		{
		}

		/// <summary>
		/// Subsystems are initialised before any state is created, and every state is registered
		/// under its name before PushState asks for IntroPart1 by that name.
		/// </summary>
		public void DoInit()
		{
			//init ui, drawing and audio.
			ChimpUI.InitUI();
			ChimpDraw.InitChimpDraw();
			ChimpAudio.InitAudio();

			ChimpApp.RegState(new IntroPart1(), "IntroPart1");
			ChimpApp.RegState(new PilotCreator(), "PilotCreator");
			ChimpApp.RegState(new IntroPart2(), "IntroPart2");

			//normal game states
			ChimpApp.RegState(new BounderMenu(), "BounderMenu");
			ChimpApp.RegState(new ShipSelector(), "ShipSelector");

			ChimpApp.RegState(new GameNormalMode(), "GameNormalMode");

			ChimpApp.PushState("IntroPart1");
		}

		public override void DoPostRender()
		{
		}
	}

	class Program
	{
		public static VelnoRoer Designer;

		static void Main(string[] args)
		{

			JointApp scr = new JointApp("Joints/GalaxyEditor.joint");
            scr.Produce();
            scr.Play();

            System.Environment.Exit(-1);

			Designer = new VelnoRoer();
			Designer.Run();


		}

	}
}
