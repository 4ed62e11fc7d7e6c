/*
 * Stand-in for Unity's GameObject: a named, tagged object on a layer that holds components. Every
 * live object of the running scene is kept in one list, which the frame loop, the physics step and
 * the Find methods walk. Components are found by assignability, so interfaces and base classes
 * match; the InChildren lookups skip inactive objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();

        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _keepOnLoad;
        [NonSerialized] internal bool _isAsset;
        [NonSerialized] bool _activeSelf = true;
        [NonSerialized] Transform _transform;

        /// <summary>
        /// Any string can be stored as the tag here; in Unity, setting a tag that is not defined
        /// throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _isAsset = Engine.BuildingAsset;
            if (!_isAsset)
                Live.Add(this);
            _transform = new Transform();
            Attach(_transform);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !_destroyed && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!was && activeInHierarchy)
                Engine.FlushAwake();
            if (was && !activeInHierarchy)
                foreach (MonoBehaviour mb in GetComponentsInHierarchy<MonoBehaviour>(true))
                    mb.StopAllCoroutines();
            if (was != activeInHierarchy)
                foreach (Animator a in GetComponentsInHierarchy<Animator>(true))
                    if (was || a.gameObject.activeInHierarchy)
                        a.Activated(!was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.FlushAwake();
            return c;
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb)
                Engine.PendingAwake.Add(mb);
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb._awoken)
                Engine.Send(mb, "OnDestroy");
            c._destroyed = true;
            _components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInHierarchy<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInHierarchy<T>(false).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                        return found;
                }
            return default(T);
        }

        internal IEnumerable<T> GetComponentsInHierarchy<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            foreach (T c in _components.OfType<T>())
                yield return c;
            foreach (Transform child in _transform._children.ToList())
                foreach (T c in child.gameObject.GetComponentsInHierarchy<T>(includeInactive))
                    yield return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in _components.OfType<MonoBehaviour>().ToList())
                if (value == null)
                    Engine.Send(mb, methodName);
                else
                    Engine.Send(mb, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub; Unity throws instead.
            return Live.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole, even when it contains '/'. Unity reads such a name as a
            // path through the hierarchy.
            return Live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal void DestroyHierarchy()
        {
            foreach (Transform child in _transform._children.ToList())
                child.gameObject.DestroyHierarchy();
            foreach (Component c in _components.ToList())
                if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
                    Engine.Send(mb, "OnDestroy");
            foreach (Component c in _components)
                c._destroyed = true;
            _destroyed = true;
            Live.Remove(this);
            if (_transform._parent != null)
                _transform._parent._children.Remove(_transform);
        }
    }
}
