using System;
using UnityEngine;

/// <summary>
/// Base of each scene's page controller: starts the page, hears the end of the loading overlay,
/// applies unlocks and gates a scene behind a lock.
/// </summary>
public abstract class GamePageManager : BasePageManager
{
    protected void Start()
    {
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
        Init();
        StartPreLoad();
        if (UnlockManager.instance.GetUnlockAllContent()) OnUnlockContents();
        if (UnlockManager.instance.GetUnlockAllLevel()) OnUnlockLevels();
        if (Loading.current == null) OnLoadingRemoved();
        else Loading.current.OnRemoved += OnLoadingRemoved;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
        if (Loading.current != null) Loading.current.OnRemoved -= OnLoadingRemoved;
    }

    /// <summary>
    /// Runs onUnlocked at once when the scene is unlocked (all levels bought, or a rewarded video within 24 hours);
    /// otherwise shows the lock (the purchase pop-up with the video offer), which runs it when the unlock comes.
    /// </summary>
    protected void ShowSceneLock(string lockId, Action onUnlocked)
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(lockId))
        {
            onUnlocked();
            return;
        }
        IapPopUp popUp = Instantiate(Resources.Load<IapPopUp>("IapPopUp"));
        popUp.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;
        popUp.sceneLockId = lockId;
        popUp.onSceneUnlocked = onUnlocked;
    }

    protected abstract void Init();
    protected abstract void OnLoadingRemoved();
    protected abstract void OnUnlockContents();
    protected abstract void OnUnlockLevels();
}
