/*
 * Stand-in for Unity's Shader: only a name. Unity loads shaders from the project's assets; here a
 * scene builder or a test registers them by name with Add, and Find returns the one registered.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> Registry = new Dictionary<string, Shader>();

        Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader;
            if (name != null && Registry.TryGetValue(name, out shader))
                return shader;
            return null;
        }

        // Stand-in only: registers a shader of this name (or gives back the one already there).
        public static Shader Add(string name)
        {
            Shader shader = Find(name);
            if (shader == null)
            {
                shader = new Shader { name = name };
                Registry[name] = shader;
            }
            return shader;
        }
    }
}
