// Stand-in for Unity's UnityEngine.UI: a Text prints each change of its text, as the screen would show it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "";
        public Color color;

        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                Engine.Print($"text {gameObject.name}: {value}");
            }
        }
    }

    public class Image : Behaviour
    {
        public Color color;
        public float fillAmount;
    }

    public class Toggle : Behaviour
    {
        bool value = true;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change fires onValueChanged, whether the player or the code made it.</summary>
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
            readonly List<Action<bool>> listeners = new List<Action<bool>>();
            public void AddListener(Action<bool> call) => listeners.Add(call);
            public void Invoke(bool value) => listeners.ForEach(l => l(value));
        }
    }
}
