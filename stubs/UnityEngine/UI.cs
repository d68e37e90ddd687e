// Plain stand-in for Unity's UI (UnityEngine.UI), not the engine: the text and the button that the scripts use.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;

            public void AddListener(Action call) => listeners += call;

            /// <summary>A click: the host calls it, and it calls the listeners in the order they were added.</summary>
            public void Invoke() => listeners?.Invoke();
        }
    }
}
