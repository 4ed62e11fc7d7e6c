/*
 * What the Unity player holds before the first frame: the scenes of the build by index, the assets
 * that Resources.Load asks for, and the first scene loaded and started.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Host
    {
        public static void Start()
        {
            Engine.Reset();
            SceneManager.AddScene(0, MenuScene.Build);
            SceneManager.AddScene(1, () => StoryScene.Build(1));
            SceneManager.AddScene(2, () => StoryScene.Build(2));
            SceneManager.AddScene(3, () => StoryScene.Build(3));
            SceneManager.AddScene(4, LevelScene.Build);
            Prefabs.Register();
            Enemies.RegisterPrefabs();
            Resources.Add("Images/LoadingScreen", () => new Texture2D(1, 1) { name = "LoadingScreen" });
            SceneManager.LoadScene(0);
            Engine.Step();
        }
    }
}
