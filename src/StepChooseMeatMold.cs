/*
 * Shows a scrolling bar of meat icons and stores the chosen icon in static fields. The static
 * fields outlive this object, which destroys itself at the end. The next button appears after the
 * first pick. Pressing it hides the bar, activates CookMeat, reports the step done and destroys
 * this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class StepChooseMeatMold : StepBase {
	 
	public RectTransform rainBowMoldScrollBar;
	public Transform CookMeat;
	public static string MeatName;
	/// <summary>
	/// Index of the chosen icon in its parent, counted from 1. It is 1 until a pick is made.
	/// </summary>
	public static int MoldIndex = 1;
	// Use this for initialization
	bool _isMoldClicked;
	IEnumerator Start () {
		ShowRainbowMoldScrollBar (true);
        AudioManager.Instance.PlaySoundEffect("VO/Now, choose your favorite meat to grill");
        yield return new WaitForSeconds (0.5f);

	}
	public void OnRainbowMoldIconClicked(GameObject go)
	{
		// Sibling position counted from 1, so the third icon gives 3.
		int moldIndex = DisplayGameObjects.GetIndexInParent(go) + 1;
		// Takes the single character at position 4 of the icon's name. For an icon named "iconX"
		// this gives "X". A name shorter than five characters throws here.
		MeatName = go.name.Substring(4,1);
		MoldIndex = moldIndex;
		AudioManager.Instance.PlaySoundEffect(C.GetRandomMeat());

		// Later clicks still change the selection but do not add the handler again.
		if (!_isMoldClicked)
		{
			_isMoldClicked = true;
			showNextButton();

			_nextButtonClick += () =>
			{
                AudioManager.Instance.PlaySoundEffect(C.GetRandomCup());
                CookMeat.gameObject.SetActive(true);
				StartCoroutine(Dismiss());
				rainBowMoldScrollBar.gameObject.SetActive(false);
				

			};
		}
    }

	public void ShowRainbowMoldScrollBar(bool show){
		if (show) {

            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");

            rainBowMoldScrollBar.gameObject.SetActive (true);
			// Slides the bar to 1800 over four seconds. It then settles at 1600 and scrolls its
			// content back to the start.
			rainBowMoldScrollBar.DOAnchorPosX(1800,4).OnComplete(()=>{
                rainBowMoldScrollBar.DOAnchorPosX(1600, 1);
                rainBowMoldScrollBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0, 1).SetDelay(0.15f);
			});
		} else
			rainBowMoldScrollBar.DOAnchorPosX (768, 0.5f).OnComplete (() => {
				rainBowMoldScrollBar.gameObject.SetActive (false);
			}).SetDelay(0.35f);
	}

	/// <summary>
	/// Starts the hide tween, waits 0.5 s, reports the step done and destroys this object.
	/// </summary>
	IEnumerator Dismiss(){
		ShowRainbowMoldScrollBar (false);
		yield return new WaitForSeconds (0.5f);
		stepDone ();
		Destroy (gameObject);
	}
}
