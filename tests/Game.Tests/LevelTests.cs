/*
 * Level 1 (scene 4) and the hero's jobs, driven as a person drives the player: the touch buttons
 * (Hero.MobileEventLogic2 / MobileEventOffLogic2 with the button's number), the level's buttons and
 * back. A test may put the hero where its job starts instead of walking there.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// _level is shared by the helpers and must be read again through FindLevel after any scene
    /// reload, as after the lose panel's back or RestartLevel.
    /// </summary>
    public class LevelTests
    {
        const int Right = 1, Up = 0, Down = 2, Left = 3, Fire = 4, Jump = 5, Do = 6;

        LevelController _level;

        /// <summary>A fresh game that has gone from the menu through the story into the level.</summary>
        Fresh Enter(Fresh game = null)
        {
            // Unlike the other classes, Enter runs no frame after PressNext before finding the
            // level.
            game = game ?? Fresh.Start();
            game.Run("call MainController GoToPlay", "call StoryController PressNext");
            FindLevel();
            return game;
        }

        void FindLevel()
        {
            // Single throws unless exactly one LevelController exists.
            _level = (LevelController)Object.FindObjectsOfType(typeof(LevelController)).Single();
        }

        /// <summary>
        /// Press and Release return command lines, so they can be mixed with frames commands in one
        /// Run.
        /// </summary>
        static string Press(int button) { return "call Hero MobileEventLogic2 " + button; }

        static string Release(int button) { return "call Hero MobileEventOffLogic2 " + button; }

        /// <summary>
        /// This Place runs no frames; the caller's next Run does.
        /// </summary>
        void Place(float x)
        {
            _level.HeroLogic.SetXYZ(x, 0f, 0f);
        }

        Vector3 HeroAt { get { return _level.HeroLogic.transform.position; } }

        /// <summary>The count of enemies alive that `show` prints.</summary>
        static int Alive(string screen)
        {
            // Takes the single "enemies alive " line and parses the number before the colon;
            // "enemies alive 11: Boss1 …" gives 11.
            string line = screen.Split('\n').Single(l => l.StartsWith("enemies alive "));
            return int.Parse(line.Substring("enemies alive ".Length).Split(':')[0]);
        }

        [Fact]
        public void TheLevelStartsWithTheHeroOnTheFloor()
        {
            string screen = Enter().Run("frames 5", "show");
            Assert.Contains("scene 4", screen);
            // The exact list, ending in a newline, also proves that no other panel is showing.
            Assert.Contains("showing: PanelAction, PanelAmmo, PanelItems, PanelFloaters\n", screen);
            Assert.Contains("text LivesCount: 3", screen);
            Assert.Contains("hero: x 0.00, y 0.00, z 0.00, ammo 6, hat no, keys none, secrets 0/1", screen);
            Assert.Matches(@"enemies alive [0-9]+: Boss1 \(690.00, 0.00\), Zombie \(70.00, 0.00\),", screen);
            Assert.True(_level.PanelAmmo.Button6.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHeroRunsClimbsTheStepAndStopsAtTheWall()
        {
            Fresh game = Enter();
            // Running right for 80 frames puts the hero on the step at height 0.5, between 8 and
            // 10; 30 more frames take him past 10.5 and back down to 0.
            game.Run(Press(Right), "frames 80");
            Assert.InRange(HeroAt.x, 8f, 10f);
            Assert.Equal(0.5f, HeroAt.y, 2);
            game.Run("frames 30");
            Assert.True(HeroAt.x > 10.5f);
            Assert.Equal(0f, HeroAt.y);

            game.Run(Release(Right));
            // From −6, running left stops at the wall at −9.55.
            Place(-6f);
            game.Run(Press(Left), "frames 60", Release(Left));
            Assert.Equal(-9.55f, HeroAt.x, 2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHeroJumpsAndLands()
        {
            Fresh game = Enter();
            // A jump in place rises above 1.5 within ten frames and lands back at (0, 0).
            game.Run("frames 2", Press(Jump), "frames 10");
            Assert.True(HeroAt.y > 1.5f);
            game.Run("frames 60");
            Assert.Equal(0f, HeroAt.y);
            Assert.Equal(0f, HeroAt.x);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LookingUpOrDownTurnsTheAimAndShiftsTheCamera()
        {
            Fresh game = Enter();
            Animator anim = _level.HeroLogic.Anim;
            // Up fully weights the Up animation layer and raises the camera above 3; Down then
            // swaps the weights and lowers the camera below 1.
            game.Run(Press(Up), "frames 40");
            Assert.Equal(1f, anim.GetLayerWeight(anim.GetLayerIndex("Layer to Up")));
            Assert.True(_level.CameraLogic.transform.position.y > 3f);

            game.Run(Release(Up), Press(Down), "frames 60");
            Assert.Equal(0f, anim.GetLayerWeight(anim.GetLayerIndex("Layer to Up")));
            Assert.Equal(1f, anim.GetLayerWeight(anim.GetLayerIndex("Layer to Down")));
            Assert.True(_level.CameraLogic.transform.position.y < 1f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ShotsHurtAndKillTheZombieForItsScoreItsMeatSplashesUnderfootAndAMissIsABadShot()
        {
            Fresh game = Enter();
            // A kill of 100 takes 24950 to 25050; the test expects an extra life and 50 left over.
            DrakeLife.UserState.ScoresForLive = 24950;
            Place(66f);
            int alive = Alive(game.Run("show"));
            // The first shot hits (one success) but the zombie survives it.
            game.Run("frames 2", Press(Fire), "frames 20");
            Assert.Equal(1, DrakeLife.UserState.AccuracySuccess);
            Assert.Equal(alive, Alive(game.Run("show")));

            // The second shot kills it, for 100 scores, a floating Score100 and brain meat.
            string killed = game.Run(Press(Fire), "frames 2", "show");
            Assert.Equal(2, DrakeLife.UserState.AccuracySuccess);
            Assert.Equal(alive - 1, Alive(killed));
            Assert.Contains("scores 100,", killed);
            Assert.Equal(4, DrakeLife.UserState.Lives);
            Assert.Equal(50, DrakeLife.UserState.ScoresForLive);

            Assert.Contains("floating score: Score100 (", killed);
            Assert.Contains("enMeatBrain (", killed);

            // The pieces fly apart and come to rest on the floor; walking over them splashes them.
            CreatureMeat[] Meat() { return _level.EnemyMeatPlacer.GetComponentsInChildren<CreatureMeat>().Where(m => m is EnMeat || m is EnMeatBrain).ToArray(); }
            // Watched from 50 for 150 frames, five pieces of meat rest at floor height 0.15,
            // spread over more than four units.
            Place(50f);
            game.Run("frames 150");
            Assert.Equal(5, Meat().Length);
            Assert.All(Meat(), m => Assert.Equal(0.15f, m.transform.position.y, 2));
            Assert.True(Meat().Max(m => m.transform.position.x) - Meat().Min(m => m.transform.position.x) > 4f);
            // Walking right over them for 300 frames, then waiting 110, removes them all.
            game.Run(Press(Right), "frames 300", Release(Right), "frames 110");
            Assert.Empty(Meat());

            // Turning left and firing at nothing counts as one bad shot.
            game.Run(Press(Left), Release(Left), Press(Fire), "frames 2");
            Assert.Equal(1, DrakeLife.UserState.AccuracyBad);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EachShotTakesAShellTheEmptyGunFiresNothingAndTheHeroReloadsShellByShell()
        {
            Fresh game = Enter();
            game.Run("frames 2");
            // Six shots, each followed by 16 frames, empty the gun and hide the first shell
            // button.
            for (int shot = 0; shot < 6; shot++)
                game.Run(Press(Fire), "frames 16");
            Assert.Contains("ammo 0,", game.Run("show"));
            Assert.False(_level.PanelAmmo.Button1.gameObject.activeSelf);

            // The six shots all missed; pressing Fire on the empty gun adds no seventh bad shot
            // and shows the empty-gun sign.
            string empty = game.Run(Press(Fire), "show");
            Assert.Equal(6, DrakeLife.UserState.AccuracyBad);
            Assert.Contains("sign over the hero: empty gun", empty);

            // Standing still for 46 frames reloads one shell, running for 50 adds none, and
            // standing for 110 more fills the gun to six.
            Assert.Contains("ammo 1,", game.Run("frames 46", "show"));
            string running = game.Run(Press(Right), "frames 50", "show");
            Assert.Contains("ammo 1,", running);
            Assert.DoesNotContain("reloading", running);
            Assert.Contains("ammo 6,", game.Run(Release(Right), "frames 110", "show"));
            Assert.True(_level.PanelAmmo.Button6.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EachItemKindIsPickedUpWithItsEffect()
        {
            Fresh game = Enter();
            Place(10.6f);
            // Running right from 10.6 for 190 frames collects one of each item: 100 + 200 + 400 +
            // 800 + 1600 = 3100, plus the life, hat, key and the secret.
            string screen = game.Run(Press(Right), "frames 190", Release(Right), "show");
            // Rubin 100, Sapfire 200, Gold 400, Candle 800 and the secret Chest 1600.
            Assert.Contains("progress: lives 4, scores 3100,", screen);
            Assert.Contains("text LivesCount: 4", screen);
            Assert.Contains("hat yes, keys 1, secrets 1/1", screen);
            Assert.True(_level.PanelItems.HatImg.activeSelf);
            Assert.True(_level.PanelFloaters.SecretAnim.IsTriggerSet("Show"));
            // No item is left before x 35.
            Assert.DoesNotContain(_level.ItemsPlacer.GetComponentsInChildren<ItemLogic>(), i => i.transform.position.x < 35f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHatTakesOneHit()
        {
            Fresh game = Fresh.Start();
            // The hat is set before entering, so the level starts with it; the zombie at 70 then
            // takes it instead of a life.
            DrakeLife.UserState.HasHat = true;
            Enter(game);
            Assert.True(_level.PanelItems.HatImg.activeSelf);
            Place(70f);
            string screen = game.Run("frames 5", "show");
            Assert.Contains("hat no", screen);
            Assert.Contains("progress: lives 3,", screen);
            Assert.True(_level.HeroLogic.gameObject.activeSelf);
            Assert.False(_level.PanelItems.HatImg.activeSelf);
            Assert.False(DrakeLife.UserState.HasHat);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheLockedDoorStaysShutWithoutItsKeyAndOpensWithIt()
        {
            Fresh game = Enter();
            DoorLogic door = GameObject.Find("DoorLocked").GetComponent<DoorLogic>();
            // At 40 with no key, Do leaves the door shut and shows the need-key sign.
            Place(40f);
            game.Run("frames 2", Press(Do), "frames 40");
            Assert.False(door.IsOpened);
            Assert.Contains("sign over the hero: need key", game.Run("show"));

            // The key lies at 32; with it, Do at 40 opens the door.
            Place(32f);
            Assert.Contains("keys 1,", game.Run("frames 2", "show"));
            Place(40f);
            game.Run("frames 2", Press(Do), "frames 30");
            Assert.True(door.IsOpened);
            // The gold behind it.
            string screen = game.Run(Press(Right), "frames 30", Release(Right), "show");
            // Walking right for 30 frames picks up the gold behind the door, worth 400.
            Assert.Contains("scores 400,", screen);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHeroPassesFromOneDoorToTheOther()
        {
            Fresh game = Enter();
            Place(50f);
            // Two presses of Do at 50 move the hero back in depth (z > 0.5); after 80 frames he
            // comes out at x 150 on the floor.
            game.Run("frames 2", Press(Do), "frames 30", Press(Do), "frames 30");
            Assert.True(HeroAt.z > 0.5f);
            game.Run("frames 80");
            Assert.Contains("hero: x 150.00, y 0.00, z 0.00", game.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheExitDoorWinsTheLevelAndNextGoesToTheWinScreen()
        {
            Fresh game = Enter();
            Place(90f);
            // Using the exit door at 90 wins the level at once: the index moves to 1 and the hero
            // is no longer in a level.
            game.Run("frames 2", Press(Do), "frames 30", Press(Do), "frames 60");
            Assert.Equal(1, DrakeLife.UserState.CurrentLevelIndex);
            Assert.False(DrakeLife.UserState.InLevel);

            // After 210 frames the win panel lists the time bonus of 3000, 0 of 1 secrets and a
            // total of 3000.
            string screen = game.Run("frames 210", "show");
            Assert.Contains("showing: PanelAction, PanelAmmo, PanelItems, PanelFloaters, Substrate, PanelWin, LineTimes, LineSecrets, LineScores, LineTotalScores\n", screen);
            Assert.Contains("text TimesValue: 00:0", screen);
            Assert.Contains("text TimesBonus: + 3000", screen);
            Assert.Contains("text SecretsValue: 0/1", screen);
            Assert.Contains("text TotalScoresValue: 3000", screen);
            Assert.Contains("text ButtonNext: Next", screen);

            // Next loads scene 2.
            game.Run("call LevelController GoToNextLevel");
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(Engine.Errors);

            // Starting again on the same save folder reloads what the win saved: level 1 and 3000
            // scores.
            Fresh.Start(game.SaveFolder);
            Assert.Equal(1, DrakeLife.UserState.CurrentLevelIndex);
            Assert.Equal(3000, DrakeLife.UserState.Scores);
        }

        [Fact]
        public void TouchingTheZombieKillsTheHeroAndTheLosePanelRestartsOrLeads()
        {
            Fresh game = Enter();
            Place(70f);
            // Touching the zombie deactivates the hero within five frames and takes a life; 60
            // frames later the lose panel shows.
            game.Run("frames 5");
            Assert.False(_level.HeroLogic.gameObject.activeSelf);
            Assert.Equal(2, DrakeLife.UserState.Lives);
            Assert.Contains("PanelLose", game.Run("frames 60", "show"));

            // Back restarts the level with 2 lives, the hero at the start and 11 enemies; the old
            // controller belongs to the unloaded scene, so FindLevel runs again.
            string restarted = game.Run("back", "show");
            FindLevel();
            Assert.Contains("scene 4", restarted);
            Assert.Contains("text LivesCount: 2", restarted);
            Assert.Contains("hero: x 0.00, y 0.00, z 0.00, ammo 6, hat no, keys none, secrets 0/1", restarted);
            Assert.Contains("enemies alive 11: Boss1", restarted);

            // Losing the last life and taking the panel's default reaction leads to scene 0, and
            // the save then holds 0 lives.
            DrakeLife.UserState.Lives = 1;
            Place(70f);
            game.Run("frames 65", "call PanelLose OnDefaultReaction");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(Engine.Errors);

            Fresh.Start(game.SaveFolder);
            Assert.Equal(0, DrakeLife.UserState.Lives);
        }

        [Fact]
        public void PauseStopsTheLevelUntilResumedAndLeadsToARestartOrTheMenu()
        {
            Fresh game = Enter();
            // While paused, holding Right for 20 frames leaves the hero at 0; back resumes the
            // game and he moves.
            Assert.Contains("PanelPause", game.Run("call LevelController ShowPausePanel", Press(Right), "frames 20", "show"));
            Assert.Equal(0f, HeroAt.x);
            game.Run("back", "frames 20");
            Assert.True(HeroAt.x > 1f);

            // Back while playing pauses again and freezes him; HidePausePanel resumes.
            game.Run("back");
            float x = HeroAt.x;
            Assert.Contains("PanelPause", game.Run("frames 20", "show"));
            Assert.Equal(x, HeroAt.x);
            game.Run("call LevelController HidePausePanel", "frames 20");
            Assert.True(HeroAt.x > x);

            game.Run(Release(Right));
            // A pickup worth 100 just past 11.5 gives scores that RestartLevel resets to 0, with
            // the hero back at the start.
            Place(11.5f);
            game.Run(Press(Right), "frames 10", Release(Right));
            Assert.Equal(100, DrakeLife.UserState.Scores);
            game.Run("call LevelController ShowPausePanel", "call LevelController RestartLevel");
            FindLevel();
            Assert.Equal(0f, HeroAt.x);
            Assert.Equal(0, DrakeLife.UserState.Scores);

            // From the pause panel, GoToMenu loads scene 0.
            game.Run("call LevelController ShowPausePanel", "call LevelController GoToMenu");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Empty(Engine.Errors);
        }
    }
}
