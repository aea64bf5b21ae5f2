/*
 * Cup choice step. The scroll bar slides in on start, and each icon click stores the chosen cup in
 * static fields that later steps read. The first click also wires the next button. Pressing next
 * moves IceWater, shows CookMeat, slides the bar out, then finishes the step and destroys this
 * object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class StepChooseCupMold : StepBase
{
    
    public static int MoldIndex=1;
    public RectTransform rainBowMoldScrollBar;
    public Transform CookMeat;

    
    public static string MeatName;
     bool _isMoldClicked=false;
    public RectTransform IceWater;

    IEnumerator Start()
    {
        ShowRainbowMoldScrollBar(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight");
        yield return new WaitForSeconds(.5f);
    }

    public void OnRainbowMoldIconClicked(GameObject go)
    {
        // The index is 1-based: the third icon under its parent gives MoldIndex 3.
        int index = DisplayGameObjects.GetIndexInParent(go) + 1;
        AudioManager.Instance.PlaySoundEffect(C.GetRandomCup());
       // MeatName keeps the clicked icon's name after its first four characters.
       MeatName= go.name.Substring(4);

        MoldIndex = index;

        // Only the first click adds the next handler, so later clicks change the selection without
        // stacking extra handlers.
        if(!_isMoldClicked)
        {
            _isMoldClicked = true;

            showNextButton();

            _nextButtonClick+=()=>{
                  // IceWater moves to x 2097 over 4 s, then back to 1897 over 1 s.
                  IceWater.DOAnchorPosX(2097, 4).OnComplete (() => {
                      IceWater.DOAnchorPosX (1897, 1);
                    });

                AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                CookMeat.gameObject.SetActive(true);
                StartCoroutine(Dismiss());
            };
        }
    }


    
    public void ShowRainbowMoldScrollBar(bool show)
    {
        if(show)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
            rainBowMoldScrollBar.gameObject.SetActive(true);
            // Slides the bar to x 0 in 0.75 s, then after a 0.15 s delay scrolls its content back
            // to the start over 1 s.
            rainBowMoldScrollBar.DOAnchorPosX(0,0.75f).OnComplete(()=>{
                                    rainBowMoldScrollBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0,1).SetDelay(0.15f);
            });
        }
        else
        {
            // Hiding waits 0.35 s, slides the bar to x 768 over 0.5 s, then deactivates it.
            rainBowMoldScrollBar.DOAnchorPosX(768,0.5f).OnComplete(()=>{
                rainBowMoldScrollBar.gameObject.SetActive(false);
            }).SetDelay(0.35f);
        }
    }
    
    IEnumerator Dismiss()
    {
        ShowRainbowMoldScrollBar(false);
        yield return new WaitForSeconds(0.5f);
        // stepDone runs before the object is destroyed, so the step is reported complete first.
        stepDone();
        Destroy(gameObject);
    }
}
