/*
 * Stand-in for Unity's Animator: a store of bool, float and trigger parameters and of layer
 * weights, with no state machine. In place of the animation clips' events, a scene may attach an
 * event to a parameter: when that trigger is set, or that bool turns true, the named function is
 * sent to the Animator's object after the given delay, counted while the Animator is enabled. When
 * that bool turns false, its clip is left and the events still pending from it are dropped. An
 * event on no parameter belongs to the default clip, which starts whenever the object is switched on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        sealed class ClipEvent
        {
            public int? Parameter;
            public string Function;
            public float Delay;
            public object Argument;
        }

        sealed class Pending
        {
            public ClipEvent Event;
            public float Left;
        }

        readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        readonly HashSet<int> _triggers = new HashSet<int>();
        readonly List<ClipEvent> _events = new List<ClipEvent>();
        [NonSerialized] List<Pending> _pending = new List<Pending>();

        /// <summary>The controller's layer names, base layer first, as the asset would list them.</summary>
        public List<string> layers = new List<string> { "Base Layer" };
        readonly Dictionary<int, float> _weights = new Dictionary<int, float>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char ch in name)
                    hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        /// <summary>Stand-in only: the scene's clip event on a parameter (null: on the default clip).</summary>
        public void AddEvent(string parameter, string function, float delay = 0f, object argument = null)
        {
            _events.Add(new ClipEvent { Parameter = parameter == null ? (int?)null : StringToHash(parameter), Function = function, Delay = delay, Argument = argument });
        }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _bools.TryGetValue(id, out bool v) && v; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value)
        {
            bool was = GetBool(id);
            _bools[id] = value;
            if (value && !was)
                Fire(id);
            else if (!value && was)
                _pending.RemoveAll(p => p.Event.Parameter == id);
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _floats[id] = value; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id)
        {
            _triggers.Add(id);
            Fire(id);
        }

        /// <summary>Stand-in only: whether a trigger was set and not reset.</summary>
        public bool IsTriggerSet(string name) { return _triggers.Contains(StringToHash(name)); }

        public int GetLayerIndex(string layerName) { return layers.IndexOf(layerName); }

        public float GetLayerWeight(int layerIndex) { return _weights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f); }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex >= 0 && layerIndex < layers.Count)
                _weights[layerIndex] = weight;
        }

        internal void Activated(bool active)
        {
            if (active)
                Fire(null);
            else
                _pending?.Clear();
        }

        void Fire(int? id)
        {
            foreach (ClipEvent e in _events.Where(e => e.Parameter == id))
                _pending.Add(new Pending { Event = e, Left = e.Delay });
        }

        internal void Tick(float dt)
        {
            if (_pending == null)
                _pending = new List<Pending>();
            if (!enabled || _pending.Count == 0)
                return;
            foreach (Pending p in _pending.ToList())
            {
                p.Left -= dt;
                if (p.Left > 1e-6f)
                    continue;
                _pending.Remove(p);
                if (this != null && gameObject.activeInHierarchy)
                    gameObject.SendMessage(p.Event.Function, p.Event.Argument);
            }
        }
    }
}
