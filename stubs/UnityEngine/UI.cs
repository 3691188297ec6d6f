// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the widgets keep
// their state and fire their events when set, as Unity's do; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneRemapped(Func<Delegate, Delegate> remap);
    }

    public abstract class UnityEventOf<TDelegate> : UnityEventBase where TDelegate : Delegate
    {
        protected List<TDelegate> listeners = new List<TDelegate>();
        public void AddListener(TDelegate call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// The copy keeps the listeners added with AddListener, remapped to the clone. In Unity
        /// such runtime listeners are not serialized, so an instantiated copy does not get them.
        /// </summary>
        internal override UnityEventBase CloneRemapped(Func<Delegate, Delegate> remap)
        {
            UnityEventOf<TDelegate> copy = (UnityEventOf<TDelegate>)Activator.CreateInstance(GetType());
            copy.listeners = listeners.Select(l => (TDelegate)remap(l)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventOf<UnityAction>
    {
        public void Invoke() { foreach (UnityAction l in listeners.ToArray()) l(); }
    }
    public class UnityEvent<T0> : UnityEventOf<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public Camera pressEventCamera;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// <summary>The host says which UI object lies under a screen point (the one it clicks);
    /// a raycast at that point hits it and its ancestors below the Canvas, anywhere else nothing.</summary>
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        private GameObject hitObject;
        private Vector2 hitPosition;

        private void Awake() { current = this; }

        public void SetHit(GameObject target, Vector2 position) { hitObject = target; hitPosition = position; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (hitObject == null || !hitObject.activeInHierarchy || eventData.position != hitPosition) return;
            for (Transform t = hitObject.transform; t != null && t.GetComponent<Canvas>() == null; t = t.parent)
                raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// This stub has an empty body. In Unity this marks the graphic's mesh for rebuild, which
        /// later runs the ModifyMesh of its mesh effects.
        /// </summary>
        public void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public FontStyle fontStyle;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        public Graphic graphic;

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group?.UnregisterToggle(this); m_Group = value; if (value != null && isActiveAndEnabled) value.RegisterToggle(this); }
        }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        private void OnEnable() { m_Group?.RegisterToggle(this); }
        private void OnDisable() { m_Group?.UnregisterToggle(this); }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && isActiveAndEnabled)
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] private List<Toggle> toggles = new List<Toggle>();

        internal void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) { toggles.Remove(t); }
        /// <summary>
        /// This stub does not check that the toggle belongs to this group. Unity throws an
        /// ArgumentException when it does not.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in toggles.ToArray()) if (t != toggle) t.Set(false, sendCallback);
        }
        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in toggles.ToArray()) t.Set(false, sendCallback);
            allowSwitchOff = old;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber }
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] private string m_Text = "";
        public ContentType contentType;
        public TouchScreenKeyboardType keyboardType;
        public Text textComponent;
        public Graphic placeholder;

        public string text
        {
            get { return m_Text; }
            set
            {
                // The contentType is ignored in this stub, so any characters are kept. Unity's
                // InputField strips characters that its content type does not allow.
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>What a user's typing does: the text changes, then editing ends.</summary>
        public void Type(string value) { text = value; onEndEdit.Invoke(m_Text); }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0) return;
                int v = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (m_Value == v) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        private void Start() { RefreshShownValue(); }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Options.Count > 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }
        public void AddOptions(List<string> list) { m_Options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] private float m_Value;
        public int numberOfSteps;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get
            {
                float v = m_Value;
                if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
                return v;
            }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(this.value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    public struct UIVertex
    {
        public Vector3 position;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> stream = new List<UIVertex>();
        public void Clear() { stream.Clear(); }
        public void GetUIVertexStream(List<UIVertex> output) { output.Clear(); output.AddRange(stream); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) { stream.AddRange(verts); }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }
}

namespace UnityEngine.Sprites
{
    /// <summary>
    /// This stub class is empty. Unity's DataUtility provides static helpers for sprite UVs,
    /// padding and size.
    /// </summary>
    public static class DataUtility { }
}
