/*
 * Runs a pizza decoration step. Start subscribes to the click events of each assigned drawing
 * component and slides in the decoration bar. The first decoration shows the next button; pressing
 * it hides the bar, reports the step done after a short delay and runs Myfun. Category buttons
 * switch the bar's content and enable the collider of one drawing component at a time, while icon
 * clicks set that component's 1-based display index. Myfun moves the pizza up, captures the base
 * and the decorations into sprites and painters for later steps, moves the result under food4 and
 * switches to the next step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StepDec_4 : StepBase
{
    public DrawSprinkle drawSprinkle;
    public DrawCandy drawCandy;
    public DrawItem drawFruit;
    public DrawItem drawvegetable;
    public DrawItem drawchese;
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
    public Transform pizza;

    [Space]
    public RectTransform decorationBar;
    public RectTransform decorationContent;

    bool isDecorated;
    public Transform LastStep;
    public Transform NextStep;
    public Transform food4;
    public Transform foodDone;
    public RectTransform ClearButton;
    public Transform chees;
    public Transform cuozi;

    // Use this for initialization
    void Start()
    {
        // Each drawing component is optional here; any that is assigned reports its clicks to
        // onDecorationClick.
        if (drawSprinkle != null)
        {
            drawSprinkle.OnClick += onDecorationClick;
        }

        if (drawCandy != null)
        {
            drawCandy.OnClick += onDecorationClick;
        }
        if (drawFruit != null)
        {
            drawFruit.OnClick += onDecorationClick;
        }
        if (drawvegetable != null)
        {
            drawvegetable.OnClick += onDecorationClick;
        }
        if (drawchese != null)
        {
            drawchese.OnClick += onDecorationClick;
        }
        ShowDecorationBar(true);
    }

    void onDecorationClick()
    {
        // The flag makes sure OnNextStep is added to the next-button handlers only once, however
        // many decorations are placed.
        if (!isDecorated)
        {
            showNextButton();
            _nextButtonClick += OnNextStep;
        }
        isDecorated = true;
        Messenger.DispatchEvent("EVENT_HIDE_TAP");
    }

    public void OnNextStep()
    {
        ShowDecorationBar(false);
        // stepDone runs 0.1 seconds later through the coroutine, while Myfun starts its tweens at
        // once.
        StartCoroutine(callStepDone());
        Myfun();
    }
    public void DisPlayClear()
    {
        ClearButton.DOAnchorPosX(-63, 1);
    }
    public void Clear()
    {
        // GetComponentsInChildren without true finds only active renderers, so inactive placed
        // items are not removed.
        foreach (var item in decorationBase.GetComponentsInChildren<SpriteRenderer>())
        {
            Destroy(item.transform.gameObject);
        }
    }
    public void Myfun()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Claps");
        // SetRelative makes both moves go 2.5 units up from their current positions, keeping the
        // pizza and its decorations aligned.
        pizza.DOLocalMoveY(2.5f, 1f).SetRelative(true);
        decorationBase.DOLocalMoveY(2.5f, 1f).SetRelative(true);
        chees.DOLocalMoveX(10f, 1f).OnComplete(()=> 
        {
            // The capture runs twice, each with its own targets and outputs. The first pass
            // captures the ice base alone for the base display and painter. The second captures
            // the chocolate base with the decorations for the decoration display and painter.
            // Clearing before each pass keeps the previous pass's targets out of the image.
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
            // The finished food and the decorations are moved under food4 before this step and
            // LastStep are hidden.
            foodDone.SetParent(food4);
            decorationBase.SetParent(food4);
            Tobox.IsDisPlaySave = true;
            // Only the DropItem components on food4's second child are destroyed, not their
            // objects, so the placed items stay but lose that behaviour.
            foreach (var item in food4.GetChild(1).GetComponentsInChildren<DropItem>())
            {
                Destroy(item);
            }
            gameObject.SetActive(false);
            LastStep.gameObject.SetActive(false);
            NextStep.gameObject.SetActive(true);

        });
        // These colliders are turned off at once, before the tween ends, so no further drawing
        // happens during the move.
        drawSprinkle.GetComponent<Collider2D>().enabled=false;
        drawvegetable.GetComponent<Collider2D>().enabled=false;
        drawchese.GetComponent<Collider2D>().enabled=false;
        ClearButton.gameObject.SetActive(false);
    }
    
    IEnumerator callStepDone()
    {
        yield return new WaitForSeconds(0.1f);
        stepDone();
    }

    public void OnCandyClick(GameObject go)
    {
        // Icon positions become 1-based indices: the first icon in its parent gives 1. The other
        // icon handlers below do the same.
        int index = DisplayGameObjects.GetIndexInParent(go) + 1;
        drawCandy.candyIndex = index;
        Messenger.DispatchEvent("EVENT_SHOW_TAP", drawCandy.transform.position);
    }

    public void OnDecorationFruitClick(GameObject go)
    {
        int index = DisplayGameObjects.GetIndexInParent(go) + 1;
        drawFruit.displayIndex = index;
        Messenger.DispatchEvent("EVENT_SHOW_TAP", drawFruit.transform.position);
    }

    public void OnSprinkleIconClick(GameObject go)
    {
        int index = DisplayGameObjects.GetIndexInParent(go) + 1;
        drawSprinkle.displayIndex = index;
        Messenger.DispatchEvent("EVENT_SHOW_TAP", drawSprinkle.transform.position + Vector3.up);
    }
    public void OndrawvegetableIconClick(GameObject go) 
    {
        int index = DisplayGameObjects.GetIndexInParent(go) + 1;
        drawvegetable.displayIndex = index;
        Messenger.DispatchEvent("EVENT_SHOW_TAP", drawvegetable.transform.position + Vector3.up);
    }
    public void OndrawcheseIconClick(GameObject go)
    {
        int index = DisplayGameObjects.GetIndexInParent(go) + 1;
        drawchese.displayIndex = index;
        // cheescome reads drawchese.displayIndex, so it must run after the index is set.
        cheescome();
        Messenger.DispatchEvent("EVENT_SHOW_TAP", drawchese.transform.position + Vector3.up);
    }
    public void ShowDecorationBar(bool show)
    {
        if (show)
        {
            decorationBar.gameObject.SetActive(true);
            // Showing slides the bar to y 180 over 0.75 seconds, then scrolls its content to x 0
            // after a further 0.15 seconds.
            decorationBar.DOAnchorPosY(180, 0.75f).OnComplete(() =>
            {
                decorationBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0, 1).SetDelay(0.15f);
                AudioManager.Instance.PlaySoundEffect("Vo/Time to decorate");
            });
            AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in");
        }
        else
        {
            // Hiding waits 0.35 seconds, slides the bar to y -180 and deactivates it once the
            // slide ends.
            decorationBar.DOAnchorPosY(-180, 0.5f).OnComplete(() =>
            {
                decorationBar.gameObject.SetActive(false);
            }).SetDelay(0.35f);
        }
    }

    public void OnDecorationCategoryButtonClick(GameObject go)
    {
        if (go.name == "sprinkle")
        {
            // For the sprinkle category, a capture is taken and the sprinkle area is refreshed
            // before the content switches.
            decorationCapture.Capture();
            drawSprinkle.RefreshSprinkleArea();
        }
        // Here the index is 0-based, unlike in the icon handlers, and it selects which group of
        // icons the content shows.
        int index = DisplayGameObjects.GetIndexInParent(go);
        print(index);
        decorationContent.GetComponent<DisplayGameObjects>().ChangeDisplayWithIndex(index);
        decorationContent.DOAnchorPosX(0, 0.3f);
        // All three colliders are switched off, then at most one is switched back on, so only the
        // chosen category draws. The meat category uses drawSprinkle, and any other name leaves
        // all three off.
        drawSprinkle.GetComponent<Collider2D>().enabled = false;
        drawvegetable.GetComponent<Collider2D>().enabled = false;
        drawchese.GetComponent<Collider2D>().enabled = false;
        if (go.name == "cheese")
        {
            drawchese.GetComponent<Collider2D>().enabled = true;
        }
        else if (go.name == "vegetable")
        {
            // Leaving the cheese category slides cuozi and chees away to x 10.
            cheesleave();
            drawvegetable.GetComponent<Collider2D>().enabled = true;
        }else if (go.name == "meat")
        {
            cheesleave();
            drawSprinkle.GetComponent<Collider2D>().enabled = true;
        }
        Messenger.DispatchEvent("EVENT_HIDE_TAP");
    }

    public void cheescome()
    {
        // chees starts sliding in only once cuozi arrives; its image is set at once from the
        // current cheese displayIndex.
        cuozi.DOLocalMoveX(0.38f, 1f).OnComplete(()=> 
        {
            chees.DOLocalMoveX(-0.62f, 1f);
        });
        chees.GetComponent<DynamicAsset>().url = "pizzacone/11/cheese0/cheese0_" + drawchese.displayIndex + ".png";
    }
    public void cheesleave()
    {
        cuozi.DOLocalMoveX(10f, 1f);
        chees.DOLocalMoveX(10f, 1f);
    }
    public void Dismiss()
    {
        Destroy(gameObject);
    }

}
