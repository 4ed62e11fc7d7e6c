/*
 * Stand-in for Unity's UI Image: keeps the sprite it would show.
 */
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
