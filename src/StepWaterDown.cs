/*
 * Drives one soda-making step: after a one-second delay it shows the chosen cup, watches the
 * poured water mask in Update until it is full, then lets the player scoop ice, raise the cup and
 * drink through a straw. Each stage ends by showing the next button and appending a handler to
 * _nextButtonClick that sets up the following stage. Fields carry state between frames and
 * callbacks: one-shot flags stop Update branches from firing twice, IceIndex carries the scooped
 * ice from the pick-up drop to the cup drop, and touch down and up on the straw toggle Isreduce.
 */
using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class StepWaterDown : StepBase
{
    public Transform CupModle;
    public Transform WaterChose;
    public Transform fall;
    public Transform CupWater;
    public Transform CupIce;
    public Transform CupSoop;
    public Transform IceChose;
    public Transform CupUp;
    public GameUIController UI;
    public ParticleSystem WaterOver;
    public Transform tip1;
    public Transform finger1;
    public RectTransform Ice_X;
    /// <summary>
    /// Cleared after the first full-cup detection so the Update branch below registers its handler
    /// once.
    /// </summary>
    private bool IsShowWaterOver = true;
    /// <summary>
    /// Cleared inside the first next-button handler so the ice panel slide and its voice line play
    /// only that first time.
    /// </summary>
    private bool IsShowIce_X = true;
    /// <summary>
    /// Suffix of the last Iceblow object the spoon was dropped on, read later when the spoon is
    /// dropped on the cup.
    /// </summary>
    private string IceIndex;

    public Transform CupStraw;
    public Transform eatUI;
    public Transform saveUI;
    public Transform food2;
    public Transform CupStraw_D;
    public Transform tip2;
    public GameObject food;
    public Particle2DSystem Ice_jian;
    /// <summary>
    /// True only while the straw is held; Update drains the drink masks while it is set.
    /// </summary>
    bool Isreduce=false;
    /// <summary>
    /// Lets the burp play once per drink; EatAgain sets it back.
    /// </summary>
    bool ISge=true;

    /// <summary>
    /// Runs as a coroutine so the cup and water choice appear one second after the slide sound.
    /// </summary>
    private IEnumerator Start()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight");
        yield return new WaitForSeconds(1);
        Init();

    }

    private void Update()
    {
        // A mask height of 5 or more counts as a full cup.
        if (CupWater.GetComponent<SpriteMask>().maskSize.height >= 5 && IsShowWaterOver)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
            WaterOver.Play();
            UI.ShowNextBtn();
            AudioManager.Instance.StopMusicByPath("Sounds/Pouring soda");
            AudioManager.Instance.PlaySoundEffect("VO/Great");
            _nextButtonClick += () =>
            {
                if (IsShowIce_X)
                {
                    // Slides the ice panel to x 1897 over 4 seconds, then issues a second
                    // one-second tween to the same x.
                    Ice_X.DOAnchorPosX(1897, 4).OnComplete(() =>
                    {
                        Ice_X.DOAnchorPosX(1897, 1);
                    });
                    AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight");
                    AudioManager.Instance.PlaySoundEffect("VO/Wow so many flavors which one do you want to try");
                }
                WaterChose.gameObject.SetActive(false);

                CupSoop.gameObject.SetActive(true);
                CupSoop.DOLocalMoveX(2.07f, 2);

                IceChose.gameObject.SetActive(true);

                IsShowIce_X = false;
            };
            IsShowWaterOver = false;
        }

        // Each frame child 4's mask shrinks by 0.02 and child 2's by 0.01. From the EatAgain
        // heights 1.7 and 4, child 4 reaches zero after 85 frames and child 2, which decides when
        // the drink is finished, after 400 frames.
        if (Isreduce)
        {
            food.transform.GetChild(0).GetChild(4).GetComponent<SpriteMask>().maskSize.height -= 0.02f;
            food.transform.GetChild(0).GetChild(2).GetComponent<SpriteMask>().maskSize.height -= 0.01f;
            if (food.transform.GetChild(0).GetChild(2).GetComponent<SpriteMask>().maskSize.height <= 0)
            {
                UI.ShowNextBtn();
                eatUI.gameObject.SetActive(true);
                eatUI.GetChild(0).gameObject.SetActive(true);
                if (ISge)
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/Burp");
                    ISge = false;
                }

                eatUI.GetChild(2).gameObject.SetActive(false);
                // Registers the return to MapScene; clearing Isreduce below stops this branch from
                // running again next frame.
                _nextButtonClick += () =>
                {
                    ToScene("MapScene");
                    AudioManager.Instance.StopMusicByPath("Sounds/Drink");
                };
                Isreduce = false;
                AudioManager.Instance.StopMusicByPath("Sounds/Drink");
            }
        }

    }
    /// <summary>
    /// Refills both masks to their starting heights so the drink can be drained again, and swaps
    /// eatUI from child 0 to child 2.
    /// </summary>
    public void EatAgain()
    {
        ISge = true;

        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        eatUI.gameObject.SetActive(true);
        eatUI.GetChild(0).gameObject.SetActive(false);
        eatUI.GetChild(2).gameObject.SetActive(true);
        food.transform.GetChild(0).GetChild(4).GetComponent<SpriteMask>().maskSize.height = 1.7f;
        food.transform.GetChild(0).GetChild(2).GetComponent<SpriteMask>().maskSize.height = 4;

    }

    public void test()
    {
        print("!!!!!!!!!!!!!!!!!!!!!!!!!!!");
    }

    public void Init()
    {

        // For example a MeatName of "3" gives "soda/1/cup3.png"; the parent is activated too so
        // the cup becomes visible.
        CupModle.GetComponent<DynamicAsset>().url = "soda/1/cup" + StepChooseCupMold.MeatName + ".png";
        CupModle.gameObject.SetActive(true);
        CupModle.parent.gameObject.SetActive(true);

        WaterChose.gameObject.SetActive(true);
    }


    /// <summary>
    /// Hides the given hint object; null is ignored.
    /// </summary>
    public void TipBug(Transform targettip)
    {
        if (targettip != null)
        {
            targettip.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Shows three pour frames 0.1 seconds apart, e.g. flavour "2" gives flow2_1.png to
    /// flow2_3.png, then starts a fresh copy of itself so the sequence repeats until the coroutines
    /// are stopped.
    /// </summary>
    IEnumerator Waterfall(string flavour)
    {

        fall.GetComponent<DynamicAsset>().url = "soda/2/flow_soda/flow" + flavour + "_1.png";
        yield return new WaitForSeconds(0.1f);
        fall.GetComponent<DynamicAsset>().url = "soda/2/flow_soda/flow" + flavour + "_2.png";
        yield return new WaitForSeconds(0.1f);
        fall.GetComponent<DynamicAsset>().url = "soda/2/flow_soda/flow" + flavour + "_3.png";
        yield return new WaitForSeconds(0.1f);


        StartCoroutine(Waterfall(flavour));
    }

    /// <summary>
    /// Drop callback for the spoon. Dropping on an object named Iceblow plus a suffix loads that
    /// suffix's spoon image, e.g. "Iceblow3" gives "soda/3/spoon3.png", and stores the suffix in
    /// IceIndex.
    /// </summary>
    public void yaoICE(GameObject tool, GameObject target)
    {

        print(target.name.Substring(0, 6));
        if (target.name.Substring(0, 7) == "Iceblow")
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Spoon");
            string i = target.name.Substring(7);
            IceIndex = i;
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().url = "soda/3/spoon" + i + ".png";
            // Loading now puts a sprite on the child, which the CupDown check below requires.
            tool.transform.GetChild(0).gameObject.transform.GetComponent<DynamicAsset>().LoadSprite();
            tool.transform.GetChild(0).gameObject.SetActive(true);
        }

        // Only a spoon already holding a sprite, that is one dropped on an Iceblow target first,
        // can add ice to the cup.
        if ((target.name == "CupDown") && tool.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite != null)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
            AudioManager.Instance.PlaySoundEffect(C.GetRandomDecorate());
            CupIce.gameObject.SetActive(true);
            tool.GetComponent<SpriteDrag>().enabled = false;
            tool.GetComponent<SpriteDrag>().BackPosition();
            tool.transform.GetChild(0).gameObject.SetActive(false);
            // Uses IceIndex from the earlier Iceblow drop, e.g. "3" gives "soda/3/3.png".
            CupIce.GetComponent<DynamicAsset>().url = "soda/3/" + IceIndex + ".png";
            tool.GetComponent<SpriteDrag>().enabled = true;
            UI.ShowNextBtn();
            WaterOver.Play();
            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");

            // The handler hides the ice choice, slides the spoon panel out to x 10 and brings
            // CupUp in to x 0.
            _nextButtonClick += () =>
            {
                IceChose.gameObject.SetActive(false);

                CupSoop.DOLocalMoveX(10, 1);
                CupUp.DOLocalMoveX(0, 1);
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
                tip1.gameObject.SetActive(true);

            };
        }
    }

    /// <summary>
    /// 杯子移动到上方
    /// </summary>
    /// <param name="tool"></param>
    /// <param name="target"></param>
    public void IceUp(GameObject tool, GameObject target)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Soda cup");
        AudioManager.Instance.PlaySoundEffect("VO/Well done");
        // Dragging is disabled so the cup cannot be moved while it tweens to the local origin over
        // one second.
        tool.GetComponent<SpriteDrag>().enabled = false;
        tool.transform.DOLocalMoveY(0, 1);
        tool.transform.DOLocalMoveX(0, 1).OnComplete(() =>
        {
            WaterOver.Play();
            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
            // Height 4 stays below the full threshold of 5 checked in Update.
            CupWater.GetComponent<SpriteMask>().maskSize.height = 4;
            UI.ShowNextBtn();
            _nextButtonClick += () =>
            {
                AudioManager.Instance.PlaySoundEffect("VO/Do you want to eat the food");
                AudioManager.Instance.PlaySoundEffect("Sounds/Claps");
                eatUI.gameObject.SetActive(true);
                Tobox.IsDisPlaySave = true;

                // The clone of the first child, created at the scene root, goes under food, whose
                // first child the drink methods address by child index.
                GameObject copy = Instantiate(transform.GetChild(0).gameObject);
                copy.transform.SetParent(food.transform);

                // After this reparent, GetChild(0) returns what was the second child, so the next
                // two lines adjust that object's first child.
                transform.GetChild(0).SetParent(food2);
                transform.GetChild(0).GetChild(0).localPosition = new Vector3(0.38f, transform.GetChild(0).GetChild(0).localPosition.y, transform.GetChild(0).GetChild(0).localPosition.z);
                transform.GetChild(0).GetChild(0).localScale = new Vector3(1, 1, 1);
                CupSoop.gameObject.SetActive(false);
                CupStraw.gameObject.SetActive(false);
            };

        });
    }

    //喝冰激凌
    public void DrinkIce()
    {
        // Sets up drinking: slides food's first grandchild out to x 10, hides the serve button and
        // eat UI, and shows child 6 and the straw.
        tip2.gameObject.SetActive(true);
        food.transform.GetChild(0).GetChild(0).DOLocalMoveX(10, 1);
        eatUI.GetChild(1).gameObject.SetActive(false);
        saveUI.GetComponent<ServeEatScript>().ServeBtn.gameObject.SetActive(false);
        eatUI.gameObject.SetActive(false);
        food.transform.GetChild(0).GetChild(6).gameObject.SetActive(true);
        CupStraw_D.gameObject.SetActive(true);


    }

    public void ReallyDrink()
    {
        Ice_jian.Play();
        finger1.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit");
        AudioManager.Instance.PlaySoundEffect("VO/Voila cant wait to try");

        // Child 6 is shrunk to zero scale rather than deactivated, with its drag disabled, and
        // child 5 is shown instead.
        food.transform.GetChild(0).GetChild(6).GetComponent<SpriteDrag>().enabled = false;
        food.transform.GetChild(0).GetChild(6).localScale = new Vector3(0, 0, 0);
        food.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
        eatUI.GetChild(2).gameObject.SetActive(true);
        eatUI.gameObject.SetActive(true);

    }

    /// <summary>
    /// Pressing the object named CupStraw starts the drain in Update and the drink music; OnUp
    /// undoes both on release.
    /// </summary>
    private void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {

        if (evt.pressObject != null && evt.pressObject.name == "CupStraw")
        {
            Isreduce = true;
            finger1.gameObject.SetActive(false);
            AudioManager.Instance.PlayMusic("Sounds/Drink");
        }

    }


    private void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject != null && evt.pressObject.name == "CupStraw")
        {
            Isreduce = false;
            AudioManager.Instance.StopMusicByPath("Sounds/Drink");
        }

    }


    void ToScene(string scene)
    {
        // A loader is created only when Loading.current is null, so repeated calls do nothing; it
        // gets zero delay and the scene name.
        if(Loading.current == null)
        {
            Loading l = Instantiate(Resources.Load<Loading>("Loading"));
            l.delay = 0;
            l.nextScene = scene;
           
        }
    }
}
