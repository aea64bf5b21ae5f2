/*
 * Runs the grilling step as a chain of drags, timed coroutines and boolean flags. The meat and
 * dish slide in first, then the tongs. The meat is carried to the grill, where its sprite changes
 * on timers until it can be flipped. After the flip it browns again and must be carried to the
 * dish. The dish and meat colliders, and the tongs' SpriteDrag, are switched on and off so that
 * each drop only registers at its stage. If the finished meat sits too long, the cycle resets to
 * raw. Delivering the meat shows the next button, and pressing it hides this step and shows
 * StepDce.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
/// <summary>
/// 烤食材.
/// </summary>
public class CookMeat : StepBase
{
    public Transform MeatModle;
    public Transform Meatdish;
    public Transform MeatTong;
    public Transform kaojia;
    public Transform FireAnim;
    public Transform BUG;
    public Transform StepDce;
    public GameUIController UI;
    public ParticleSystem Over;
    /// <summary>
    /// Static path of the finished, stage-4 sprite, set when the second side is done.
    /// </summary>
    public static string MeatURL;
    public Transform tip1;
    public Transform tip2;
    public Transform tip3;

    /// <summary>
    /// Flags for the stages: up means the first side is done and the meat can be flipped, FireMeat
    /// means both sides are done, and hasMeat means the finished meat is held in the tongs.
    /// </summary>
    bool up;
    bool FireMeat;
    bool hasMeat;
    bool cookmeatgagain;
    /// <summary>
    /// Stays true until the meat reaches the dish; while it is true, the 6-second timeout in
    /// ChangeMeatUp resets the meat.
    /// </summary>
    bool Cookagain = true;

    void Start()
    {
        StartCoroutine(StartCookMeat());
    }
    void Update()
    {
    }
    IEnumerator StartCookMeat()
    {
        // Sprite paths follow "BurgerScene/step7/meat" + name + "_N.png", with N the cooking
        // stage; stage 1 is the starting sprite.
        MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_1.png";
        Meatdish.DOLocalMoveX(0.1f, 1);
        MeatModle.DOLocalMoveX(0.1f, 1);
        yield return new WaitForSeconds(1);
        MeatTong.DOLocalMoveX(0.79f, 1);//锅铲飞过来
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 0f);
        yield return new WaitForSeconds(1);
        tip1.gameObject.SetActive(true);
    }
    /// <summary>
    /// 把食材放到烤架上 上面烤翻面
    /// </summary>
   
    public void TongMeat(GameObject tool, GameObject target)
    {
        // First pickup: the meat is parented to the tongs, and its own collider is turned off so
        // that a second touch does not fire another branch.
        if (target.name == "meat_modle"&& up == false)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1f, 0f);

            target.transform.SetParent(tool.transform);
            target.transform.DOLocalMove(new Vector3(-0.2f, -0.2f, 0), 0.5f);
            target.transform.GetComponent<BoxCollider2D>().enabled = false;
            // The grill collider turns on only here, so the grill drop works only while the meat
            // is held.
            kaojia.GetComponent<BoxCollider2D>().enabled = true;

        }
        if (target.name == "BG_CookMeat")//烤架
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Bread fall", 1f, 0f);
            AudioManager.Instance.PlayMusic("Sounds/Fire", 1, true, false);

            FireAnim.gameObject.SetActive(true);
            kaojia.GetComponent<BoxCollider2D>().enabled = false;
            MeatModle.transform.GetComponent<BoxCollider2D>().enabled = true;

            MeatModle.SetParent(this.transform);
            MeatModle.DOLocalMove(new Vector3(0, -0.3f, 0), 1.5f);
            MeatModle.DOScale(1, 1.5f);
            // Runs the first side's timer; the tongs stay disabled until it sets up.
            StartCoroutine(ChangeMeatdown());
            MeatTong.GetComponent<SpriteDrag>().enabled = false;
            MeatTong.DOLocalMove(new Vector3(5.3f, 2.4f, 0), 1);
            Meatdish.DOLocalMove(new Vector3(-6.38f, 1.8f, 0), 1);
      

        }
        // Flip: the meat is picked up at half scale, and the tongs rotate 180 degrees about Y
        // before the meat goes back on the grill.
        if (up == true && target.name == "meat_modle" && FireMeat == false)
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1f, 0f);

            MeatModle.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            target.transform.SetParent(tool.transform);
            target.transform.DOLocalMove(new Vector3(-0.2f, -0.2f, 0), 0.5f);
            target.transform.GetComponent<BoxCollider2D>().enabled = false;
            MeatTong.GetComponent<SpriteDrag>().enabled = false;
            tool.transform.DOLocalRotate(new Vector3(0, 180, 0), 1).OnComplete(() => {
                MeatModle.DOScale(1, 1.5f);
                MeatModle.SetParent(this.transform);
                MeatModle.DOLocalMove(new Vector3(0, -0.3f, 0), 1.5f);
                // Started by name so that the StopCoroutine call with the same string can cancel
                // it; that call does not stop a coroutine started through a method reference.
                StartCoroutine("ChangeMeatUp");
            });

        }
        //翻完面端回来
        if (target.name == "meat_modle" && FireMeat == true)
        {
            print("!!!!!!!");
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1f, 0f);

            target.transform.SetParent(tool.transform);
            MeatModle.DOScale(0.5f, 0.5f);
            target.transform.DOLocalMove(new Vector3(-0.2f, -0.2f, 0), 0.5f);
            target.transform.GetComponent<BoxCollider2D>().enabled = false;
            BUG.transform.GetComponent<BoxCollider2D>().enabled = false;
            // Stopping ChangeMeatUp here cancels its 6-second timeout, so meat already held is not
            // reset.
            hasMeat = true;
            StopCoroutine("ChangeMeatUp");

        }
        //端到别的盘子
        if (target.name == "meat_dish" && FireMeat == true && hasMeat == true)
        {
            // Clearing this blocks the reset branch in ChangeMeatUp.
            Cookagain = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/Drag corn", 1f, 0f);
            AudioManager.Instance.PlaySoundEffect("VO/Wow you are very talented", 1f, 0f);
            MeatModle.transform.SetParent(this.transform);
            MeatModle.DOScale(0.5f, 0.5f);
            MeatModle.DOLocalMove(new Vector3(-1.35f, 1.98f, 0), 0.5f);
            target.transform.GetComponent<BoxCollider2D>().enabled = false;
            UI.ShowNextBtn();
            Over.Play();
            AudioManager.Instance.PlaySoundEffect("Sounds/Magic effect", 1f,0);
            // The handler is added with +=, so it runs on the next button click along with any
            // handler already attached. It stops the looping fire music started on the grill.
            _nextButtonClick += () =>
            {
                AudioManager.Instance.StopMusicByPath("Sounds/Fire");
                StepDce.gameObject.SetActive(true);
                this.transform.gameObject.SetActive(false);
            };

        }
    }
    /// <summary>
    /// 4 seconds at stage 1, 4 at stage 2, then stage 3 with a ding. About 8 seconds after the
    /// drop, the meat becomes flippable.
    /// </summary>
    IEnumerator ChangeMeatdown()
    {
        yield return new WaitForSeconds(4);
        MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_2.png";
        yield return new WaitForSeconds(4);
        MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_3.png";
        AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1f, 0f);

        up = true;
        MeatTong.DOLocalMoveX(1.76f, 1);
        MeatTong.GetComponent<SpriteDrag>().enabled = true;
        if (tip2 != null)
        {
            tip2.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Shows stage 1 again for the new side, then after 4 seconds stage 3 and after 4 more stage 4.
    /// </summary>
    IEnumerator ChangeMeatUp()
    {
        MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_1.png";
        MeatTong.DOLocalMoveX(5.3f, 1);
        yield return new WaitForSeconds(4);
        MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_3.png";
        yield return new WaitForSeconds(4);
        MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_4.png";

        AudioManager.Instance.PlaySoundEffect("Sounds/Ding", 1f, 0f);
        MeatURL = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_4.png";
        MeatTong.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        MeatTong.DOLocalMoveX(1.76f, 1);
        // Tongs become draggable and the dish becomes a drop target only after the move finishes.
        MeatTong.DOLocalMoveY(2, 1).OnComplete(() => {
            MeatTong.GetComponent<SpriteDrag>().enabled = true;
            Meatdish.GetComponent<BoxCollider2D>().enabled = true;
        });
        Meatdish.DOLocalMoveX(-1.35f, 1);
        MeatModle.GetComponent<BoxCollider2D>().enabled = true;
        BUG.transform.GetComponent<BoxCollider2D>().enabled = true;
        FireMeat = true;
       
        if (tip3 != null)
        {
            tip3.gameObject.SetActive(true);
        }

        // Waits 6 seconds, then, if the meat has not reached the dish, shows stage 5. It clears
        // all stage flags, blocks touches for 2 seconds, and puts a stage-1 meat back at the dish
        // position, so the process restarts from the first pickup.
        yield return new WaitForSeconds(6);
        if (Cookagain== true)
        {
            FireMeat = false;
            cookmeatgagain = true;
            up = false;
            FireMeat = false;
            hasMeat = false;
            MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_5.png";
            MeatModle.GetComponent<BoxCollider2D>().enabled = false;
            yield return new WaitForSeconds(2);
            MeatModle.DOScale(0.5f, 0.5f);
            MeatModle.GetComponent<BoxCollider2D>().enabled = true;
            MeatModle.localPosition = new Vector3(-1.35f, 1.98f, 0);
            MeatModle.GetComponent<DynamicAsset>().url = "BurgerScene/step7/meat" + StepChooseMeatMold.MeatName + "_1.png";
      
        }
    }
}
