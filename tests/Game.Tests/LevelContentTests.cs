/*
 * Region C of level 1 through the player: the throw, the machine, the timbler, the hero triggers,
 * the boss fight, the hearts, the saws and the ambient parts. Each test enters the level, puts the
 * hero where the job starts and drives him with the touch buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Each test calls Fresh.Start itself, so it can change saved state such as HasHat before the
    /// level is entered.
    /// </summary>
    public class LevelContentTests
    {
        const int Up = 0, Right = 1, Down = 2, Fire = 4, Jump = 5, Do = 6;

        /// <summary>
        /// Finds the controller by its tag, after one frame has run in the level.
        /// </summary>
        static LevelController EnterLevel(Fresh game)
        {
            game.Run("call MainController GoToPlay", "call StoryController PressNext", "frames 1");
            return GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
        }

        /// <summary>
        /// Moves the hero, then runs two frames; checks made right after a Place, such as the move
        /// trigger's sound, rely on those frames.
        /// </summary>
        static void Place(Fresh game, LevelController level, float x)
        {
            level.HeroLogic.SetXYZ(x, 0f, 0f);
            game.Run("frames 2");
        }

        /// <summary>
        /// Taps the button, releasing it before any frame runs, then runs the given number of
        /// frames.
        /// </summary>
        static void Press(Fresh game, int button, int frames)
        {
            game.Run("call Hero MobileEventLogic2 " + button, "call Hero MobileEventOffLogic2 " + button, "frames " + frames);
        }

        /// <summary>
        /// Looks the named child up under LevelContent; if it is missing, the lookup throws.
        /// </summary>
        static T Content<T>(string name) where T : Component
        {
            return GameObject.Find("LevelContent").transform.Find(name).GetComponent<T>();
        }

        /// <summary>
        /// Counts the zombies currently in the scene.
        /// </summary>
        static int Zombies()
        {
            return Object.FindObjectsOfType(typeof(EnemyZombie)).Length;
        }

        [Fact]
        public void TheThrownBarcharKillsTheZombieAheadAndScores()
        {
            Fresh game = Fresh.Start();
            LevelController level = EnterLevel(game);
            int zombies = Zombies();
            Place(game, level, 410f);

            // At 410, Do throws the Barchar; 40 frames later the thrown item is gone and 100 more
            // frames finish the throw.
            Press(game, Do, 40);
            Assert.Null(GameObject.Find("ThrowingItem"));
            game.Run("frames 100");

            // Exactly one zombie has died, for 300 scores and one kill in the statistics.
            Assert.Equal(zombies - 1, Zombies());
            Assert.Equal(300, DrakeLife.UserState.Scores);
            Assert.Equal(1, DrakeLife.UserState.EnemyTotalDied);
            Assert.True(level.HeroLogic.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHeroClimbsIntoTheMachineFiresItAndClimbsOut()
        {
            Fresh game = Fresh.Start();
            LevelController level = EnterLevel(game);
            MachineLogic machine = Content<MachineLogic>("Machine");
            Place(game, level, 440f);

            Press(game, Do, 40);
            // Do moves the hero into the machine, making its Placer his parent transform.
            Assert.Same(machine.Placer.transform, level.HeroLogic.transform.parent);
            // Fire is held for ten frames, which sets the firing flags on both the machine and the
            // hero.
            game.Run("call Hero MobileEventLogic2 " + Fire, "frames 10");
            Assert.True(machine.Anim.GetBool("Fire"));
            Assert.True(level.HeroLogic.Anim.GetBool("MachineFire"));
            // Releasing Fire for two frames clears the machine's flag.
            game.Run("call Hero MobileEventOffLogic2 " + Fire, "frames 2");
            Assert.False(machine.Anim.GetBool("Fire"));

            // Do again puts the hero back under the level's HeroPlacer, after which walking right
            // moves him past 441.
            Press(game, Do, 40);
            Assert.Same(level.HeroPlacer.transform, level.HeroLogic.transform.parent);
            game.Run("call Hero MobileEventLogic2 " + Right, "frames 20");
            Assert.True(level.HeroLogic.transform.position.x > 441f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheHeroGrabsTheTimblerRidesItAndLetsGo()
        {
            Fresh game = Fresh.Start();
            LevelController level = EnterLevel(game);
            Hero hero = level.HeroLogic;
            Place(game, level, 470f);

            // A jump at 470 grabs the timbler; while hanging, the hero is above 1.5.
            Press(game, Jump, 30);
            Assert.True(hero.Anim.GetBool("Timbling"));
            float hanging = hero.transform.position.y;
            Assert.True(hanging > 1.5f);
            // After 150 frames of riding he is past 474 and still at the same height, to two
            // decimals.
            game.Run("frames 150");
            Assert.True(hero.transform.position.x > 474f);
            Assert.Equal(hanging, hero.transform.position.y, 2);

            float x = hero.transform.position.x;
            // Down lets go: he lands on the floor no further left than where he let go.
            Press(game, Down, 60);
            Assert.False(hero.Anim.GetBool("Timbling"));
            Assert.Equal(0f, hero.transform.position.y, 2);
            Assert.True(hero.transform.position.x >= x);

            // A fast hook whose step overshoots the end of its leg still arrives, pauses and comes back.
            TimblerLogic hook = Content<TimblerLogic>("Timbler");
            // At speed 6, a step can pass the end of the hook's leg; after 400 frames the hook is
            // back at its start of 470.
            hook.Speed = 6f;
            game.Run("frames 400");
            Assert.Equal(470f, hook.transform.position.x, 2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EachHeroTriggerDoesItsPart()
        {
            Fresh game = Fresh.Start();
            LevelController level = EnterLevel(game);

            // After 55 frames at 500, the sound trigger has removed itself.
            Place(game, level, 500f);
            game.Run("frames 55");
            Assert.Null(GameObject.Find("SoundTrigger"));

            ActionTriggerMoveLogic move = Content<ActionTriggerMoveLogic>("MoveTrigger");
            Place(game, level, 520f);
            // The move trigger's object starts its sound within the two frames of the Place and
            // has moved past 523 after 100 more.
            Assert.True(move.Obj.GetComponent<AudioSource>().isPlaying);
            game.Run("frames 100");
            Assert.True(move.Obj.transform.position.x > 523f);

            RainThunderLogic rain = Content<RainThunderLogic>("RainThunder");
            // At 530, thunder sounds within 55 frames and sets the background's Thunder trigger.
            Place(game, level, 530f);
            game.Run("frames 55");
            Assert.True(rain.Audio.isPlaying);
            Assert.True(rain.BackgroundAnim.IsTriggerSet("Thunder"));
            // Stopping the audio shows whether it starts again: within 105 frames it does, so the
            // thunder repeats.
            rain.Audio.Stop();
            game.Run("frames 105");
            Assert.True(rain.Audio.isPlaying);
            // With the hero moved on to 536, the thunder stays silent for 110 frames.
            Place(game, level, 536f);
            rain.Audio.Stop();
            game.Run("frames 110");
            Assert.False(rain.Audio.isPlaying);

            DoorAutocloseLogic gate = Content<DoorAutocloseLogic>("GateAutoclose");
            // At 544 the gate closes within 12 frames and leaves dust among the effects.
            Place(game, level, 544f);
            game.Run("frames 12");
            Assert.True(gate.Anim.IsTriggerSet("Close"));
            Assert.Contains(level.EffectsPlacer.transform.Cast<Transform>(), t => t.name.StartsWith("dustDirty"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheBossPlaysItsIntroPacesItsRouteAndDiesOfItsWoundsWinningTheLevel()
        {
            Fresh game = Fresh.Start();
            LevelController level = EnterLevel(game);
            Boss1Logic boss = (Boss1Logic)level.BossLogic;
            var unlocked = new System.Collections.Generic.List<DrakeAchieveLogic.AchieveType>();
            // Records each achievement unlocked through the callback.
            DrakeLife.Achieves.SetCallback(unlocked.Add);
            Assert.False(boss.gameObject.activeSelf);

            // The boss stays inactive until the hero reaches 642, which also shows the skeleton
            // crowd.
            Place(game, level, 642f);
            Assert.True(boss.gameObject.activeSelf);
            Assert.True(boss.SceletonsPlace.activeSelf);
            Place(game, level, 650f);
            Place(game, level, 683f);
            // Ten shots from 683, each followed by 16 frames, arm the boss and set off the crowd's
            // Hura1 and both clap sounds, while the boss is still at 690.
            for (int shot = 0; shot < 10; shot++)
                Press(game, Fire, 16);
            Assert.True(boss.SwordInHand.activeSelf);
            Assert.True(boss.ShieldInHand.activeSelf);
            EnAnimationOffset crowd = boss.SceletonsPlace.GetComponentInChildren<EnAnimationOffset>();
            Assert.True(crowd.GetComponent<Animator>().IsTriggerSet("Hura1"));
            Assert.True(crowd.AudioHlop1.isPlaying && crowd.AudioHlop2.isPlaying);
            Assert.Equal(690f, boss.transform.position.x);

            Place(game, level, 665f);
            float leftmost = 690f;
            // Samples the boss's x every four frames for 180 frames.
            for (int i = 0; i < 45; i++)
            {
                game.Run("frames 4");
                leftmost = Mathf.Min(leftmost, boss.transform.position.x);
            }
            // It came as far left as 681.5 to 683 and is now more than a unit back to the right,
            // still running.
            Assert.InRange(leftmost, 681.5f, 683f);
            Assert.True(boss.transform.position.x > leftmost + 1f);
            Assert.True(boss.Anim.GetBool("Running"));

            // Nine shots, each fired from six units left of wherever the boss is; "frames 0" runs
            // no frame, and only the seventh shot waits 130 frames first.
            for (int shot = 0; shot < 9; shot++)
            {
                game.Run(shot == 6 ? "frames 130" : "frames 0");
                level.HeroLogic.SetXYZ(boss.transform.position.x - 6f, 0f, 0f);
                Press(game, Fire, 16);
            }
            Assert.True(boss.Anim.GetBool("Die"));
            // The boss fight ends at 1600 scores and unlocks HaterOfBones.
            Assert.Equal(1600, DrakeLife.UserState.Scores);
            Assert.Contains(DrakeAchieveLogic.AchieveType.HaterOfBones, unlocked);

            // 130 frames after the death the win panel shows, and the level index has moved on to
            // 1.
            Assert.Contains("PanelWin", game.Run("frames 130", "show"));
            Assert.Equal(1, DrakeLife.UserState.CurrentLevelIndex);
            Assert.True(level.HeroLogic.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AShotZombieComesBackFromItsDropperAndTheMotherDiesOfThreeShots()
        {
            Fresh game = Fresh.Start();
            LevelController level = EnterLevel(game);
            // The hero is placed at 510 before 566 rather than jumping straight there.
            Place(game, level, 510f);
            Place(game, level, 566f);
            int zombies = Zombies();

            // Two shots kill one zombie; within 320 frames its dropper has brought the count back.
            Press(game, Fire, 16);
            Press(game, Fire, 16);
            Assert.Equal(zombies - 1, Zombies());
            game.Run("frames 320");
            Assert.Equal(zombies, Zombies());

            // Exactly one mother is expected in the scene; Single throws otherwise.
            HeartsMotherLogic mother = Object.FindObjectsOfType(typeof(HeartsMotherLogic)).Cast<HeartsMotherLogic>().Single();
            // Up is held so the shots go up at the mother; the first two leave her alive and the
            // third kills her.
            game.Run("call Hero MobileEventLogic2 " + Up);
            Press(game, Fire, 16);
            Press(game, Fire, 16);
            Assert.True(mother.IsAlive());
            Press(game, Fire, 16);
            Assert.False(mother.IsAlive());
            // Her death turns off every dropper's spawner and shows its eye-death object.
            foreach (HeartsDropperLogic dropper in Object.FindObjectsOfType(typeof(HeartsDropperLogic)).Cast<HeartsDropperLogic>())
            {
                Assert.False(dropper.Spawner.gameObject.activeSelf);
                Assert.True(dropper.EyeDie.activeSelf);
            }
            // 100 for the zombie and 200 for the mother.
            Assert.Equal(100 + 200, DrakeLife.UserState.Scores);
            Assert.True(level.HeroLogic.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheSawsRiseAndSinkAndTheBladeHurtsTheHero()
        {
            Fresh game = Fresh.Start();
            // The hat is set before entering, so the level starts with the hero wearing it.
            DrakeLife.UserState.HasHat = true;
            LevelController level = EnterLevel(game);
            TrapSawLogic saw1 = Content<TrapSawLogic>("TrapSaw1");
            TrapSawLogic saw2 = Content<TrapSawLogic>("TrapSaw2");
            float bottom = saw1.SawWrap.transform.localPosition.y;

            // At 603 the first saw has risen after 90 frames, while the second is still at its
            // starting height.
            Place(game, level, 603f);
            game.Run("frames 90");
            Assert.True(saw1.SawWrap.transform.localPosition.y > 0f);
            Assert.Equal(bottom, saw2.SawWrap.transform.localPosition.y);

            // At 608 the blade takes the hat instead of killing the hero.
            Place(game, level, 608f);
            Assert.False(DrakeLife.UserState.HasHat);
            Assert.True(level.HeroLogic.gameObject.activeSelf);
            // Back at 600, 200 frames later the first saw has sunk below its zero height.
            Place(game, level, 600f);
            game.Run("frames 200");
            Assert.True(saw1.SawWrap.transform.localPosition.y < 0f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BloodDripsFliesDodgeTheCameraFollowsAndTheButtonsFade()
        {
            Fresh game = Fresh.Start();
            LevelController level = EnterLevel(game);
            // Keeps each fly's starting height to compare after the hero comes near.
            LiveFlyLogic[] flies = Content<LiveFlyBunchLogic>("LiveFlies").GetComponentsInChildren<LiveFlyLogic>();
            float[] rest = flies.Select(f => f.transform.position.y).ToArray();

            Place(game, level, 552f);
            game.Run("frames 100");
            bool dripped = false;
            // Checks every five frames, at most 30 times, for a blood tear to appear.
            for (int i = 0; i < 30 && !dripped; i++)
            {
                game.Run("frames 5");
                dripped = Object.FindObjectsOfType(typeof(SpriteBloodTear)).Length > 0;
            }
            Assert.True(dripped);
            for (int i = 0; i < flies.Length; i++)
                Assert.True(flies[i].transform.position.y > rest[i] + 0.8f);
            // The camera follows to within three units of the hero, and the parallax texture has
            // scrolled.
            Assert.True(Mathf.Abs(level.CameraLogic.transform.position.x - 552f) < 3f);
            Assert.True(level.CameraLogic.ParalaxBack.Renderer.material.GetTextureOffset("_MainTex").x > 0f);

            // After a touch and 30 frames, every action-panel image has faded to alpha 0.2.
            game.Run("touch", "frames 30");
            Assert.All(level.PanelAction.GetComponentsInChildren<Image>(), image => Assert.Equal(0.2f, image.color.a, 3));
            Assert.Empty(Engine.Errors);
        }
    }
}
