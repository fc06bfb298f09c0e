// Stand-in for UnityEngine.UI and Canvas: components keep their values and raise their events, nothing is drawn or laid out; not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Material m_Material;

        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Only the interactable flag counts here; Unity also returns false when a CanvasGroup
        /// above blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (notify)
                onValueChanged.Invoke(value);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set
            {
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
                v = Mathf.Round(v);
            if (m_Value == v)
                return;
            m_Value = v;
            if (sendCallback)
                onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public enum CharacterValidation
        {
            None, Integer, Decimal, Alphanumeric, Name, EmailAddress
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] string m_Text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public CharacterValidation characterValidation { get; set; }
        public int characterLimit { get; set; }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        void SetText(string input, bool notify)
        {
            var kept = new System.Text.StringBuilder();
            foreach (char c in input ?? "")
                if (characterLimit <= 0 || kept.Length < characterLimit)
                {
                    char v = Validate(kept.ToString(), c);
                    if (v != '\0')
                        kept.Append(v);
                }
            if (m_Text == kept.ToString())
                return;
            m_Text = kept.ToString();
            if (notify)
                onValueChanged.Invoke(m_Text);
        }

        // Each character is kept, changed or dropped ('\0') by the rule of characterValidation.
        char Validate(string text, char c)
        {
            bool digit = c >= '0' && c <= '9', letter = c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z';
            switch (characterValidation)
            {
                case CharacterValidation.Integer:
                    return digit || c == '-' && text.Length == 0 ? c : '\0';
                case CharacterValidation.Decimal:
                    return digit || c == '-' && text.Length == 0 || c == '.' && !text.Contains('.') ? c : '\0';
                case CharacterValidation.Alphanumeric:
                    return digit || letter ? c : '\0';
                case CharacterValidation.Name:
                    if (char.IsLetter(c))
                        return text.Length == 0 || text[text.Length - 1] == ' ' ? char.ToUpper(c) : char.ToLower(c);
                    return (c == ' ' || c == '\'') && text.Length > 0 && text[text.Length - 1] != c ? c : '\0';
                case CharacterValidation.EmailAddress:
                    if (digit || letter || "!#$%&'*+-/=?^_`{|}~".IndexOf(c) >= 0)
                        return c;
                    if (c == '@')
                        return text.Contains('@') ? '\0' : c;
                    return c == '.' && text.Length > 0 && text[text.Length - 1] != '.' ? c : '\0';
                default:
                    return c;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] Vector2 m_NormalizedPosition;

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            // Unity computes this from the content and viewport bounds; here it is only the stored
            // value.
            get => m_NormalizedPosition;
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => SetNormalizedPosition(value, 1);
        }

        // Keeps the position (0 = left/bottom, 1 = right/top) and reports a change; content is not moved.
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            var p = m_NormalizedPosition;
            if (axis == 0)
                p.x = value;
            else
                p.y = value;
            if (p == m_NormalizedPosition)
                return;
            m_NormalizedPosition = p;
            // The change is raised at once, inside the setter; Unity moves the content and raises
            // onValueChanged later, from the ScrollRect's LateUpdate.
            onValueChanged.Invoke(p);
        }

        public virtual void StopMovement() => velocity = Vector2.zero;
    }
}
