/*
 * Creates one Material per shader name on first request and caches it, so later Get calls with the
 * same name return that same instance. Dispose destroys every cached material and empties the
 * cache, and Get then builds new ones on demand.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        /// <summary>
        /// Keyed by the full shader name passed to Get.
        /// </summary>
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The material name keeps only the text after the last slash, so "Hidden/Post
                // FX/Bloom" gives "PostFX - Bloom", and a name without a slash is kept whole.
                // DontSave keeps the material out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            using (var enumerator = m_Materials.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var mat = enumerator.Current.Value;
                    GraphicsUtils.Destroy(mat);
                }
            }

            m_Materials.Clear();
        }
    }
}
