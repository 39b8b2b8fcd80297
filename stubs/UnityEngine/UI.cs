// A stand-in for Unity's API: the UI components the scripts set.
namespace UnityEngine
{
    public enum TextAnchor { MiddleLeft, MiddleCenter }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public TextAnchor alignment;
        public int fontSize;
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Toggle : Component
    {
        public bool isOn;
    }
}
