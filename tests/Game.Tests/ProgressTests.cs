/*
 * Progress, achievements, routing and settings, through DrakeLife as the screens call it.
 */
using System.Collections.Generic;
using Assets.Scripts.IxradexFramework.FileSystem;
using IxradexFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Checks what survives a restart. A test changes progress or settings through DrakeLife, and a
    /// second Fresh.Start on the same SaveFolder reads them back. Some tests write save files
    /// directly through FileManager.System to cover short and older files. The routing test walks
    /// GoToPlay through each progress state.
    /// </summary>
    public class ProgressTests
    {
        [Fact]
        public void SavedProgressComesBackOnTheNextStart()
        {
            Fresh first = Fresh.Start();
            DrakeLife.UserState.Lives = 2;
            DrakeLife.UserState.Scores = 1500;
            DrakeLife.UserState.CurrentLevelIndex = 0;
            DrakeLife.UserState.HasHat = true;
            // SaveGame writes the four values, and the restart below reads them back from the same
            // folder.
            DrakeLife.SaveGame();

            Fresh.Start(first.SaveFolder);
            Assert.Equal(2, DrakeLife.UserState.Lives);
            Assert.Equal(1500, DrakeLife.UserState.Scores);
            Assert.Equal(0, DrakeLife.UserState.CurrentLevelIndex);
            Assert.True(DrakeLife.UserState.HasHat);
        }

        [Fact]
        public void WithNoSaveFilesTheDefaultsStay()
        {
            Fresh.Start();
            // A folder with no save files leaves 3 lives, 0 scores and InLevel false.
            Assert.Equal(3, DrakeLife.UserState.Lives);
            Assert.Equal(0, DrakeLife.UserState.Scores);
            Assert.False(DrakeLife.UserState.InLevel);
        }

        [Fact]
        public void AShortSaveFileLoadsNothing()
        {
            Fresh first = Fresh.Start();
            // A file holding a single Int32 is shorter than the layout the loader expects. It is
            // ignored, so lives keep their default and no error is logged.
            FileManager.System.Save("sl.zld", new List<FileManagerData> { new FileManagerData(FileManagerTypes.Int32, 7) });
            Fresh.Start(first.SaveFolder);
            Assert.Equal(3, DrakeLife.UserState.Lives);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnOlderGlobalFileIsRewritten()
        {
            Fresh first = Fresh.Start();
            FileManager.System.Save("gld.zld", new List<FileManagerData>
            {
                new FileManagerData(FileManagerTypes.Int32, 17),
                new FileManagerData(FileManagerTypes.Single, 5f),
                new FileManagerData(FileManagerTypes.Single, 6f),
            });

            Fresh.Start(first.SaveFolder);
            int version = 0;
            // Reads the global file with the layout from DigoLifeGlobalData, and the callback
            // keeps the first value, the version.
            FileManager.System.Load("gld.zld", new DigoLifeGlobalData().ConvertToSaveData(), datas => version = (int)datas[0].DataValue);
            // The file written as version 17 has been rewritten at startup as version 18.
            Assert.Equal(18, version);
        }

        [Fact]
        public void AchievementsUnlockOnceAndPersist()
        {
            Fresh first = Fresh.Start();
            var unlocked = new List<DrakeAchieveLogic.AchieveType>();
            DrakeLife.Achieves.SetCallback(unlocked.Add);
            DrakeLife.UserState.EnemyTotalDied = 99;
            // At 99 kills nothing unlocks. At 100 the next kill unlocks Killer, and a Boss1 kill
            // unlocks HaterOfBones, each reported once in that order.
            DrakeLife.Achieves.ApiHeroKillEmeny(EnemyTypes.Zombie);
            DrakeLife.UserState.EnemyTotalDied = 100;
            DrakeLife.Achieves.ApiHeroKillEmeny(EnemyTypes.Zombie);
            DrakeLife.Achieves.ApiHeroKillEmeny(EnemyTypes.Boss1);
            Assert.Equal(new[] { DrakeAchieveLogic.AchieveType.Killer, DrakeAchieveLogic.AchieveType.HaterOfBones }, unlocked);

            // After the restart neither achievement fires again, even at 150 kills with another
            // Boss1, because the unlocks were saved.
            Fresh.Start(first.SaveFolder);
            unlocked.Clear();
            DrakeLife.Achieves.SetCallback(unlocked.Add);
            DrakeLife.UserState.EnemyTotalDied = 150;
            DrakeLife.Achieves.ApiHeroKillEmeny(EnemyTypes.Boss1);
            Assert.Empty(unlocked);
        }

        [Fact]
        public void LanguageAndSoundComeFromPlayerPrefs()
        {
            Fresh first = Fresh.Start();
            // With no settings stored, sound is on at volume 1 and music is on.
            Assert.Contains("sound on (volume 1), music on", first.Run("show"));
            DrakeLife.SetLanguage(GameLanguages.Russian);
            DrakeLife.SetSound(false);
            DrakeLife.SetMusic(false);

            // These settings come back after the restart without any SaveGame call.
            Fresh again = Fresh.Start(first.SaveFolder);
            Assert.Contains("settings: language Russian, sound off (volume 0), music off", again.Run("show"));
        }

        [Fact]
        public void PlayRoutesByProgress()
        {
            Fresh game = Fresh.Start();
            game.Run("call MainController GoToPlay");
            // A new game routes Play to the story scene, 3.
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

            DrakeLife.UserState.InLevel = true;
            DrakeLife.GoToMenu();
            // The one frame lets the menu scene load before MainController is called.
            game.Run("frames 1", "call MainController GoToPlay");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);

            DrakeLife.UserState.Lives = 0;
            DrakeLife.GoToMenu();
            game.Run("frames 1", "call MainController GoToPlay");
            // Zero lives send Play to the game-over scene, 1.
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

            DrakeLife.UserState.CurrentLevelIndex = 1;
            DrakeLife.GoToMenu();
            game.Run("frames 1", "call MainController GoToPlay");
            // Level index 1 takes priority over zero lives and routes to scene 2.
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
