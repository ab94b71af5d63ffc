// Stands in for Unity's Material: keeps the colors, textures and offsets set on it by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.props) props[p.Key] = p.Value;
        }

        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST_offset"] = value; }
    }
}
