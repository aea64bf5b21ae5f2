/*
 * Runs the sandwich decoration step. The player chooses a category from a sliding bar and draws
 * cheese, meat or vegetable pieces. Next, a stike is picked for the top and bottom bread, and the
 * knife cuts the bread. Start wires the three DrawItem click events to onDecorationClick and
 * slides in the bar. The first drawing shows the next button, whose handler hides the bar and
 * brings in the top bread and the stike bar through Myfun. OnclickStike animates the chosen stike
 * onto the bread, and cutBread ends by invoking Mycature, which captures the layers into sprites
 * and painters for later steps and switches to nextStep.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using  UnityEngine.UI;



  public class StepDec : StepBase
    {
        public GameUIController UI;
        public Transform P_Bread;
        public Transform BreadUp;
        public Transform BreadDownS;
        public Transform BreadUpS;
        public Transform BreadDownS_A;
        public Transform BreadUpS_A;
        public Transform Knife;
        public Transform Tip;
        public Transform Bread;
        public Transform nextStep;
        public Transform food3;
        public Transform fingerTip;
        public RectTransform stikeBar;
        public DrawItem drawChesse;
        public DrawItem drawMeat;
        public DrawItem drawVegetable;
        public Transform BugerDown;
        public Transform BugerCenter;
        public Transform BugerUp;

        /// <summary>
        /// One-shot flags, so the finger hint shows only on the first click of each item type.
        /// </summary>
        private bool Vgetable = true;
        private bool Chees = true;
        private bool meat = true;
        /// <summary>
        /// A shared capture helper; Mycature reassigns its targets and outputs for two captures in
        /// a row.
        /// </summary>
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

        public RectTransform clear;

        /// <summary>
        /// Set by the first drawing, so OnNextStep is added to _nextButtonClick once.
        /// </summary>
        bool isDecorated;

        void Start()
        {
            drawChesse.OnClick += onDecorationClick;
            drawMeat.OnClick += onDecorationClick;
            drawVegetable.OnClick += onDecorationClick;
            ShowDecorationBar(true);
            Init();
        }

        public void DisPlayTip()
        {
            Tip.gameObject.SetActive(true);
        }

        public void HideTip()
        {
        }
        /// <summary>
        /// Holds the suffix of the last stike picked in OnclickStike. It is static, so it can be
        /// read without a reference to this step.
        /// </summary>
        public static String stikeindex;
        /// <summary>
        /// Destroys every GameObject that carries a SpriteRenderer in decorationBase's hierarchy.
        /// GetComponentsInChildren skips inactive objects by default.
        /// </summary>
        public void Clear()
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Click button", 1, 0);
            foreach (var g in decorationBase.GetComponentsInChildren<SpriteRenderer>())
            {
                Destroy(g.transform.gameObject);
            }
        }

        public void DisPlayClearTip()
        {
            // Slides the clear button to anchored x -63 over one second.
            clear.DOAnchorPosX(-63, 1);
        }

        /// <summary>
        /// Runs when the knife hits the bread. Its SpriteDrag is turned off so it can't be dragged
        /// during the scripted cut. It moves to (-2, 1.8) in 0.5 s, then to (0.85, 1.37) in 1.5 s.
        /// </summary>
        public void cutBread(GameObject tool, GameObject target)
        {
            AudioManager.Instance.PlayMusic("Sounds/Cut food", 1, true);
            tool.transform.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalMove(new Vector3(-2f, 1.8f, 0), 0.5f, false).OnComplete(delegate {
                tool.transform.DOLocalMove(new Vector3(0.85f, 1.37f, 0), 1.5f, false).OnComplete(delegate
                {
                    AudioManager.Instance.StopMusicByPath("Sounds/Cut food");
                    tool.transform.DOLocalMoveX(10, 1, false);

                    Tip.gameObject.SetActive(false);
                    // Both bread pieces switch to the cut image for the chosen meat, so MeatName
                    // "A" gives sanwich/7-10/toast4_A_1.png.
                    BreadUp.GetComponent<DynamicAsset>().url = "sanwich/7-10/toast4_" + StepChooseToast.MeatName + "_1.png";
                    Bread.GetComponent<DynamicAsset>().url = "sanwich/7-10/toast4_" + StepChooseToast.MeatName + "_1.png";
                    BreadUpS.gameObject.SetActive(false);
                    Bread.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    Bread.localPosition = new Vector3(0.17f, 0.5f, 0);
                    BreadUp.localPosition = new Vector3(0, 1.73f, 0);
                    BreadUp.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    // Mycature runs 2 s after the cut animation ends and deactivates this step.
                    Invoke("Mycature", 2);
                });
            });
        }

        /// <summary>
        /// Picks a stike. The animated pair is reset above the bread and dropped onto it, then
        /// swapped for the static pair with the same sprite.
        /// </summary>
        public void OnclickStike(GameObject obj)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Liquid hit", 1, 0);
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1, 0.2f);
            BreadDownS_A.gameObject.SetActive(true);
            BreadUpS_A.gameObject.SetActive(true);
            // Killing running tweens first makes a quick second pick restart the drop from y 3.58
            // and 5.03 rather than overlap the previous one.
            BreadUpS_A.DOKill();
            BreadDownS_A.DOKill();
            BreadDownS_A.localPosition = new Vector3(BreadDownS_A.localPosition.x, 3.58f, 0);
            BreadUpS_A.localPosition = new Vector3(BreadUpS_A.localPosition.x, 5.03f, 0);
            // The suffix is the name after its first six characters, so "button4" gives "4" and
            // sprite stike4.png. A name shorter than six characters makes Substring throw.
            var s = obj.name.Substring(6);
            stikeindex = s;
            BreadDownS_A.GetComponent<DynamicAsset>().url = "sanwich/7-10/stike/stike" + s + ".png";
            BreadUpS_A.GetComponent<DynamicAsset>().url = "sanwich/7-10/stike/stike" + s + ".png";
            BreadUpS_A.DOLocalMoveY(1.68f, 1f, false);
            BreadDownS_A.DOLocalMoveY(0.24f, 1f, false).OnComplete(delegate
            {
                BreadDownS.GetComponent<DynamicAsset>().url = "sanwich/7-10/stike/stike" + s + ".png";
                BreadUpS.GetComponent<DynamicAsset>().url = "sanwich/7-10/stike/stike" + s + ".png";
                BreadDownS.gameObject.SetActive(true);
                BreadUpS.gameObject.SetActive(true);
                BreadDownS_A.gameObject.SetActive(false);
                BreadUpS_A.gameObject.SetActive(false);
            });

            // The next button's handler slides the stike bar down to y -300 and the knife to x
            // -0.5.
            UI.ShowNextBtn();
            _nextButtonClick += delegate
            {
                stikeBar.DOAnchorPosY(-300, 1f, false);
                Knife.DOLocalMoveX(-0.5f, 1f, false);
            };
        }

        /// <summary>
        /// Takes over P_Bread. Children 2 to 4 are reset to scale 1, turned to 12.357 degrees and
        /// shown. P_Bread is reparented here before its local moves, so the targets (-1.43, -0.8)
        /// are in this step's space.
        /// </summary>
        void Init()
        {
            P_Bread.GetChild(2).localScale = new Vector3(1, 1, 1);
            P_Bread.GetChild(3).localScale = new Vector3(1, 1, 1);
            P_Bread.GetChild(4).localScale = new Vector3(1, 1, 1);
            P_Bread.GetChild(2).DOLocalRotate(new Vector3(0, 0, 12.357f), 0.1f); ;
            P_Bread.GetChild(3).DOLocalRotate(new Vector3(0, 0, 12.357f), 0.1f); ;
            P_Bread.GetChild(4).DOLocalRotate(new Vector3(0, 0, 12.357f), 0.1f); ;
            P_Bread.GetChild(2).gameObject.SetActive(true);
            P_Bread.GetChild(3).gameObject.SetActive(true);
            P_Bread.GetChild(4).gameObject.SetActive(true);
            P_Bread.SetParent(this.transform);
            P_Bread.DOLocalMoveY(-0.8f, 1, false);
            P_Bread.DOLocalMoveX(-1.43f, 1, false);
            Bread.GetComponent<BoxCollider2D>().enabled = false;
        }

        /// <summary>
        /// The first drawing of any kind shows the next button and adds OnNextStep; later drawings
        /// only hide the tap hint.
        /// </summary>
        void onDecorationClick()
        {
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
            Myfun();
        }

        /// <summary>
        /// Makes two captures with one helper. The first takes iceBase alone into the base sprite
        /// and painter. The second takes chocolateBase plus decorationBase into the decoration
        /// outputs. Targets are cleared before each set of adds so the second capture leaves out
        /// iceBase, and the outputs are assigned before each Capture call.
        /// </summary>
        void Mycature()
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

            Tobox.IsDisPlaySave = true;

            // The captured layers are moved under food3 before this object is switched off, so
            // they are no longer its children.
            decorationBase.SetParent(food3);
            iceBase.SetParent(food3);
            this.gameObject.SetActive(false);
            nextStep.gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("Sounds/Claps", 1, 0);
        }

        /// <summary>
        /// Ends drawing by hiding the clear button and turning off all three drawers' colliders. It
        /// then slides BreadUp to x 0 and shows the stike bar.
        /// </summary>
        void Myfun()
        {
            clear.gameObject.SetActive(false);
            drawMeat.GetComponent<Collider2D>().enabled = false;
            drawVegetable.GetComponent<Collider2D>().enabled = false;
            drawChesse.GetComponent<Collider2D>().enabled = false;

            BreadUp.gameObject.SetActive(true);
            BreadUp.DOLocalMoveX(0, 1, false);
            stikeBar.gameObject.SetActive(true);
        }

        IEnumerator callStepDone()
        {
            yield return new WaitForSeconds(.1f);
            stepDone();
        }


        /// <summary>
        /// Shows the finger hint for 1.5 s.
        /// </summary>
        IEnumerator finggerTipHlep()
        {
            fingerTip.gameObject.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            fingerTip.gameObject.SetActive(false);
        }


        public void OnVegetableClick(GameObject go)
        {
            // displayIndex is one more than the index from GetIndexInParent, so 0 gives 1.
            int index = DisplayGameObjects.GetIndexInParent(go) + 1;
            drawVegetable.displayIndex = index;
            if (Vgetable)
            {
                Vgetable = false;
                StartCoroutine(finggerTipHlep());
            }
            Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawVegetable.transform.position);
        }

        public void OnDecorationChesseClick(GameObject go)
        {
            int index = DisplayGameObjects.GetIndexInParent(go) + 1;
            drawChesse.displayIndex = index;
            if (Chees)
            {
                Chees = false;
                StartCoroutine(finggerTipHlep());
            }
            Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawChesse.transform.position);
        }
        public void OnMeatIconClick(GameObject go)
        {
            int index = DisplayGameObjects.GetIndexInParent(go) + 1;
            drawMeat.displayIndex = index;
            if (meat)
            {
                meat = false;
                StartCoroutine(finggerTipHlep());
            }
            // The meat tap hint sits one unit above its drawer, unlike the other two.
            Messenger.DispatchEvent<Vector3>("EVENT_SHOW_TAP", drawMeat.transform.position + new Vector3(0, 1, 0));
        }
        /// <summary>
        /// Showing slides the bar up to y 172 in 0.75 s, then scrolls its content to x 0 after 0.15
        /// s and plays the voice line. Hiding waits 0.35 s, slides the bar to y -180 in 0.5 s and
        /// deactivates it.
        /// </summary>
        public void ShowDecorationBar(bool show)
        {
            if (show)
            {
                decorationBar.gameObject.SetActive(true);
                decorationBar.DOAnchorPosY(172, 0.75f, false).OnComplete(delegate
                {
                    decorationBar.GetComponent<ScrollRect>().content.DOAnchorPosX(0, 1).SetDelay(0.15f);
                    AudioManager.Instance.PlaySoundEffect("Vo/Time to decorate", 1, 0);
                });
                AudioManager.Instance.PlaySoundEffect("Sounds/Selection bar move in", 1, 0);
            }
            else
            {
                decorationBar.DOAnchorPosY(-180, 0.5f, false).OnComplete(delegate
                {
                    decorationBar.gameObject.SetActive(false);
                }).SetDelay(0.35f);
            }
        }

        /// <summary>
        /// Switches the icon list to the category at the button's sibling index and enables only
        /// the matching drawer. Any other name leaves all three drawers off, and "sprinkle" also
        /// triggers a capture with the targets currently set.
        /// </summary>
        public void OnDecorationCategoryButtonClick(GameObject go)
        {
            if (go.name == "sprinkle")
            {
                decorationCapture.Capture();
            }
            int index = DisplayGameObjects.GetIndexInParent(go);
            print(index);
            decorationContent.GetComponent<DisplayGameObjects>().ChangeDisplayWithIndex(index);
            decorationContent.DOAnchorPosX(0, 0.3f, false);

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
        /// <summary>
        /// Destroys this whole step object.
        /// </summary>
        public void Dismiss()
        {
            Destroy(gameObject);
        }
    }
