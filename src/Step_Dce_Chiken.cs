/*
 * Runs the decoration step: the three drawing tools report clicks, the first of which reveals the
 * next button; the category bar switches which tool accepts input; and OnNextStep captures the
 * decorated food into sprites and painters for later steps, then hands over to the next step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Step_Dce_Chiken : StepBase 
{
	public DrawSprinkle drawSprinkle;
	public DrawCandy drawCandy;
	public DrawItem drawFruit;
	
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
	bool isDecorated;
	public Transform stepfall;
	public Transform nextstep;
	public Transform food5;
	public Transform finger;
	public RectTransform ClearButton;
	public RectTransform save;
	public RectTransform eattip;
	
	// Use this for initialization
	void Start () {
		// Each tool is optional; only the ones that are set get subscribed.
		if(drawSprinkle!=null)
		{
			drawSprinkle.OnClick += onDecorationClick;
		}
		if(drawCandy!=null)
		{
			drawCandy.OnClick += onDecorationClick;
		}
		if(drawFruit!=null)
		{
			drawFruit.OnClick += onDecorationClick;
		}

		ShowDecorationBar(true);
		
	}

	void onDecorationClick()
	{
		// Only the first decoration shows the next button and subscribes OnNextStep, so the
		// handler is added once and runs once per click.
		if(!isDecorated)
		{
			showNextButton();
			_nextButtonClick += OnNextStep;
		}

		isDecorated = true;
		Messenger.DispatchEvent("EVENT_HIDE_TAP");
	}
	
	public void OnNextStep()
	{
		// Targets are cleared before and after each capture, so the base image holds only iceBase
		// and the decoration image holds the chocolate and decoration layers together.
		decorationCapture.ClearAllCaptureTarget();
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
			
			// MyFun deactivates this object, which would stop a coroutine, so the delay is a tween.
			DOTween.Sequence().AppendInterval(0.1f).OnComplete(stepDone);
		MyFun();
	}
	IEnumerator callStepDone()
	{
		yield return new WaitForSeconds(0.1f);
		stepDone();
	}
	
	public void OnCandyClick(GameObject go)
	{
		// Icons map to one-based indices: the first child yields 1.
		int i = DisplayGameObjects.GetIndexInParent(go) + 1;
		drawCandy.candyIndex = i;
		Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP",drawCandy.transform.position);
	}
	
	public void OnDecorationFruitClick(GameObject go)
	{
		int i = DisplayGameObjects.GetIndexInParent(go) + 1;
		
		drawFruit.displayIndex = i;
		Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP",drawFruit.transform.position);
	}
	
	public void OnSprinkleIconClick(GameObject go)
	{
		int i = DisplayGameObjects.GetIndexInParent(go) + 1;
		
		drawSprinkle.displayIndex = i;
		Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP",drawSprinkle.transform.position + new Vector3(0,1,0));
	}



	public void ShowDecorationBar(bool show)
	{
		if(show)
		{
			decorationBar.gameObject.SetActive(true);
			// Slides the bar up to y 180, then scrolls its content to x 0 after 0.15 s and plays
			// the voice prompt.
			decorationBar.DOAnchorPosY(180,0.75f).OnComplete( () =>
			{
				decorationBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0,1).SetDelay( 0.15f );
				AudioManager.Instance.PlaySoundEffect("Vo/Time to decorate",1,0);
			});
			AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in",1,0);
		}else{
			// Hiding waits 0.35 s, slides the bar down to y -180 and only then deactivates it.
			decorationBar.DOAnchorPosY(-180,0.5f).OnComplete( () =>
			{
				decorationBar.gameObject.SetActive(false);
			}).SetDelay(0.35f);
		}
	}


	public void OnDecorationCategoryButtonClick(GameObject go)
	{
		// Before switching to sprinkles, the current decoration is captured and the sprinkle area
		// refreshed.
		if(go.name == "sprinkle")
		{
			decorationCapture.Capture();
			drawSprinkle.RefreshSprinkleArea();
		}
		int index = DisplayGameObjects.GetIndexInParent(go);
		print(index);
		
		decorationContent.GetComponent<DisplayGameObjects>().ChangeDisplayWithIndex(index);
		
		decorationContent.DOAnchorPosX(0,0.3f);

		// All three colliders are turned off, then only the tool matching the button name is
		// turned back on; any other name leaves every tool off.
		drawSprinkle.GetComponent<Collider2D>().enabled = false;
		drawCandy.GetComponent<Collider2D>().enabled = false;
		drawFruit.GetComponent<Collider2D>().enabled = false;
		if(go.name == "candy")
		{
			drawCandy.GetComponent<Collider2D>().enabled = true;
		}else if(go.name == "sprinkle")
		{
			drawSprinkle.GetComponent<Collider2D>().enabled = true;
		}else if(go.name == "fruit")
		{
			drawFruit.GetComponent<Collider2D>().enabled = true;
		}
		
		Messenger.DispatchEvent("EVENT_HIDE_TAP");
	}

	public void Dismiss()
	{
		Destroy(gameObject);
	}
	public void DisPlayClear()
	{
		ClearButton.DOAnchorPosX(-63,1);
		finger.gameObject.SetActive(true);
	}
	public void Clear()
	{

		// Destroys each placed piece under decorationBase that carries a SpriteRenderer.
		foreach(SpriteRenderer sr in decorationBase.GetComponentsInChildren<SpriteRenderer>())
		{
			Destroy(sr.transform.gameObject);
		}
	}
	public void MyFun()
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/Claps",1,0);
		// Moving the bases under food5 keeps them visible when this object is deactivated below.
		iceBase.SetParent(food5);
		decorationBase.SetParent(food5);
		Tobox.IsDisPlaySave = true;
		// DropItem and Rigidbody2D components are removed from everything under food5, including
		// the bases just moved there.
		foreach(DropItem di in food5.GetComponentsInChildren<DropItem>())
		{
			Destroy(di);
		}
		foreach(Rigidbody2D de in food5.GetComponentsInChildren<Rigidbody2D>())
		{
			Destroy(de);
		}
		ClearButton.gameObject.SetActive(false);
		stepfall.gameObject.SetActive(false);
		this.transform.gameObject.SetActive(false);
		
		nextstep.gameObject.SetActive (true);
	}
	public void Hidesave()
	{
		// Swaps the save button for the eat tip.
		save.gameObject.SetActive(false);
		eattip.gameObject.SetActive (true);
	}
	
	
}
