// Stand-in for the engine (UnityEngine.UI): selectable controls (Button, Toggle, InputField, Slider, Scrollbar, ScrollRect); they keep their values, a click on a Button or Toggle acts as in the engine.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Unlike the engine, which answers only the left button, this stub invokes onClick on a
        /// click from any pointer button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public bool isOn { get; set; }
        /// <summary>
        /// isOn is a plain property here, so a click raises no onValueChanged and tells no
        /// ToggleGroup, unlike the engine; the pointer button is ignored too.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour { }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEngine.Events.UnityEvent<string> { }
        public class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }
        string m_text = "";
        // As in the engine, the text shows in the field's Text and raises onValueChanged.
        public string text { get => m_text; set { m_text = value ?? ""; if (textComponent != null) textComponent.text = m_text; onValueChanged.Invoke(m_text); } }
        public Text textComponent { get; set; }
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }

    public class Slider : Selectable
    {
        float m_value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get => m_value; set => m_value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class Scrollbar : Selectable
    {
        float m_value;
        public float value { get => m_value; set => m_value = Mathf.Clamp01(value); }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        RectTransform m_content;
        // A scroll view always has a content object; one from a blank prefab gets an empty child.
        public RectTransform content
        {
            get
            {
                if (m_content == null && gameObject != null)
                {
                    var c = new GameObject("Content");
                    c.transform.SetParent(transform, false);
                    m_content = (RectTransform)c.transform;
                }
                return m_content;
            }
            set => m_content = value;
        }
        public Scrollbar verticalScrollbar { get; set; }
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float verticalNormalizedPosition { get; set; }
    }
}
