/*
 * The public pieces that nothing in the game calls yet: the level-building tool, the old collider
 * map, the coroutine host, the Facebook state singleton, the post-processing material cache, the
 * language button, the ghost bubble effect and the story navigation panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxradexFramework;
using Player;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Drives each piece through Run commands or direct calls and checks positions, timings,
    /// caching and activation. Tests that need a level load it first with GoToPlay followed by
    /// PressNext. The rest build their objects with Kit.Obj, new GameObject or new. Lifetime checks
    /// use Unity's overloaded == against null, which is true once an object is destroyed, rather
    /// than Assert.Null. Several tests end by requiring Engine.Errors to be empty.
    /// </summary>
    public class PiecesTests
    {
        [Fact]
        public void TheBuilderPlacesPiecesOnTheMarkersCell()
        {
            Fresh game = Fresh.Start();
            game.Run("call MainController GoToPlay", "call StoryController PressNext");
            // Two rights and an up put the marker at (2, 1), where LobCrossUp drops a cross. A
            // left and a down bring it back to (1, 0) for LobStopLeft.
            game.Run("call ObjectBuilderScript ChangePositionRight", "call ObjectBuilderScript ChangePositionRight",
                "call ObjectBuilderScript ChangePositionUp", "call ObjectBuilderScript LobCrossUp",
                "call ObjectBuilderScript ChangePositionLeft", "call ObjectBuilderScript ChangePositionDown",
                "call ObjectBuilderScript LobStopLeft");
            ObjectBuilderScript builder = GameObject.Find("ObjectBuilderScript").GetComponent<ObjectBuilderScript>();
            Assert.Equal(new Vector3(1f, 0f, 0f), builder.Marker.transform.localPosition);

            Transform[] pieces = builder.PlacerCurrent.transform.Cast<Transform>().ToArray();
            Assert.Equal(new[] { "SpriteLobCross(Clone)", "SpriteLobStop(Clone)" }, pieces.Select(p => p.gameObject.name));
            // Under the placer the cell (2, 1) becomes local (2, 0, 1), with the marker's y on the
            // local z axis. In world space the piece sits at the builder's position plus (2, 1,
            // 0).
            Assert.Equal(new Vector3(2f, 0f, 1f), pieces[0].localPosition);
            Assert.True(pieces[0].position == builder.transform.position + new Vector3(2f, 1f, 0f));
            // Here the direction shows in the middle Euler angle, 90 for up and 180 for left, both
            // with -90 about x.
            Assert.True(pieces[0].rotation == Quaternion.Euler(-90f, 90f, 0f));
            Assert.True(pieces[1].position == builder.Marker.transform.position);
            Assert.True(pieces[1].rotation == Quaternion.Euler(-90f, 180f, 0f));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AGhostBubbleDriftsGrowsFadesAndGoes()
        {
            Fresh game = Fresh.Start();
            game.Run("call MainController GoToPlay", "call StoryController PressNext");
            LevelController level = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
            Engine.Invoke(() => level.EffectGhostBubble(Color.red, new Vector2(2f, 3f), Vector2.right, 10f));
            // The effect creates the bubble as a child of EnemiesPlacer, which is where the test
            // looks for it.
            GhostBubble bubble = level.EnemiesPlacer.GetComponentInChildren<GhostBubble>();
            Vector3 start = bubble.transform.position;

            // After 25 frames the bubble should have moved more than 3 units right, grown to a
            // scale of 16.25 and faded to half alpha.
            game.Run("frames 25");
            Assert.True(bubble.transform.position.x > start.x + 3f);
            Assert.Equal(16.25f, bubble.transform.localScale.x, 3);
            Assert.Equal(0.5f, bubble.RenderMaterial.material.color.a, 3);

            // At 70 frames it is fully transparent yet still alive. It is destroyed within the
            // next 10 frames.
            game.Run("frames 45");
            Assert.True(bubble != null);
            Assert.Equal(0f, bubble.RenderMaterial.material.color.a);
            game.Run("frames 10");
            Assert.True(bubble == null);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheOldMapFindsPositionsInsideWholeAndHalfCellColliders()
        {
            Fresh.Start();
            GameObject At(float x, float y)
            {
                GameObject block = new GameObject("Block");
                block.transform.position = new Vector3(x, y, 0f);
                return block;
            }

            // Whole-cell colliders go in through AddCollider10 and half-cell ones through
            // AddCollider05. Both Calculate calls come after all adds and before any query.
            MapLevel_old map = new MapLevel_old();
            map.AddCollider10(At(0f, 0f));
            map.AddCollider10(At(3f, 2f));
            map.AddCollider05(At(6f, 1.5f));
            map.AddCollider05(At(8f, -0.5f));
            map.CalculatePlatformColliders10();
            map.CalculatePlatformColliders05();

            Assert.True(map.IsPositionByCollider(0f, 0f));
            // (3.2, 2.3) falls inside the whole cell at (3, 2), and (6.3, 1.6) falls inside the
            // half cell at (6, 1.5).
            Assert.True(map.IsPositionByCollider(3.2f, 2.3f));
            Assert.True(map.IsPositionByCollider(6f, 1.5f));
            Assert.True(map.IsPositionByCollider(6.3f, 1.6f));
            Assert.True(map.IsPositionByCollider(8f, -0.5f));
            // (1, 0) is next to the block at the origin, so a whole cell does not spill into the
            // neighbouring one.
            Assert.False(map.IsPositionByCollider(1f, 0f));
            Assert.False(map.IsPositionByCollider(3f, 1f));
            // The half cell at (6, 1.5) reaches neither y = 1 nor y = 2.
            Assert.False(map.IsPositionByCollider(6f, 1f));
            Assert.False(map.IsPositionByCollider(6f, 2f));
            Assert.False(map.IsPositionByCollider(-5f, -5f));
            Assert.False(map.IsPositionByCollider(10f, 10f));
        }

        [Fact]
        public void TheCoroutinerHostOutlivesASceneLoadAndGoesWhenTheWorkEnds()
        {
            Fresh game = Fresh.Start();
            var steps = new List<string>();
            IEnumerator Work()
            {
                steps.Add("begun");
                yield return new WaitForSeconds(0.1f);
                steps.Add("ended");
            }

            // The static call creates a host object named Coroutiner, which the test then finds by
            // name.
            Coroutiner.StartCoroutine(Work());
            GameObject host = GameObject.Find("Coroutiner");
            Assert.True(host != null);
            // The scene loads while the work is still waiting, and the host survives the load.
            game.Run("call MainController GoToPlay");
            Assert.Equal(new[] { "begun" }, steps);
            Assert.True(host != null);

            // Ten frames cover the 0.1 second wait here, and the host is destroyed once the work
            // ends.
            game.Run("frames 10");
            Assert.Equal(new[] { "begun", "ended" }, steps);
            Assert.True(host == null);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void FBStateManagerIsOneInstanceKeptAcrossScenes()
        {
            Fresh game = Fresh.Start();
            FBStateManager first = FBStateManager.Instance;
            Assert.Same(first, FBStateManager.Instance);

            game.Run("call MainController GoToPlay");
            Assert.Same(first, FBStateManager.Instance);
            Assert.True(first != null);
            // Just one FBStateManager exists after the scene change, so the load did not add a
            // second.
            Assert.Single(Object.FindObjectsOfType(typeof(FBStateManager)));
        }

        [Fact]
        public void MaterialFactoryCachesOneMaterialAShaderUntilDisposed()
        {
            Fresh game = Fresh.Start();
            // Registers the shader name so Get can find it. The missing name below is never
            // registered and throws ArgumentException.
            Shader.Add("Hidden/Post FX/Bloom");
            MaterialFactory factory = new MaterialFactory();
            Material bloom = factory.Get("Hidden/Post FX/Bloom");
            Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
            Assert.Equal("PostFX - Bloom", bloom.name);
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));

            // Dispose destroys the cached material. After a frame bloom compares equal to null,
            // and the next Get builds a new material.
            factory.Dispose();
            game.Run("frames 1");
            Assert.True(bloom == null);
            Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
        }

        [Fact]
        public void TheImageButtonShowsTheSpriteOfTheLanguageAndHides()
        {
            Fresh game = Fresh.Start();
            // Kit.Obj makes the LanguageButton object, and the test assigns its Image and both
            // sprites by hand.
            ImageButtonUI button = Kit.Obj<ImageButtonUI>("LanguageButton");
            button.Img = button.gameObject.AddComponent<Image>();
            button.SpriteEn = new Sprite { name = "PlayEn" };
            button.SpriteRu = new Sprite { name = "PlayRu" };

            DrakeLife.SetLanguage(GameLanguages.Russian);
            // UpdateLanguage picks SpriteRu for Russian and SpriteEn for English.
            game.Run("call LanguageButton UpdateLanguage");
            Assert.Same(button.SpriteRu, button.Img.sprite);
            DrakeLife.SetLanguage(GameLanguages.English);
            game.Run("call LanguageButton UpdateLanguage");
            Assert.Same(button.SpriteEn, button.Img.sprite);

            game.Run("call LanguageButton ButtonDeactive");
            // After ButtonDeactive the object is inactive, so a call by name finds nothing and Run
            // returns that message.
            Assert.Contains("no active object named LanguageButton", game.Run("call LanguageButton UpdateLanguage"));
            button.ButtonActive();
            Assert.True(button.gameObject.activeSelf);
        }

        [Fact]
        public void TheStoryNavigationPanelShowsAndHides()
        {
            Fresh game = Fresh.Start();
            PanelStoryNavigation panel = Kit.Obj<PanelStoryNavigation>("PanelStoryNavigation", null, false);
            // Init hands the panel the scene's MainController before Show is used.
            panel.Init(GameObject.Find("MainController").GetComponent<MainController>());

            panel.Show();
            Assert.True(panel.IsShowed());
            Assert.Contains("PanelStoryNavigation", game.Run("show"));

            // Hide is reached through a call by name, and afterwards show no longer lists the
            // panel.
            game.Run("call PanelStoryNavigation Hide");
            Assert.False(panel.IsShowed());
            Assert.DoesNotContain("PanelStoryNavigation", game.Run("show"));
            Assert.Empty(Engine.Errors);
        }
    }
}
