// Stand-in for Unity's UI components (UnityEngine.UI): they hold what the scripts set; a button
// runs its listeners when clicked.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public bool resizeTextForBestFit;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
