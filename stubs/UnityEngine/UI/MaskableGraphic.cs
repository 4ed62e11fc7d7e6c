/*
 * Stand-in for Unity's UI MaskableGraphic: a Graphic that a mask could clip; nothing more here.
 */
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
