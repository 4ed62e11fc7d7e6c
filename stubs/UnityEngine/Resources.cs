/*
 * Stand-in for Unity's Resources. The host program registers a maker for each asset path (a prefab
 * built in code, a blank image); Load makes the asset once and hands back the same one after.
 * A prefab is kept out of the scene: it gets no messages and is found by no search.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> _makers = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>Stand-in only: the maker of the asset at this path.</summary>
        public static void Add(string path, Func<Object> make)
        {
            _makers[path] = make;
            _loaded.Remove(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!_loaded.TryGetValue(path, out Object asset))
            {
                if (!_makers.TryGetValue(path, out Func<Object> make))
                    return null;
                asset = Engine.BuildAsset(make);
                _loaded[path] = asset;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        internal static void Reset()
        {
            _loaded.Clear();
        }
    }
}
