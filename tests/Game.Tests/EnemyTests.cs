/*
 * The seven enemy kinds in the level scene, one test each: the hero is put near the enemy, frames
 * run, and the enemy walks or flies as its script says, hurts the hero, and dies to his shots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the field initializer starts a fresh game
    /// every time and the constructor then takes that game into the level.
    /// </summary>
    public class EnemyTests
    {
        /// <summary>
        /// Touch-button numbers, passed as the argument of the Hero.MobileEventLogic2 and
        /// MobileEventOffLogic2 calls.
        /// </summary>
        const int Left = 3, Up = 0, Fire = 4;

        readonly Fresh _game = Fresh.Start();
        readonly Hero _hero;

        public EnemyTests()
        {
            // Goes from the menu through the story into the level, then runs one frame before the
            // level controller is looked up.
            _game.Run("call MainController GoToPlay", "call StoryController PressNext", "frames 1");
            // Takes the first LevelController found and keeps its hero for every step of the test.
            _hero = ((LevelController)Object.FindObjectsOfType(typeof(LevelController))[0]).HeroLogic;
        }

        [Fact]
        public void ZombieWalksItsRouteTurnsToChaseTheHeroAndTwoShotsKillIt()
        {
            // Picks the zombie whose x is closest to 70, whatever order the scene lists its
            // enemies in.
            EnemyZombie zombie = Nearest<EnemyZombie>(70f);
            // At 84 the hero is well clear of the zombie, so it keeps to its own route; after 50
            // frames it has moved from 70 to somewhere between 68.5 and 69.5.
            _hero.SetXYZ(84f, 0f, 0f);
            _game.Run("frames 50");
            Assert.InRange(zombie.transform.position.x, 68.5f, 69.5f);

            // At 76 the hero is close enough for the zombie to turn and chase him; after 100
            // frames it stands between 70 and 75, right of where it started.
            _hero.SetXYZ(76f, 0f, 0f);
            _game.Run("frames 100");
            Assert.InRange(zombie.transform.position.x, 70f, 75f);

            // A tap on Left turns the hero toward the zombie, which is on his left, before he
            // fires.
            _game.Run("call Hero MobileEventLogic2 " + Left, "call Hero MobileEventOffLogic2 " + Left);
            Shoot();
            // One shot only hurts it; 15 frames pass before the second, killing shot.
            Assert.True(zombie.IsAlive());
            _game.Run("frames 15");
            Shoot();
            // A destroyed Unity object compares equal to null through UnityEngine.Object's
            // overloaded ==, so this checks that the zombie object is gone, not just dead.
            Assert.True(zombie == null);
            // The kill is worth 100, and 3 lives shows the zombie never reached the hero.
            Assert.Equal(100, DrakeLife.UserState.Scores);
            Assert.Equal(3, DrakeLife.UserState.Lives);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BabkaThrowsAKnifeThatKillsTheHero()
        {
            EnemyBabka babka = Nearest<EnemyBabka>(180f);
            _hero.SetXYZ(170f, 0f, 0f);
            // Waits up to 400 frames for any knife in the scene to report IsAttack.
            bool knifeFlew = Until(400, () =>
                Object.FindObjectsOfType(typeof(WeaponKnifeLogic)).Cast<WeaponKnifeLogic>().Any(k => k.IsAttack()));
            // After the knife flies, waits up to 100 more frames for a life to be lost.
            bool heroDied = Until(100, () => DrakeLife.UserState.Lives < 3);

            Assert.True(knifeFlew);
            Assert.True(heroDied);
            Assert.Equal(2, DrakeLife.UserState.Lives);
            Assert.True(babka.IsAlive());
            // The Babka attacks from range and stays close to its spot, between 177 and 180.
            Assert.InRange(babka.transform.position.x, 177f, 180f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EyeFliesItsCurveAndFallsToPiecesWhenShot()
        {
            EnemyEye eye = Nearest<EnemyEye>(220f);
            _hero.SetXYZ(216f, 0f, 0f);
            // Up is pressed and never released, so the hero aims upward for the rest of the test.
            _game.Run("call Hero MobileEventLogic2 " + Up);
            var path = new List<Vector3>();
            // Records the eye's position once per frame for 150 frames.
            for (int i = 0; i < 150; i++)
            {
                _game.Run("frames 1");
                path.Add(eye.transform.position);
            }
            // Its horizontal sweep over those frames is 5 to 7 units wide.
            Assert.InRange(path.Max(p => p.x) - path.Min(p => p.x), 5f, 7f);
            // Every recorded height stays between 2.1 and 4.2.
            Assert.All(path, p => Assert.InRange(p.y, 2.1f, 4.2f));

            // The upward shot goes at 45 degrees from the gun; fire when the eye crosses that line.
            float line = 0.9f - (_hero.transform.position.x + 0.2f);
            // The eye's centre is on the shot's 45-degree line when y − x equals line. With the
            // hero at 216, line = 0.9 − 216.2 = −215.3, so a centre at (218.5, 3.2) is on it. The
            // tolerance is 0.1, and the wait is up to 300 frames.
            Assert.True(Until(300, () => Math.Abs(eye.GetCenterPosition().y - eye.GetCenterPosition().x - line) < 0.1f));
            Shoot();
            // The shot kills it at once; the object is destroyed later, within 150 frames, after
            // it falls apart.
            Assert.False(eye.IsAlive());
            Assert.True(Until(150, () => eye == null));
            Assert.Equal(100, DrakeLife.UserState.Scores);
            Assert.Equal(3, DrakeLife.UserState.Lives);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HeadFliesItsRouteAndSpeedsUpAtTheHeroInItsWay()
        {
            // With the hero at 250, out of its way, the head flies its route to about 258 in 50
            // frames without its pursuit sound.
            EnemyHead head = Nearest<EnemyHead>(260f);
            _hero.SetXYZ(250f, 0f, 0f);
            _game.Run("frames 50");
            Assert.InRange(head.transform.position.x, 257.9f, 258.1f);
            Assert.False(head.AudioPursuit.isPlaying);

            // At 255 the hero is in its way: within 10 frames the pursuit sound plays, and within
            // 40 more the hero loses a life.
            _hero.SetXYZ(255f, 0f, 0f);
            _game.Run("frames 10");
            Assert.True(head.AudioPursuit.isPlaying);
            Assert.True(Until(40, () => DrakeLife.UserState.Lives < 3));
            Assert.Equal(2, DrakeLife.UserState.Lives);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void HeadGhostWokenByItsTriggerTurnsDangerousAndCanThenBeShot()
        {
            EnemyHeadGhost ghost = Nearest<EnemyHeadGhost>(300f);
            _hero.SetXYZ(292f, 0f, 0f);
            _game.Run("frames 1");
            // One frame with the hero at 292 is enough for the trigger to be destroyed; destroyed
            // Unity objects compare equal to null.
            Assert.True(ghost.Trigger == null);
            // The woken ghost comes to within half a unit of the hero.
            Assert.True(Until(200, () => Vector3.Distance(ghost.transform.position, _hero.transform.position) < 0.5f));

            // Still harmless: the hero steps back and his shot goes through it.
            _hero.SetXYZ(286f, 0f, 0f);
            // Shot at close range while not yet dangerous, it stays alive.
            Shoot();
            Assert.True(ghost.IsAlive());
            Assert.False(ghost.IsDangerous());

            // Once it turns dangerous it is on the Enemy layer, and the next shot kills it.
            Assert.True(Until(100, () => ghost.IsDangerous()));
            Assert.Equal(LevelDatas.Layers.Enemy, ghost.gameObject.layer);
            Shoot();
            Assert.True(ghost == null);
            Assert.Equal(100, DrakeLife.UserState.Scores);
            Assert.Equal(3, DrakeLife.UserState.Lives);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SlugCrawlsUpToItsCeilingAndJumpsDownAtTheHero()
        {
            // The box is centred at (340.6, 3.2) and is 0.8 wide and 0.5 tall, so it spans x 340.2
            // to 341.0 and its underside is at 2.95.
            EnemySlug slug = Nearest<EnemySlug>(340f);
            // A lower piece of ceiling over its right leg only: the nearer ceiling stops it.
            GameObject low = new GameObject("LowCeiling") { layer = LevelDatas.Layers.Colliders };
            low.transform.position = new Vector3(340.6f, 3.2f, 0f);
            low.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.5f, 4f);
            _hero.SetXYZ(330f, 0f, 0f);
            // The slug climbs above 2.8 within 40 frames.
            Assert.True(Until(40, () => slug.transform.position.y > 2.8f));
            // It gets no higher than 2.88 in the next five frames, so the low ceiling has stopped
            // it.
            Assert.False(Until(5, () => slug.transform.position.y > 2.88f));

            // The hero keeps 45 degrees below it, as it wants him; whichever way it crawls or
            // jumps, it comes down onto him.
            bool heroDied = Until(250, () =>
            {
                // The hero is placed so that his horizontal distance from the slug equals its
                // height. For example, a slug at (340, 2.85) puts him at 342.55.
                Vector3 at = slug.transform.position;
                // The hero is moved only while no life has been lost, so he is not moved again
                // after he is hit.
                if (DrakeLife.UserState.Lives == 3)
                    _hero.SetXYZ(at.x + at.y - 0.3f, 0f, 0f);
                return DrakeLife.UserState.Lives < 3;
            });
            Assert.True(heroDied);
            // By the time it hits him, the slug is down near the floor.
            Assert.InRange(slug.transform.position.y, 0f, 1.1f);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SceletonRisesWhenWokenWalksTurnsAtTheLedgeAndDiesToAShot()
        {
            // At 360 the hero is too far away: after 20 frames the skeleton is still harmless and
            // exactly at 380.
            EnemySceleton sceleton = Nearest<EnemySceleton>(380f);
            _hero.SetXYZ(360f, 0f, 0f);
            _game.Run("frames 20");
            Assert.False(sceleton.IsDangerous());
            Assert.Equal(380f, sceleton.transform.position.x);

            // Moving to 370 wakes it: within five frames the FromHell flag is set and it turns
            // dangerous.
            _hero.SetXYZ(370f, 0f, 0f);
            _game.Run("frames 5");
            Assert.True(sceleton.Anim.GetBool("FromHell"));
            Assert.True(sceleton.IsDangerous());

            // Tracks the furthest x it reaches until it walks back left of 380, which shows that
            // it turned.
            float rightmost = 0f;
            Assert.True(Until(300, () =>
            {
                rightmost = Mathf.Max(rightmost, sceleton.transform.position.x);
                return sceleton.transform.position.x < 380f;
            }));
            // The platform ends at 386; it turned with its front edge over the last of it.
            Assert.InRange(rightmost, 385.4f, 385.7f);
            // A single shot destroys it.
            Shoot();
            Assert.True(sceleton == null);
            Assert.Equal(100, DrakeLife.UserState.Scores);
            Assert.Equal(3, DrakeLife.UserState.Lives);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// Orders every component of T by its distance from x; First throws if the scene has none,
        /// which fails the test.
        /// </summary>
        static T Nearest<T>(float x) where T : Component
        {
            return Object.FindObjectsOfType(typeof(T)).Cast<T>().OrderBy(c => Mathf.Abs(c.transform.position.x - x)).First();
        }

        /// <summary>
        /// Press and release go in one Run with no frame between them, so the firing happens in the
        /// frames the caller runs afterwards.
        /// </summary>
        void Shoot()
        {
            _game.Run("call Hero MobileEventLogic2 " + Fire, "call Hero MobileEventOffLogic2 " + Fire);
        }

        /// <summary>Runs frames one by one until the condition holds; false if it never did.</summary>
        bool Until(int frames, Func<bool> done)
        {
            // The condition is checked before each frame and once more after the last, so it is
            // seen n+1 times over n frames. Until(5, …) returning false therefore means it held in
            // none of six checks.
            for (int i = 0; i < frames; i++)
            {
                if (done())
                    return true;
                _game.Run("frames 1");
            }
            return done();
        }
    }
}
