/*
 * Stand-in for Unity's SpriteRenderer: a Renderer that holds the sprite it would draw and its tint.
 */
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
