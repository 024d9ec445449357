// Stand-in for the TextMesh Pro package (TMPro): a text component that holds its text (nothing is drawn).
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
