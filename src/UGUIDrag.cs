/*
 * Driven by the EventSystem's drag callbacks rather than by polling. OnBeginDrag fixes the offset
 * between dragTarget and the pointer, OnDrag moves the target by that offset, and OnEndDrag
 * notifies listeners before starting the return tween, whose completion fires onBackTweenOver. The
 * start position is captured only on the first drag and kept for every later return. Pointer
 * positions become world points on dragTarget's z plane through PointerWorld.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// uGUI 拖动：按住拖动 dragTarget 跟随手指，松开后缓动回到开始的位置。
/// 拖动开始、拖动中、结束和回位结束时通知 BaseTool 等监听者。
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Tooltip("拖动的对象，默认为自己.")]
    public Transform dragTarget;
    [Tooltip("触发坐标，默认为拖动的对象")]
    public Transform triggerPos;
    public float backDuring = 0.3f;

    public event Action<UGUIDrag, PointerEventData> onBeginDrag;
    public event Action<UGUIDrag, PointerEventData> onDrag;
    public event Action<UGUIDrag, PointerEventData> onEndDrag;
    public event Action<UGUIDrag> onBackTweenOver;

    public bool isDragging { get; private set; }

    Vector3 m_startPosition;
    Vector3 m_dragOffset;
    /// <summary>
    /// m_hasStart, not a zero check, marks m_startPosition as set, since (0,0,0) is a valid start.
    /// </summary>
    bool m_hasStart;

    void Awake()
    {
        if (!dragTarget)
        {
            dragTarget = transform;
        }
    }

    void OnDisable()
    {
        isDragging = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragTarget.DOKill();
        if (!m_hasStart)
        {
            m_startPosition = dragTarget.position;
            m_hasStart = true;
        }
        m_dragOffset = dragTarget.position - PointerWorld(eventData.position);
        isDragging = true;
        if (onBeginDrag != null)
        {
            onBeginDrag(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // OnDisable clears isDragging, so a drag cut off by disabling ignores the rest of its
        // events until a new OnBeginDrag.
        if (!isDragging)
        {
            return;
        }
        Vector3 pos = PointerWorld(eventData.position) + m_dragOffset;
        dragTarget.position = new Vector3(pos.x, pos.y, dragTarget.position.z);
        if (onDrag != null)
        {
            onDrag(this, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        isDragging = false;
        if (onEndDrag != null)
        {
            onEndDrag(this, eventData);
        }
        // Listeners run before the return tween starts, so they still see the drop position.
        BackPosition();
    }

    /// <summary>Tweens dragTarget back to where the first drag began.</summary>
    public void BackPosition()
    {
        if (!m_hasStart)
        {
            return;
        }
        dragTarget.DOKill();
        dragTarget.DOMove(m_startPosition, backDuring).OnComplete(() =>
        {
            if (onBackTweenOver != null)
            {
                onBackTweenOver(this);
            }
        });
    }

    // The pointer on the plane of dragTarget, through the camera of the canvas it sits in (none for an overlay canvas).
    Vector3 PointerWorld(Vector2 screenPos)
    {
        Canvas canvas = GetComponentInParent<Canvas>();
        Camera cam = null;
        if (canvas == null)
        {
            cam = Camera.main;
        }
        else if (canvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            cam = canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
        }
        if (cam == null)
        {
            // With no camera, as on an overlay canvas, screen pixels are the world coordinates, so
            // the screen point is used as it is.
            return new Vector3(screenPos.x, screenPos.y, dragTarget.position.z);
        }
        // The depth given is the z distance from the camera to dragTarget, so a perspective camera
        // maps the pointer onto the target's plane; for example, a camera at z -10 and a target at
        // z 0 give a depth of 10.
        Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, dragTarget.position.z - cam.transform.position.z));
        return new Vector3(world.x, world.y, dragTarget.position.z);
    }
}
