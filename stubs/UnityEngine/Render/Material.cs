// Stand-in for UnityEngine's Material, Shader and Font (plain assets: values are kept).
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture = new Texture2D();
        public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
        public Shader shader;
        public int renderQueue = 2000;

        public void SetTexture(string name, Texture texture) { }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Font : Object { }
}
