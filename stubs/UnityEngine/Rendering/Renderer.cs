// Stand-in for Unity's renderers (Renderer, Mesh/Skinned/SpriteRenderer, MeshFilter): nothing is drawn; they hold materials and flags, bounds are those of the object's solid collider, else a unit box at the transform scaled by lossyScale, visible = enabled and in the main camera's view.
// Each frame after LateUpdate, where Unity renders, a renderer whose visibility changed sends OnBecameVisible or OnBecameInvisible to its object.
using System;
using System.Collections.Generic;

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
                // Its mesh has the shape of its object's solid collider where there is one
                Collider shape = GetComponent<Collider>();
                if (shape != null && !shape.isTrigger)
                {
                    return shape.WorldBounds();
                }
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                return cam != null && VisibleIn(GeometryUtility.CalculateFrustumPlanes(cam));
            }
        }

        internal bool VisibleIn(Plane[] planes)
        {
            return enabled && gameObject.activeInHierarchy && planes != null && GeometryUtility.TestPlanesAABB(planes, bounds);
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

    public static partial class EngineHost
    {
        // The renderers visible at the last frame's rendering: each starts out unseen, as in Unity
        static HashSet<Renderer> visibleRenderers = new HashSet<Renderer>();

        /// <summary>Unity's rendering, after LateUpdate: a renderer that came into the main camera's view or left
        /// it since the last frame sends OnBecameVisible or OnBecameInvisible to its object's scripts (disabled
        /// ones too, as they wait for it); one whose scripts have not started yet is seen once they have.</summary>
        static partial void RenderStep()
        {
            Camera cam = Camera.main;
            Plane[] planes = cam != null ? GeometryUtility.CalculateFrustumPlanes(cam) : null;
            HashSet<Renderer> now = new HashSet<Renderer>();
            foreach (Renderer r in AllComponents<Renderer>())
            {
                bool was = visibleRenderers.Contains(r);
                bool visible = Started(r.gameObject) ? r.VisibleIn(planes) : was;
                if (visible)
                {
                    now.Add(r);
                }
                if (visible != was)
                {
                    SendToObject(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
                }
            }
            visibleRenderers = now;
        }

        static bool Started(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour && c.running && !c.started)
                {
                    return false;
                }
            }
            return true;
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
