/*
 * Sets up the pizza cone scene page. Init shows a scene lock with a callback that reveals the mix
 * and home objects and increments MapScene.BackTimes. After loading is removed, the page enters
 * the pizza cone module and plays a voice line. The unlock hooks unlock tool buttons: cheese,
 * vegetable and meat for contents, and bread for levels.
 */
using UnityEngine;

public class PizzaConeScene : GamePageManager
{
    public Transform mix;
    public Transform home;
    public RectTransform cheeseitem;
    public RectTransform vegetableitem;
    public RectTransform meatitem;
    public RectTransform breaditem;

    protected override void Init()
    {
        ShowSceneLock("Module4_Slushy1", () =>
        {
            mix.gameObject.SetActive(true);
            home.gameObject.SetActive(true);
            MapScene.BackTimes ++;
        });
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("food1.0_core_pizzacone", false);
        AudioManager.Instance.PlaySoundEffect("VO/Pizza cone is the secret to happiness");
    }

    protected override void OnUnlockContents()
    {
        // Passing true includes inactive children, so buttons hidden at unlock time are unlocked
        // as well.
        foreach (var btn in cheeseitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            btn.Unlock();
        }

        foreach (var btn in vegetableitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            btn.Unlock();
        }

        foreach (var btn in meatitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            btn.Unlock();
        }
    }

    protected override void OnUnlockLevels()
    {
        foreach (var btn in breaditem.GetComponentsInChildren<ToolIconButton>(true))
        {
            btn.Unlock();
        }
    }
}
