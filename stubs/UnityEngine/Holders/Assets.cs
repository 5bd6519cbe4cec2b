// Stand-in for Unity's engine: asset holders (Texture2D, Sprite, Font, Mesh, Material); blank, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Texture2D : Object
    {
        public int width, height;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public partial class Font : Object { }

    public partial class Mesh : Object { }

    public partial class Material : Object
    {
        public int renderQueue = 2000;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, string> tags = new Dictionary<string, string>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name; renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors); ints = new Dictionary<string, int>(source.ints);
            tags = new Dictionary<string, string>(source.tags); keywords = new HashSet<string>(source.keywords);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out int i) ? i : 0;
        public void SetOverrideTag(string tag, string value) => tags[tag] = value;
        /// <summary>
        /// searchFallbacks is ignored, and only tags set by SetOverrideTag are found, with "" for
        /// any other tag. Unity also reads the tags of the material's shader.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks) => tags.TryGetValue(tag, out var v) ? v : "";
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }
}
