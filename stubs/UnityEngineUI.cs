// Stand-in for Unity's UI components (namespace UnityEngine.UI): the fields the scripts and the
// example's buttons read and set; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    /// <summary>The value stays within minValue and maxValue, as the slider's handle does.</summary>
    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        float handle;
        public float value { get => handle; set => handle = Math.Clamp(value, minValue, maxValue); }
    }
}
