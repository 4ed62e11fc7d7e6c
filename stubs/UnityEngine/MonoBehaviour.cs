/*
 * Stand-in for Unity's MonoBehaviour: the base of the game's scripts. The engine finds their
 * messages (Awake, Start, Update, ...) by name; coroutines and repeated invokes are stepped by the
 * frame loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _started;
        [NonSerialized] internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<Engine.Repeat> _invokes = new List<Engine.Repeat>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            _coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in _coroutines)
                co.Done = true;
            _coroutines.Clear();
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            _invokes.Add(new Engine.Repeat { Method = methodName, Next = Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            _invokes.RemoveAll(r => r.Method == methodName);
        }
    }
}
