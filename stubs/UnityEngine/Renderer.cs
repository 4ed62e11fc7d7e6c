/*
 * Stand-in for Unity's Renderer: draws nothing; it holds its materials. As in Unity, 'material'
 * and 'materials' hand out this renderer's own materials: the first time they are read, shared
 * ones (for example those copied along when a prefab was instantiated) are replaced by copies,
 * and a renderer without any gets one new material.
 */
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        Material[] _materials = new Material[0];

        // Set once this renderer's materials are its own; not copied to clones.
        [NonSerialized] bool _ownMaterials;

        public Material material
        {
            get { return materials[0]; }
            set
            {
                MakeMaterialsOwn();
                _materials[0] = value;
            }
        }

        public Material sharedMaterial
        {
            get
            {
                if (_materials == null || _materials.Length == 0)
                    MakeMaterialsOwn();
                return _materials[0];
            }
            set
            {
                if (_materials == null || _materials.Length == 0)
                    MakeMaterialsOwn();
                _materials[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeMaterialsOwn();
                return _materials;
            }
            set
            {
                _materials = value ?? new Material[0];
                _ownMaterials = true;
            }
        }

        void MakeMaterialsOwn()
        {
            if (_materials == null || _materials.Length == 0)
            {
                _materials = new Material[] { new Material((Shader)null) };
                _ownMaterials = true;
            }
            if (_ownMaterials)
                return;
            Material[] own = new Material[_materials.Length];
            for (int i = 0; i < own.Length; i++)
                own[i] = _materials[i] == null ? null : new Material(_materials[i]);
            _materials = own;
            _ownMaterials = true;
        }
    }
}
