/*
 * Lets a 2D sprite be pressed and dragged with the mouse or a single touch, polling input in
 * Update instead of using UI events. A press counts only when a Physics2D point query at the
 * pointer hits this GameObject, and, if enabled, no UGUI graphic lies under it. Held frames go
 * through OnMouseDragHandler, whose first call runs OnMouseBeginDrag to raise the sorting layer
 * and measure the grab offset. Release goes to OnMouseUpHandler, which picks an outcome from
 * _dragType. The press flags, the cached start position and the original sorting layer are shared
 * across these steps, and the events report touch-down, begin, each drag frame, end and cancel.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DragSprite : MonoBehaviour
{
    private bool m_isDown;
    /// <summary>
    /// Set on the first held frame after a press and cleared only at the next press, which is why
    /// isDragging also requires m_isDown.
    /// </summary>
    private bool m_isDragging;

    //Current Touch position
    private Vector3 m_mousePressPosition; //Mouse Press position
    private Vector3 m_currentPosition;

    //Drag help params
    private float m_dragMoveDamp;
    /// <summary>
    /// m_dragMoveDamp is the Lerp factor used each drag frame. m_dragOffset keeps the gap between
    /// pointer and target measured at drag start, so the object does not jump under the pointer.
    /// </summary>
    private Vector3 m_dragOffset;

    //拖动到的目标.
    public Collider2D m_currentDragCollider;

    /// <summary>
    /// Filled on the first accepted press and not cleared anywhere here, so backToStart returns to
    /// where this component's first drag began, not the latest one.
    /// </summary>
    private Vector3? m_cachePosition;

    /// <summary>
    /// Sorting layer of the first SpriteRenderer under dragTarget, read in Start and written back
    /// to every child renderer when a drag ends or is cancelled.
    /// </summary>
    private string m_sortLayerName;


    /// <summary>
    /// On release, BackToStart and MoveInLimitColliders both test limitColliders. They differ only
    /// when no collider is hit: BackToStart tweens back, while MoveInLimitColliders leaves the
    /// object where it was dropped.
    /// </summary>
    public enum DragType : int
    {
        /// <summary>
        /// 在触摸位置停止
        /// </summary>
        EndInTouchPos = 0,

        /// <summary>
        /// 返回起始位置
        /// </summary>
        BackToStart,

        /// <summary>
        /// 如果移动到指定的范围内则触发onCollsion事件
        /// </summary>
        MoveInLimitColliders
    }

    /// <summary>
    /// ugui射线检测
    /// </summary>
    [Header("uiRaycaster")]
    [Tooltip("判断是否在ugui")]
    public GraphicRaycaster uiRaycaster;

    /// <summary>
    /// When true the target is placed at the pointer plus dragOffset; when false it keeps the
    /// offset measured at drag start.
    /// </summary>
    [Header("Drag Setting")] [Tooltip("在拖动时是否固定在拖动物的原点.")]
    public bool isDragOriginPoint;

    [Tooltip("当isDragOriginPoint为true时，拖动时的偏移值.")]
    public Vector2 dragOffset = default;

    [Tooltip("拖动的对象，默认为自己.")]
    public Transform dragTarget;

    [Tooltip("触发坐标，默认为当前对象")]
    public Transform triggerPos;

    [Tooltip("如果为null，则使用mainCamera.")]
    public Camera rayCastCamera;


    [Tooltip("触发范围大小，默认为100")]
    public float triggerArea = 100f;

    /// <summary>
    /// -1 selects every layer. This mask filters the press test, while dropRayCastMask filters the
    /// release overlap test.
    /// </summary>
    [Tooltip("射线检测的Layer")]
    public LayerMask dragRayCastMask = -1;


    public LayerMask dropRayCastMask = -1;

    /// <summary>
    /// When true, a press over any graphic found by uiRaycaster is ignored, so UI on top blocks
    /// dragging.
    /// </summary>
    public bool dragCheckUGUI = false;


    [Tooltip("返回时的效果")] public DragType _dragType = DragType.EndInTouchPos;

    [Tooltip("效果时间")] public float backDuring = 0.3f;

    [Tooltip("Tween 的效果")] public Ease tweenEase = Ease.Linear;

    /// <summary>
    /// When false, only the first entry of the press hit list is examined, so any other collider
    /// listed before this one blocks the press.
    /// </summary>
    [Tooltip("判断drag时是否忽略上面")] public bool dragIgnoreTop = true;

    [Tooltip("限制区域")] public Collider2D[] limitColliders;

    [Tooltip("拖动的时候在哪个层.没有设置的话为当前Sort Layer")]
    public string dragSortLayerName;


    public UnityEvent m_onCollsion = new UnityEvent();

    /// <summary>
    /// The same UnityEvent as m_onCollsion; it is invoked only after a drop that lands on one of
    /// limitColliders.
    /// </summary>
    public UnityEvent onClickEvent => m_onCollsion;
    public Collider2D CurrentDragCollide => m_currentDragCollider;

    public Vector3 mousePressPosition => m_mousePressPosition;

    public bool isDragging => m_isDragging && m_isDown;


    /// <summary>
    /// 当触碰到拖动对
    /// </summary>
    public event Action<DragSprite> onTouchDownAction;

    public event Action<DragSprite> OnCancleDragAction;
    public event Action<DragSprite> OnBeginDragAction;
    public event Action<DragSprite> OnDragAction;
    public event Action<DragSprite> OnEndDragAction;

    /// <summary>
    /// Order matters: triggerPos defaults to dragTarget, so dragTarget must be resolved first.
    /// Start expects a GameObject named Canvas with a GraphicRaycaster when uiRaycaster is unset,
    /// and a SpriteRenderer somewhere under dragTarget.
    /// </summary>
    private void Start()
    {
        if (uiRaycaster == null)
        {
            uiRaycaster = GameObject.Find("Canvas").GetComponent<GraphicRaycaster>();
        }

        if (!dragTarget)
        {
            dragTarget = transform;
        }

        if (!triggerPos)
        {
            triggerPos = dragTarget;
        }

        if (!rayCastCamera)
        {
            rayCastCamera = Camera.main;
        }


        var sr = dragTarget.GetComponentInChildren<SpriteRenderer>();
        m_sortLayerName = sr.sortingLayerName;

        if (string.IsNullOrEmpty(dragSortLayerName))
        {
            dragSortLayerName = m_sortLayerName;
        }
    }


    private void Update()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        // With two or more touches the whole frame is skipped, so drag updates and release
        // handling pause until only one touch remains.
        if (Input.touchCount >= 2)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (!m_isDown)
            {
                if (dragCheckUGUI)
                {
                    //射线返回列表
                    var list = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
                    var pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current)
                    {
                        //设置位置
                        position = Input.mousePosition
                    };


                    uiRaycaster.Raycast(pointer, list);

                    if (list.Count > 0)
                    {
                        return;
                    }
                }

                // A zero-length ray from the pointer's world point acts as a point test, returning
                // every collider under the pointer that matches dragRayCastMask.
                var hitList = Physics2D.RaycastAll(rayCastCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero,
                    0, dragRayCastMask);

                if (hitList != null && hitList.Length > 0)
                {
                    foreach (var hit in hitList)
                    {
                        if (hit.collider.gameObject == gameObject)
                        {
                            m_isDragging = false;
                            m_isDown = true;
                            m_mousePressPosition = Input.mousePosition;


                            if (m_cachePosition == null)
                            {
                                m_cachePosition = dragTarget.transform.position;
                            }


                            onTouchDownAction?.Invoke(this);
                            break;
                        }

                        // Hits that are not this object are skipped when dragIgnoreTop is true;
                        // otherwise the loop stops at the first one.
                        if (dragIgnoreTop)
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        else if (m_isDown && Input.GetMouseButton(0))
        {
            OnMouseDragHandler();
        }
        else if (m_isDown && Input.GetMouseButtonUp(0))
        {
            OnMouseUpHandler();
        }
    }

    private void OnMouseBeginDrag()
    {
        var spriteRendererArray = dragTarget.GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRendererArray)
        {
            spriteRenderer.sortingLayerName = dragSortLayerName;
        }


        // Stops any running backToStart tween so it does not pull the target away from the
        // pointer.
        DOTween.Kill(dragTarget);

        m_currentDragCollider = null;

        // The damping starts at 0.3 and grows by 0.01 per drag frame, so after about 70 frames the
        // target tracks the pointer exactly instead of easing toward it.
        m_dragMoveDamp = 0.3f;
        m_dragOffset = Vector3.zero;

        if (!isDragOriginPoint)
        {
            // Example: a target at (2, 1) with the pointer's world point at (1.5, 1) gives an
            // offset of (0.5, 0), which is added back every frame. z is zeroed so only x and y
            // shift.
            m_dragOffset = dragTarget.position - rayCastCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
                Input.mousePosition.y, 0));
            m_dragOffset.z = 0;
        }

        OnBeginDragAction?.Invoke(this);
    }

    private void OnMouseDragHandler()
    {
        if (!m_isDragging)
        {
            m_isDragging = true;
            OnMouseBeginDrag();
        }

        if (m_dragMoveDamp < 1)
        {
            m_dragMoveDamp += 0.01f;
        }

        var worldPoint = rayCastCamera.ScreenToWorldPoint(Input.mousePosition);
        // Keeps the target's own z, since ScreenToWorldPoint returns a z taken from the camera.
        m_currentPosition = new Vector3(worldPoint.x, worldPoint.y, dragTarget.transform.position.z);
        if (!isDragOriginPoint)
        {
            m_currentPosition += m_dragOffset;
        }
        else
        {
            m_currentPosition += (Vector3) dragOffset;
        }

        dragTarget.position = Vector3.Lerp(dragTarget.position, m_currentPosition, m_dragMoveDamp);

        OnDragAction?.Invoke(this);
    }

    /// <summary>
    /// Public so other code can end a press. It clears m_isDown before deciding the outcome.
    /// </summary>
    public void OnMouseUpHandler()
    {
        m_isDown = false;
        m_currentDragCollider = null;
        switch (_dragType)
        {
            case DragType.BackToStart:
            case DragType.MoveInLimitColliders:
                //碰撞检测
                if (limitColliders != null && limitColliders.Length > 0)
                {
                    // Collects every collider on dropRayCastMask at triggerPos between depths -100
                    // and 100.
                    var list = Physics2D.OverlapPointAll(triggerPos.position, dropRayCastMask, -100f, 100f);
                    // The outer loop runs over limitColliders, so when several overlap, the one
                    // listed first in limitColliders wins.
                    foreach (var collider2D in limitColliders)
                    {
                        foreach (var hit2D in list)
                        {
                            if (hit2D == collider2D)
                            {
                                m_currentDragCollider = hit2D;
                                break;
                            }
                        }

                        if (m_currentDragCollider != null)
                        {
                            break;
                        }
                    }
                }

                //判断是否成功
                if (m_currentDragCollider != null)
                {
                    // Ending first restores the sorting layer and raises OnEndDragAction before
                    // onClickEvent listeners run.
                    OnMouseTouchEnd();
                    onClickEvent.Invoke();
                }
                else
                {
                    onMouseTouchCancle();
                }

                break;
            // The object stays where it was dropped, and no collider test is made.
            case DragType.EndInTouchPos:
                OnMouseTouchEnd();
                break;
        }
    }

    private void OnMouseTouchEnd()
    {
        //还原到原始的layer

        var spriteRendererArray = dragTarget.GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRendererArray)
        {
            spriteRenderer.sortingLayerName = m_sortLayerName;
        }


        OnEndDragAction?.Invoke(this);
    }

    /// <summary>
    /// 返回到初始状态
    /// </summary>
    public void backToStart()
    {
        // Does nothing while the component is disabled. Otherwise it tweens x and y back over
        // backDuring while keeping the current z. On completion it sets the full cached position,
        // restores the sorting layer and raises OnCancleDragAction.
        if (!enabled)
        {
            return;
        }
        DOTween.Kill(dragTarget);
        // With no press recorded yet, the current position is used, so the tween leaves the object
        // where it is.
        var startPosition = m_cachePosition ?? dragTarget.position;
        Debug.Log("BACK TO START:" + name + "  --> postion " + startPosition);
        dragTarget.DOMove(new Vector3(startPosition.x, startPosition.y, dragTarget.position.z), backDuring)
            .SetEase(tweenEase).OnComplete
            (() =>
            {
                dragTarget.position = startPosition;
                var spriteRendererArray = dragTarget.GetComponentsInChildren<SpriteRenderer>();
                foreach (var spriteRenderer in spriteRendererArray)
                {
                    spriteRenderer.sortingLayerName = m_sortLayerName;
                }

                OnCancleDragAction?.Invoke(this);
            });
    }

    /// <summary>
    /// Shared by a failed drop and by focus loss. Only BackToStart animates back; other types leave
    /// the object in place and just restore the layer.
    /// </summary>
    private void onMouseTouchCancle()
    {
        if (_dragType == DragType.BackToStart)
        {
            backToStart();
            return;
        }

        var spriteRendererArray = dragTarget.GetComponentsInChildren<SpriteRenderer>();

        foreach (var spriteRenderer in spriteRendererArray)
        {
            spriteRenderer.sortingLayerName = m_sortLayerName;
        }

        OnCancleDragAction?.Invoke(this);
    }

    /// <summary>
    /// Losing focus mid-press cancels the drag, because the release may never be seen.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus && m_isDown)
        {
            m_isDown = false;
            m_currentDragCollider = null;
            onMouseTouchCancle();
        }
    }

    /// <summary>
    /// Reuses the focus-loss path, so it does nothing unless a press is active.
    /// </summary>
    public void disposeTouch()
    {
        OnApplicationFocus(false);
    }
}
