// Stand-in for TextMesh Pro: texts that keep their string, font and colour; nothing is rendered.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object { }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public TMP_FontAsset font;
    }

    public class TextMeshProUGUI : TMP_Text { }   // on a UI canvas
    public class TextMeshPro : TMP_Text { }       // in the world
}
