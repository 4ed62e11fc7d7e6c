/*
 * The main menu and the story screens, driven as a person drives the player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the menu, credits, story, game-over and win screens with text commands, then checks
    /// the active scene, the shown panels and the saved progress. Each test starts a game with
    /// Fresh.Start. Passing an earlier game's SaveFolder to Fresh.Start restarts it on the files
    /// that run wrote, which is how these tests check persistence. The tests expect this routing:
    /// build index 0 for the menu, 1 with no lives left, 2 once CurrentLevelIndex is 1, 3 for a new
    /// game's story and 4 once the story has been read.
    /// </summary>
    public class MenuStoryTests
    {
        [Fact]
        public void TheMenuOpensWithTheSavedProgress()
        {
            Fresh first = Fresh.Start();
            DrakeLife.UserState.Scores = 4200;
            DrakeLife.SaveGame();

            // The restart reads the folder the first run saved to, so the 4200 scores can only
            // come from the file SaveGame wrote.
            string screen = Fresh.Start(first.SaveFolder).Run("show");
            Assert.Contains("scene 0", screen);
            Assert.Contains("showing: PanelMainNavigation\n", screen);
            Assert.Contains("scores 4200", screen);
        }

        [Fact]
        public void CreditsOpenAndCloseByButtonAndByBack()
        {
            Fresh game = Fresh.Start();
            Assert.Contains("showing: Substrate, PanelMainCredits\n", game.Run("call MainController PanelCreditsShow", "show"));
            Assert.Contains("showing: PanelMainNavigation\n", game.Run("call MainController PanelMainShow", "show"));
            game.Run("call MainController PanelCreditsShow");
            // Back on the credits panel returns to navigation instead of quitting, unlike back on
            // the bare menu in the next test.
            Assert.Contains("showing: PanelMainNavigation\n", game.Run("back", "show"));
            Assert.False(Application.IsQuitRequested);
        }

        [Fact]
        public void QuitByButtonAndByBack()
        {
            Fresh.Start().Run("call MainController GoToWindows");
            Assert.True(Application.IsQuitRequested);
            // A second, separate game, so back lands on the main menu with nothing open and
            // requests quit.
            Fresh.Start().Run("back");
            Assert.True(Application.IsQuitRequested);
        }

        [Fact]
        public void NextOrBackOnTheStoryMarksItReadAndEntersTheLevel()
        {
            Fresh game = Fresh.Start();
            game.Run("call MainController GoToPlay", "call StoryController PressNext");
            Assert.True(DrakeLife.UserState.InLevel);
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);

            // InLevel survives the restart, and with it set GoToPlay skips the story and goes
            // straight to scene 4.
            Fresh again = Fresh.Start(game.SaveFolder);
            Assert.True(DrakeLife.UserState.InLevel);
            again.Run("call MainController GoToPlay");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);

            // A third, separate game shows that back on the story acts like Next.
            Fresh.Start().Run("call MainController GoToPlay", "back");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.True(DrakeLife.UserState.InLevel);
        }

        [Fact]
        public void StoryToMenu()
        {
            Fresh game = Fresh.Start();
            game.Run("call MainController GoToPlay", "call StoryController GoToMenu");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            // Leaving the story for the menu still marks it read.
            Assert.True(DrakeLife.UserState.InLevel);
        }

        [Fact]
        public void ANewGameResetsTheSavedProgress()
        {
            Fresh game = Fresh.Start();
            DrakeLife.UserState.Lives = 0;
            DrakeLife.UserState.Scores = 900;
            game.Run("call MainController GoToPlay", "call StoryController StartNewGame");
            // Starting a new game stays on the story scene, 3, and saves the reset values, which
            // the restart below reads back as 3 lives and 0 scores.
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

            Fresh.Start(game.SaveFolder);
            Assert.Equal(3, DrakeLife.UserState.Lives);
            Assert.Equal(0, DrakeLife.UserState.Scores);
        }

        [Fact]
        public void GameOverAndWinScreensShowTheTotalScore()
        {
            Fresh game = Fresh.Start();
            DrakeLife.UserState.Lives = 0;
            DrakeLife.UserState.Scores = 3100;
            string over = game.Run("call MainController GoToPlay", "show");
            Assert.Contains("scene 1", over);
            Assert.Contains("text TextTotalScores: 3100", over);
            // Next on the game-over screen keeps scene 1 active.
            game.Run("call StoryController PressNext");
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

            // Lives are still 0 here, yet level index 1 routes to the win screen, scene 2, so the
            // win check comes before the game-over one.
            DrakeLife.UserState.CurrentLevelIndex = 1;
            string win = game.Run("call StoryController GoToMenu", "call MainController GoToPlay", "show");
            Assert.Contains("scene 2", win);
            Assert.Contains("text TextTotalScores: 3100", win);
            game.Run("call StoryController PressNext");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
