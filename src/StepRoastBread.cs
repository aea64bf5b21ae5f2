/*
 * Runs the toaster step as a chain of gated stages. Init loads bread images and slides the scene
 * in; DrogBreadEnter counts dropped slices and unlocks the knob after the second one. OnDown and
 * OnUp set flags that Update reads each frame to turn the knob or drag the lever. Pulling the
 * lever to its bottom starts AddProBar and BreadAndButtonMove, which both take about ten seconds.
 * When the bar completes, the outer mask becomes draggable, and PushPlate takes the outer slice
 * and then the inner one before the next-button handler moves on.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 烤面包
/// </summary>
public class StepRoastBread : StepBase
{
    public Transform BreadOut;       //外面的面包
    public Transform BreadIn;        //里面的面包
    public Transform Button_Big;     //把手
    public Transform Button;         //转动的把手
    public Transform Button_Right;   //转向把手
    public Transform BreadOut_M;     //面遮罩
    public Transform BreadIn_M;
    public Transform probar;         //进度条
    public Transform Plate;          //盘子
    public Transform newtStep;

    Vector3 posDown;
    Vector3 posMove;
    public GameUIController UI;

    public ParticleSystem roastOver;

    public Transform Tip1;                //小提示
    public Transform Tip2;
    public Transform Tip3;

    int countDrog = 0;                  //放入面包次数 如果放入次数大于等于2 ，button缩放 移动手柄可用

    private void Start()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Every image path is built from StepChooseToast.MeatName, so that value must be set
        // before this object starts.
        BreadIn_M.GetComponent<DynamicAsset>().url = "sanwich/2-3/toast" + StepChooseToast.MeatName + ".png";
        BreadOut_M.GetComponent<DynamicAsset>().url = "sanwich/2-3/toast" + StepChooseToast.MeatName + ".png";
        BreadOut.GetComponent<DynamicAsset>().url = "sanwich/2-3/toast3_" + StepChooseToast.MeatName + "_2.png";
        BreadIn.GetComponent<DynamicAsset>().url = "sanwich/2-3/toast3_" + StepChooseToast.MeatName + "_1.png";
        yield return new WaitForSeconds(1);
        // The slide tween and the next one-second wait run together, so Tip1 appears just as the
        // slide ends, two seconds after start.
        transform.DOLocalMoveX(0, 1);
        yield return new WaitForSeconds(1);
        Tip1.gameObject.SetActive(true);
    }

    bool IsRorate = false;    //是否转动
    bool IsMove = false;     //是否可移动
    bool Ding = true;        //只执行一次声音

    private void Update()
    {
        if (IsRorate)
        {
            print(posDown.x - posMove.x);
            // The knob turns once the pointer is more than 1.5 world units right of where it was
            // pressed. Example: pressed at x = 2, pointer at x = 3.6 gives 2 − 3.6 = −1.6, which
            // is below −1.5, so the turn starts.
            if ((posDown.x - Camera.main.ScreenToWorldPoint(Input.mousePosition).x) < -1.5f)
            {
                Button_Big.DOLocalRotate(new Vector3(0, 0, -90), 1).OnComplete(() =>
                {
                    UI.ShowNextBtn();
                    // The completion callback can run more than once, and this flag keeps the ding
                    // to the first run.
                    if (Ding)
                    {
                        Ding = false;
                        AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
                    }
                    _nextButtonClick += () =>
                    {
                        Button_Big.parent.DOScale(0, 1);
                        Button.rotation = Quaternion.Euler(0, 0, -90);
                        Tip3.gameObject.SetActive(true);
                    };
                });
            }
        }
        if (IsMove)
        {
            // The lever follows the pointer only downward; moving the pointer up leaves it where
            // it is.
            if (Button_Right.localPosition.y > Camera.main.ScreenToWorldPoint(Input.mousePosition).y)
            {
                Button_Right.localPosition = new Vector3(Button_Right.localPosition.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, Button_Right.localPosition.z);
                BreadOut_M.localPosition = new Vector3(BreadOut_M.localPosition.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, BreadOut_M.localPosition.z);
                BreadIn_M.localPosition = new Vector3(BreadIn_M.localPosition.x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, BreadIn_M.localPosition.z);

                //出去
                if (Button_Right.localPosition.y < -1)
                {
                    Button_Right.localPosition = new Vector3(Button_Right.localPosition.x, -1, Button_Right.localPosition.z);
                    probar.gameObject.SetActive(true);
                    StartCoroutine(AddProBar());
                    Button_Right.GetComponent<BoxCollider2D>().enabled = false;
                    IsMove = false;
                    // The masks switch to their _1 images for the roasting stage.
                    BreadIn_M.GetComponent<DynamicAsset>().url = "sanwich/2-3/toast" + StepChooseToast.MeatName + "_1.png";
                    BreadOut_M.GetComponent<DynamicAsset>().url = "sanwich/2-3/toast" + StepChooseToast.MeatName + "_1.png";
                    BreadAndButtonMove();
                }
                //回归原位
                if (Button_Right.localPosition.y >= 1)
                {
                    Button_Right.localPosition = new Vector3(Button_Right.localPosition.x, 1, Button_Right.localPosition.z);
                }
                // The masks follow the pointer too, but never go below 0, so the bread stops
                // sinking before the lever does.
                if (BreadIn_M.localPosition.y < 0)
                {
                    BreadIn_M.localPosition = new Vector3(BreadIn_M.localPosition.x, 0, BreadIn_M.localPosition.z);
                }
                if (BreadOut_M.localPosition.y < 0)
                {
                    BreadOut_M.localPosition = new Vector3(BreadOut_M.localPosition.x, 0, BreadOut_M.localPosition.z);
                }

            }
        }
    }

    /// <summary>
    /// Called once for each slice dropped on the toaster. Each slice is hidden and its drag
    /// disabled so it cannot be dropped twice.
    /// </summary>
    public void DrogBreadEnter(GameObject tool, GameObject target)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn");
        tool.GetComponent<BoxCollider2D>().enabled = false;
        tool.GetComponent<SpriteDrag>().enabled = false;
        tool.GetComponent<SpriteDrag>().BackPosition();
        target.transform.GetChild(0).gameObject.SetActive(true);
        if (!BreadOut.GetComponent<BoxCollider2D>().enabled)
            BreadOut.GetComponent<BoxCollider2D>().enabled = true;
        tool.SetActive(false);
        countDrog++;
        // The first drop only raises countDrog to 1. The second raises it to 2, which slides the
        // tool's parent off to x = 6, enlarges the knob group and enables the lever's collider.
        if (countDrog >= 2)
        {
            AudioManager.Instance.PlaySoundEffect(C.GetRandomChocolate());
            AudioManager.Instance.PlaySoundEffect("Sounds/Window pop up");
            tool.transform.parent.DOLocalMoveX(6, 1);
            Button_Big.parent.DOScale(1.2f, 1);
            Button_Right.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        // Presses are matched by GameObject name, so these strings, including the space in the
        // second one, must equal the scene object names exactly.
        if (evt.pressObject.name == "RoastMachine_Button_Big")
        {
            IsRorate = true;
            posDown = evt.position;
        }
        if (evt.pressObject.name == "RoastMachine _Right")
        {
            IsMove = true;
        }
    }

    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        // Any release ends both the knob and the lever drags, whichever was pressed.
        IsRorate = false;
        IsMove = false;
    }

    void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pointerOnObject != null)
        {
            posMove = evt.pointerOnObject.transform.position;
        }

    }

    public void BreadAndButtonMove()
    {
        // The two five-second turns add up to ten seconds, matching the time AddProBar takes to
        // fill.
        Button.DOLocalRotate(new Vector3(0, 0, 0), 5).OnComplete(() =>
        {
            Button.DOLocalRotate(new Vector3(0, 0, 90), 5);
        });
    }

    /// <summary>
    /// Four bar segments grow in turn. The waits total 2.5 + 2.5 + 2.5 + 1.5 = 9 seconds, and the
    /// last one-second scale ends at 10 seconds.
    /// </summary>
    IEnumerator AddProBar()
    {
        AudioManager.Instance.PlayMusic("Sounds/Freezer running");
        yield return new WaitForSeconds(2.5f);
        probar.GetChild(0).GetChild(0).DOScale(1, 1);
        yield return new WaitForSeconds(2.5f);
        probar.GetChild(0).GetChild(1).DOScale(1, 1);
        yield return new WaitForSeconds(2.5f);
        probar.GetChild(0).GetChild(2).DOScale(1, 1);
        yield return new WaitForSeconds(1.5f);
        probar.GetChild(0).GetChild(3).DOScale(1, 1).OnComplete(() =>
               {
                   // At completion the machine sound stops, the slices pop up and the lever
                   // returns to 1. The plate slides in, and the outer mask's collider is enabled
                   // so the first slice can be dragged out.
                   AudioManager.Instance.StopMusicByPath("Sounds/Freezer running");
                   AudioManager.Instance.PlaySoundEffect("Sounds/Ding");
                   BreadIn_M.DOLocalMoveY(2.8f, 0.5F);
                   BreadOut_M.DOLocalMoveY(2.55f, 0.5F);
                   Button_Right.DOLocalMoveY(1, 0.5F);
                   roastOver.Play();
                   AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
                   Tip2.gameObject.SetActive(true);
                   Plate.GetComponent<BoxCollider2D>().enabled = true;
                   Plate.DOLocalMoveX(-0.4f, 1);
                   probar.gameObject.SetActive(false);
                   BreadOut_M.GetComponent<BoxCollider2D>().enabled = true;
               });
    }

    //将面包拉出去
    public void PushPlate(GameObject tool, GameObject target)
    {
        // The outer slice must go first, because only this branch enables the inner mask's
        // collider that lets the inner slice be dragged.
        if (tool.name == "RoastMachine_breadOut")
        {
            tool.SetActive(false);
            BreadOut.GetComponent<DynamicAsset>().url = "sanwich/4-5/toast4_" + StepChooseToast.MeatName + ".png";
            // The slice on the plate reuses the BreadOut transform with a new image, scale and
            // position, in place of the one used during roasting.
            BreadOut.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            BreadOut.transform.localPosition = new Vector3(0, 0.15f, 0);
            BreadOut.gameObject.SetActive(true);
            BreadIn_M.GetComponent<BoxCollider2D>().enabled = true;
            BreadOut.GetComponent<BoxCollider2D>().enabled = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
        }

        if (tool.name == "RoastMachine_breadIn")
        {
            tool.SetActive(false);
            BreadIn.GetComponent<DynamicAsset>().url = "sanwich/4-5/toast4_" + StepChooseToast.MeatName + ".png";
            BreadIn.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            // The inner slice is flipped around Y so it looks different from the outer slice on
            // the plate.
            BreadIn.DOLocalRotate(new Vector3(0, -180, 0), 0.1f);
            BreadIn.gameObject.SetActive(true);
            BreadIn.GetComponent<BoxCollider2D>().enabled = false;
            UI.ShowNextBtn();
            roastOver.Play();
            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect");
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall");
            AudioManager.Instance.PlaySoundEffect(C.GetRandomWellDone());
            // Appends the step exit: the first child and the plate slide off, and newtStep is
            // shown.
            _nextButtonClick += () =>
            {
                transform.GetChild(0).DOLocalMoveX(-10, 1);
                Plate.DOLocalMoveX(6, 1);
                newtStep.gameObject.SetActive(true);
            };
        }
    }
}
