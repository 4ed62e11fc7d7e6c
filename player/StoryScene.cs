/*
 * Scenes 1 (game over), 2 (win) and 3 (new-game story), as their scene files hold them: the story
 * controller with the loading image, the navigation and the buttons; the game-over and win screens
 * add the text that shows the total score.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class StoryScene
    {
        public static void Build(int buildIndex)
        {
            GameObject root = Kit.Obj("StoryController");
            StoryController story;
            GameObject canvas = Kit.Obj("Canvas");
            if (buildIndex == 1)
            {
                StoryGameOverController over = root.AddComponent<StoryGameOverController>();
                Kit.Label("Title", "Game over", canvas);
                over.TextTotalScores = Kit.Label("TextTotalScores", "0", canvas);
                story = over;
            }
            else if (buildIndex == 2)
            {
                StoryWinController win = root.AddComponent<StoryWinController>();
                Kit.Label("Title", "You win", canvas);
                win.TextTotalScores = Kit.Label("TextTotalScores", "0", canvas);
                story = win;
            }
            else
            {
                story = root.AddComponent<StoryController>();
                Kit.Label("Title", "Story", canvas);
            }
            story.NavController = Kit.Obj<NavController>("NavController");
            (story.ButtonsForKeyboard, story.ButtonsForTouch) = Kit.Buttons(canvas, "Next", "Menu", "NewGame");
            story.LoadingImg = Kit.Obj<LoadingImgUI>("LoadingImg", canvas);
        }
    }
}
