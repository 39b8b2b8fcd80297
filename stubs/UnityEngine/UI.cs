// A stand-in for Unity's API: the UI components the scripts set.
namespace UnityEngine
{
    public enum TextAnchor { MiddleLeft, MiddleCenter }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public TextAnchor alignment;
        public int fontSize;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
