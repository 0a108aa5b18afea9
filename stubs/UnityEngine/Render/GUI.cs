// Stand-in for UnityEngine's legacy immediate GUI, GUIStyle, GUIText and GUITexture (plain: nothing is drawn, no button is ever pressed).
namespace UnityEngine
{
    [System.Serializable]
    public class GUIStyle
    {
        public Font font;
    }

    public static class GUI
    {
        public static Color color = new Color(1, 1, 1);

        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static string TextField(Rect position, string text, GUIStyle style) => text;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Font font;
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture = new Texture2D();
        public Rect pixelInset;

        /// <summary>
        /// Always false here, where Unity tests the point against the texture's screen rectangle.
        /// </summary>
        public bool HitTest(Vector3 screenPosition) => false;
    }
}
