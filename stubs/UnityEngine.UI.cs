// Stand-in for Unity's UI components (UnityEngine.UI): only the state the scripts set and read.
using System;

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
        bool value;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change calls the listeners, as a click on the toggle does.</summary>
        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        public class ToggleEvent
        {
            event Action<bool> listeners;
            public void AddListener(Action<bool> call) => listeners += call;
            internal void Invoke(bool value) => listeners?.Invoke(value);
        }
    }
}
