/*
 * Paints on painterCanvas in one of two modes. In DragPen mode it paints while the tool object is
 * dragged. In MouseMove mode a click selects the tool, and Update then paints where the mouse goes
 * while moving a hand image along. BaseTool.currentTool marks the active tool; a second click,
 * ResetStatus or DisableCurrentScribbleTool clears it and fades the hand out. Unless keepStatus is
 * set, ResetStatus also fades the canvas alpha out over 50 frames and disposes the canvas.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 涂抹工具
/// 涂抹开始时采集绘制过的像素位置，涂抹结束后绘制很快就淡化没了(alpha变为0)，但依然存在碰撞区域
/// 关闭该工具时，缓慢淡化
/// </summary>
public class ScribbleTool : BaseTool
{
    public enum ScribbleMode
    {
        /// <summary>
        /// 鼠标直接在屏幕上移动进行绘制
        /// </summary>
        MouseMove,
        /// <summary>
        /// 拖动笔进行绘制
        /// </summary>
        DragPen,
    }

    [Header("Scribble Tool"), Space]

    public ScribbleMode scribbleMode;
    /// <summary>
    /// The source texture comes from sourceTex if set, otherwise from sourceTexPath in
    /// BasePageManager.cacheTexture2D; with neither, the canvas keeps its own.
    /// </summary>
    public RenderTexturePainter painterCanvas;
    public Image hand;
    public Texture2D penTex;
    public Texture2D sourceTex;
    public string sourceTexPath;

    public float penScale = 1f;

    /// <summary>
    /// The hand's local position at Start in MouseMove mode, restored each time the tool is
    /// selected.
    /// </summary>
    Vector3 m_cacheHandPos;

    protected override void Start()
    {
        base.Start();

        if (scribbleMode == ScribbleMode.MouseMove)
        {
            m_cacheHandPos = hand.transform.localPosition;
        }
    }

    /// <summary>
    /// Set once the pointer moves more than 10 pixels from the press point; painting and the
    /// looping drag sound wait for it, and release clears it.
    /// </summary>
    bool m_isMouseMoved = false;
    Vector3 m_mousePressPos;

    /// <summary>
    /// In MouseMove mode a first click selects the tool and a second click deselects it; DragPen
    /// ignores clicks.
    /// </summary>
    protected override void OnClickTool()
    {
        base.OnClickTool();
        if (scribbleMode == ScribbleMode.DragPen)
        {
            return;
        }

        /// 点击的不是当前工具则回收当前工具
        if (currentTool != null && currentTool is ScribbleTool)
        {
            currentTool.ResetAnim();
        }
        /// 此时处于第一点击，工具进入使用状态
        if (this != currentTool)
        {
            PlayRotateAnim();
            currentTool = this;
            if (sourceTex)
            {
                painterCanvas.sourceTexture = sourceTex;
            }
            else if (!string.IsNullOrEmpty(sourceTexPath))
            {
                painterCanvas.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath];
            }
            // Brush size and pen texture are set before Init and again after, so both new and
            // already initialised canvases use the current values.
            if (!painterCanvas.isInited)
            {
                painterCanvas.brushScale = penScale;
                painterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
                painterCanvas.Init();
            }

            painterCanvas.brushScale = penScale;
            painterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
            painterCanvas.isErase = false;
            hand.gameObject.SetActive(true);
            // Moved to last sibling because Update only moves the hand while it is the last child
            // of its parent.
            hand.transform.SetAsLastSibling();

            // Kills any running fade-out first, so its OnComplete cannot deactivate the hand after
            // it is shown.
            hand.DOKill();
            hand.transform.localPosition = m_cacheHandPos;
            hand.color = new Color(1, 1, 1, 0);
            hand.DOFade(1f, 0.5f);
        }
        else
        {
            /// 此时处于第二次点击，工具准备回收
            currentTool = null;
            if (hand)
            {
                hand.DOKill();
                hand.DOFade(0f, 0.5f).OnComplete(() =>
                {
                    hand.gameObject.SetActive(false);
                });
            }
        }
    }

    /// <summary>
    /// Static: acts on whichever ScribbleTool is current and does nothing when currentTool is null
    /// or another tool type; ResetAnim runs only for MouseMove tools.
    /// </summary>
    public static void DisableCurrentScribbleTool()
    {
        if (currentTool != null && currentTool is ScribbleTool)
        {
            ScribbleTool tool = currentTool as ScribbleTool;
            if (tool.scribbleMode == ScribbleMode.MouseMove)
            {
                tool.ResetAnim();
            }
            if (tool.hand)
            {
                tool.hand.DOKill();
                tool.hand.DOFade(0f, 0.5f).OnComplete(() =>
                {
                    tool.hand.gameObject.SetActive(false);
                });
            }
            currentTool = null;
        }
    }

    /// <summary>
    /// i runs 0, 2, ... 98, so the alpha drops from 1 to 0.02 over 50 frames before Dispose; a
    /// canvas that is not initialised is left alone.
    /// </summary>
    protected IEnumerator FadeOutPaintCanvas()
    {
        if (painterCanvas.isInited)
        {
            for (int i = 0; i < 100; i += 2)
            {
                painterCanvas.canvasAlpha = 1 - i * 0.01f;
                yield return new WaitForEndOfFrame();
            }
            painterCanvas.Dispose();
        }
    }

    public override void ResetStatus()
    {
        if (!keepStatus)
        {
            // Started and stopped by name so a fade already running is stopped before a new one
            // begins.
            StopCoroutine("FadeOutPaintCanvas");
            StartCoroutine("FadeOutPaintCanvas");
        }

        /// 切换工具时回收当前工具
        DisableCurrentScribbleTool();
    }

    public override void InitStatus()
    {
    }

    #region Drag Scribble Mode
    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (scribbleMode == ScribbleMode.DragPen)
        {
            currentTool = this;

            if (sourceTex)
            {
                painterCanvas.sourceTexture = sourceTex;
            }
            else if (!string.IsNullOrEmpty(sourceTexPath))
            {
                painterCanvas.sourceTexture = BasePageManager.cacheTexture2D[sourceTexPath];
            }
            if (!painterCanvas.isInited)
            {
                painterCanvas.brushScale = penScale;
                painterCanvas.penTex = penTex != null ? penTex : painterCanvas.penTex;
                painterCanvas.Init();
            }

            painterCanvas.brushScale = penScale;
            // After Init the pen texture is only replaced when penTex is assigned.
            if (penTex)
            {
                painterCanvas.penTex = penTex;
            }
            painterCanvas.isErase = false;
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // The m_drag check skips painting when no drag component is set.
        if (scribbleMode == ScribbleMode.DragPen && m_drag)
        {
            Transform trsf = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
            painterCanvas.Drawing(Camera.main.WorldToScreenPoint(trsf.position), null, false);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        if (scribbleMode == ScribbleMode.DragPen)
        {
            painterCanvas.EndDraw();
            m_OnToolEnd.Invoke();
        }
    }

    #endregion Drag Scribble Mode

    /// <summary>
    /// Mouse polling runs only in MouseMove mode and only while this tool is currentTool.
    /// </summary>
    void Update()
    {
        if (scribbleMode == ScribbleMode.DragPen)
        {
            return;
        }

        if (currentTool == this)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The press point is kept only while no stroke is in progress.
                if (!m_isMouseMoved)
                {
                    m_mousePressPos = Input.mousePosition;
                }

                m_OnToolStart.Invoke();
                if (startDragSound)
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSound);
                }
                else if (!string.IsNullOrEmpty(startDragSoundPath))
                {
                    AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
                }
            }
            if (Input.GetMouseButton(0))
            {
                // E.g. pressing at (100,100) and moving to (108,106) is exactly 10 pixels, so the
                // stroke has not started yet.
                if (!m_isMouseMoved && Vector3.Distance(Input.mousePosition, m_mousePressPos) > 10)
                {
                    m_isMouseMoved = true;
                    if (dragingToolSound)
                    {
                        // The id of the looping sound is kept so release can stop it.
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, loop: true, playImmediately: false);
                    }
                    else if (!string.IsNullOrEmpty(dragingToolSoundPath))
                    {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, loop: true, playImmediately: false);
                    }
                }

                if (m_isMouseMoved)
                {
                    Vector2 handPos;
                    // With a hand, the mouse is converted into the hand parent's local space, the
                    // hand moves there and paint follows the hand's world position; without a
                    // hand, or if the conversion fails, paint follows the raw mouse position.
                    if (hand && RectTransformUtility.ScreenPointToLocalPointInRectangle(hand.transform.parent as RectTransform, Input.mousePosition, Camera.main, out handPos))
                    {
                        if (hand.transform.GetSiblingIndex() == hand.transform.parent.childCount - 1)
                        {
                            hand.rectTransform.anchoredPosition = handPos;
                            painterCanvas.Drawing(Camera.main.WorldToScreenPoint(hand.transform.position), null, false);
                        }
                    }
                    else
                    {
                        painterCanvas.Drawing(Input.mousePosition, null, false);
                    }
                }
            }
            // A click with no movement ends here without EndDraw or m_OnToolEnd, even though
            // m_OnToolStart fired on press.
            if (Input.GetMouseButtonUp(0))
            {
                if (m_isMouseMoved)
                {
                    if (endDragSound)
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSound);
                    }
                    else if (!string.IsNullOrEmpty(endDragSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
                    }

                    if (!string.IsNullOrEmpty(m_dragingToolSoundId))
                    {
                        AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
                        m_dragingToolSoundId = null;
                    }

                    m_isMouseMoved = false;
                    painterCanvas.EndDraw();
                    m_OnToolEnd.Invoke();
                }
            }
        }
    }
}
