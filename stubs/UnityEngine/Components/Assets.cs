// Stands in for Unity's art assets (Sprite, Texture, Texture2D, Font, TextAsset): blank placeholders with the data the code reads.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture2D : Texture
    {
        Color[] pixels = new Color[0];
        Color[] applied = new Color[0];

        public Texture2D() { }
        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
            applied = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        // Like Unity, pixels set are only taken up by Apply.
        public void Apply() { applied = (Color[])pixels.Clone(); }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text { get; set; } = "";
    }
}
