/*
 * Clears a set of water-spot objects as a shower tool is dragged over them. On each drag frame,
 * any spot within clearRadius of the drag target shrinks to zero over 0.25 seconds and is then
 * destroyed, and Progress is recomputed from how many spots still exist. Shower particles run from
 * drag start until the drag's return tween ends, and onRemoveComplete fires once no spot remains.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class WaterCleanTool : BaseTool
{
    public ParticleSystem showerParticle;
    public Transform[] foamAddContainers;
    public Transform[] WaterItems;
    public AudioClip removeWaterSound;
    public string removeWaterSoundPath;
    /// <summary>
    /// Compared with Vector2.Distance, so only x and y count: with the default 0.2, a spot's center
    /// must be within 0.2 world units of the drag target.
    /// </summary>
    public float clearRadius = 0.2f;
    public UnityEvent onRemoveComplete;
    public UnityEvent onUsing;

    protected override void OnDragToolBegin (UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin (drag, eventData);
        if (showerParticle) {
            showerParticle.Play ();
        }
        FoamTool.DisableCurrentFoamTool ();
        this.m_OnToolStart.Invoke ();
    }

    protected override void OnDragTool (UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool (drag, eventData);

        for (int i = 0; i < WaterItems.Length; i++) {
            Transform t = WaterItems [i];
            // A spot that is already shrinking is not hit again.
            if (t == null || DOTween.IsTweening (t)) {
                continue;
            }
            if (Vector2.Distance (drag.dragTarget.position, t.position) < clearRadius) {
                // The looping drag sound starts only once, on the first spot hit. The clip wins
                // over the path when both are set.
                if (m_dragingToolSoundId == null) {
                    if (dragingToolSound) {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic (dragingToolSound);
                    } else if (!string.IsNullOrEmpty (dragingToolSoundPath)) {
                        m_dragingToolSoundId = AudioManager.Instance.PlayMusic (dragingToolSoundPath);
                    }
                }

                if (removeWaterSound) {
                    AudioManager.Instance.PlaySoundEffect (removeWaterSound);
                } else if (!string.IsNullOrEmpty (removeWaterSoundPath)) {
                    AudioManager.Instance.PlaySoundEffect (removeWaterSoundPath);
                }

                t.DOScale (0, 0.25f).OnComplete (delegate {
                    Destroy (t.gameObject);
                });
            }
        }
        onUsing.Invoke ();
        // Destroyed spots read as null only after their 0.25-second shrink ends, so Progress
        // trails the hits. With 4 spots and 1 destroyed, Progress is 1 - 3/4 = 0.25.
        bool wasComplete = Progress >= 1;
        Progress = 1 - WaterItems.Where (t => t != null).Count () * 1.0f / (WaterItems.Length);
        if (WaterItems.Where (t => t != null).Count () == 0 && !wasComplete) {
            onRemoveComplete.Invoke ();
            StopSounds ();
        }

    }

    protected override void OnDragToolEnd (UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd (drag, eventData);
        m_OnToolEnd.Invoke ();
    }

    protected override void OnDragToolTweenOver (UGUIDrag drag)
    {
        base.OnDragToolTweenOver (drag);
        if (showerParticle) {
            showerParticle.Stop ();
        }
    }
    #region implemented abstract members of BaseTool

    public override void ResetStatus ()
    {
    }

    public override void InitStatus ()
    {
    }
    #endregion
}
