/*
 * Runs one scene step in two phases: a spoon is filled from sources named Rice1 to Rice8 and
 * emptied onto other targets, then a tool presses rice in two molds. Start shows CenterSco and
 * slides the spoon in, and yaorich handles each spoon drop. Once all six rice renderers have a
 * sprite, Update shows the Next button; its handler brings in the machine and switches on the mold
 * colliders. RiceCachine then animates each press, advances a stage digit stored in the rice image
 * URLs, and counts finished molds. The fields urlBowl1, MainchePosion and RiceMachineCount carry
 * state from one call to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Steprich2 : StepBase
{
    public Transform spoon;
    public Transform ricemachine;
    public Transform modle1;
    public Transform modle2;
    public Transform breakClingstep;
    public Transform rice1;
    public Transform rice2;
    public Transform rice3;
    public Transform rice1_2;
    public Transform rice2_2;
    public Transform rice3_2;
    public RectTransform CenterSco;
    public GameUIController UI;
    public ParticleSystem RiceOver;
    /// <summary>
    /// Stays true until the Next handler added in Update runs. It gates both the polling in Update
    /// and the chocolate sound.
    /// </summary>
    bool ishow=true;
    int yaorirecount = 0;
    /// <summary>
    /// Holds the "riceN" suffix of the last source the spoon touched. It is used to build the
    /// target's image path when the spoon is emptied.
    /// </summary>
    string urlBowl1;
    /// <summary>
    /// Keeps the slide-in sound to a single play, even if the Next handler runs more than once.
    /// </summary>
    bool once = true;
    /// <summary>
    /// Goes up by one each time a mold moves from stage 2 to stage 3. At 2 the step is complete.
    /// </summary>
    int RiceMachineCount = 0;
    /// <summary>
    /// Offset index for where the next press lands. Values 0, 1 and 2 give -0.7, 0 and +0.7 from
    /// the target's x, and the value is set by the previous press's result.
    /// </summary>
    int MainchePosion = 0;


    void Start()
    {
        StartCoroutine(ShowRichBlow());
    }
    /// <summary>
    /// The check needs all six sprites loaded and ishow still true. The handler it adds sets ishow
    /// to false, so the check stops passing once Next has been pressed.
    /// </summary>
    void Update()
    {
        if (rice1.GetComponent<SpriteRenderer>().sprite != null && rice2.GetComponent<SpriteRenderer>().sprite != null && rice3.GetComponent<SpriteRenderer>().sprite != null
            && rice1_2.GetComponent<SpriteRenderer>().sprite != null && rice2_2.GetComponent<SpriteRenderer>().sprite != null && rice3_2.GetComponent<SpriteRenderer>().sprite != null && ishow)
        {
            UI.ShowNextBtn();
            _nextButtonClick += () =>
            {
                // ishow is cleared at the end of this handler, so any later run of it skips the
                // chocolate sound.
                if (ishow)
                {
                    AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
                }
                // The mold colliders are switched on only at this point. RiceCachine turns each
                // one off again when its mold finishes.
                modle1.GetComponent<BoxCollider2D>().enabled = true;
                modle2.GetComponent<BoxCollider2D>().enabled = true;
                spoon.DOLocalMoveX(10, 1);

                CenterSco.gameObject.SetActive(false);
                ricemachine.DOLocalMoveX(0, 1.5f);
                if (once)
                {
                    once = false;
                    AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0.5f);
                }
                ishow = false;
            };
        }
    }
    /// <summary>
    /// A target named Rice1 to Rice8 fills the spoon, and any other target receives the spoon's
    /// contents if the spoon is filled. Filling shows the tool's first child, swaps that child's
    /// image URL and records the matching suffix; for example, Rice3 gives urlBowl1 = "rice3".
    /// Hitting a second source before emptying just replaces the load.
    /// </summary>
    public void yaorich(GameObject tool, GameObject target)
    {
        if (target.name == "Rice1")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice1.png";
            urlBowl1 = "rice1";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else if (target.name == "Rice2")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice2.png";
            urlBowl1 = "rice2";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else if (target.name == "Rice3")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice3.png";
            urlBowl1 = "rice3";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else if (target.name == "Rice4")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice4.png";
            urlBowl1 = "rice4";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else if (target.name == "Rice5")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice5.png";
            urlBowl1 = "rice5";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else if (target.name == "Rice6")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice6.png";
            urlBowl1 = "rice6";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else if (target.name == "Rice7")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice7.png";
            urlBowl1 = "rice7";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else if (target.name == "Rice8")
        {
            tool.transform.GetChild(0).gameObject.SetActive(true);
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/spoon/spoon_rice8.png";
            urlBowl1 = "rice8";
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        }
        else
        {
            // The active first child marks a filled spoon; without it the drop does nothing. For
            // example, after Rice3 the target's URL becomes
            // "BurgerScene/step4-sushi2/4-2/bowl1_rice3.png".
            if (tool.transform.GetChild(0).gameObject.activeSelf)
            {
                //成功的音效
                AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
                target.transform.GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/bowl1_" + urlBowl1 + ".png";
                // Drag is disabled around BackPosition and enabled again afterwards. The child is
                // hidden, so the spoon returns empty and must be refilled.
                tool.transform.GetComponent<SpriteDrag>().enabled = false;
                tool.transform.GetChild(0).gameObject.SetActive(false);
                tool.transform.GetComponent<SpriteDrag>().BackPosition();
                tool.transform.GetComponent<SpriteDrag>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Runs one press of the tool on a mold and locks drag for its duration. The tool moves to y
    /// 0.6 at x = target x - 0.7 + MainchePosion * 0.7, so it lands on the target's x when
    /// MainchePosion is 1 and at x + 0.7 when it is 2. A looped sequence then plays before the
    /// result is applied.
    /// </summary>
    public void RiceCachine(GameObject tool, GameObject target)
    {
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        tool.transform.DOLocalMove(new Vector3(target.transform.position.x - 0.7f+ MainchePosion * 0.7f, 0.6f, 0), 0.5f).OnComplete(() =>
        {
            Sequence seq = DOTween.Sequence();
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1f, 0.5f);
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1f, 1.5f);
            AudioManager.Instance.PlaySoundEffect("Sounds/Punch", 1f, 2.5f);

            // Each loop holds for 0.5 s, since the relative move is 0, then moves up 0.6
            // relatively over 0.5 s. Three loops therefore last 3 s.
            seq.Append(tool.transform.DOLocalMoveY(0, 0.5f).SetRelative()).OnComplete(() =>
             {
                 AudioManager.Instance.PlaySoundEffect("Sounds/Punch");
             });
            seq.Append(tool.transform.DOLocalMoveY(0.6f, 0.5f).SetRelative());
            seq.SetLoops(3);
            seq.OnComplete(() =>
            {
                // MainchePosion is reset first, so a press that changes no stage leaves the next
                // press at offset 0.
                MainchePosion = 0;
                print(target.name);
                AudioManager.Instance.StopMusicByPath("Sounds/Punch");
                string urlrices1 = rice1.GetComponent<DynamicAsset>().url;
                string urlrices2 = rice2.GetComponent<DynamicAsset>().url;
                string urlrices3 = rice3.GetComponent<DynamicAsset>().url;
                string urlrices1_2 = rice1_2.GetComponent<DynamicAsset>().url;
                string urlrices2_2 = rice2_2.GetComponent<DynamicAsset>().url;
                string urlrices3_2 = rice3_2.GetComponent<DynamicAsset>().url;
                // The character at index 33 of each set's first URL is read as that set's stage
                // digit. Both sets are read on every press, so every URL needs at least 34
                // characters or Substring throws.
                string stage1 = urlrices1.Substring(33, 1);
                string stage2 = urlrices1_2.Substring(33, 1);

                if (target.name == "modle1")
                {
                    // The digit is removed from all three URLs of the set, and a new digit is
                    // inserted at the same index, so a "1" becomes "2". With stage "3" or any
                    // other value, the changed strings are never written back and the images stay
                    // as they are.
                    urlrices1 = urlrices1.Remove(33, 1);
                    urlrices2 = urlrices2.Remove(33, 1);
                    urlrices3 = urlrices3.Remove(33, 1);
                    print("###########" + urlrices1.Substring(33, 1));
                    if (stage1 == "1")
                    {
                        print("!!!!!!!!" + urlrices1.Substring(33, 1));
                        urlrices1 = urlrices1.Insert(33, "2");
                        urlrices2 = urlrices2.Insert(33, "2");
                        urlrices3 = urlrices3.Insert(33, "2");
                        print("**********" + urlrices1);
                        rice1.GetComponent<DynamicAsset>().url = urlrices1;
                        rice2.GetComponent<DynamicAsset>().url = urlrices2;
                        rice3.GetComponent<DynamicAsset>().url = urlrices3;
                        MainchePosion = 1;
                    }
                    // stage1 was read before the insert above, so one press advances a mold by one
                    // stage only. Going from stage 2 to 3 finishes the mold: its collider is
                    // turned off, particles play from its third child and the count goes up.
                    if (stage1 == "2")
                    {
                        urlrices1 = urlrices1.Insert(33, "3");
                        urlrices2 = urlrices2.Insert(33, "3");
                        urlrices3 = urlrices3.Insert(33, "3");
                        rice1.GetComponent<DynamicAsset>().url = urlrices1;
                        rice2.GetComponent<DynamicAsset>().url = urlrices2;
                        rice3.GetComponent<DynamicAsset>().url = urlrices3;
                        target.transform.GetComponent<BoxCollider2D>().enabled = false;
                        target.transform.GetChild(2).GetComponent<ParticleSystem>().Play();
                        RiceMachineCount++;
                        AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
                        MainchePosion = 2;
                    }
                }
                // Same steps for modle2, using the rice*_2 URLs and stage2.
                if (target.name == "modle2")
                {
                    urlrices1_2 = urlrices1_2.Remove(33, 1);
                    urlrices2_2 = urlrices2_2.Remove(33, 1);
                    urlrices3_2 = urlrices3_2.Remove(33, 1);
                    if (stage2 == "1")
                    {
                        urlrices1_2 = urlrices1_2.Insert(33, "2");
                        urlrices2_2 = urlrices2_2.Insert(33, "2");
                        urlrices3_2 = urlrices3_2.Insert(33, "2");
                        rice1_2.GetComponent<DynamicAsset>().url = urlrices1_2;
                        rice2_2.GetComponent<DynamicAsset>().url = urlrices2_2;
                        rice3_2.GetComponent<DynamicAsset>().url = urlrices3_2;
                        MainchePosion = 1;
                    }
                    if (stage2 == "2")
                    {
                        urlrices1_2 = urlrices1_2.Insert(33, "3");
                        urlrices2_2 = urlrices2_2.Insert(33, "3");
                        urlrices3_2 = urlrices3_2.Insert(33, "3");
                        rice1_2.GetComponent<DynamicAsset>().url = urlrices1_2;
                        rice2_2.GetComponent<DynamicAsset>().url = urlrices2_2;
                        rice3_2.GetComponent<DynamicAsset>().url = urlrices3_2;
                        target.transform.GetComponent<BoxCollider2D>().enabled = false;
                        target.transform.GetChild(2).GetComponent<ParticleSystem>().Play();
                        RiceMachineCount++;
                        AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
                        MainchePosion = 2;
                    }
                }

                // With both molds finished, the tool slides away after the effects and the Next
                // button instead of returning.
                if (RiceMachineCount >= 2)
                {
                    RiceOver.Play();
                    AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                    UI.ShowNextBtn();
                    tool.transform.DOLocalMoveX(10, 0.5f);
                    // Next slides both molds to x 10 and y 1.63. When modle2's move ends, rice1
                    // and rice1_2 are moved under breakClingstep's first child at fixed local
                    // positions with their third child shown, and breakClingstep is activated.
                    // CenterSco and this object are deactivated at once, without waiting for the
                    // tweens.
                    _nextButtonClick += () =>
                    {
                        modle1.DOLocalMoveX(10, 0.5f);
                        modle2.DOLocalMoveX(10, 0.5f);
                        modle1.DOLocalMoveY(1.63f, 0.5f);
                        modle2.DOLocalMoveY(1.63f, 0.5f).OnComplete(() =>
                        {
                            rice1.SetParent(breakClingstep.GetChild(0));
                            rice1_2.SetParent(breakClingstep.GetChild(0));
                            rice1.localPosition = new Vector3(1.4f, 0.4f, 0);
                            rice1_2.localPosition = new Vector3(-1.6f, 0.4f, 0);
                            rice1.GetChild(2).gameObject.SetActive(true);
                            rice1_2.GetChild(2).gameObject.SetActive(true);
                            breakClingstep.gameObject.SetActive(true);
                        });
                        CenterSco.gameObject.SetActive(false);
                        gameObject.SetActive(false);
                    };
                }
                // While fewer than two molds are finished, the tool returns for the next press.
                // Drag is re-enabled in either case.
                if (RiceMachineCount < 2)
                {
                    tool.transform.GetComponent<SpriteDrag>().BackPosition();
                }
                tool.transform.GetComponent<SpriteDrag>().enabled = true;
            });
        });
    }
    /// <summary>
    /// Shows CenterSco, waits one second, then slides the spoon to local x 1.56.
    /// </summary>
    IEnumerator ShowRichBlow()
    {
        CenterSco.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        spoon.DOLocalMoveX(1.56f, 1);
    }
}
