// Stand-in for Unity's UI components (UnityEngine.UI): only the values the scripts set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class ScrollRect : Component
    {
        public float horizontalNormalizedPosition;
    }
}
