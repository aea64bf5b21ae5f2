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

    protected abstract void Init();
    protected abstract void OnLoadingRemoved();
    protected abstract void OnUnlockContents();
    protected abstract void OnUnlockLevels();
}
