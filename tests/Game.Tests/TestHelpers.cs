// Shared builders for the tests, and the fresh state each test starts from.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test class: each test starts from fresh engine state, PlayerPrefs and game statics.</summary>
public abstract class GameTest
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Player.Reset(DataPath);
        Messenger.Cleanup();
        Loading.current = null;
    }

    protected static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    protected static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
        => Make(name, parent, active).AddComponent<T>();

    protected static Camera MakeCamera()
    {
        var cam = Make<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }
}
