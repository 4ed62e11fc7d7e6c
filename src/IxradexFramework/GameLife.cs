/*
 * Screen flow for the whole session. It loads screens by build index and shows the loading image
 * until the new screen reports that it has started. It keeps the current screen's back handler
 * and calls it when Escape (Android back) is pressed, but not while a screen is loading.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.IxradexFramework
{
    public class GameLife
    {
        private Texture _loadingImage;
        private Action _onBackPress;
        private bool _screenLoading;

        public GameLife()
        {
            _loadingImage = null;
            _onBackPress = null;
            _screenLoading = false;
        }

        /// <summary>
        /// The path is a Resources path; when nothing is found there, no loading image is drawn.
        /// </summary>
        public void Init(string loadingImagePath)
        {
            _loadingImage = Resources.Load(loadingImagePath, typeof(Texture2D)) as Texture;
        }

        /// <summary>
        /// The latest screen's handler replaces the previous one.
        /// </summary>
        public void ScreenInit(Action onBackPress)
        {
            _onBackPress = onBackPress;
        }

        /// <summary>
        /// The loading state is set before the scene loads, so a screen that finishes starting
        /// during LoadScene still ends it.
        /// </summary>
        public void GoToScreen(int sceneIndex)
        {
            _screenLoading = true;
            SceneManager.LoadScene(sceneIndex);
        }

        public void OnScreenLoaded()
        {
            _screenLoading = false;
        }

        public void Update(float deltaTime)
        {
            if (_screenLoading)
                return;

            if (_onBackPress != null && Input.GetKeyDown(KeyCode.Escape))
            {
                _onBackPress();
            }
        }

        public void OnGUI()
        {
            if (_screenLoading && _loadingImage != null)
            {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _loadingImage);
            }
        }

        public void OnApplicationPause(bool pausing)
        {
        }
    }
}
