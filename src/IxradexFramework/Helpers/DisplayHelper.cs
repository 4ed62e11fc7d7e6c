/*
 * Keeps the UI scale of the current screen, measured against the 1280x720 layout the screens
 * were made for. Each screen refreshes it when it starts.
 */
using UnityEngine;

namespace IxradexFramework.Helpers
{
    public static class DisplayHelper
    {
        private const float REFERENCE_WIDTH = 1280f;
        private const float REFERENCE_HEIGHT = 720f;

        private static float _uiScale = 1f;

        /// <summary>
        /// The scale is the smaller of the width and height ratios, so the whole layout fits.
        /// </summary>
        public static void UpdateScreenSacle()
        {
            float scaleX = Screen.width / REFERENCE_WIDTH;
            float scaleY = Screen.height / REFERENCE_HEIGHT;
            _uiScale = scaleX < scaleY ? scaleX : scaleY;
        }
    }
}
