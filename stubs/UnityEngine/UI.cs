// Stand-in for Unity's UnityEngine.UI: graphics hold values; selectables take presses from the stand-in player.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Image : Graphic
    {
        public enum Type { Filled = 3 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        /// <summary>0..1 (clamped); 1 by default.</summary>
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>Base of pressable UI; interactable also needs every CanvasGroup above to allow interaction.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// <summary>The graphic this selectable drives; the Graphic on the same object until set.</summary>
        public Graphic targetGraphic { get => m_TargetGraphic ? m_TargetGraphic : GetComponent<Graphic>(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }

        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.Allows(gameObject);
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
        private void Press()
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISettable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        /// <summary>Setting a new value fires onValueChanged.</summary>
        public bool isOn { get => m_IsOn; set => Set(value, true); }

        private void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (notify) m_OnValueChanged.Invoke(value);
        }

        /// <summary>
        /// Any pointer button flips the toggle in this stub, unlike Unity, which reacts only to the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }

        /// <summary>"on"/"off"/"true"/"false"/"1"/"0".</summary>
        public void SetValue(string value)
        {
            switch (value.Trim().ToLowerInvariant())
            {
                case "on": case "true": case "1": isOn = true; break;
                case "off": case "false": case "0": isOn = false; break;
                default: throw new FormatException($"Toggle value must be on/off/true/false, not '{value}'");
            }
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISettable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            /// <summary>
            /// The text argument is dropped in this stub, unlike Unity, which stores it as the
            /// option's text.
            /// </summary>
            public OptionData(string text) { }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        /// <summary>Index of the chosen option (clamped to the options); a change fires onValueChanged.</summary>
        public int value { get => m_Value; set => Set(value, true); }

        private void Set(int v, bool notify)
        {
            v = Mathf.Clamp(v, 0, Math.Max(0, m_Options.Count - 1));
            if (v == m_Value) return;
            m_Value = v;
            if (notify) m_OnValueChanged.Invoke(v);
        }

        /// <summary>
        /// Show does nothing in this stub, unlike Unity, which builds and opens the option list;
        /// clicking a dropdown therefore changes nothing.
        /// </summary>
        public void Show() { }
        public virtual void OnPointerClick(PointerEventData eventData) => Show();

        /// <summary>An option index.</summary>
        public void SetValue(string v) => value = int.Parse(v.Trim(), CultureInfo.InvariantCulture);
    }

    public class InputField : Selectable, ISettable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public string text { get => m_Text; set => m_Text = value ?? ""; }

        /// <summary>Types the text and ends the edit (onEndEdit).</summary>
        public void SetValue(string value)
        {
            text = value;
            m_OnEndEdit.Invoke(m_Text);
        }
    }

    /// <summary>Normalized positions move the content (anchoredPosition) over the part that does not fit the viewport.</summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] private Vector2 m_Normalized = new Vector2(0, 1);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set
            {
                if (value.Equals(m_Normalized)) return;
                m_Normalized = value;
                if (m_Content != null)
                {
                    var view = (transform as RectTransform)?.sizeDelta ?? Vector2.zero;
                    var free = Vector2.Max(Vector2.zero, m_Content.sizeDelta - view);
                    var p = m_Content.anchoredPosition;
                    p.x = -value.x * free.x;
                    p.y = (1 - value.y) * free.y;
                    m_Content.anchoredPosition = p;
                }
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
