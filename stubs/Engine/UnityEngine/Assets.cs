// Stand-in for the engine (UnityEngine): asset types (textures, sprites, materials, clips, text); they keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; } = 2;
        public int height { get; protected set; } = 2;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        /// <summary>
        /// Coordinates outside the texture always clamp to the edge here, whatever the wrap mode;
        /// Unity repeats or clamps them by the texture's wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        public Texture2D texture => tex ??= new Texture2D { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<object, object> props = new Dictionary<object, object>();
        public Material() { }
        public Material(Material source) { name = source.name; props = new Dictionary<object, object>(source.props); }
        T Get<T>(object key) => props.TryGetValue(key, out var v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetFloat(int nameID, float value) => props[nameID] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetColor(int nameID, Color value) => props[nameID] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetTexture(string name, Texture value) => props[name] = value;
        // There is no shader here: a material knows the properties that were set on it.
        public bool HasProperty(string name) => props.ContainsKey(name);
    }

    public class MaterialPropertyBlock
    {
        /// <summary>
        /// Both setters discard their values here, where Unity keeps them in the block for a
        /// renderer to use.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetTexture(string name, Texture value) { }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class AudioClip : Object { public float length { get; set; } = 1f; }
}
