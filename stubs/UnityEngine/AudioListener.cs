/*
 * Stand-in for Unity's AudioListener: hears nothing; it keeps the global volume.
 */
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
