/*
 * Lets the player pick a mold icon from a sliding scroll bar and records the choice in static
 * fields that outlive this step. The first click shows the next button and attaches a handler.
 * Pressing next plays a sound, reveals CookMeat and runs Dismiss. Dismiss slides the bar out,
 * waits, reports completion through stepDone and destroys this object.
 */
using System.Collections;
using DG.Tweening;
using IXVATO.C;
using UnityEngine;
using UnityEngine.UI;
public class StepChooseToast : StepBase
{
    public RectTransform rainBowMoldScrollBar;
    public Transform CookMeat;
    /// <summary>
    /// These are static so later steps can still read the choice after this object is destroyed;
    /// the default index is 1.
    /// </summary>
    public static int MoldIndex = 1;
    public  static string MeatName;
    private bool _isMoldClicked = false;
    private IEnumerator Start()
    {
        ShowRainbowMoldScrollBar(true);
        yield return new WaitForSeconds(0.5f);
    }

    public void OnRainbowMoldIconClicked(GameObject go)
    {
        // The stored index is one more than GetIndexInParent returns, so a return of 0 is stored
        // as 1. MeatName drops the first four characters of the icon name, so "abcdXYZ" gives
        // "XYZ"; a name shorter than four characters makes Substring throw.
        int index = DisplayGameObjects.GetIndexInParent(go) + 1;
        MeatName = go.name.Substring(4);
        MoldIndex = index;
        // Later clicks still update the choice but attach no second handler.
        if (!_isMoldClicked)
        {
            _isMoldClicked = true;
            showNextButton();
            _nextButtonClick += () =>
            {
                AudioManager.Instance.PlaySoundEffect(C.GetRandomCup());
                CookMeat.gameObject.SetActive(true);
                StartCoroutine(Dismiss());
            };
        }
    }

    public void ShowRainbowMoldScrollBar(bool show)
    {
        if (show)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
            rainBowMoldScrollBar.gameObject.SetActive(true);
            // Slides the bar in to x 1898 over 0.75 s, then scrolls its content to x 0 over 4 s
            // after a 0.15 s delay.
            rainBowMoldScrollBar.DOAnchorPosX(1898, 0.75f).OnComplete(() => {
                rainBowMoldScrollBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0,4f).SetDelay(0.15f);
            });
        }
        else
        {
            rainBowMoldScrollBar.DOAnchorPosX(768, 0.5f).OnComplete(() => {
                rainBowMoldScrollBar.gameObject.SetActive(false);
                
            }).SetDelay(0.35f);
        }
    }

    private IEnumerator Dismiss()
    {
        ShowRainbowMoldScrollBar(false);
        yield return new WaitForSeconds(0.5f);
        stepDone();
        Destroy(this.gameObject);
    }
}
