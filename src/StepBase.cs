/*
 * Base for scene steps that slide tools in and out, wait for a next-button press and report
 * completion. A step arms _nextButtonClick and calls showNextButton. The Messenger click event,
 * listened for only while the step is enabled, runs the armed handlers once and then clears them.
 * stepDone raises onStepDone for whoever owns the step.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

public class StepBase : MonoBehaviour
{
    protected event Action _nextButtonClick;
    public event Action onStepDone;
    void Start()
    {
    }
    protected void OnEnable()
    {
        Messenger.AddListener("EVENT_CLICK_NEXT_BTN", onNextButtonClick);
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener("EVENT_CLICK_NEXT_BTN", onNextButtonClick);
    }
    void onNextButtonClick()
    {
        // Handlers are cleared after one click, so each press needs a fresh subscription.
        if (_nextButtonClick != null)
        {
            _nextButtonClick();
        }
        _nextButtonClick = null;
    }

    protected void showTransform(Transform tform, Action callback = null)
    {
        tform.gameObject.SetActive(true);

        //切换工具时的音效
        if (tform.name.IndexOf("tool") != -1)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        }

        //小刀工具摆放时的vo
        if (tform.name == "tool_knife")
        {
            AudioManager.Instance.PlaySoundEffect("Vo/Be careful. Don't cut your fingers", 1, 1);
        }

        // Objects left of world x = 0 slide 7.68 local units to the right and the others slide
        // left, with an overshoot ease over 1 s.
        if (tform.position.x < 0)
        {
            tform.DOLocalMoveX(7.68f, 1).SetEase(Ease.OutBack).SetRelative().OnComplete
                (
                    () =>
                    {
                        if (callback != null)
                            callback();
                    }
                );
        }
        else
        {
            tform.DOLocalMoveX(-7.68f, 1).SetEase(Ease.OutBack).SetRelative().OnComplete
                (
                    () =>
                    {
                        if (callback != null)
                            callback();
                    }
                );
        }
    }
    protected void hideTransform(Transform tform, bool toRight = true, Action callback = null)
    {
        float toX = toRight ? 7.68f : -7.68f;
        // Destroy takes effect at the end of the frame, after the callback has already run.
        tform.DOLocalMoveX(toX,0.7f).SetEase(Ease.InBack).SetRelative().OnComplete(
            () =>
            {
                Destroy(tform.gameObject);
                if (callback != null)
                    callback();
            });
    }
    protected void showNextButton(){
		Messenger.DispatchEvent("EVENT_SHOW_NEXT_BTN");
	}
    protected void stepDone()
    {
        if (onStepDone != null)
        {
            onStepDone();
        }
    }

    protected void doCompleteScale(Transform tform, Action callBack = null)
    {

        Sequence sbS = DOTween.Sequence();
        // Append returns the sequence, so both SetEase calls set the ease of the whole sequence,
        // and the later OutSine is the one used. The scale rises by 0.1 and comes back over 1.4 s.
        sbS.Append(tform.DOScale(Vector3.one * 0.1f, 0.7f).SetRelative()).SetEase(Ease.InSine);
        sbS.Append(tform.DOScale(-Vector3.one * 0.1f, 0.7f).SetRelative()).SetEase(Ease.OutSine);
        sbS.OnComplete(
        () =>
        {
            if (callBack != null)
                callBack();
        });
    }

    /// <summary>
    /// Runs only when started with StartCoroutine; a null action just ends the wait.
    /// </summary>
    protected IEnumerator delayCallFunction(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        if(action!=null)
            action();
    }
}
