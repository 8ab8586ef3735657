// Stand-in for Unity's TextMeshPro (TMPro): a text component that only holds its text.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }
}
