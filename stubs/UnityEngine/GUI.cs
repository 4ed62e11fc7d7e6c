/*
 * Stand-in for Unity's GUI: draws nothing. DrawTexture records the texture in LastDrawn, a
 * stand-in-only property that the frame loop clears each frame, so one can see what was shown.
 */
namespace UnityEngine
{
    public static class GUI
    {
        // Stand-in only: the texture last passed to DrawTexture this frame.
        public static Texture LastDrawn { get; set; }

        public static void DrawTexture(Rect position, Texture image)
        {
            LastDrawn = image;
        }
    }
}
