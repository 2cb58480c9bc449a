// Stand-in for TextMeshPro (text components only).
namespace TMPro
{
    // Not abstract, so [RequireComponent(typeof(TMP_Text))] can add it.
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
