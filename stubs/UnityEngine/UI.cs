// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the widgets keep
// their state and invoke their listeners; nothing is drawn. Text wraps lines by a fixed
// character width so TextGenerator can paginate.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        public void RemoveAllListeners() { Clear(); }
        protected abstract void Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        protected override void Clear() { listeners.Clear(); }
        public int ListenerCount { get { return listeners.Count; } }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        private readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T> call) { listeners.Remove(call); }
        public void Invoke(T arg) { foreach (var l in listeners.ToArray()) l(arg); }
        protected override void Clear() { listeners.Clear(); }
    }

    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem currentSystem;
        public static EventSystem current { get { return currentSystem != null ? currentSystem : (currentSystem = FindObjectOfType<EventSystem>()); } set { currentSystem = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual Material material { get; set; }
        /// <summary>
        /// The alpha is written into color at once and the duration is ignored. Unity tweens the
        /// canvas renderer's alpha over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        /// <summary>
        /// Sets color at once in this stub, with the duration and useAlpha ignored. Unity tweens
        /// the canvas renderer's color instead.
        /// </summary>
        public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
        public virtual void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Text : MaskableGraphic
    {
        internal const int CharWidth = 10;
        protected string m_Text = string.Empty;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        /// <summary>
        /// Widths are fixed at CharWidth per character here, and the height is always 20. Unity
        /// measures both from the font and font size.
        /// </summary>
        public float preferredWidth { get { return text.Length * CharWidth; } }
        public float preferredHeight { get { return 20; } }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) { return new TextGenerationSettings { generationExtents = extents }; }
        public TextGenerator cachedTextGenerator { get { var g = new TextGenerator(); g.Populate(text, GetGenerationSettings(rectTransform.rect.size)); return g; } }
    }

    public struct TextGenerationSettings { public Vector2 generationExtents; }
    public struct UILineInfo { public int startCharIdx; public float height; }

    /// <summary>Breaks text into lines of as many whole words as fit the width at Text.CharWidth per character.</summary>
    public class TextGenerator
    {
        private readonly List<UILineInfo> lines = new List<UILineInfo>();
        public int lineCount { get { return lines.Count; } }
        public UILineInfo[] GetLinesArray() { return lines.ToArray(); }
        public void Invalidate() { lines.Clear(); }
        public bool Populate(string str, TextGenerationSettings settings)
        {
            lines.Clear();
            // Only the extents' width is used, and UILineInfo.height stays 0. For example, a width
            // of 100 gives 10 characters per line, and a long text is broken back to its last
            // space within those 10. Unity lays text out from font metrics and fills in the
            // height.
            int perLine = Math.Max(1, (int)(settings.generationExtents.x / Text.CharWidth));
            int start = 0;
            while (start < str.Length)
            {
                lines.Add(new UILineInfo { startCharIdx = start });
                int newline = str.IndexOf('\n', start);
                int end = Math.Min(str.Length, start + perLine);
                if (newline >= 0 && newline < end) { start = newline + 1; continue; }
                if (end < str.Length)
                {
                    int space = str.LastIndexOf(' ', end - 1, end - start);
                    if (space > start) end = space + 1;
                }
                start = end;
            }
            return true;
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
        public Type type { get; set; }
    }

    public class RawImage : MaskableGraphic { public Texture texture { get; set; } }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public virtual void Select() { }
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// The getter reads the Image on the same object, and the setter does nothing. Unity's
        /// Selectable.image gets and sets targetGraphic.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } set { } }
        /// <summary>A tap: invokes onClick when the button can be pressed.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        private bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        private float current;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value { get { return current; } set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
        public float normalizedValue { get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); } set { this.value = minValue + value * (maxValue - minValue); } }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        private string current = string.Empty;
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public bool isFocused { get; private set; }
        public string text { get { return current; } set { current = value ?? string.Empty; onValueChanged.Invoke(current); } }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
    }

    public class Mask : UIBehaviour { }
    public abstract class LayoutGroup : UIBehaviour { }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class LayoutElement : UIBehaviour { public float preferredWidth { get; set; } public float preferredHeight { get; set; } }
    public static class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect) { }
        /// <summary>
        /// Both LayoutRebuilder methods do nothing, and no layout group in this stub moves or sizes
        /// its children.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform rect) { }
    }
}
