/*
 * Runs an eating step in which a fixed list of items is eaten one at a time. Start subscribes to
 * each item's completion event, picks box and sticker images from choices stored statically by
 * earlier steps, fits three mask transforms to the screen resolution and, after a second, shows
 * the tap prompt. Only the current item has eating enabled and is the single capture target, and
 * each completion advances to the next. After the last item the next button, which loads the map
 * scene, and an eat-again panel appear; eat-again restores every item and starts over from the
 * first.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StepEatFood : StepBase
{
    /// <summary>
    /// Eating order; each element needs TapEat and RenderTexturePainter components, and the array
    /// must not be empty because ResetTapEat reads element 0.
    /// </summary>
    public Transform[] eatItems;
    /// <summary>
    /// Index of the item being eaten; it equals eatItems.Length once all are done.
    /// </summary>
    int currentEatIndex;
    /// <summary>
    /// The one TapEat whose enableEat is true, switched off before the next one is enabled.
    /// </summary>
    TapEat nowTapEat;
    public Transform maskkup;
    public Transform maskdown_5;
    public Transform maskdown_3;
    public Transform maskdown_4;
    public RectTransform eatAgain;
    public RectTransform eattip;
    public RectTransform tapEat;

    /// <summary>
    /// ResetTapEat and NextEatTarget keep the current item as its only capture target.
    /// </summary>
    public ScreenCaptureRect screenCaptureRect;

    private static TweenCallback lf;

    IEnumerator Start()
    {
        ResetTapEat();
        foreach (Transform item in eatItems)
        {
            // Every item reports to onEatDone, which advances the sequence.
            item.GetComponent<TapEat>().onEateDone += onEatDone;
        }
        if (maskkup != null)
        {
            // The sticker image follows StepDec.stikeindex; an index of 2 gives a path ending in
            // stike2.png.
            maskkup.GetComponent<DynamicAsset>().url = "sanwich/7-10/stike/stike" + StepDec.stikeindex + ".png";
            // Integer division gives 0 whenever width is less than height, so this sets portrait
            // defaults; because the checks below are separate ifs, a later exact-resolution match
            // overrides them. At 768x1024 this sets y 0.5, then the 768x1024 block sets y 0.63.
            // Screens at least as wide as tall match none and keep the scene's transform.
            if (Screen.width / Screen.height == 0)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.124f, 0.605f, 0);

            }
            // Same test as above, so on any portrait screen these values replace the previous
            // block's.
            if (Screen.width / Screen.height == 0)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.12f, 0.5f, 0);

            }
            if (Screen.width == 377 && Screen.height == 502)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.124f, 0.605f, 0);

            }
            if (Screen.width == 768 && Screen.height == 1136)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.12f, 0.5f, 0);

            }
            if (Screen.width == 282 && Screen.height == 502)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.12f, 0.5f, 0);

            }
            if (Screen.width == 768 && Screen.height == 1024)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.12f, 0.63f, 0);

            }
            if (Screen.width == 320 && Screen.height == 480)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.12f, 0.5f, 0);

            }
            if (Screen.width == 382 && Screen.height == 573)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.12f, 0.5f, 0);

            }
            if (Screen.width == 322 && Screen.height == 573)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.12f, 0.5f, 0);

            }
            if (Screen.width == 1536 && Screen.height == 2048)
            {
                maskkup.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                maskkup.transform.localPosition = new UnityEngine.Vector3(-2.149f, 0.595f, 0);

            }
        }

        if (maskdown_5 != null)
        {
            // The box image follows StepChoose.ChooseName; a choice of 7 gives box7.png.
            maskdown_5.GetComponent<DynamicAsset>().url = "chiken_nuggets/step9/box" + StepChoose.ChooseName + ".png";
        }

        if (maskdown_3 != null)
        {
            // Portrait default for this mask, overridden below only for 377x502, 768x1024 and
            // 1536x2048.
            if (Screen.width / Screen.height == 0)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.45f, -0.65f, 0);

            }
            if (Screen.width / Screen.height == 0)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.45f, -0.65f, 0);

            }
            if (Screen.width == 377 && Screen.height == 502)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.8f, 0.8f, 0.8f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.35f, -0.67f, 0);

            }
            if (Screen.width == 768 && Screen.height == 1136)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.45f, -0.65f, 0);

            }
            if (Screen.width == 282 && Screen.height == 502)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.45f, -0.65f, 0);

            }
            if (Screen.width == 768 && Screen.height == 1024)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.75f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.31f, -0.72f, 0);

            }
            if (Screen.width == 320 && Screen.height == 480)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.45f, -0.65f, 0);

            }
            if (Screen.width == 382 && Screen.height == 573)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.45f, -0.65f, 0);

            }
            if (Screen.width == 322 && Screen.height == 573)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.7f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.45f, -0.65f, 0);

            }
            if (Screen.width == 1536 && Screen.height == 2048)
            {
                maskdown_3.transform.localScale = new UnityEngine.Vector3(0.78f, 0.7f, 0.7f);
                maskdown_3.transform.localPosition = new UnityEngine.Vector3(-1.39f, -0.76f, 0);

            }
        }


        if (maskdown_4 != null)
        {
            // Portrait default; only 377x502 and 768x1024 get a larger scale below, and 1536x2048
            // has no case here, so it keeps the second portrait block's values.
            if (Screen.width / Screen.height == 0)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.15f, 1.02f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.01f, -0.02f, 0);

            }
            if (Screen.width / Screen.height == 0)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.15f, 1.02f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.01f, -0.03f, 0);

            }
            if (Screen.width == 377 && Screen.height == 502)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.25f, 1.15f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(0, 0.01f, 0);

            }
            if (Screen.width == 768 && Screen.height == 1136)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.15f, 1.02f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.01f, -0.02f, 0);

            }
            if (Screen.width == 282 && Screen.height == 502)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.15f, 1.02f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.01f, -0.03f, 0);

            }
            if (Screen.width == 768 && Screen.height == 1024)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.25f, 1.15f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.03f, -0.03f, 0);

            }
            if (Screen.width == 320 && Screen.height == 480)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.15f, 1.02f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.01f, -0.02f, 0);

            }
            if (Screen.width == 322 && Screen.height == 573)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.15f, 1.02f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.01f, -0.02f, 0);

            }
            if (Screen.width == 382 && Screen.height == 573)
            {
                maskdown_4.transform.localScale = new UnityEngine.Vector3(1.15f, 1.02f, 1f);
                maskdown_4.transform.localPosition = new UnityEngine.Vector3(-0.01f, -0.02f, 0);

            }
        }



        // The tap prompt appears one second after the layout is set.
        yield return new UnityEngine.WaitForSeconds(1f);
        ShowTapEat();
    }

    private void Update()
    {
        // Logs the screen width and height every frame.
        print("宽@@@@@@@" + Screen.width + "高11111111111" + Screen.height);
    }

    /// <summary>
    /// Makes the first item the only one that can be eaten and the only capture target, also
    /// clearing stored transparent percentages; called on start and on eat-again.
    /// </summary>
    void ResetTapEat()
    {
        currentEatIndex = 0;
        if (nowTapEat == null)
        {
            nowTapEat = eatItems[0].GetComponent<TapEat>();
            nowTapEat.enableEat = true;
        }
        else
        {
            // Disables whichever item was current so two items never accept eating at once.
            nowTapEat.enableEat = false;
            nowTapEat = eatItems[0].GetComponent<TapEat>();
            nowTapEat.enableEat = true;
        }
        screenCaptureRect.ClearAllCaptureTarget();
        screenCaptureRect.ClearAllTransparentPercent();
        screenCaptureRect.AddCaptureTarget(eatItems[currentEatIndex].transform);
    }

    public void ShowEatAgain()
    {
        eatAgain.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Burp", 1f, 0);
    }

    public void HideEatAgain()
    {
        eatAgain.gameObject.SetActive(false);
    }


    public void ShowTapEat()
    {
        tapEat.gameObject.SetActive(true);
        // Grows the prompt to full scale with a bounce after a 0.5 second delay, then a second
        // later runs another tween to the same scale with an empty completion.
        tapEat.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate ()
        {
            tapEat.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InBack).SetDelay(1f).OnComplete(delegate ()
            {
            });
        }).SetDelay(0.5f);
    }

    /// <summary>
    /// Called by each item's onEateDone. With three items, the third completion makes
    /// currentEatIndex 3, so the step shows the next button and eat-again panel instead of moving
    /// on.
    /// </summary>
    void onEatDone()
    {
        // The tip is deactivated in the same frame its shrink tween starts.
        eattip.DOScale(new Vector3(0, 0, 0), 1f);
        eattip.gameObject.SetActive(false);
        currentEatIndex++;
        if (currentEatIndex == eatItems.Length)
        {
            showNextButton();
            // Removing before adding keeps a single copy of the handler across repeated eat-again
            // rounds.
            _nextButtonClick -= OnNextButtonClick;
            _nextButtonClick += OnNextButtonClick;
            ShowEatAgain();
        }
        else
        {
            NextEatTarget();
        }

        // currentEatIndex was already advanced, so minus one is the item just finished.
        eatItems[currentEatIndex - 1].GetComponent<TapEat>().ClearPainter();
    }

    /// <summary>
    /// Completes the step, stops every item from being eaten, then starts loading the map scene.
    /// </summary>
    private void OnNextButtonClick()
    {
        stepDone();
        foreach (Transform item in eatItems)
        {
            item.GetComponent<TapEat>().enableEat = false;
        }
        ToScene("MapScene");
        HideEatAgain();
    }

    void ToScene(string scene)
    {
        // Creates a loader only if none is active, so repeated clicks do not start a second scene
        // load.
        if (Loading.current == null)
        {
            Loading load = Instantiate(Resources.Load<Loading>("Loading"));
            load.delay = 0.0f;
            load.nextScene = scene;
        }
    }

    void NextEatTarget()
    {
        // Hands eating from the old item to the new one and makes it the sole capture target;
        // unlike ResetTapEat, transparent percentages are not cleared here.
        nowTapEat.enableEat = false;
        nowTapEat = eatItems[currentEatIndex].GetComponent<TapEat>();
        nowTapEat.enableEat = true;
        screenCaptureRect.ClearAllCaptureTarget();
        screenCaptureRect.AddCaptureTarget(eatItems[currentEatIndex].transform);
    }

    public void OnClickEatAgain()
    {
        HideEatAgain();
        eattip.DOScale(new Vector3(1, 1, 1), 1f);
        eattip.gameObject.SetActive(true);
        // Each painter runs ShowScribbleComplete with erasing off, then erasing is turned back on
        // for the next round.
        foreach (Transform item in eatItems)
        {
            item.GetComponent<RenderTexturePainter>().isErase = false;
            item.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            item.GetComponent<RenderTexturePainter>().isErase = true;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        // Restarts from the first item once the painters are restored.
        ResetTapEat();
    }

    public void OnClicEat()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1f, 0);
        tapEat.gameObject.SetActive(false);
        // Enables the first item's TapEat component itself; its enableEat flag was already set by
        // ResetTapEat.
        eatItems[0].GetComponent<TapEat>().enabled = true;
    }
}
