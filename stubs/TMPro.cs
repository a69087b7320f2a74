// Stand-in for TextMesh Pro (namespace TMPro): text components that keep their text, colour and
// size, as far as the game's scripts use them. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Center = 514, Left = 513, Right = 516 }

    public class TMP_Text : MaskableGraphic
    {
        string content = "";
        public float fontSize = 36;
        public TextAlignmentOptions alignment;
        public virtual string text { get { return content; } set { content = value ?? ""; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
