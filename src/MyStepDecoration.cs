/*
 * Drives one decoration step for a layered food: Start wires the three DrawItem click events,
 * slides in the decoration bar and sets the bottom, centre and top sprites from static URLs that
 * other scenes fill in. A category button enables only the matching DrawItem collider, and an icon
 * button sets that item's displayIndex and shows a tap hint. The first draw click shows the next
 * button, which runs OnNextStep. OnNextStep lowers the top layer, captures the base and decoration
 * layers into the next step's sprites and painters, hides the bar, schedules stepDone and calls
 * Myfun, which resets the static selections and deactivates this object.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class MyStepDecoration : StepBase
{

	public DrawItem drawChesse;
	public DrawItem drawMeat;
	public DrawItem drawVegetable;
	public Transform BugerDown;
	public Transform BugerCenter;
	public Transform BugerUp;

	public Transform stepeat;

	public ScreenCaptureRect decorationCapture;


	[Space]
	public SpriteRenderer nextStepBaseDisplay;
	public SpriteRenderer nextStepDecorationDisplay;

	[Space]
	public RenderTexturePainter eatStepBasePainter;
	public RenderTexturePainter eatStepDecorationPainter;

	[Space]
	public Transform iceBase;
	public Transform chocolateBase;
	public Transform decorationBase;
	[Space]
	public Transform ice;
	[Space]
	public RectTransform decorationBar;
	public RectTransform decorationContent;

	/// <summary>
	/// isDecorated makes sure OnNextStep is added to _nextButtonClick only on the first draw click;
	/// suhsi2_3 records that InitHubger took the branch with neither URL set, which OnNextStep
	/// checks before lifting child 4 of child 1.
	/// </summary>
	bool isDecorated = false;
	bool suhsi2_3 = false;

	public Transform food1;  //父物体
	public RectTransform ClearButton;
	void Start()
	{
		drawChesse.OnClick += onDecorationClick;
		drawMeat.OnClick += onDecorationClick;
		drawVegetable.OnClick += onDecorationClick;
		ShowDecorationBar(true);
		InitHubger ();
	}
		
    public void InitHubger()
    {
		// The two URL checks run independently, so if both are set the sushi1URL block runs second
		// and replaces both URLs and also moves and scales the layers.
		if (BurgerCutView.BugerURL != null) {
			BugerUp.gameObject.SetActive (true);
            CharacterSceneScript.Buger = true;
			BugerDown.GetComponent<DynamicAsset> ().url = BurgerCutView.BugerURL;
			BugerUp.GetComponent<DynamicAsset> ().url = BurgerCutView.BugerURL_U;
		} 

		if (CookRice.sushi1URL != null) {
			BugerUp.gameObject.SetActive (true);
			BugerDown.GetComponent<DynamicAsset> ().url = CookRice.sushi1URL;
			BugerUp.GetComponent<DynamicAsset> ().url = CookRice.sushi1URL;
			BugerDown.localPosition = new Vector3 (0, -0.26f, 0);
			BugerDown.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
			BugerUp.localScale = new Vector3 (1.5f, 1.5f, 1.5f);

		} 
		// Only runs when neither static URL is set; children are found by sibling index, so
		// reordering children 3 and 4 under child 1 in the hierarchy changes which objects these
		// tweens move.
		if (CookRice.sushi1URL == null && BurgerCutView.BugerURL == null) {
			transform.GetChild (1).GetChild (3).localScale = new Vector3 (1.3f, 1.3f, 1.3f);
			transform.GetChild (1).GetChild (4).localScale = new Vector3 (1.3f, 1.3f, 1.3f);
			transform.GetChild (1).GetChild (3).DOLocalMove (new Vector3 (0, 0, 0), 0.5f);
			transform.GetChild(1).GetChild(4).DOLocalMove(new Vector3(0,10, 0), 0.5f).OnComplete(()=>{transform.GetChild(1).GetChild(4).gameObject.SetActive(true);}) ; 
			suhsi2_3 = true;
			foreach (SpriteRenderer children in transform.GetChild (1).GetChild (4).GetComponentsInChildren<SpriteRenderer> ()) {
				children.sortingOrder = 3;
			}
			// Issushi2 and Issushi3 are tested separately, so both blocks run when both are true;
			// Issushi2 also sets CharacterSceneScript.ISsushi2 and settles child 3 at y -0.24,
			// while Issushi3 turns child 4 by 180 degrees on z.
			if (BurgerScene.Issushi2) {
				CharacterSceneScript.ISsushi2 = true;
				transform.GetChild (1).GetChild (3).DOLocalRotate (new Vector3 (0, 0, 0), 0.1f);
				transform.GetChild (1).GetChild (3).DOLocalMove (new Vector3 (0, -0.24f, 0), 0.5f).OnComplete(()=>{
					transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
					transform.GetChild(1).GetChild(4).gameObject.SetActive(true);
				});  
				transform.GetChild (1).GetChild (4).DOLocalRotate (new Vector3 (0, 0, 0), 0.1f);
				transform.GetChild (1).GetChild (3).GetChild (4).gameObject.SetActive (false);
			} 
			if (BurgerScene.Issushi3) {
				transform.GetChild (1).GetChild (4).DOLocalRotate (new Vector3 (0, 0, 180), 0.1f);
				transform.GetChild (1).GetChild (3).DOLocalRotate (new Vector3 (0, 0 , 0), 0.1f);
				transform.GetChild (1).GetChild (3).DOLocalMove (new Vector3 (0, 0, 0), 0.5f).OnComplete(()=>{
					transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
					transform.GetChild(1).GetChild(4).gameObject.SetActive(true);
				});  
				transform.GetChild (1).GetChild (3).GetChild (4).gameObject.SetActive (false);
			} 



		}
		// Runs after every branch, so the centre layer always takes CookMeat.MeatURL.
		BugerCenter.GetComponent<DynamicAsset> ().url = CookMeat.MeatURL;
    }



    /// <summary>
    /// Resets the static choices read by InitHubger, so the next visit to this step does not reuse
    /// the previous selection.
    /// </summary>
    void ClearHanbao()
    {
        BurgerCutView.BugerURL = null;
        CookRice.sushi1URL = null;
        BurgerScene.Issushi2 = false;
        BurgerScene.Issushi3 = false;

    }
    void onDecorationClick()
	{
		if(!isDecorated)
		{
			showNextButton();
			_nextButtonClick += OnNextStep;
		}

        isDecorated = true;
		Messenger.DispatchEvent("EVENT_HIDE_TAP");


	}
		

	/// <summary>
	/// The captures wait for the top layer's one-second X tween to finish, so the images include
	/// the layer in its final place.
	/// </summary>
	public void OnNextStep()
	{
		if (suhsi2_3) {
			transform.GetChild(1).GetChild(4).DOLocalMove (new Vector3(0, 1.2f, 0), 0.5f);
		}
		ClearButton.gameObject.SetActive (false);
		BugerUp.DOLocalMoveY(1.1f, 1f);
		BugerUp.DOLocalMoveX(0f, 1f).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall",1f);
			decorationCapture.ClearAllCaptureTarget();
			// Each Capture writes to whatever outPutSprite and outPutPainter hold at that moment,
			// so the outputs must be assigned before each call; ClearAllCaptureTarget also lets
			// the new outputs get their one-time screen scaling.
			decorationCapture.AddCaptureTarget(iceBase);
			decorationCapture.outPutSprite = nextStepBaseDisplay;
			decorationCapture.outPutPainter = eatStepBasePainter;
			decorationCapture.Capture();
			decorationCapture.ClearAllCaptureTarget();
			decorationCapture.AddCaptureTarget(chocolateBase);
			decorationCapture.AddCaptureTarget(decorationBase);
			decorationCapture.outPutSprite = nextStepDecorationDisplay;
			decorationCapture.outPutPainter = eatStepDecorationPainter;
			decorationCapture.Capture();
			decorationCapture.ClearAllCaptureTarget();
			ShowDecorationBar(false);
            // Myfun deactivates this object, which would stop a coroutine, so the delay is a tween.
            DOTween.Sequence().AppendInterval(0.1f).OnComplete(stepDone);
            Myfun();
                  
		});	

	}
    /// <summary>
    /// Moves chocolateBase and decorationBase under food1, so they follow that parent instead of
    /// this object, which is deactivated a few lines later.
    /// </summary>
    public void Myfun()
    {
        ClearHanbao();
        AudioManager.Instance.PlaySoundEffect("Sounds/Claps",1f);
        chocolateBase.SetParent(food1);
        decorationBase.SetParent(food1);
        Tobox.IsDisPlaySave = true;

        iceBase.gameObject.SetActive(false);
        decorationBase.gameObject.SetActive(false);
        stepeat.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
        ClearButton.gameObject.SetActive(false);
    }
   public void DisplayClear()
    {
        // Slides the clear button's anchored X to -63 over one second.
        ClearButton.DOAnchorPosX(-63f ,1.0f);
       
    }
    public void MyClear()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button",1f);    
        // GetComponentsInChildren includes chocolateBase itself, so if chocolateBase has its own
        // SpriteRenderer it is destroyed along with the drawn pieces; Destroy is deferred, so the
        // loop over the array is not affected.
        foreach (SpriteRenderer children in chocolateBase.GetComponentsInChildren<SpriteRenderer>())
        {
            GameObject.Destroy(children.transform.gameObject);
        }
    }
	IEnumerator callStepDone()
	{
		yield return new WaitForSeconds(0.1f);
		stepDone();
	}


	public void OnVegetableClick(GameObject go)
	{
		// The index from GetIndexInParent is raised by one, so a value of 2 gives displayIndex 3;
		// the category handler below passes its index without this shift.
		int index = DisplayGameObjects.GetIndexInParent(go) + 1;
		drawVegetable.displayIndex = index;
		Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawVegetable.transform.position);
  
	}

	public void OnDecorationChesseClick(GameObject go)
	{
		int index = DisplayGameObjects.GetIndexInParent(go) + 1;
		drawChesse.displayIndex = index;
		Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawChesse.transform.position);
	}

	public void OnMeatIconClick(GameObject go)
	{
		int index = DisplayGameObjects.GetIndexInParent(go) + 1;
		drawMeat.displayIndex = index;
		// The meat hint is placed one unit above the item, unlike the other two hints.
		Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawMeat.transform.position + new Vector3(0, 1, 0));
	}


	public void ShowDecorationBar(bool show)
	{
		if(show)
		{
			decorationBar.gameObject.SetActive(true);
			// Showing slides the bar to Y 135 over 0.75 s, then after another 0.15 s scrolls the
			// content to X 0; hiding waits 0.35 s, slides to Y -180 and only then deactivates the
			// bar.
			decorationBar.DOAnchorPosY(135f, 0.75f).OnComplete(()=>{
				decorationBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0f, 1f).SetDelay(0.15f);
				AudioManager.Instance.PlaySoundEffect("Vo/Time to decorate",1f);
			});
			AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in",1f);
		}
		else
		{
			decorationBar.DOAnchorPosY(-180f, 0.5f).OnComplete(()=>decorationBar.gameObject.SetActive(false)).SetDelay(0.35f);
		}
	}

	public void OnDecorationCategoryButtonClick(GameObject go)
	{

		// The "sprinkle" category captures with the current targets and outputs before the content
		// changes.
		if (go.name == "sprinkle")
		{
			decorationCapture.Capture();
		}
		int index = DisplayGameObjects.GetIndexInParent(go);
	
		print(index);
        decorationContent.GetComponent<DisplayGameObjects>().ChangeDisplayWithIndex(index);
		decorationContent.DOAnchorPosX(0f, 0.3f);

		// All three colliders are disabled first, so exactly one stays enabled for "cheese",
		// "vegetable" or "meat", and none for any other name.
		drawMeat.GetComponent<Collider2D>().enabled = false;
		drawVegetable.GetComponent<Collider2D>().enabled = false;
		drawChesse.GetComponent<Collider2D>().enabled = false;

		if (go.name == "cheese")
		{
			drawChesse.GetComponent<Collider2D>().enabled = true;
		}
		else if (go.name == "vegetable")
		{
			drawVegetable.GetComponent<Collider2D>().enabled = true;
		}
		else if (go.name == "meat")
		{
			drawMeat.GetComponent<Collider2D>().enabled = true;
		}


		Messenger.DispatchEvent("EVENT_HIDE_TAP");


	}

	public void Dismiss()
	{
		Destroy(this.gameObject);
	}



}
