/*
 * Routes UI clicks by comparing the clicked widget with static buttons from the menu, intro, pilot
 * and ship screens, in separate independent ifs. Choosing Ship1 stores the Scouter type that
 * GameInfo.BeginGame reads, stops BounderMenu's music and queues GameNormalMode.
 */
using System.Windows.Forms;
using OpenTK.Input;

namespace Chimp.Core
{
    public class MenuEventHandler : ChimpEventHandler
    {

        public override void OnClick(ChimpWidget w, int b)
        {
            if (w == ShipSelector.Ship1)
            {
                GameInfo.BeginType = ShipType.Scouter;
                    //STOP MENU MUSIC.
                    BounderMenu.Music.Stop();
                    ChimpApp.PushStateDelayed("GameNormalMode");
            }
            if (w == IntroPart1.NewPilot)
            {
                ChimpApp.PushState("PilotCreator");
            }
            if (w == G.Back)
            {
                ChimpApp.PopState();
            }
            if (w == BounderMenu.NewGame)
            {
                ChimpApp.PushStateDelayed("ShipSelector");
            }
        }
    }
}
