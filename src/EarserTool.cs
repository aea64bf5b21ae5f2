/*
 * Erases on a set of RenderTexturePainter canvases while the tool is dragged. Each drag step
 * projects the trigger point to screen space with the main camera and passes it to Drawing on
 * every initialized painter, and drag end calls EndDraw on them. The particle plays from drag
 * begin until the tool's return tween finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EarserTool : BaseTool
{
   
    [Space]
    [Header("Earser Tool")]
    public RenderTexturePainter[] painterCanvas;

    public ParticleSystem dragingParticle;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (dragingParticle) dragingParticle.Play();
        
        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        // Uses dragTarget when no trigger point is set.
        var triggerPos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;

        foreach (var paintBrush in painterCanvas)
        {
            // Painters not yet initialized are skipped, both here and at drag end.
            if (paintBrush.isInited)
            {
                paintBrush.Drawing(Camera.main.WorldToScreenPoint(triggerPos.position), null, false);
            }
        }

    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        foreach (var paintBrush in painterCanvas)
        {
            if (paintBrush.isInited)
            {
                paintBrush.EndDraw();
            }
        }
        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (dragingParticle) dragingParticle.Stop();
    }

    public override void ResetStatus()
    {

    }

    public override void InitStatus()
    {

    }
}
