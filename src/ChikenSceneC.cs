/*
 * Runs a scene page on top of GamePageManager's hooks. Init shows a lock keyed "Module5_SnowCone"
 * whose callback plays a slide sound, reveals HitChicken and home, and increments
 * MapScene.BackTimes. Removing the loading screen enters the chicken-nuggets module with two voice
 * clips, and unlocking contents unlocks the tool buttons under both panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChikenSceneC : GamePageManager
{
    public Transform HitChicken;
    public Transform home;
    public RectTransform boxChose;
    public RectTransform chees;
    /// <summary>
    /// 解锁
    /// </summary>
    protected override void Init()
    {
        ShowSceneLock("Module5_SnowCone", () =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out", 1f);
            HitChicken.gameObject.SetActive(true);
            home.gameObject.SetActive(true);
            MapScene.BackTimes++;
        });
    }
    //进入第一节课
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("food1.0_core_chickennuggets", false);
        AudioManager.Instance.PlaySoundEffect("VO/Chicken nuggets are the secret to spread joy", 1f);
        AudioManager.Instance.PlaySoundEffect("VO/Let's make some with crispy chips", 1f, 4.6f);
    }

    protected override void OnUnlockContents()
    {
        // Passing true includes inactive children, so tool buttons that are hidden under boxChose
        // and chees are unlocked too.
        foreach (var tool in boxChose.GetComponentsInChildren<ToolIconButton>(true))
        {
            tool.Unlock();
        }
        foreach (var tool in chees.GetComponentsInChildren<ToolIconButton>(true))
        {
            tool.Unlock();
        }
    }
    protected override void OnUnlockLevels()
    {
    }
}
