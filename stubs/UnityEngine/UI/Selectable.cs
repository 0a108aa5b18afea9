// Stand-in for UnityEngine.UI's Selectable, Button, Slider, InputField and ScrollRect (plain: values are kept; the host presses buttons through onClick, moves sliders and ends edits).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return interactable && enabled;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// The setter never clamps here, where Unity keeps the value within the slider's minimum
        /// and maximum.
        /// </summary>
        public float value
        {
            get { return current; }
            set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition = new Vector2(0, 1), velocity;
    }
}
