// Stand-in for Unity's UI Image and TextMeshPro's TextMeshProUGUI, not the packages themselves:
// there is no renderer, so an image is only an object to show or hide and a text only a string.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}
