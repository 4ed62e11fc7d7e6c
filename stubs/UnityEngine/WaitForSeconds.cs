/*
 * Stand-in for Unity's WaitForSeconds: a coroutine that yields it resumes once that much game time
 * has passed.
 */
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}
