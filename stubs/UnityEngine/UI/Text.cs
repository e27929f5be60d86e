// Stand-in for UnityEngine.UI.Text: keeps the text and colour the code sets; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color = Color.white;
    }
}
