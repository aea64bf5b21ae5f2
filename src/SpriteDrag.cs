/*
 * Polls the mouse every frame through Camera.main, without the EventSystem. A press that lands on
 * a collider of this object or of dragTarget starts a drag, holding the button moves dragTarget,
 * and letting go ends the drag. BeginDrag records the pickup point only the first time, so
 * BackPosition returns to where the object was first picked up, not to where the latest drag
 * began. Turning canDrag off mid-drag ends the drag with no OnDrop and no end event.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drags its object (dragTarget) with the pointer. While dragging it sends, on its own object, "OnHover" with the
/// colliders under triggerPos (its own left out) or "OnHoverOut" when there are none, and "OnDrop" with them on
/// release; SpriteDragHoverListener turns these into the steps' (tool, target) handlers.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    [Tooltip("拖动的对象，默认为自己.")]
    public Transform dragTarget;
    [Tooltip("触发坐标，默认为拖动的对象")]
    public Transform triggerPos;
    public bool canDrag = true;
    public float backDuring = 0.3f;

    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    public bool isDragging { get; private set; }

    private Vector3 m_dragOffset;
    /// <summary>
    /// Null until the first drag, and BackPosition does nothing while it is null.
    /// </summary>
    private Vector3? m_startPosition;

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

    void Update()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        Vector3 pointer = cam.ScreenToWorldPoint(Input.mousePosition);
        if (!isDragging)
        {
            // A press counts only if one of the colliders under it belongs to this object or to
            // dragTarget (or to their children); presses elsewhere are ignored.
            if (canDrag && Input.GetMouseButtonDown(0) && IsOwnCollider(Physics2D.OverlapPointAll(pointer)))
            {
                BeginDrag(pointer);
            }
            return;
        }
        if (!canDrag)
        {
            isDragging = false;
            return;
        }
        if (Input.GetMouseButton(0))
        {
            // Example: picked up at pointer (1,1) with the target at (3,2), the offset is (2,1),
            // so pointer (5,5) puts the target at (7,6), with its z unchanged.
            dragTarget.position = new Vector3(pointer.x + m_dragOffset.x, pointer.y + m_dragOffset.y, dragTarget.position.z);
            if (OnDragAction != null)
            {
                OnDragAction(this);
            }
            // OnDragAction listeners may call BackPosition or turn canDrag off, so the state is
            // checked again before any hover message goes out.
            if (!isDragging || !canDrag)
            {
                return;
            }
            Collider2D[] cols = CollidersUnderTrigger();
            if (cols.Length > 0)
            {
                SendMessage("OnHover", cols, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessage("OnHoverOut", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // On release, OnDrop is sent with whatever lies under the trigger point, even an empty
            // array, so receivers see misses too.
            isDragging = false;
            SendMessage("OnDrop", CollidersUnderTrigger(), SendMessageOptions.DontRequireReceiver);
            if (OnEndDragAction != null)
            {
                OnEndDragAction(this);
            }
        }
    }

    void BeginDrag(Vector3 pointer)
    {
        // Stops a return tween that is still running, so it cannot pull the target away from the
        // pointer.
        DOTween.Kill(dragTarget);
        if (m_startPosition == null)
        {
            m_startPosition = dragTarget.position;
        }
        m_dragOffset = dragTarget.position - pointer;
        isDragging = true;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    bool IsOwnCollider(Collider2D[] cols)
    {
        foreach (Collider2D col in cols)
        {
            if (col.transform.IsChildOf(transform) || col.transform.IsChildOf(dragTarget))
            {
                return true;
            }
        }
        return false;
    }

    Collider2D[] CollidersUnderTrigger()
    {
        Transform trigger = triggerPos ? triggerPos : dragTarget;
        List<Collider2D> result = new List<Collider2D>();
        foreach (Collider2D col in Physics2D.OverlapPointAll(trigger.position))
        {
            // IsChildOf is true for the transform itself, so the dragged object's own colliders
            // and its children's are left out.
            if (!col.transform.IsChildOf(transform) && !col.transform.IsChildOf(dragTarget))
            {
                result.Add(col);
            }
        }
        return result.ToArray();
    }

    /// <summary>Tweens dragTarget back to where it was first picked up.</summary>
    public void BackPosition()
    {
        isDragging = false;
        if (m_startPosition == null)
        {
            return;
        }
        DOTween.Kill(dragTarget);
        dragTarget.DOMove(m_startPosition.Value, backDuring);
    }
}
