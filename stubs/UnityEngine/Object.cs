/*
 * Stand-in for Unity's Object: the base of everything the engine owns. A destroyed object compares
 * equal to null, as the scripts expect. Instantiate clones a GameObject hierarchy with its
 * components; Destroy is carried out at the end of the frame (or after a delay).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] string _name;

        public string name
        {
            get { return this is Component c && c._gameObject != null ? c._gameObject.name : _name; }
            set
            {
                if (this is Component c && c._gameObject != null)
                    c._gameObject.name = value;
                else
                    _name = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x._destroyed;
            bool yNull = ReferenceEquals(y, null) || y._destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && this == null);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Unity also clones from a component and returns the copy's matching component. Here
            // the clone is always a GameObject cast with as, so a component is never returned.
            GameObject clone = Cloner.Clone(original as GameObject);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone as T;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            Engine.Schedule(t, () => DestroyImmediate(obj));
        }

        internal static void DestroyImmediate(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
                go.DestroyHierarchy();
            else if (obj is Component c)
                c.gameObject.RemoveComponent(c);
            else
                obj._destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = (target as GameObject) ?? (target as Component)?.gameObject;
            // The flag goes on the root of the target's hierarchy. Unity keeps only root objects
            // (or components on them) and warns for a child.
            if (go != null)
                go.transform.root.gameObject._keepOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject))
                return GameObject.Live.Where(g => g.activeInHierarchy).ToArray();
            List<Object> found = new List<Object>();
            foreach (GameObject g in GameObject.Live.Where(g => g.activeInHierarchy))
                found.AddRange(g.GetComponents<Component>().Where(type.IsInstanceOfType));
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                result.SetValue(found[i], i);
            return (Object[])result;
        }
    }
}
