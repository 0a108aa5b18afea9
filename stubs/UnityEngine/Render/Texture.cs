// Stand-in for UnityEngine's Texture, Texture2D and Sprite (blank images: no pixels are kept).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Color[] GetPixels(int miplevel) => new Color[width * height];
        public Color GetPixelBilinear(float u, float v) => new Color(0, 0, 0, 0);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) { }
        public void Apply(bool updateMipmaps) { }
    }

    public class Sprite : Object
    {
        public Vector2 pivot;
        public Rect rect;
    }
}
