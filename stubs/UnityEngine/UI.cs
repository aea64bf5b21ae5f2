// Stand-in for the Unity engine (UnityEngine.UI): graphics, buttons, toggles and the scroll view; state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField] Material m_Material;
        Material defaultMaterial;

        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual Material material
        {
            get => m_Material != null ? m_Material : (defaultMaterial ??= new Material(Shader.Find("UI/Default")));
            set => m_Material = value;
        }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type = Type.Simple;
        public bool preserveAspect;
        [SerializeField] float m_FillAmount = 1f;

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Math.Clamp(value, 0f, 1f); }

        public override void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // The sprite's rect is used in pixels as it stands; Unity divides it by the image's
            // pixels per unit, which equals 1 only when the sprite's pixels per unit matches the
            // canvas reference.
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

        public override void SetNativeSize()
        {
            if (texture == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Only this flag counts here; Unity also reports a selectable as not interactable when a
        /// parent CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    // Drags move content with the pointer (no elasticity or inertia); onValueChanged is raised on each move.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        internal Vector2 m_PointerStartLocalCursor;
        internal Vector2 m_ContentStartPosition;
        internal bool m_Dragging;

        protected RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get
            {
                Rect v = viewRect.rect, c = content.rect;
                Vector2 min = viewRect.InverseTransformPoint(content.TransformPoint(c.min));
                Vector2 max = viewRect.InverseTransformPoint(content.TransformPoint(c.max));
                return new Vector2(Normalized(v.xMin, v.width, min.x, max.x - min.x), Normalized(v.yMin, v.height, min.y, max.y - min.y));
            }
        }

        static float Normalized(float viewMin, float viewSize, float contentMin, float contentSize) =>
            contentSize <= viewSize ? (viewMin > contentMin ? 1f : 0f) : (viewMin - contentMin) / (contentSize - viewSize);

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out Vector2 local)) return;
            SetContentAnchoredPosition(m_ContentStartPosition + local - m_PointerStartLocalCursor);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position == content.anchoredPosition) return;
            content.anchoredPosition = position;
            onValueChanged.Invoke(normalizedPosition);
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera => GetComponent<Canvas>().eventCamera;

        // The graphics of this canvas under the pointer, topmost (last drawn) first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
                if (Hits(graphics[i], eventData.position))
                    resultAppendList.Add(new RaycastResult
                    {
                        gameObject = graphics[i].gameObject, module = this, index = resultAppendList.Count,
                        depth = i, worldPosition = graphics[i].transform.position, screenPosition = eventData.position
                    });
        }

        internal static bool Hits(Graphic g, Vector2 screenPoint)
        {
            var canvas = g.canvas;
            // Only the raycast flag, the enabled state and the rectangle are checked; Unity also
            // asks the graphic's raycast filters, such as a parent CanvasGroup with blocksRaycasts
            // off or a mask.
            return g.raycastTarget && g.isActiveAndEnabled && canvas != null
                && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, screenPoint, canvas.eventCamera);
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        /// <summary>
        /// Only the ratio is held; Unity's fitter also has an aspect mode and resizes its
        /// RectTransform to match, which this stub never does.
        /// </summary>
        public float aspectRatio = 1f;
    }
}
