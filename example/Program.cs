// The start: does the Unity player's part. It builds the scenes' objects in code, runs frames, taps as a player
// would, and prints what happens: scene loads, sounds started, log lines, what the player sees change.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Registers a builder for each scene with Player, opens the start scene, then drives frames until
/// Home is active. It waits a fixed time, taps Play through its onClick, and runs until the
/// Character scene is active. The heard set spans every RunUntil call, so each AudioSource is
/// reported only once per run.
/// </summary>
static class Program
{
    static readonly HashSet<AudioSource> heard = new HashSet<AudioSource>();

    static void Main()
    {
        Player.Reset();
        Player.RegisterScene("StartScene", BuildStartScene);
        Player.RegisterScene("Home", BuildHome);
        Player.LoadFirstScene("StartScene");

        // Stops after 10 simulated seconds even if Home never loads; nothing reports the timeout.
        RunUntil(() => SceneManager.GetActiveScene().name == "Home", 10f);
        var play = GameObject.Find("Home/Play");
        // A condition that is never true makes this a plain wait of 2.5 simulated seconds, so the
        // logo's motion and Play's state have settled before they are printed.
        RunUntil(() => false, 2.5f);
        Console.WriteLine("[Player] logo at y=" + GameObject.Find("Home/Logo").transform.position.y + ", Play shown: " + play.activeInHierarchy);
        Console.WriteLine("[Player] taps Play");
        play.GetComponent<Button>().onClick.Invoke();
        RunUntil(() => SceneManager.GetActiveScene().name == "Character", 15f);
        Console.WriteLine("[Player] now in scene " + SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// done is checked before each step, so a condition already true runs no frame. Time advances
    /// by Player.FrameDeltaTime per frame, so about seconds / FrameDeltaTime frames run at most.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Player.FrameDeltaTime)
        {
            Player.Step();
            foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
                if (source.isPlaying && source.clip != null && heard.Add(source))
                    Console.WriteLine("[Sound] " + source.gameObject.name);
        }
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        // worldPositionStays false keeps the child's local position at zero, at its parent's
        // origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static void MakeCamera()
    {
        var cam = Make("Main Camera").AddComponent<Camera>();
        // The tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
    }

    static loading MakeLoadingView(Transform parent)
    {
        var view = Make("Loading", parent, false).AddComponent<loading>();
        view.imgCake = Make("Cake", view.transform).AddComponent<Image>();
        return view;
    }

    static void BuildStartScene()
    {
        MakeCamera();
        Make("Launch").AddComponent<LaunchSceneScript>();
        var start = Make("StartScene").AddComponent<StartScene>();
        start.loadingView = MakeLoadingView(start.transform);
    }

    static void BuildHome()
    {
        MakeCamera();
        var home = Make("Home").AddComponent<HomeScene>();
        home.logo = Make("Logo", home.transform).transform;
        home.ToSceen = Make("Effect", home.transform).AddComponent<ParticleSystem>();
        var play = Make("Play", home.transform);
        home.btnAction = play.AddComponent<ButtonJumpAction>();
        // Wiring onClick here is what lets Main's onClick.Invoke reach HomeScene.OnClick.
        play.AddComponent<Button>().onClick.AddListener(home.OnClick);
        home.loadingView = MakeLoadingView(home.transform);
        var controller = Make("HomeController").AddComponent<HomeController>();
        controller.moregame = Make("MoreGames", controller.transform, false);
    }
}
