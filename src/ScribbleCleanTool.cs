/*
 * Erases a set of RenderTexturePainter canvases along a dragged tool and counts the check points
 * the tool passes over, playing an optional particle effect while it is dragged. The points are
 * copied into mydata when Progress is 0, and each hit point is overwritten with a far-away
 * coordinate so it counts only once. Progress reaches 1 when m_PaintCount reaches m_CompleteRatio
 * of all points, and onComplete fires on that move.
 */
using System;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine;
/// <summary>
/// 涂抹工具-刷除
/// 被擦除的颜色有alpha衰减效果
/// </summary>
public class ScribbleCleanTool : BaseTool
{
    [Header("Scribble Clean Tool"), Space]

    public ParticleSystem showerParticle;
    public RenderTexturePainter[] painterCanvas;
    public Texture2D penTex;

    public float penScale = 1f;

    public ScribbleCheckData checkData;
    Vector2[] mydata;

    public UnityEvent onComplete;
    public UnityEvent onUsing;

    int m_PaintCount = 0;
    public float m_CompleteRatio = 0.85f;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        // Copies only while Progress is 0, so later drags keep earlier hits; mydata stays null
        // until the first drag begin.
        if (Progress == 0)
        {
            mydata = new Vector2[checkData.checkPoints.Count];
            for (int i = 0; i < checkData.checkPoints.Count; ++i)
            {
                mydata[i] = checkData.checkPoints[i];
            }
        }

        if (showerParticle)
        {
            showerParticle.Play();
        }

        foreach (var item in painterCanvas)
        {
            if (item.isInited)
            {
                item.penTex = penTex != null ? penTex : item.penTex;
                item.brushScale = penScale;
                item.isErase = true;
            }
        }
        // Starting this tool hides and deselects any active ScribbleTool.
        ScribbleTool.DisableCurrentScribbleTool();
        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        Transform trsf = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;

        foreach (var item in painterCanvas)
        {
            // Canvases that are not initialised are not drawn, but they still run the hit test in
            // their own local space; each canvas repeats the test.
            if (item.isInited) item.Drawing(Camera.main.WorldToScreenPoint(trsf.position), null, false);

            Vector3 trsfLocalPos = item.transform.InverseTransformPoint(trsf.position);

            for (int i = 0; i < checkData.checkPoints.Count; ++i)
            {
                Vector2 p = mydata[i];
                // Hit radius is gridSize.x × 0.005 in canvas local units.
                if (Vector2.Distance(trsfLocalPos, p) < checkData.gridSize.x * 0.005f)
                {
                    // The swab sound plays only while the AudioManager object has at most one
                    // child.
                    if (AudioManager.Instance.gameObject.transform.GetChildCount() <= 1)
                    {
                        AudioManager.Instance.PlaySoundEffect("UI/Tools/swab");
                    }
                    ++m_PaintCount;
                    mydata[i] = new Vector2(100000000, 1000000000);
                }
            }
            bool wasComplete = Progress >= 1;
            // E.g. 40 points at ratio 0.85 need 34 hits; 17 hits give Progress 0.5.
            Progress = m_PaintCount / (checkData.checkPoints.Count * m_CompleteRatio);
            if (m_PaintCount >= checkData.checkPoints.Count * m_CompleteRatio && !wasComplete)
            {
                onComplete.Invoke();
            }
            onUsing.Invoke();
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        foreach (var item in painterCanvas)
        {
            if (item.isInited)
            {
                item.EndDraw();
                item.isErase = false;
            }
        }
        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);

        if (showerParticle)
        {
            showerParticle.Stop();
        }
    }

    /// <summary>
    /// Both are empty, so switching tools keeps the hit count and the canvases unchanged.
    /// </summary>
    public override void ResetStatus()
    {
    }

    public override void InitStatus()
    {
    }
}
