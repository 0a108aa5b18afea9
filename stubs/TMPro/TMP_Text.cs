// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (plain: the text is kept, nothing is drawn).
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
