/*
 * Clears foam made by FoamTool instances while the tool is dragged. InitData totals their foam
 * counts. Each drag step asks every FoamTool to remove foam within clearRadius of the trigger
 * point, and a callback turns the reported remaining count into a cleared fraction.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class FoamCleanTool : BaseTool
{
    [Space]
    [Header("Foam Clean Tool")]
    public ParticleSystem showerParticle;
    public FoamTool[] foamTools;


    public float clearRadius = 0.2f;


    public Action<float> onRemoveFoam;

    public UnityEvent onRemoveComplete;
    public UnityEvent onUsing;

    private int m_FoamCount;


    /// <summary>
    /// Adds onto the current m_FoamCount without resetting it, so it needs to run after foam has
    /// been added and before cleaning starts.
    /// </summary>
    public void InitData()
    {
        for (int i = 0; i < foamTools.Length; i++)
        {
            m_FoamCount += foamTools[i].GetFoamCount();
        }
    }


    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (showerParticle) showerParticle.Play();

        // Deselects any active foam-adding tool so it stops spawning foam during cleaning.
        FoamTool.DisableCurrentFoamTool();

        m_OnToolStart.Invoke();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // Example: a total of 200 with 50 remaining gives 0.25, so onRemoveFoam gets 0.75. At 0
        // remaining, onRemoveComplete fires instead, and it fires again on every later drag step.
        Action<int> action = (int t) =>
        {
            // A zero total means InitData saw no foam; returning here avoids dividing by zero.
            if (m_FoamCount == 0)
            {
                return;
            }

            float result = t * 1f / m_FoamCount;
            Debug.Log(result);
            if (result <= 0.001f)
            {
                onRemoveComplete.Invoke();
                return;
            }

            onRemoveFoam?.Invoke(1f - result);
        };

        for (int i = 0; i < foamTools.Length; i++)
        {
            foamTools[i].RemoveFoam(m_drag.triggerPos.position, clearRadius, action);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        
        m_OnToolEnd.Invoke();
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (showerParticle) showerParticle.Stop();
    }

    public override void ResetStatus()
    {

    }

    public override void InitStatus()
    {

    }
}
