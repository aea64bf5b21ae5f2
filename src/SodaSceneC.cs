/*
 * Scene controller for the soda page, hooked into GamePageManager's lifecycle. It shows a lock
 * gate before revealing the cup choice, enters the core module and plays intro sounds once loading
 * ends, and unlocks tool icons in three choice lists.
 */
using UnityEngine;

public class SodaSceneC : GamePageManager{
    public Transform ChooseCup;
    public Transform home;
    public RectTransform sodaModleChoseitem;
    public RectTransform sodawaterchoseitem;
    public RectTransform sodaicechoseitem;
 
    protected override void Init()
    {
        print("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
        // The callback runs only after the lock is passed; it counts a back step on MapScene and
        // shows the cup chooser and the home button.
        ShowSceneLock("Module2_FruitySundea21212221222111221", () =>
        {
            MapScene.BackTimes++;
            ChooseCup.gameObject.SetActive(true);
            home.gameObject.SetActive(true);
        });
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("food1.0_core_icecreamsoda");
        AudioManager.Instance.PlaySoundEffect ("Sounds/Tools slide in and out");
        AudioManager.Instance.PlaySoundEffect ("VO/We can not miss the sparkling soda");
        AudioManager.Instance.PlaySoundEffect ("VO/Let's get it well done",1f,4.6f);
    }

    protected override void OnUnlockContents()
    {
        // Passing true includes inactive icons, so hidden items are unlocked as well.
        foreach (var tb in sodaModleChoseitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            tb.Unlock();
        }

    }

    /// <summary>
    /// Level unlocks cover the water and ice lists; the model list is handled by OnUnlockContents.
    /// </summary>
    protected override void OnUnlockLevels()
    {
        foreach (var tb in sodawaterchoseitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            tb.Unlock();
        }
        foreach (var tb in sodaicechoseitem.GetComponentsInChildren<ToolIconButton>(true))
        {
            tb.Unlock();
        }
    }
}
