/*
 * Stand-in for Unity's Material: the shader and the property values a renderer would draw with.
 * Nothing is drawn; the values are only kept.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> _textureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            renderQueue = source.renderQueue;
            _floats = new Dictionary<string, float>(source._floats);
            _textureOffsets = new Dictionary<string, Vector2>(source._textureOffsets);
        }

        public Shader shader { get; set; }

        public Color color { get; set; } = Color.white;

        /// <summary>
        /// The render queue starts at 2000 whatever the shader, whereas Unity takes the default
        /// from the shader.
        /// </summary>
        public int renderQueue { get; set; } = 2000;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            _textureOffsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return _textureOffsets.TryGetValue(name, out value) ? value : Vector2.zero;
        }
    }
}
