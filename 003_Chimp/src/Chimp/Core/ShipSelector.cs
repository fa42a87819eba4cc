/*
 * Shows the ship choice screen. A hidden full-screen root frame holds a panel with a hull picture,
 * a second frame and two Select buttons, all sized and placed as fractions of the panel width.
 * ShipSelector installs no handler of its own; clicks on Ship1 are matched in MenuEventHandler.
 */
using System.Linq;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics.ES11;
using OpenTK.Input;
using System.Runtime.Serialization.Formatters.Binary;
using Chimp.Core.Actors;
using Chimp.Core.PostFX;




namespace Chimp.Core
{
    public class ShipSelector : ChimpState
    {
        //We take two starships from the left and right sides,
        //revealing the one pick the player decides.
        //_____________________________SHIP SELECTION______________________________//
        public static UIFrame MenuF, ShipLight, ShipHeavy;
        public static UIButton Ship1, Ship2;


        public override void OnStart()
        {
            UIFrame ChimpRoot = new UIFrame(0, 0, ChimpApp.W, ChimpApp.H, "Ship Selection", null);
            ChimpRoot.NoRender = true;
            ChimpUI.SetRoot(ChimpRoot);

            MenuF = new UIFrame(100, 100, ChimpApp.W - 200, 400, "Select your ordinance", ChimpUI.UIRoot);

            // With a panel 800 wide, each picture frame is 240 wide, placed at x 80 and 480.
            ShipLight = new UIFrame(MenuF.Size.X * 0.1f, 40, MenuF.Size.X * 0.3f, 200,
                                    new ChimpTexture2D("Res/Actor/Hull/ShipHull1.png"), MenuF);
            ShipHeavy = new UIFrame(MenuF.Size.X * 0.6f, 40, MenuF.Size.X * 0.3f, 200,
                                    "-1", MenuF);
            ShipHeavy.DistortBG = false;

            Ship1 = new UIButton(MenuF.Size.X * 0.15f, 245, MenuF.Size.X * 0.2f, 25, "Select", MenuF);
            Ship2 = new UIButton(MenuF.Size.X * 0.65f, 245, MenuF.Size.X * 0.2f, 25, "Select", MenuF);
        }

        public override void OnUpdate()
        {

        }

        public override void OnDraw()
        {
            // BG is static and is set in BounderMenu.OnStart, so this draws the menu scene and
            // needs that state to have started first.
            BounderMenu.BG.Draw();
        }
    }
}
