// Stand-in for Unity's renderers (Renderer, Mesh/Skinned/SpriteRenderer, MeshFilter): nothing is drawn; they hold materials and flags, bounds are a unit box at the transform scaled by lossyScale, visible = enabled and in the main camera's view.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Every renderer starts with a default material of its own, so code that reads it finds one
        Material[] sharedMaterialsValue = { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
        MaterialPropertyBlock propertyBlock;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                return enabled && gameObject.activeInHierarchy && cam != null && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), bounds);
            }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterialsValue.Length > 0 ? sharedMaterialsValue[0] : null; }
            set { Replace(0, value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterialsValue.Clone(); }
            set { sharedMaterialsValue = (Material[])value.Clone(); }
        }

        /// <summary>The renderer's own copy of its first material, made on first access as in Unity.</summary>
        public Material material
        {
            get { return OwnMaterial(0); }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < sharedMaterialsValue.Length; i++)
                {
                    OwnMaterial(i);
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        Material OwnMaterial(int index)
        {
            if (index >= sharedMaterialsValue.Length || sharedMaterialsValue[index] == null)
            {
                return null;
            }
            Material m = sharedMaterialsValue[index];
            if (m.owner != this)
            {
                m = new Material(m) { owner = this, name = m.name + " (Instance)" };
                Replace(index, m);
            }
            return m;
        }

        // A new array each time: a copy made by Instantiate starts out sharing this one
        void Replace(int index, Material m)
        {
            Material[] copy = new Material[Math.Max(index + 1, sharedMaterialsValue.Length)];
            sharedMaterialsValue.CopyTo(copy, 0);
            copy[index] = m;
            sharedMaterialsValue = copy;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            propertyBlock = new MaterialPropertyBlock();
            propertyBlock.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class MeshFilter : Component
    {
    }
}
