/*
 * Runs the sandwich scene. When the callback given to ShowSceneLock runs, it starts a timed
 * voice-over coroutine, shows the home button and increments the static MapScene.BackTimes
 * counter. When loading is removed, it enters a named module through ModuleManager. The two unlock
 * overrides split the ingredient panels: cheese, vegetable, meat and stick buttons unlock as
 * contents, and bread and jam buttons unlock as levels.
 */
using DG.Tweening;
using IXVATO.C;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SandWichScence : GamePageManager
{

    /// <summary>
    /// These are panels whose ToolIconButton descendants are unlocked by OnUnlockContents or
    /// OnUnlockLevels.
    /// </summary>
    public RectTransform cheeseitem;
    public RectTransform vegetableitem;
    public RectTransform meatitem;
    public RectTransform breaditem;
    public RectTransform Jamitem;
    public RectTransform stikeitem;
    public Transform ChoseTaost;
    public Transform home;

    protected override void Init()
    {
        ShowSceneLock("Module3_Watermelon",()=> {
            StartCoroutine(PlaySandwichVO());
            home.gameObject.SetActive(true);
            MapScene.BackTimes++;
        });
    }
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("food1.0_core_sandwich");
    }
    protected override void OnUnlockContents()
    {
        // Passing true also collects inactive descendants, so buttons on hidden panel pages unlock
        // too.
        foreach (var item in cheeseitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in vegetableitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in meatitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in stikeitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }

    }
    protected override void OnUnlockLevels()
    {
        foreach (var item in breaditem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }
        foreach (var item in Jamitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            item.Unlock();
        }


    }

    /// <summary>
    /// Three voice lines play three seconds apart; the last line and the slide sound start together
    /// because no wait separates them.
    /// </summary>
    IEnumerator PlaySandwichVO()
    {
        ChoseTaost.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("VO/Sandwiches are the best choice for lunch");
        yield return new WaitForSeconds(3f);
        AudioManager.Instance.PlaySoundEffect("VO/Let's make some for the hungry students");
        yield return new WaitForSeconds(3f);
        AudioManager.Instance.PlaySoundEffect("VO/Wow! So many sandwich breads");
        AudioManager.Instance.PlaySoundEffect("Sounds/Slide the sight");

    }
}
