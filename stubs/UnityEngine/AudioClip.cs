/*
 * Stand-in for Unity's AudioClip: a sound asset, known here only by its name.
 */
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
