/*
 * Handles the part that every drag tool shares. Start saves the tool's resting rotation and
 * default sprite, hooks the virtual drag handlers onto a UGUIDrag on the same object, and then
 * applies the lock. A locked tool shows lockIcon and has its UGUIDrag disabled. Clicking a locked
 * tool asks for a rewarded video, and a rewarded result saves the unlock and applies the lock
 * state again. Subclasses override the empty hooks. The base plays the start and end sounds and,
 * on drag end, stops the looping drag sound whose id is held in m_dragingToolSoundId.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 拖动工具基类（泡沫、涂抹、水、橡皮、化妆）：连接 UGUIDrag 的拖动回调、记录当前工具、播放工具音效、报告进度。
/// isLocked 的工具在购买或看视频解锁（24 小时内，UnlockManager.GetToolUnlockStatus）之前不能使用，点击时提供视频。
/// </summary>
public abstract class BaseTool : MonoBehaviour, IPointerClickHandler
{
    public enum LockType
    {
        Video,
    }

    [Header("Base Tool")]
    public LockType lockType;
    public string id;
    public bool isLocked;
    public GameObject lockIcon;

    [Header("Sound")]
    public AudioClip startDragSound;
    public AudioClip dragingToolSound;
    public AudioClip endDragSound;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string endDragSoundPath;

    public Image tool_default_Image;
    public Sprite tool_used_sprite;

    [SerializeField] protected UnityEvent m_OnToolStart = new UnityEvent();
    [SerializeField] protected UnityEvent m_OnToolEnd = new UnityEvent();
    [SerializeField] protected bool keepStatus;

    /// <summary>
    /// This is static, so every BaseTool subclass shares one value; nothing in this class assigns
    /// it.
    /// </summary>
    protected static BaseTool currentTool;

    protected UGUIDrag m_drag;
    protected Sprite m_tool_default_sprite;
    /// <summary>
    /// This is the id of the looping drag sound from AudioManager.PlayMusic, and StopSounds clears
    /// it so the sound is stopped only once.
    /// </summary>
    protected string m_dragingToolSoundId;

    public float Progress { get; protected set; }

    Quaternion m_defaultRotation;

    protected virtual void Start()
    {
        m_defaultRotation = transform.localRotation;
        // With no image assigned, the tool falls back to an Image on its own object; with neither,
        // no default sprite is saved.
        if (tool_default_Image == null)
        {
            tool_default_Image = GetComponent<Image>();
        }
        if (tool_default_Image)
        {
            m_tool_default_sprite = tool_default_Image.sprite;
        }

        m_drag = GetComponent<UGUIDrag>();
        if (m_drag)
        {
            m_drag.onBeginDrag += OnDragToolBegin;
            m_drag.onDrag += OnDragTool;
            m_drag.onEndDrag += OnDragToolEnd;
            m_drag.onBackTweenOver += OnDragToolTweenOver;
        }
        // UpdateLock runs after m_drag is found, because it enables or disables that drag
        // component.
        UpdateLock();
    }

    /// <summary>Locked until bought, or for 24 hours after a rewarded video.</summary>
    public bool IsLocked()
    {
        return isLocked && !UnlockManager.instance.GetToolUnlockStatus(this);
    }

    void UpdateLock()
    {
        bool locked = IsLocked();
        if (lockIcon)
        {
            lockIcon.SetActive(locked);
        }
        if (m_drag)
        {
            m_drag.enabled = !locked;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The lock is checked again on every click, because the unlock status may have changed
        // since Start.
        UpdateLock();
        if (!IsLocked())
        {
            OnClickTool();
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        PluginManager.Instance.adsPlugin.ShowRewardedVideo(rewarded =>
        {
            if (rewarded)
            {
                UnlockManager.instance.SaveToolUnlock(this);
                UpdateLock();
            }
        });
    }

    protected virtual void OnClickTool()
    {
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        // An assigned clip takes precedence over the path; when both are empty, no sound is
        // played.
        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }
        else if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
    }

    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
    }

    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }
        else if (!string.IsNullOrEmpty(endDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
        }
        // The end sound is started before the drag loop is stopped, so the two calls do not
        // interfere.
        StopSounds();
    }

    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
    }

    public virtual void ResetStatus()
    {
    }

    public virtual void InitStatus()
    {
    }

    /// <summary>The chosen tool swings to and fro.</summary>
    protected void PlayRotateAnim()
    {
        // DOKill stops any running swing first; otherwise a new tween would stack on the old one
        // and start from a tilted angle.
        transform.DOKill();
        transform.localRotation = m_defaultRotation;
        // Loops -1 with Yoyo repeats forever, turning to 15 degrees in 0.3 s and then back again.
        transform.DOLocalRotate(new Vector3(0, 0, 15f), 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    public void ResetAnim()
    {
        // This stops the swing from PlayRotateAnim and puts the tool back at the rotation saved in
        // Start.
        transform.DOKill();
        transform.localRotation = m_defaultRotation;
    }

    protected void StopSounds()
    {
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
    }
}
