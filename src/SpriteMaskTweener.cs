/*
 * Tweens a SpriteMask's maskSize from its current value to targetRect, either on Start when IsPlay
 * is set or when play is called, and invokes OnComplete when the tween finishes. Every tween uses
 * this component as its DOTween id, so stop can kill them.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class SpriteMaskTweener : MonoBehaviour
{
    public Rect targetRect;
    public float tweenDelay;
    public float tweenTime = 1;
    public bool IsPlay;
    public SpriteMask mask;
    public UnityEvent OnComplete = new UnityEvent();

    void Start()
    {
        if (IsPlay)
        {
            play();
        }
        if (mask == null)
        {
            mask = GetComponent<SpriteMask>();
        }
    }

    public void play()
    {
        // Waits tweenDelay, then moves linearly to targetRect over tweenTime, reading and writing
        // the mask through getMaskRect and setMaskRect.
        DOTween.To(getMaskRect, setMaskRect, targetRect, tweenTime).SetId(this).SetDelay(tweenDelay).SetEase(Ease.Linear).OnComplete(()=>
        {
            OnComplete.Invoke();
        });
    }

    /// <summary>
    /// Same as play(), but takes its duration and ease from the arguments instead of tweenTime.
    /// </summary>
    public void play(float time, Ease e = Ease.Linear)
    {
        DOTween.To(getMaskRect, setMaskRect, targetRect, time).SetId(this).SetDelay(tweenDelay).SetEase(e).OnComplete(() =>
         {
             OnComplete.Invoke();
         });
    }

    public void stop()
    {
        DOTween.Kill(this);
    }
    Rect getMaskRect()
    {
        return mask.maskSize;
    }

   void setMaskRect(Rect rect)
    {
        mask.maskSize = rect;
    }
}
