/*
 * Tests for the opening scenes and saved progress. Launch sets the frame rate and applies saved
 * audio; StartScene shows loading, clears Messenger listeners and goes Home. Home drops the logo,
 * shows Play, and Play leads to Character; HomeController writes an ad line unless ads were
 * bought. UnlockManager keeps map level, unlock flags and timed scene unlocks in PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OpeningTests : GameTest
{
    /// <summary>
    /// A hidden loading view with its cake image, for StartScene and HomeScene.
    /// </summary>
    static loading MakeLoadingView(Transform parent)
    {
        var view = Make<loading>("Loading", parent, false);
        view.imgCake = Make<Image>("Cake", view.transform);
        return view;
    }

    [Fact]
    public void LaunchAppliesFrameRateSavedAudioAndBackgroundVolume()
    {
        // Saved audio 0 must mute a listener that starts at volume 1.
        PlayerPrefs.SetInt("audio", 0);
        AudioListener.volume = 1f;
        var launch = Make<LaunchSceneScript>("Launch");
        launch.bgVolume = 0.4f;
        // Read first, to check launch leaves full_version as it was.
        string fullVersion = UnlockManager.full_version;

        Player.Run(0.2f);

        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0.4f, AudioManager.Instance.bgMusicVolume);
        Assert.Equal(fullVersion, UnlockManager.full_version);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void StartShowsLoadingOnNetworkCallbackThenClearsListenersAndLoadsHome()
    {
        Player.RegisterScene("StartScene", () =>
        {
            var start = Make<StartScene>("StartScene");
            start.loadingView = MakeLoadingView(start.transform);
        });
        Player.LoadFirstScene("StartScene");
        bool heard = false;
        // Added after StartScene loads; once Home is loaded, dispatching "probe" no longer reaches
        // it, so listeners were cleared.
        Messenger.AddListener("probe", () => heard = true);

        Player.Step(2);
        Assert.True(GameObject.Find("StartScene/Loading").activeSelf);
        // StartScene is still active after 4.5 s and Home is active a second later.
        Player.Run(4.5f);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Player.Run(1f);

        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Messenger.DispatchEvent("probe");
        Assert.False(heard);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void HomeDropsLogoShowsPlayAndPlayLeadsToCharacter()
    {
        HomeScene home = null;
        HomeController controller = null;
        Player.RegisterScene("Home", () =>
        {
            home = Make<HomeScene>("Home");
            home.logo = Make("Logo", home.transform).transform;
            home.ToSceen = Make<ParticleSystem>("Effect", home.transform);
            home.btnAction = Make<ButtonJumpAction>("Play", home.transform);
            home.btnAction.gameObject.AddComponent<Button>().onClick.AddListener(home.OnClick);
            home.loadingView = MakeLoadingView(home.transform);
            controller = Make<HomeController>("HomeController");
            controller.moregame = Make("MoreGames", controller.transform, false);
        });
        // Log output from the load and the first frame, where HomeController writes its ad line.
        string log = CaptureLog(() => Player.LoadFirstScene("Home"));
        log += CaptureLog(() => Player.Step());

        Assert.Contains("ad 2722", log);
        Assert.True(controller.moregame.activeSelf);
        // The logo starts at y 10 and drops to 0 in 2.2 s, and only then does Play show.
        Assert.Equal(10f, home.logo.position.y, 1);
        Assert.False(home.btnAction.gameObject.activeSelf);
        Player.Run(2.2f);
        Assert.Equal(0f, home.logo.position.y, 2);
        Assert.True(home.btnAction.gameObject.activeSelf);

        // Play starts the effect and two sounds, shows loading a second later and reaches
        // Character within 5.1 s more.
        home.btnAction.GetComponent<Button>().onClick.Invoke();
        Player.Run(1.1f);
        Assert.True(home.ToSceen.isPlaying);
        var sounds = AudioManager.Instance.GetComponentsInChildren<AudioSource>().Select(s => s.name).ToList();
        Assert.Contains("Sounds/Magic zing", sounds);
        Assert.Contains("Sounds/Click button", sounds);
        Player.Run(1f);
        Assert.True(home.loadingView.gameObject.activeSelf);
        Player.Run(5.1f);
        Assert.Equal("Character", SceneManager.GetActiveScene().name);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void HomeControllerAsksNoAdOnceAdsAreRemovedByPurchase()
    {
        // With the test purchase flag set, MoreGames still shows but no ad line is written.
        PluginManager.TestPurchased = true;
        var controller = Make<HomeController>("HomeController", null, false);
        controller.moregame = Make("MoreGames", controller.transform, false);
        string log = CaptureLog(() => { controller.gameObject.SetActive(true); Player.Step(); });

        Assert.True(controller.moregame.activeSelf);
        Assert.DoesNotContain("ad 2722", log);
    }

    [Fact]
    public void MapLevelOnlyRisesAndResetsToOne()
    {
        var unlock = UnlockManager.instance;
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        unlock.SetMapLevel(5);
        // A lower level does not replace a higher one: 5, then 3, still reads 5.
        unlock.SetMapLevel(3);
        Assert.Equal(5, unlock.GetUnlockMapLevel());
        unlock.ResetMapLevel();
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        // A default of 1 is passed, so 0 shows that reset stored MapInited as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("MapInited", 1));
    }

    [Fact]
    public void FullVersionContentAndLevelsEachFollowTheirOwnKey()
    {
        var unlock = UnlockManager.instance;
        // Content and level unlocks do not turn on the full version; each getter reads its own
        // key.
        unlock.SaveUnlockAllContent();
        Assert.True(unlock.GetUnlockAllContent());
        Assert.False(unlock.GetUnlockAllLevel());
        unlock.SaveUnlockAllLevel();
        Assert.False(unlock.GetUnlockFullVersion());
        unlock.SaveUnlockFullVersion();
        Assert.True(unlock.GetUnlockFullVersion());
    }

    [Fact]
    public void MapSceneUnlockedByTimestampLastsTwentyFourHours()
    {
        var unlock = UnlockManager.instance;
        Assert.False(unlock.GetMapSceneUnlockStatus("Module3_Watermelon"));
        unlock.SaveMapSceneUnlocked("Module3_Watermelon");
        Assert.True(unlock.GetMapSceneUnlockStatus("Module3_Watermelon"));
        // The unlock is kept as a tick count under the scene name; one set 25 hours back has
        // expired.
        PlayerPrefs.SetString("Module3_Watermelon", DateTime.Now.AddHours(-25).Ticks.ToString());
        Assert.False(unlock.GetMapSceneUnlockStatus("Module3_Watermelon"));
    }
}
