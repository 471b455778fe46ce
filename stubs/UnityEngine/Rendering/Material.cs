// Stand-in for Unity's Material, MaterialPropertyBlock, Shader, Texture and Sprite: no pixels; shader properties are stored by id and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        static readonly int colorId = Shader.PropertyToID("_Color");
        static readonly int mainTexId = Shader.PropertyToID("_MainTex");
        readonly Dictionary<int, float> floats;
        readonly Dictionary<int, Color> colors;
        readonly Dictionary<int, Texture> textures;
        internal Renderer owner;

        public Shader shader { get; set; }

        // For placeholders made by type (Resources.Load)
        Material() : this(Shader.Find("Standard"))
        {
        }

        public Material(Shader shader)
        {
            name = "";
            this.shader = shader;
            floats = new Dictionary<int, float>();
            colors = new Dictionary<int, Color> { { colorId, Color.white } };
            textures = new Dictionary<int, Texture>();
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<int, float>(source.floats);
            colors = new Dictionary<int, Color>(source.colors);
            textures = new Dictionary<int, Texture>(source.textures);
        }

        public Color color
        {
            get { return GetColor(colorId); }
            set { SetColor(colorId, value); }
        }

        public Texture mainTexture
        {
            get { return textures.TryGetValue(mainTexId, out Texture t) ? t : null; }
            set { textures[mainTexId] = value; }
        }

        public bool HasProperty(int nameID)
        {
            // Here this is true for _Color and _MainTex and for any property set on the material,
            // whatever the shader. Unity's HasProperty asks the shader, so the answers can differ.
            return nameID == colorId || nameID == mainTexId || floats.ContainsKey(nameID) || colors.ContainsKey(nameID) || textures.ContainsKey(nameID);
        }

        public float GetFloat(int nameID)
        {
            return floats.TryGetValue(nameID, out float v) ? v : 0f;
        }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public Color GetColor(int nameID)
        {
            return colors.TryGetValue(nameID, out Color c) ? c : default(Color);
        }

        public void SetColor(int nameID, Color value)
        {
            colors[nameID] = value;
        }
    }

    /// <summary>Per-renderer overrides of material values; Renderer.SetPropertyBlock keeps a copy.</summary>
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            foreach (KeyValuePair<int, float> p in other.floats)
            {
                floats[p.Key] = p.Value;
            }
            foreach (KeyValuePair<int, Color> p in other.colors)
            {
                colors[p.Key] = p.Value;
            }
        }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            colors[nameID] = value;
        }
    }

    public sealed class Shader : Object
    {
        // Ids and shaders are assets of the process: kept across EngineHost.Reset
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        /// <summary>The same id for the same name, for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        /// <summary>Every shader exists here: the one of that name, made on first use.</summary>
        public static Shader Find(string name)
        {
            // Here any name gives a shader. Unity's Shader.Find returns null when no shader of
            // that name is available.
            if (!shaders.TryGetValue(name, out Shader s))
            {
                s = new Shader { name = name };
                shaders[name] = s;
            }
            return s;
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }
    }

    public sealed class Sprite : Object
    {
        Sprite()
        {
        }
    }
}
