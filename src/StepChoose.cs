/*
 * Runs a choosing step: a scroll bar of mold icons slides in, and each icon click stores the
 * choice in static fields that later steps read. The first click alone shows the next button and
 * attaches its handler, which activates the next step, slides the bar out and, half a second
 * later, completes the step and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StepChoose : StepBase
{
    public RectTransform rainBowMoldScrollBar;
    public Transform nextstep;
    public static string ChooseName;
    public float Startposion;
    private bool _isMoldClicked;
    public static int MoldIndex = 1;

    IEnumerator Start()
    {
        ShowRainbowMoldScrollBar(true);
        yield return new WaitForSeconds(0.5f);
    }

    public void OnRainbowMoldIconClicked(GameObject go)
    {
        var index = go.GetIndexInParent() + 1;
        // Keeps the name minus its first four characters, so abcd7 gives 7; a name shorter than
        // four characters throws.
        ChooseName = go.name.Substring(4);
        MoldIndex = index;
        if (!_isMoldClicked)
        {
            _isMoldClicked = true;
            showNextButton();
            _nextButtonClick += () =>
            {
                if (nextstep != null)
                {
                    nextstep.gameObject.SetActive(true);
                }
                StartCoroutine(Dismiss());
            };
        }
    }


    public void ShowRainbowMoldScrollBar(bool show)
    {
        if (show)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1, 0);
            rainBowMoldScrollBar.gameObject.SetActive(true);
            // Overshoots 200 units right over 4 seconds, then settles back at Startposion and
            // scrolls the content to x 0.
            rainBowMoldScrollBar.DOAnchorPosX(Startposion + 200f, 4f).OnComplete(delegate()
            {
                rainBowMoldScrollBar.DOAnchorPosX(Startposion, 1f);
                rainBowMoldScrollBar.GetComponent<ScrollRect>()
                    .content.DOAnchorPosX(0f, 1f)
                    .SetDelay(0.15f);
            }
            );
        }
        else
        {
            rainBowMoldScrollBar.DOAnchorPosX(768, 0.5f).OnComplete(() =>
            {
                rainBowMoldScrollBar.gameObject.SetActive(false);
            }).SetDelay(0.35f);
        }
    }

    IEnumerator Dismiss()
    {
        ShowRainbowMoldScrollBar(false);
        yield return new WaitForSeconds(0.5f);
        stepDone();
        Destroy(gameObject);
    }
}
