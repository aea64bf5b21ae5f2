/*
 * Runs the burger-making page: it resets shared flags when the page starts, unlocks tool buttons
 * when asked, and routes the chosen burger to its next step. The chosen index is read from the
 * choose view and mapped to a bun type. Plain buns switch the background and open the cut view.
 * Sushi buns reveal one of three sushi objects and hide the chooser and the next button. Two
 * static flags record which sushi path was taken so that they outlive this instance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BurgerScene : GamePageManager
{
    public RectTransform BurgerChooseItem;
    public RectTransform CenterItem;
    public RectTransform meatchooseitem;
    public RectTransform cheeseitem;
    public RectTransform vegetableitem;
    public RectTransform meatitem;

    public GameObject GameView;

    public BurgerChooseView bugerChooseView;
    public BurgerCutView bugerCutView;
    public Transform sushi1;
    public Transform sushi2;
    public Transform sushi3;
    public Transform nextbut;

    /// <summary>
    /// Static, so they survive reloading the page; Init clears them. Only the second and third
    /// sushi paths set a flag.
    /// </summary>
    public static bool Issushi2 = false;
    public static bool Issushi3 = false;
    /// <summary>
    /// Last index read from the choose view; ShowCutBugerBunView passes it to the cut view.
    /// </summary>
    int _burgerId = 0;

    /// <summary>
    /// Loads the sprite from a Resources folder by name, for example "bg2" loads "bg/bg2", and puts
    /// it on GameView's SpriteRenderer, which must exist.
    /// </summary>
    public void ChangeBg(string bgName)
    {
        GameView.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("bg/" + bgName);
    }
    public enum BurgerType
    {       
        BurgerBun,
        SushiBun1,
        SushiBun2,
        SushiBun3,
    }
    
    /// <summary>
    /// Must run after the choose view has set burgerID, because the branch taken depends only on
    /// that value.
    /// </summary>
    public void OnChooseBurgerFinished()
    {
        _burgerId = bugerChooseView.burgerID;
        BurgerType btyType = GetBurgerType(_burgerId);
        switch (btyType)
        {
            case BurgerType.BurgerBun:
                ShowCutBugerBunView();
                break;
            // Unlike the other two sushi cases, this one sets no static flag.
            case BurgerType.SushiBun1:
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 1f);
                print("Sounds/Tools slide in and out");
                sushi1.gameObject.SetActive(true);
                bugerChooseView.gameObject.SetActive(false);
                nextbut.gameObject.SetActive(false);
                break;
            case BurgerType.SushiBun2:
                Issushi2 = true;
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 1f);
                sushi2.gameObject.SetActive(true);
                bugerChooseView.gameObject.SetActive(false);
                nextbut.gameObject.SetActive(false);
                break;
            case BurgerType.SushiBun3:
                Issushi3 = true;
                AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f, 1f);
                sushi3.gameObject.SetActive(true);
                bugerChooseView.gameObject.SetActive(false);
                nextbut.gameObject.SetActive(false);
                break;
        }
    }
    public void ShowCutBugerBunView()
    {
        ChangeBg("bg2");
        bugerChooseView.Hide();
        // The cut view gets a one-based number: index 0 becomes 1, and index 4 becomes 5.
        bugerCutView.Init(_burgerId+1);
        bugerCutView.Show();
    }
    public BurgerType GetBurgerType(int burgerId)
    {
        // Indices 0 to 4 share one plain-bun path, and 5, 6 and 7 each pick a sushi bun.
        switch (burgerId)
        {            
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
                return BurgerType.BurgerBun;
            case 5:
                return BurgerType.SushiBun1;
            case 6:
                return BurgerType.SushiBun2;
            case 7:
                return BurgerType.SushiBun3;
            // Any other index, including negative ones, falls back to the plain bun, so an
            // out-of-range id opens the cut view.
            default:
                return BurgerType.BurgerBun;
        }
    }
    
    protected override void Init()
    {
        MapScene.BackTimes++;//Burger

        // Static state in other classes and this one is cleared here so that a new visit does not
        // inherit a previous visit's choice or saved image paths.
        CharacterSceneScript.ISsushi2 = false;
        CharacterSceneScript.Buger = false;

        BurgerCutView.BugerURL = null;
        CookRice.sushi1URL = null;
        Issushi2 = false;
        Issushi3 = false;

        // Slides the chooser to x 1778 over 4 seconds, then back to 1578 over 1 second once the
        // first tween finishes.
        bugerChooseView.transform.GetComponent<RectTransform>().DOAnchorPosX(1778, 4).OnComplete(() => {
            bugerChooseView.transform.GetComponent<RectTransform>().DOAnchorPosX(1578, 1);
        });
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("food1.0_core_burger", false);
        AudioManager.Instance.PlaySoundEffect("VO/Sushi burgers are sooooo popular", 1f, 0f);

    }

    protected override void OnUnlockContents()
    {
        // Passing true includes inactive children, so hidden cheese, vegetable and meat buttons
        // are unlocked too.
        ToolIconButton[] cheesebtns = cheeseitem.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var button in cheesebtns)
        {
            button.Unlock();
        }

        ToolIconButton[] vegetablebtns = vegetableitem.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var button in vegetablebtns)
        {
            button.Unlock();
        }

        ToolIconButton[] meatbtns = meatitem.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var button in meatbtns)
        {
            button.Unlock();
        }
        
    }
    protected override void OnUnlockLevels()
    {
        // Unlocks every button, including inactive ones, under the burger chooser, the center
        // panel and the meat chooser.
        ToolIconButton[] colorbtns = BurgerChooseItem.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var button in colorbtns)
        {
            button.Unlock();
        }

        ToolIconButton[] brushbtns = CenterItem.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var button in brushbtns)
        {
            button.Unlock();
        }

        ToolIconButton[] sizebtns = meatchooseitem.GetComponentsInChildren<ToolIconButton>(true);
        foreach (var button in sizebtns)
        {
            button.Unlock();
        }
    }
}
