// Stand-in for the Unity engine (not Unity itself): UnityEvents, the event system and the UI
// components the game's scripts use. Nothing is drawn; clicks and drags come from the host
// through Engine.Click and Engine.Drag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>Each listener's exception is logged and the next listener still runs.</summary>
        protected void InvokeAll(params object[] args)
        {
            foreach (var l in listeners.ToList()) Engine.Guard(() => l.DynamicInvoke(args));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// This stub drops the event system passed in, while Unity's BaseEventData keeps it for its
        /// own members.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public Vector2 delta;
        public Vector2 scrollDelta;
        /// <summary>
        /// Always Camera.main in this stub, whereas in Unity it is the camera that belonged to the
        /// press.
        /// </summary>
        public Camera pressEventCamera { get { return Camera.main; } }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>Input reaches the UI only while an EventSystem is enabled.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        protected virtual void OnEnable() { current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class CanvasRenderer : Component
    {
        float alpha = 1f;
        public float GetAlpha() { return alpha; }
        public void SetAlpha(float value) { alpha = value; }
    }

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [NonSerialized] CanvasRenderer renderer;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>
        /// Unity gives the CanvasRenderer component on the same GameObject; this stub makes a
        /// detached one on first read, so its alpha lives only in this Graphic.
        /// </summary>
        public CanvasRenderer canvasRenderer { get { return renderer ?? (renderer = new CanvasRenderer()); } }

        /// <summary>Nothing is drawn, so the fade ends at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        // As in the engine, a new sprite marks the graphic for a rebuild, which a destroyed one refuses.
        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) ThrowIfDestroyed(); m_Sprite = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] Font m_Font;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores every pointer button but the left one; this stub fires
            // for any event data.
            if (IsActive() && interactable) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn = true;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) isOn = !isOn; }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float value
        {
            get { return m_Value; }
            set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; m_OnValueChanged.Invoke(v); }
        }
    }

    /// <summary>A drag moves the content by the pointer's travel over the part of the content that overflows the view.</summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public RectTransform content;
        [SerializeField] Vector2 m_NormalizedPosition;

        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { m_NormalizedPosition.x = value; } }

        Vector2 Overflow
        {
            get
            {
                var view = ((RectTransform)transform).rect;
                var size = content == null ? new Vector2(view.width * 2, view.height * 2) : content.sizeDelta;
                return new Vector2(Mathf.Max(size.x - view.width, 1f), Mathf.Max(size.y - view.height, 1f));
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        /// <summary>
        /// Unity's ScrollRect moves the content's anchored position during a drag; here only the
        /// stored normalized position changes and the content never moves.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            var o = Overflow;
            m_NormalizedPosition.x -= eventData.delta.x / o.x;
            m_NormalizedPosition.y -= eventData.delta.y / o.y;
        }
        public virtual void OnScroll(PointerEventData data)
        {
            if (IsActive()) m_NormalizedPosition.y += data.scrollDelta.y / Overflow.y;
        }
    }
}
