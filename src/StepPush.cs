/*
 * Runs a chain of hands-on stages for shaping and baking a dough cone: rolling with a stick,
 * stamping with a cutter, tapping a center mark, wheeling along a line, dragging the dough onto a
 * tray, then opening an oven panel and turning two knobs. Most stages end by calling
 * UI.ShowNextBtn and adding a handler to _nextButtonClick that reveals the next tool or tip. Drag
 * callbacks and the touch handlers OnClick, OnDown, OnUp and OnMove advance the stages. Update
 * watches the knob drags and starts FiredCone once coneCount reaches 2.
 */
using DG.Tweening;
using IXVATO.C;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StepPush : StepBase
{
    public Transform stick;
    public Transform dough;
    public Transform tool1;
    public Transform doughTip;
    public Transform doughTipCenter;
    public Transform tool2;
    public Transform tool2Tip;
    public Transform cut3;
    public Transform tool3;
    public Transform oven;
    public Transform oven_Button_Down;
    public Transform oven_Button_Up;
    public Transform board;
    public Transform Big;
    public Transform BigButton1;
    public Transform BigButton2;
    public Transform cone;
    public Transform nextStep;

    public GameUIController UI;

    public Transform tip1;
    public Transform tip2;
    public Transform tip3;
    public Transform tip4;

    public Transform finger1;
    public Transform finger2;

    public Transform Light;
    public ParticleSystem show;


    /// <summary>
    /// Lets the oven-firing block in Update run only once.
    /// </summary>
    private bool IsOven = true;
    /// <summary>
    /// once1 and once2 let each knob turn a single time.
    /// </summary>
    private bool once1 = true;
    private bool once2 = true;

    /// <summary>
    /// Holds rolling time accumulated across all StickDough calls; it is never reset, so separate
    /// drags add up.
    /// </summary>
    private float progress;
    private bool IsRorate1 = false;
    private bool IsRorate2 = false;
    /// <summary>
    /// True during the vertical rolling phase (Y pulse); it is set false at progress 5 to switch to
    /// the horizontal phase (X pulse).
    /// </summary>
    private bool IsRote = true;
    private bool IsRollSounds = true;
    /// <summary>
    /// Counts fully turned knobs; it goes up when each knob's oven-button tween completes.
    /// </summary>
    private int coneCount;

    /// <summary>
    /// True when no pulse sequence is running, so StickDough may start one; UPStick and the phase
    /// switch set it back to true.
    /// </summary>
    private bool bigsmall = true;

    /// <summary>
    /// posDown holds where a knob was pressed; posMove is only printed.
    /// </summary>
    private Vector3 posDown;
    private Vector3 posMove;

    bool PlayStickDoughSounds=true;

    void Start()
    {
        Init();
    }
    /// <summary>
    /// Hides the given tip; a null target is ignored.
    /// </summary>
    public void TipBug(Transform targettip)
    {
        if (targettip != null)
        {
            targettip.gameObject.SetActive(false);

        }
    }
    void Update()
    {
        // Fires once both knob tweens have finished. The oven buttons then turn back to 0 over 6
        // s, the same span as FiredCone's three 2 s waits.
        if (coneCount >= 2 && IsOven)
        {
            AudioManager.Instance.PlaySoundEffect("VO/Wow you are very talented", 1);
            IsOven = false;
            Big.DOScale(0, 1);
            StartCoroutine(FiredCone());
            oven_Button_Up.DOLocalRotate(new Vector3(0, 0, 0), 6);
            oven_Button_Down.DOLocalRotate(new Vector3(0, 0, 0), 6);
        }




        if (IsRorate1 && once1)
        {
            print(posDown.x - posMove.x);
            // Knob 1 turns when the pointer's world x is more than 1 unit left of the press point:
            // pressed at x 2 and now at 0.8 gives 1.2. Its collider is disabled so it cannot be
            // pressed again.
            if (posDown.x - Camera.main.ScreenToWorldPoint(Input.mousePosition).x > 1)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button");

                BigButton1.GetComponent<BoxCollider2D>().enabled = false;
                BigButton1.DOLocalRotate(new Vector3(0, 0, 180), 1);
                oven_Button_Up.DOLocalRotate(new Vector3(0, 0, 180), 1).OnComplete(() =>
                {
                    coneCount++;
                });
                once1 = false;
            }
        }
        if (IsRorate2 && once2)
        {
            print(posDown.x - posMove.x);
            // Knob 2 needs the opposite drag: the pointer must be more than 1 unit right of the
            // press point, making the difference below -1.
            if (posDown.x - Camera.main.ScreenToWorldPoint(Input.mousePosition).x < -1)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button");

                BigButton2.GetComponent<BoxCollider2D>().enabled = false;
                BigButton2.DOLocalRotate(new Vector3(0, 0, 225), 1);
                oven_Button_Down.DOLocalRotate(new Vector3(0, 0, 225), 1).OnComplete(() =>
                {
                    coneCount++;
                });
                once2 = false;
            }
        }
    }
    void Init()
    {
        // Collapses the cut-line mask so none of the line shows before the wheel stage.
        cut3.GetComponent<SpriteMask>().maskSize.height = 0;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        stick.DOLocalMoveX(0, 1).OnComplete(() =>
        {
            tip1.gameObject.SetActive(true);
        });
    }


    public void PlayRoll()
    {
        // IsRollSounds keeps the rolling music from restarting on repeated calls; UPStick re-arms
        // it.
        if (IsRollSounds)
        {
            IsRollSounds = false;
            AudioManager.Instance.PlayMusic("Sounds/Rolling pin");
        }

    }
    /// <summary>
    /// Ends a roll drag. It stops the sound, kills whichever pulse is running by its ID, restores
    /// scale 1 and sets bigsmall so the next drag starts a fresh pulse. progress is kept.
    /// </summary>
    public void UPStick()
    {
        IsRollSounds = true;
        bigsmall = true;
        dough.localScale = new Vector3(1, 1, 1);
        AudioManager.Instance.StopMusicByPath("Sounds/Rolling pin");
        DOTween.Kill("LAsheng");
        DOTween.Kill("LAsheng_L");

    }

    /// <summary>
    /// Throttles the rolling effect to at most once every 2.8 s, however often StickDough starts
    /// this coroutine.
    /// </summary>
    IEnumerator PlayS_D_S()
    {
       if(PlayStickDoughSounds)
        {
            PlayStickDoughSounds = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Rolling pin");
            yield return new WaitForSeconds(2.8f);
            PlayStickDoughSounds = true;
        }
    }
    public void StickDough(GameObject tool, GameObject target)
    {
        // Starts one looping pulse: +0.18 then -0.18 relative Y scale over 0.5 s each, so from
        // scale 1 the dough swells to 1.18 and back. The ID lets UPStick and the phase switch kill
        // it.
        if (bigsmall && IsRote)
        {
            bigsmall = false;
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(dough.transform.DOScaleY(0.18f, 0.5f).SetRelative());
            mySequence.Append(dough.transform.DOScaleY(-0.18f, 0.5f).SetRelative());
            mySequence.SetLoops(-1, LoopType.Restart);
            mySequence.SetId("LAsheng");
        }
        // Runs the same pulse on X for the horizontal phase, under its own ID.
        if (bigsmall && IsRote == false)
        {
            bigsmall = false;
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(dough.transform.DOScaleX(0.18f, 0.5f).SetRelative());
            mySequence.Append(dough.transform.DOScaleX(-0.18f, 0.5f).SetRelative());
            mySequence.SetLoops(-1, LoopType.Restart);
            mySequence.SetId("LAsheng_L");
        }
        StartCoroutine(PlayS_D_S());
        // progress grows by the frame time on each call, so it counts seconds only while
        // StickDough runs every frame. The sprite stages are 2.5–5 dough2, 5–6 phase switch, 6–7
        // dough4, 7–8 dough5, 8–9 dough6 and 10 done; from 9 to 10 nothing changes. A shared bound
        // such as exactly 6 matches both neighbouring ranges, and the later one wins.
        progress += Time.deltaTime;
        if (progress >= 2.5f && progress <= 5f)
        {
            dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough2.png";
            dough.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/flour2.png";
        }
        // Runs once because it clears IsRote. It kills the Y pulse, resets the scale, then turns
        // the stick 90° and moves it to (3,0,0). Dragging is off during the 0.5 s move, so the
        // player rolls sideways next.
        if (progress >= 5f && progress <= 6f && IsRote)
        {
            IsRote = false;
            bigsmall = true;
            DOTween.Kill("LAsheng");
            dough.localScale = new Vector3(1, 1, 1);
            dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough3.png";
            dough.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/flour3.png";
            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.5f);
            tool.transform.DOLocalMove(new Vector3(3f, 0, 0), 0.5f).OnComplete(() =>
            {
                tool.transform.GetComponent<SpriteDrag>().enabled = true;
            });

        }
        if (progress >= 6f && progress <= 7f)
        {
            dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough4.png";
            dough.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/flour4.png";

        }
        if (progress >= 7f && progress <= 8f)
        {
            dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough5.png";
            dough.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/flour5.png";

        }
        if (progress >= 8f && progress <= 9f)
        {
            dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough6.png";
            dough.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/flour6.png";

        }
        // Finishes rolling: the stick leaves drag mode and slides away. The next handler hides the
        // flour child and slides the cutter tool1 in.
        if (progress >= 10f)
        {
            DOTween.Kill("LAsheng_L");
            AudioManager.Instance.PlaySoundEffect("VO/Great", 1);
            dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough7.png";
            dough.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/flour7.png";

            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalMoveX(10, 1);



            UI.ShowNextBtn();
    
            show.Play();
            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");


            _nextButtonClick += () =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                dough.GetChild(0).gameObject.SetActive(false);
                tool1.DOLocalMoveX(0, 1).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("VO/Use the shape cutter");
                    tip2.gameObject.SetActive(true);
                }); 
               
            };


        }



    }

    public void tool1EnterDough(GameObject tool, GameObject target)
    {

        // Dragging stops while the cutter is placed: it lifts to (0,2,0) over 0.5 s, then presses
        // down to y 0 over 1 s. CutDoughOver starts together with the press, and its 2 s wait
        // outlasts it.
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        tool.transform.DOLocalMove(new Vector3(0, 2, 0), 0.5f).OnComplete(() =>
        {
            tool.transform.DOLocalMoveY(0, 1).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/Cookie cutter");


                doughTip.gameObject.SetActive(false);
            });
            StartCoroutine(CutDoughOver());

        });

    }
    public void Tool2EnterDough(GameObject tool, GameObject target)
    {
        // Places the wheel at the start of the line, then rolls it to (-0.19,2,0) over 2 s while
        // cut3's mask tweener reveals the line. The mask is reset to height 0 before cut3 is
        // shown.
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        tool.transform.DOLocalMove(new Vector3(-1.13f, -0.35f, 0), 0.5f).OnComplete(() =>
        {
            tool2Tip.gameObject.SetActive(false);
            StartCoroutine(xuanzhuan());
            AudioManager.Instance.PlayMusic("Sounds/Rolling pin");
            tool.transform.DOLocalMove(new Vector3(-0.19f, 2, 0), 2).OnComplete(() =>
            {
                tool.transform.DOLocalMoveX(10, 1);
                AudioManager.Instance.StopMusicByPath("Sounds/Rolling pin");
                UI.ShowNextBtn();

                show.Play();
                AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");

                // The next handler moves the dough to x -1.2, brings tool3 in and re-enables dough
                // dragging so DoughEnterTool3 can fire.
                _nextButtonClick += () =>
                {
                    dough.DOLocalMoveX(-1.2f, 1);
                    tool3.DOLocalMoveX(1.35f, 1).OnComplete(() =>
                    {
                        tip4.gameObject.SetActive(true);
                    });
                    dough.GetComponent<SpriteDrag>().enabled = true;
                };

            });
            cut3.GetComponent<SpriteMaskTweener>().play();
            cut3.GetComponent<SpriteMask>().maskSize.height = 0;
            cut3.gameObject.SetActive(true);
        });


    }
    /// <summary>
    /// Hides the dragged dough and shows tool3's first child in its place. The next handler removes
    /// the board, slides the oven in and points finger2 at it.
    /// </summary>
    public void DoughEnterTool3(GameObject tool, GameObject target)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
        AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
        tool3.GetChild(0).gameObject.SetActive(true);
        tool.transform.GetComponent<SpriteDrag>().enabled = false;
        tool.SetActive(false);
        UI.ShowNextBtn();
        _nextButtonClick += () =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            board.gameObject.SetActive(false);
            oven.DOLocalMoveX(0, 1);
            tool3.DOLocalMoveX(10, 1);
            finger2.gameObject.SetActive(true);
        };



    }

    IEnumerator CutDoughOver()
    {
        yield return new WaitForSeconds(2f);

        // After the cutter slides away, the next handler shows the center mark and finger1;
        // OnClick answers that mark by the name dashed_tip2_Center.
        dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough_cut1.png";


        tool1.DOLocalMoveX(10, 1);

        UI.ShowNextBtn();

        _nextButtonClick += () =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            doughTipCenter.gameObject.SetActive(true);
            finger1.gameObject.SetActive(true);
        };

    }





    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        // Targets are matched by object name, so renaming these scene objects stops the clicks
        // from working.
        if (evt.pressObject.name == "dashed_tip2_Center")
        {
            finger1.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
            doughTipCenter.gameObject.SetActive(false);
            dough.GetComponent<DynamicAsset>().url = "pizzacone/4-7/dough_cut2.png";
            tool2.DOLocalMoveX(0, 1).OnComplete(() =>
            {
                tip3.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("VO/Slowly drag the wheel along the line");
            });

        }
        if (evt.pressObject.name == "oven")
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Window pop up");
            // Disabling the oven collider keeps the knob panel from scaling in again on later
            // clicks.
            oven.GetComponent<BoxCollider2D>().enabled = false;
            Big.DOScale(1, 1);
            finger2.gameObject.SetActive(false);
        }

    }
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        // Records where a knob was pressed; Update compares the pointer against posDown while the
        // flag is set.
        if (evt.pressObject.name == "oven_bigButton1")
        {

            IsRorate1 = true;
            posDown = evt.position;
        }
        if (evt.pressObject.name == "oven_bigButton2")
        {

            IsRorate2 = true;
            posDown = evt.position;
        }
    }
    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        // Any release clears both flags, so a knob turns only if the threshold is crossed before
        // the pointer is released.
        IsRorate1 = false;
        IsRorate2 = false;
    }
    void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pointerOnObject != null)
        {


            posMove = evt.pointerOnObject.transform.position;
        }




    }

    /// <summary>
    /// The three cone sprites swap 2 s apart, so baking takes 6 s before the ding and the next
    /// button.
    /// </summary>
    IEnumerator FiredCone()
    {
        Light.gameObject.SetActive(true);
        AudioManager.Instance.PlayMusic("Sounds/Freezer running");
        yield return new WaitForSeconds(2);
        cone.GetComponent<DynamicAsset>().url = "pizzacone/8/cone1.png";
        yield return new WaitForSeconds(2);
        cone.GetComponent<DynamicAsset>().url = "pizzacone/8/cone2.png";
        yield return new WaitForSeconds(2);
        cone.GetComponent<DynamicAsset>().url = "pizzacone/8/cone3.png";
        AudioManager.Instance.StopMusicByPath("Sounds/Freezer running");
        AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
        Light.gameObject.SetActive(false);

        UI.ShowNextBtn();
        _nextButtonClick += () =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
            nextStep.gameObject.SetActive(true);
            oven.DOLocalMoveX(10, 1);
        };
    }



    /// <summary>
    /// Alternates two wheel sprites every 0.1 s and restarts itself, so it keeps running until its
    /// host object is disabled or destroyed.
    /// </summary>
    IEnumerator xuanzhuan()
    {
        tool2.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/tool2_1.png";
        yield return new WaitForSeconds(0.1f);
        tool2.GetChild(0).GetComponent<DynamicAsset>().url = "pizzacone/4-7/tool2_2.png";
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(xuanzhuan());
    }


    /// <summary>
    /// These overloads show or hide either the fixed doughTip or whatever object is passed in.
    /// </summary>
    public void DisPlayTip()
    {
        doughTip.gameObject.SetActive(true);
    }
    public void HideTip()
    {
        doughTip.gameObject.SetActive(false);
    }
    public void DisPlayTip(GameObject obj)
    {
        obj.SetActive(true);
    }
    public void HideTip(GameObject obj)
    {
        obj.SetActive(false);
    }
}
