/*
 * Stand-in for Unity's SceneManager. The host program registers a builder for each build index, which
 * makes the scene's objects in code as the scene file would hold them. LoadScene ends the current
 * scene's objects (except those kept by DontDestroyOnLoad) and builds the new one; asked during a
 * frame, it happens when that frame ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> _builders = new Dictionary<int, Action>();
        static int _active = -1;
        static int _loads;
        static int? _pending;

        /// <summary>Stand-in only: the builder of the scene with this build index.</summary>
        public static void AddScene(int buildIndex, Action build)
        {
            _builders[buildIndex] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = _active, handle = _loads };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!_builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " is not in the build");
                return;
            }
            _pending = sceneBuildIndex;
            if (!Engine.InFrame)
                LoadPending();
        }

        internal static void LoadPending()
        {
            if (_pending == null)
                return;
            int index = _pending.Value;
            _pending = null;
            foreach (GameObject g in GameObject.Live.Where(g => g.transform.parent == null && !g._keepOnLoad).ToList())
                Object.DestroyImmediate(g);
            _active = index;
            _loads++;
            Engine.Build(_builders[index]);
        }

        internal static void Reset()
        {
            _active = -1;
            _pending = null;
        }
    }
}
