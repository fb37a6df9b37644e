// Stand-in for Unity's UI components (UnityEngine.UI): only the state the scripts set and read.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Image image => GetComponent<Image>();
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}
