/*
 * Stand-in for Unity's UI RawImage: keeps the texture it would show.
 */
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
