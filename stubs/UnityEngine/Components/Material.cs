// Stands in for Unity's Material: keeps the colors, floats, textures and offsets set on it by property name.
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

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? v as Texture : null; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { object v; return props.TryGetValue(name + "_ST_offset", out v) && v is Vector2 ? (Vector2)v : Vector2.zero; }
    }
}
