/*
 * Decoration step. Category buttons pick which drawing tool (sprinkle, candy or fruit) takes
 * input, by turning on only that tool's collider. Icon clicks set the chosen tool's item index and
 * show a tap hint at it. The first decoration placed with any tool shows the next button. On next,
 * the iceBase layer is captured into one sprite/painter pair, and the chocolate and decoration
 * layers together into another, for later steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class StepDecoration : StepBase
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

    /// <summary>
    /// Set by the first decoration, so OnNextStep is added to the next button only once.
    /// </summary>
    bool isDecorated;

    void Start()
    {
        // Each tool is optional here; a missing one simply never triggers onDecorationClick.
        if (drawSprinkle != null)
        {
            drawSprinkle.OnClick += onDecorationClick;
        }
        if (drawCandy != null)
        {
            drawCandy.OnClick += onDecorationClick;
        }
		if (drawFruit != null) {
			drawFruit.OnClick += onDecorationClick;
		}
        ShowDecorationBar(true);
    }

    void onDecorationClick()
    {
        if (!isDecorated)
        {
            showNextButton();
            _nextButtonClick += OnNextStep;
        }
        isDecorated = true;
        // Hides the tap hint on every decoration, not only the first.
        Messenger.DispatchEvent("EVENT_HIDE_TAP");
    }

    /// <summary>
    /// Each capture is set up in order: clear the targets, add the layers, set both outputs, then
    /// call Capture. The clear between the two passes keeps iceBase out of the second image. The
    /// last clear leaves the capture with no targets.
    /// </summary>
    public void OnNextStep()
    {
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
        StartCoroutine(callStepDone());
    }
    /// <summary>
    /// Waits 0.1 s after the captures before reporting the step done.
    /// </summary>
    IEnumerator callStepDone()
    {
        yield return new WaitForSeconds(0.1f);
        stepDone();
    }

    public void OnCandyClick(GameObject go)
    {
        // Sibling position counted from 1; the second candy icon gives candyIndex 2.
        int candyIndex = DisplayGameObjects.GetIndexInParent(go) + 1;

        drawCandy.candyIndex = candyIndex;

        Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawCandy.transform.position);
    }

	public void OnDecorationFruitClick(GameObject go)
	{
		int itemIndex = DisplayGameObjects.GetIndexInParent(go) + 1;

		drawFruit.displayIndex = itemIndex;

		Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawFruit.transform.position);
	}

    public void OnSprinkleIconClick(GameObject go)
    {
 
        int sprinkleIndex = DisplayGameObjects.GetIndexInParent(go) + 1;
        drawSprinkle.displayIndex = sprinkleIndex;
        // The sprinkle hint is drawn one unit above the tool, unlike the other two.
        Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawSprinkle.transform.position + new Vector3(0, 1, 0));
    }

    public void ShowDecorationBar(bool show)
    {
        if (show)
        {
            decorationBar.gameObject.SetActive(true);
            // The bar slides up to 180 over 0.75 s. Only then does its content scroll to the start
            // and the voice line play.
            decorationBar.DOAnchorPosY(180, .75f).OnComplete(() =>
            {
                decorationBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0, 1).SetDelay(0.15f);
                AudioManager.Instance.PlaySoundEffect("Vo/Time to decorate");
            });
            AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
        }
        else {
            // After a 0.35 s delay the bar slides down to -180, then it is deactivated.
            decorationBar.DOAnchorPosY(-180, .5f).OnComplete(() =>
            {
                decorationBar.gameObject.SetActive(false);
            }).SetDelay(.35f);
        }
    }

    /// <summary>
    /// Picking "sprinkle" first calls Capture with whatever targets and outputs are set at that
    /// moment, then refreshes the sprinkle area.
    /// </summary>
    public void OnDecorationCategoryButtonClick(GameObject go)
    {
        if (go.name == "sprinkle")
        {
            decorationCapture.Capture();
            drawSprinkle.RefreshSprinkleArea();
        }

        // Unlike the icon handlers, this index is counted from 0 and selects the bar's content
        // page.
        int index = DisplayGameObjects.GetIndexInParent(go);
        print(index);
        decorationContent.GetComponent<DisplayGameObjects>().ChangeDisplayWithIndex(index);
        decorationContent.DOAnchorPosX(0, .3f);
        // All three colliders go off, then only the one matching the button name comes back on.
        // Any other name leaves every tool off.
        drawSprinkle.GetComponent<Collider2D>().enabled = false;
        drawCandy.GetComponent<Collider2D>().enabled = false;
        drawFruit.GetComponent<Collider2D>().enabled = false;
        if (go.name=="candy")
        {
            drawCandy.GetComponent<Collider2D>().enabled = true;
        }
        else if (go.name == "sprinkle")
        {
            drawSprinkle.GetComponent<Collider2D>().enabled = true;
        }
        else if (go.name == "fruit")
        {
            drawFruit.GetComponent<Collider2D>().enabled = true;
        }

        Messenger.DispatchEvent("EVENT_HIDE_TAP");
    }

    public void Dismiss()
    {
        Destroy(gameObject);
    }

}
