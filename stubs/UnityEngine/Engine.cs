/*
 * The stand-in's frame loop, in place of Unity's player loop (there is no such class in Unity). The
 * host program calls Step once a frame: Start for new behaviours, FixedUpdate, the physics step,
 * Update, coroutines and repeated invokes, animation events, OnGUI, then the destroys and the scene
 * load that were asked for during the frame. Messages are found by name through reflection, private
 * ones and those declared on base classes too; an exception in one is logged and the frame goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Repeat
        {
            public string Method;
            public double Next;
            public float Rate;
        }

        sealed class Timer
        {
            public double Due;
            public Action Action;
        }

        internal static readonly List<MonoBehaviour> PendingAwake = new List<MonoBehaviour>();
        static readonly List<Timer> _timers = new List<Timer>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int _deferAwake;
        static int _buildingAsset;

        /// <summary>Every exception that a message, coroutine or event threw, in order.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool InFrame { get; private set; }

        internal static bool BuildingAsset { get { return _buildingAsset > 0; } }

        /// <summary>Runs one frame of 0.02 s.</summary>
        public static void Step()
        {
            InFrame = true;
            GUI.LastDrawn = null;
            RunStarts();
            Broadcast("FixedUpdate");
            Physics.Step(Time.Step);
            RunStarts();
            Broadcast("Update");
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.gameObject.activeInHierarchy))
            {
                foreach (Coroutine co in mb._coroutines.ToList())
                    if (!co.Done && Ready(co))
                        Advance(co);
                mb._coroutines.RemoveAll(c => c.Done);
                foreach (Repeat r in mb._invokes.ToList())
                    while (Time.Now + 1e-6 >= r.Next && mb._invokes.Contains(r) && mb != null)
                    {
                        Send(mb, r.Method);
                        if (r.Rate <= 0f)
                            mb._invokes.Remove(r);
                        r.Next += r.Rate;
                    }
            }
            foreach (Animator a in Live().SelectMany(g => g._components.OfType<Animator>()).ToList())
                a.Tick(Time.Step);
            Broadcast("OnGUI");
            foreach (Timer t in _timers.Where(t => t.Due <= Time.Now + 1e-6).ToList())
            {
                _timers.Remove(t);
                Guard(t.Action);
            }
            Input.EndFrame();
            Time.Now += Time.Step;
            Time.frameCount++;
            InFrame = false;
            SceneManager.LoadPending();
        }

        /// <summary>Runs an action as the engine runs a UI event inside a frame: a scene load that it asks for happens after it.</summary>
        public static void Invoke(Action action)
        {
            bool was = InFrame;
            InFrame = true;
            try
            {
                action();
            }
            finally
            {
                InFrame = was;
            }
            if (!was)
                SceneManager.LoadPending();
        }

        /// <summary>Ends every object and timer and sets the clock back to 0, as for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.Live.Where(g => g.transform.parent == null).ToList())
                g.DestroyHierarchy();
            GameObject.Live.Clear();
            PendingAwake.Clear();
            _timers.Clear();
            Errors.Clear();
            Time.Now = 0;
            Time.frameCount = 0;
            Physics.Reset();
            Resources.Reset();
            SceneManager.Reset();
            Input.EndFrame();
            Application.IsQuitRequested = false;
        }

        /// <summary>Builds objects as a scene file would hold them: every Awake runs after the build.</summary>
        public static void Build(Action build)
        {
            _deferAwake++;
            try
            {
                build();
            }
            finally
            {
                _deferAwake--;
            }
            FlushAwake();
        }

        internal static Object BuildAsset(Func<Object> make)
        {
            _buildingAsset++;
            _deferAwake++;
            try
            {
                return make();
            }
            finally
            {
                _deferAwake--;
                _buildingAsset--;
                PendingAwake.RemoveAll(mb => mb.gameObject._isAsset);
            }
        }

        internal static void Schedule(float delay, Action action)
        {
            _timers.Add(new Timer { Due = Time.Now + delay, Action = action });
        }

        internal static void FlushAwake()
        {
            if (_deferAwake > 0)
                return;
            foreach (MonoBehaviour mb in PendingAwake.ToList())
            {
                if (mb._destroyed || mb._awoken)
                {
                    PendingAwake.Remove(mb);
                    continue;
                }
                if (!mb.gameObject.activeInHierarchy)
                    continue;
                mb._awoken = true;
                PendingAwake.Remove(mb);
                Send(mb, "Awake");
            }
        }

        static IEnumerable<GameObject> Live()
        {
            return GameObject.Live.ToList().Where(g => !g._destroyed && g.activeInHierarchy);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb._awoken && !mb._started && mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb._started && mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, message);
        }

        static bool Ready(Coroutine co)
        {
            if (co.Waiting is Coroutine inner)
                return inner.Done;
            if (co.Waiting is WaitForSeconds)
                return Time.Now + 1e-6 >= co.ResumeAt;
            return Time.frameCount > co.StepFrame;
        }

        internal static void Advance(Coroutine co)
        {
            co.StepFrame = Time.frameCount;
            bool more = false;
            Guard(() => more = co.Routine.MoveNext());
            if (!more || co.Owner._destroyed)
            {
                co.Done = true;
                return;
            }
            co.Waiting = co.Routine.Current;
            if (co.Waiting is WaitForSeconds w)
                co.ResumeAt = Time.Now + w.Seconds;
            else if (co.Waiting is IEnumerator nested)
                co.Waiting = co.Owner.StartCoroutine(nested);
        }

        /// <summary>Calls the named method of a behaviour, if it has one taking these arguments.</summary>
        public static bool Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            if (m == null)
                return false;
            Guard(() => m.Invoke(mb, args));
            return true;
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (_methods.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                if (found != null)
                    break;
            }
            _methods[key] = found;
            return found;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Errors.Add(inner);
                Debug.LogError(inner);
            }
        }
    }
}
