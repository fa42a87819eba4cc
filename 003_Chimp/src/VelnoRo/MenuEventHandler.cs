/*
 * Handles menu clicks by comparing the clicked widget with static buttons owned by the menu
 * states, then pushing or popping states by name.
 */
using Chimp.Core;

/// <summary>
/// Event handler for the menu states.
/// </summary>

namespace VelnoRo
{
    public class MenuEventHandler : ChimpEventHandler
    {
        public override void OnClick(ChimpWidget w, int b)
        {
            //Ship chosen so the game starts
            if (w == ShipSelector.Ship1)
            {
                // GameNormalMode's start calls BeginGame, which picks the player ship from
                // BeginType, so it is set before the push.
                GameInfo.BeginType = ShipType.Scouter;
                BounderMenu.Music.Stop();
                ChimpApp.PushStateDelayed("GameNormalMode");
            }

            if (w == IntroPart1.NewPilot)
                ChimpApp.PushState("PilotCreator");

            if (w == G.Back)
                ChimpApp.PopState();

            if (w == BounderMenu.NewGame)
                ChimpApp.PushStateDelayed("ShipSelector");
        }
    }
}
