/*
 * Stand-in for Unity's Sprite: an image asset, known here only by its name.
 */
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
