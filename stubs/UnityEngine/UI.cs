// Stand-in for Unity's UI package (UnityEngine.UI): text, image and the controls, holding state only.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Selectable : Behaviour { public bool interactable { get; set; } = true; }

    /// <summary>
    /// Has no onClick event here, unlike Unity's Button.
    /// </summary>
    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float _value;
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class Scrollbar : Selectable
    {
        float _value;
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }
}
