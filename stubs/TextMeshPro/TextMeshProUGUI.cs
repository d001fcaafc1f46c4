// Stand-in for TextMeshPro's UI text component: its text and colour, read off by the host's screen.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color;
    }
}
