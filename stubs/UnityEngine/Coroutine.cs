/*
 * Stand-in for Unity's Coroutine: one running routine of a behaviour. Yielding it from another
 * coroutine waits until it ends.
 */
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal bool Done;
        internal object Waiting;
        internal double ResumeAt;
        internal int StepFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }
    }
}
