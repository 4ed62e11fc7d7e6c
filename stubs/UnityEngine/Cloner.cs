/*
 * The stand-in's copy of a GameObject hierarchy for Object.Instantiate: new objects with the same
 * names, tags, layers and activity, and new components whose fields hold the original's values.
 * References to objects and components inside the original point at their clones; lists, arrays and
 * dictionaries are copied, delegates aimed inside the original are aimed at the clone. The clones
 * wake after the whole copy is made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Works in two passes: first the objects and new blank components, filling the map from
    /// originals to clones, then the field values, so that a reference to anything in the hierarchy
    /// can be redirected to its clone.
    /// </summary>
    internal static class Cloner
    {
        public static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = CopyObjects(original, null, map);
                copy.name = original.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, (Component)pair.Value, map);
            });
            return copy;
        }

        static GameObject CopyObjects(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject to = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.CopyLocal(from.transform);
            if (parent != null)
            {
                to.transform._parent = parent;
                parent._children.Add(to.transform);
            }
            if (!from.activeSelf)
                to.SetActive(false);
            foreach (Component c in from._components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                to.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in from.transform._children)
                CopyObjects(child.gameObject, to.transform, map);
            return to;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Copies private fields too, unless marked NonSerialized, unlike Unity, which copies
            // only serialized fields.
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case Delegate d:
                    return d.Target is Object target && map.TryGetValue(target, out Object aim)
                        ? Delegate.CreateDelegate(d.GetType(), aim, d.Method) : d;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copy.Add(Remap(item, map));
                    return copy;
                case IEnumerable e when value.GetType().IsGenericType && !(value is string):
                    return Activator.CreateInstance(value.GetType(), value);
                // Other class instances stay shared with the original, whereas Unity gives a
                // serializable class its own copy.
                default:
                    return value;
            }
        }
    }
}
