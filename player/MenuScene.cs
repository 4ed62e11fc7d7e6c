/*
 * Scene 0, the main menu, as its scene file holds it: the controller with the loading image, the
 * navigation, the menu panel and the credits panel (hidden, with its fading substrate).
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class MenuScene
    {
        public static void Build()
        {
            MainController main = Kit.Obj<MainController>("MainController");
            main.NavController = Kit.Obj<NavController>("NavController");

            GameObject canvas = Kit.Obj("Canvas");
            Kit.Label("Title", "Main menu", canvas);

            main.PanelMainNavigation = Kit.Obj<PanelMainNavigation>("PanelMainNavigation", canvas);
            (main.PanelMainNavigation.ButtonsForKeyboard, main.PanelMainNavigation.ButtonsForTouch) =
                Kit.Buttons(main.PanelMainNavigation.gameObject, "Play", "Credits", "Quit");

            SubstrateUI substrate = Kit.Obj<SubstrateUI>("Substrate", canvas, false);
            substrate.Img = substrate.gameObject.AddComponent<RawImage>();
            substrate.Color = new Color(0f, 0f, 0f, 0.7f);

            main.PanelMainCredits = Kit.Obj<PanelMainCredits>("PanelMainCredits", canvas, false);
            main.PanelMainCredits.Substrate = substrate;
            Kit.Label("CreditsText", "Credits", main.PanelMainCredits.gameObject);
            (main.PanelMainCredits.ButtonsForKeyboard, main.PanelMainCredits.ButtonsForTouch) =
                Kit.Buttons(main.PanelMainCredits.gameObject, "Back");

            main.LoadingImg = Kit.Obj<LoadingImgUI>("LoadingImg", canvas);
        }
    }
}
