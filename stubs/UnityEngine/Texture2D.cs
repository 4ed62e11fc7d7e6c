/*
 * Stand-in for Unity's Texture2D: a 2-D texture, known here only by its name; no pixels are kept.
 */
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
        }
    }
}
