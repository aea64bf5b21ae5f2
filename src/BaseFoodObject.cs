/*
 * Provides a base for draggable food pieces: Awake records the start position and turns dragging
 * off, and Init turns the collider and dragging back on. Hide slides the piece sideways and
 * deactivates it, while Show reactivates it and slides it back to the recorded position. SetUrl
 * loads an image at native size, and the empty virtual hooks are left for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class BaseFoodObject : MonoBehaviour
{
    public UnityEvent OnReadyToWork;
    public UnityEvent OnComplete;

    [SerializeField]
    public System.Action<float> OnProgress;

    DragSprite m_DragHandle;

    public DragSprite DragHandle {
        get {
            // A missing DragSprite leaves the cache null, so the lookup and the warning repeat on
            // every access.
            if (m_DragHandle == null) {
                m_DragHandle = GetComponent<DragSprite>();
            }
            if (m_DragHandle == null) {
                Log.w(name + " does not have a drag sprite");
            }
            return m_DragHandle;
        }
    }
    Vector3 m_InitPos;

    public virtual void Awake()
    {
        m_InitPos = transform.localPosition;
        if (DragHandle) {
            DragHandle.enabled = false;
        }
    }

    public virtual void Init()
    {
        m_DragHandle = GetComponent<DragSprite>();
        // Requires a Collider2D on the same object.
        GetComponent<Collider2D>().enabled = true;
        if (DragHandle) {
            DragHandle.enabled = true;
        }
    }

    protected virtual void OnBeginDragAction(DragSprite drag)
    {

    }

    protected virtual void OnCancleDragAction(DragSprite drag)
    {

    }

    protected virtual void OnEndDragAction(DragSprite drag)
    {

    }

    protected virtual void MoveToWork()
    {

    }

    public virtual void StopWork()
    {

    }

    public virtual Tweener Hide(float x = 12, float delay = 0)
    {
        // Killing running tweens first stops a pending Show move from fighting this slide; the
        // object deactivates only after delay plus 0.5 seconds.
        transform.DOKill();
        return transform.DOLocalMoveX(x, .5f).SetEase(Ease.InBack).OnComplete(() => {
            gameObject.SetActive(false);

        }).SetDelay(delay);
    }

    public virtual void Show(Vector3 pos = default(Vector3))
    {
        gameObject.SetActive(true);
        // A zero vector means "keep the stored position", so the local origin itself can never be
        // set as a new start position.
        if (pos.magnitude != 0) {
            m_InitPos = pos;
        }

        transform.DOLocalMove(m_InitPos, .5f);
    }

    public void SetUrl(string url, DynamicAsset da)
    {
        if (da) {
            // Clearing old listeners keeps repeated calls from stacking resize handlers, and the
            // listener is attached before url is set so it is in place when loading finishes.
            da.onInited.RemoveAllListeners();
            da.onInited.AddListener(() =>
            {
                Image img = da.GetComponent<Image>();
                if (img) {
                    img.SetNativeSize();
                }
            });
            da.url = url;
        }
    }
}
