// Stand-in for the Unity engine (not rebuilt): canvases and UnityEngine.UI. Components hold their state and
// raise their events; there is no layout engine (rebuilds do nothing) and nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
        /// <summary>The alpha the canvas renderer draws with, apart from color: CrossFadeAlpha moves it over time.</summary>
        public float canvasAlpha { get; private set; } = 1f;
        public virtual void SetNativeSize() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (duration <= 0 || !gameObject.activeInHierarchy) { canvasAlpha = alpha; return; }
            StartCoroutine(Fade(canvasAlpha, alpha, duration, ignoreTimeScale));
        }
        System.Collections.IEnumerator Fade(float from, float to, float duration, bool unscaled)
        {
            for (float t = 0; t < duration; t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                canvasAlpha = Mathf.Lerp(from, to, t / duration);
                yield return null;
            }
            canvasAlpha = to;
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        float fill = 1f;
        public bool preserveAspect { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual void Select() => EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);
        /// <summary>Automatic navigation: the active selectable lying most nearly in the direction, nearer ones first.</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            Selectable best = null;
            float bestScore = 0f;
            // Measures between transform positions and ignores each selectable's navigation mode,
            // while Unity measures from a point on this selectable's rect edge to the other's rect
            // centre and skips any whose navigation is set to none.
            foreach (Selectable s in Engine.FindObjects(typeof(Selectable), false))
            {
                var v = s.transform.position - transform.position;
                float dot = Vector3.Dot(dir, v);
                if (s == this || !s.interactable || !s.isActiveAndEnabled || dot <= 0f || dot / v.sqrMagnitude <= bestScore) continue;
                best = s;
                bestScore = dot / v.sqrMagnitude;
            }
            return best;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        /// <summary>
        /// Changing minValue or maxValue does not re-clamp value here, while Unity clamps the
        /// current value again when either bound changes.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        float current;
        public float value { get => current; set { var v = Mathf.Clamp(value, minValue, maxValue); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        float current;
        public float value { get => current; set { var v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
        public float size { get; set; } = 0.2f;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        /// <summary>
        /// The positions are stored numbers mirrored to the scrollbars, and content never moves,
        /// while Unity derives them from the content and viewport bounds and moves the content when
        /// they are set.
        /// </summary>
        public float verticalNormalizedPosition { get => verticalScrollbar != null ? verticalScrollbar.value : vertical; set { vertical = value; if (verticalScrollbar != null) verticalScrollbar.value = value; } }
        public float horizontalNormalizedPosition { get => horizontalScrollbar != null ? horizontalScrollbar.value : horizontal; set { horizontal = value; if (horizontalScrollbar != null) horizontalScrollbar.value = value; } }
        float vertical = 1f, horizontal;
        public Vector2 normalizedPosition { get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        protected virtual void OnRectTransformDimensionsChange() { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class ContentSizeFitter : UIBehaviour { }

    /// <summary>No layout engine: sizes stay as they were set.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
