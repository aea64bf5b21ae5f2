/*
 * Checks the map, loading, home page, rating, purchase and unlock flows of the food scenes. Scenes
 * are assembled from bare objects: a Canvas-tagged root that the tests search for pop-ups, MakeMap
 * for the map, and MakeScene, which fills a page manager's public fields by reflection. Tests set
 * unlock state through UnlockManager.instance and PluginManager.TestPurchased, step frames, and
 * then assert which first steps, lock icons and pop-ups show, which sounds played and which scene
 * is active. MapScene.BackTimes is static, and the tests read it after building scenes to see how
 * each scene changed it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class ScenesTests : GameTest
{
    static Transform MakeCanvas()
    {
        // The tests look for pop-ups among this object's children, so the tag has to be exactly
        // "Canvas".
        var canvas = Make("Canvas");
        canvas.tag = "Canvas";
        return canvas.transform;
    }

    /// <summary>
    /// True when Sounds returns at least one entry for the path.
    /// </summary>
    static bool Heard(string path) => Sounds(path).Length > 0;

    static ToolIconButton MakeIcon(Transform list, bool active = true)
    {
        // The Lock child becomes lockIcon, which the unlock tests read.
        var icon = Make<ToolIconButton>("Icon", list, active);
        icon.lockIcon = Make("Lock", icon.transform);
        return icon;
    }

    static MapScene MakeMap()
    {
        var map = Make<MapScene>("Map");
        map.chosefood = Make<RectTransform>("ChooseFood", map.transform);
        map.ps = Make<ParticleSystem>("Effect", map.transform);
        return map;
    }

    /// <summary>A food scene's page manager: its Transforms (first step, home) hidden, each icon list holding one inactive locked icon.</summary>
    static T MakeScene<T>() where T : GamePageManager
    {
        var scene = Make<T>(typeof(T).Name);
        // GetFields() returns only public fields. Fields of any type other than Transform and
        // RectTransform stay unset, and each made object is named after its field.
        foreach (var f in typeof(T).GetFields())
        {
            if (f.FieldType == typeof(RectTransform))
            {
                var list = Make<RectTransform>(f.Name, scene.transform);
                MakeIcon(list, false);
                f.SetValue(scene, list);
            }
            else if (f.FieldType == typeof(Transform)) f.SetValue(scene, Make(f.Name, scene.transform, false).transform);
        }
        return scene;
    }

    static string ActiveScene => SceneManager.GetActiveScene().name;

    [Fact]
    public void LoadingFromTheMapLoadsTheSceneAfterItsDelayAndBlocksASecond()
    {
        Player.RegisterScene("MapScene", () => MakeMap());
        Player.LoadFirstScene("MapScene");
        Player.Step();
        var map = Object.FindObjectOfType<MapScene>();

        // A second ToScene call while loading is ignored: only one Loading exists, and SodaScene,
        // the first request, is the one loaded.
        map.ToScene("SodaScene");
        map.ToScene("Chicken");
        Assert.Single(Object.FindObjectsOfType<Loading>());
        // The switch is expected between 0.9 and 1.1 seconds after the call.
        Player.Run(0.9f);
        Assert.Equal("MapScene", ActiveScene);
        Player.Run(0.2f);
        Assert.Equal("SodaScene", ActiveScene);
        // Two frames after the switch, Loading.current is cleared.
        Player.Step(2);
        Assert.Null(Loading.current);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void MapSlidesChooserPlaysVoEntersModuleAsksRatingAndLoadsTheChosenFood()
    {
        var canvas = MakeCanvas();
        // The map consumes IsCharTomap, resetting it to 0. A BackTimes of 3 makes it show the
        // rating pop-up two frames later and reset the counter to 0.
        PlayerPrefs.SetInt("IsCharTomap", 1);
        MapScene.BackTimes = 3;
        var map = MakeMap();

        // CaptureLog collects what is logged during one frame: the module entry must be there, and
        // no "(ad)" line.
        string log = CaptureLog(() => Player.Step());
        Assert.Contains("enter food1.0_select", log);
        Assert.DoesNotContain("(ad)", log);
        Assert.Equal(0, PlayerPrefs.GetInt("IsCharTomap"));
        Assert.True(Heard("VO/Sandwich, burger, chicken nuggets"));
        Player.Step(2);
        Assert.NotNull(canvas.GetComponentInChildren<RateUsPopUp>());
        Assert.Equal(0, MapScene.BackTimes);
        Player.Run(6f);
        // After six seconds the chooser has slid to this x and the second voice line has played.
        Assert.Equal(1302f, map.chosefood.anchoredPosition.x, 1);
        Assert.True(Heard("VO/Which one do you want to try first"));

        // Choice 4 plays the cup sound and the nuggets line, starts the effect, and loads Chicken
        // 1.1 seconds later.
        map.OnChooseFood(4);
        Assert.True(Heard("Sounds/Soda cup") && Heard("VO/Chicken nuggets") && map.ps.isPlaying);
        Player.Run(1.1f);
        Assert.Equal("Chicken", ActiveScene);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>The home page with its logo and buttons placed apart, as the scene holds them.</summary>
    static HomePageUIController MakeHome(Transform canvas)
    {
        var home = Make<HomePageUIController>("Home", canvas);
        home.logo = Make<RectTransform>("Logo", home.transform);
        home.logo.anchoredPosition = new Vector2(0, 300);
        home.btnShop = Make<RectTransform>("Shop", home.transform);
        home.btnShop.anchoredPosition = new Vector2(500, 500);
        home.btnPrivacy = Make<RectTransform>("Privacy", home.transform);
        home.btnPrivacy.anchoredPosition = new Vector2(-500, 500);
        home.btnRateus = Make<RectTransform>("RateUs", home.transform);
        return home;
    }

    [Fact]
    public void RatingIsRecordedAndTheMapStopsAsking()
    {
        var canvas = MakeCanvas();
        MakeHome(canvas).ShowRateus();
        // Rating is recorded in UnlockManager, and the pop-up is gone one frame later.
        canvas.GetComponentInChildren<RateUsPopUp>().OnClickRate();
        Player.Step();
        Assert.True(UnlockManager.instance.GetRateused());
        Assert.Null(canvas.GetComponentInChildren<RateUsPopUp>());

        MapScene.BackTimes = 3;
        MakeMap();
        // Even with BackTimes at 3, a map built after rating shows no pop-up.
        Player.Run(0.2f);
        Assert.Null(canvas.GetComponentInChildren<RateUsPopUp>());
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void HomeButtonsOpenShopRateUsPrivacyAnimateAndPlayLoadsTheComic()
    {
        var canvas = MakeCanvas();
        var home = MakeHome(canvas);
        var stars = Make<ParticleSystem>("Stars", home.logo);
        // The play button starts inactive at zero scale and is expected to be shown at full size.
        home.btnPlay = Make<RectTransform>("Play", home.transform, false);
        home.btnPlay.localScale = Vector3.zero;
        Player.Step();

        home.ShowLogo();
        home.ShowPlayButton();
        Assert.True(Heard("UI/title") && Heard("VO/Summer Cool Desserts Party"));
        Player.Run(1.1f);
        // Each part comes to the place the scene gave it, not to the origin.
        Assert.InRange(home.logo.anchoredPosition.y, 300f, 310f);
        Assert.Equal(new Vector2(500, 500), home.btnShop.anchoredPosition);
        Assert.Equal(new Vector2(-500, 500), home.btnPrivacy.anchoredPosition);
        Assert.True(stars.isPlaying);
        Assert.True(home.btnPlay.gameObject.activeSelf && home.btnPlay.localScale.x >= 1f);

        home.OnClickShop();
        // The shop pop-up is expected at a scale of 0.8.
        Assert.Equal(0.8f, canvas.GetComponentInChildren<IapPopUp>().transform.localScale.x, 3);
        home.ShowRateus();
        Assert.NotNull(canvas.GetComponentInChildren<RateUsPopUp>());
        // Privacy only logs its OpenURL call here, so the test reads the log.
        Assert.Contains("OpenURL https://www.studio.example/privacy-policy", CaptureLog(home.ShowPrivacy));

        home.OnClickPlay();
        Player.Run(1.1f);
        Assert.Equal("Comic1", ActiveScene);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void LockedSceneShowsItsFirstStepOnlyOncePaid()
    {
        var canvas = MakeCanvas();
        var soda = MakeScene<SodaSceneC>();
        // A locked soda scene opens a purchase pop-up on its first frame.
        Player.Step();
        var lockPopUp = canvas.GetComponentInChildren<IapPopUp>();
        Assert.NotNull(lockPopUp);

        // Neither the video nor a buy without a purchase opens the first step.
        lockPopUp.OnClickVideo();
        lockPopUp.OnClickBuy((int)IapPopUp.IapShopType.Full_Level);
        Player.Step(2);
        Assert.False(soda.ChooseCup.gameObject.activeSelf);

        // With TestPurchased set, the same buy opens ChooseCup and home, removes the pop-up and
        // leaves BackTimes at 1.
        PluginManager.TestPurchased = true;
        lockPopUp.OnClickBuy((int)IapPopUp.IapShopType.Full_Level);
        Player.Step(2);
        Assert.True(soda.ChooseCup.gameObject.activeSelf && soda.home.gameObject.activeSelf);
        Assert.Null(canvas.GetComponentInChildren<IapPopUp>());
        Assert.Equal(1, MapScene.BackTimes);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void SceneUnlockedWithinADayOpensAtOnceOthersStayLockedAndClosingALockLeavesForTheMap()
    {
        var canvas = MakeCanvas();
        // After this unlock record, sandwich opens at once while pizza and chicken get one lock
        // pop-up each.
        UnlockManager.instance.SaveMapSceneUnlocked("Module3_Watermelon");
        var sandwich = MakeScene<SandWichScence>();
        var pizza = MakeScene<PizzaConeScene>();
        var chicken = MakeScene<ChikenSceneC>();
        Player.Step();

        Assert.True(sandwich.ChoseTaost.gameObject.activeSelf && sandwich.home.gameObject.activeSelf);
        Assert.False(pizza.mix.gameObject.activeSelf || chicken.HitChicken.gameObject.activeSelf);
        var locks = canvas.GetComponentsInChildren<IapPopUp>();
        Assert.Equal(2, locks.Length);

        // Closing either lock returns to the map within 1.1 seconds.
        locks[0].Close();
        Player.Run(1.1f);
        Assert.Equal("MapScene", ActiveScene);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void BurgerSceneHasNoLockResetsTheSushiFlagsAndSlidesTheBunChooserIn()
    {
        var canvas = MakeCanvas();
        // Sets every flag and URL first, so the test can see BurgerScene clear them on start.
        BurgerScene.Issushi2 = BurgerScene.Issushi3 = CharacterSceneScript.ISsushi2 = true;
        CookRice.sushi1URL = BurgerCutView.BugerURL = "sushi";
        var burger = Make<BurgerScene>("BurgerScene");
        var chooser = Make<RectTransform>("Choose", burger.transform);
        burger.bugerChooseView = chooser.gameObject.AddComponent<BurgerChooseView>();
        Player.Step();

        Assert.False(BurgerScene.Issushi2 || BurgerScene.Issushi3 || CharacterSceneScript.ISsushi2);
        // ?? yields null only if both URLs are null.
        Assert.Null(CookRice.sushi1URL ?? BurgerCutView.BugerURL);
        Assert.Null(canvas.GetComponentInChildren<IapPopUp>());
        Assert.Equal(1, MapScene.BackTimes);
        // The chooser is expected at 1778 after four seconds and at 1578 another 1.1 seconds
        // later.
        Player.Run(4f);
        Assert.Equal(1778f, chooser.anchoredPosition.x, 1);
        Player.Run(1.1f);
        Assert.Equal(1578f, chooser.anchoredPosition.x, 1);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void AllContentAndLevelsOpenEachSceneAndUnlockTheIconsOfItsLists()
    {
        MakeCanvas();
        UnlockManager.instance.SaveUnlockAllContent();
        UnlockManager.instance.SaveUnlockAllLevel();
        var burger = MakeScene<BurgerScene>();
        burger.bugerChooseView = Make<RectTransform>("Choose", burger.transform).gameObject.AddComponent<BurgerChooseView>();
        GamePageManager[] scenes = { MakeScene<SodaSceneC>(), MakeScene<SandWichScence>(), MakeScene<PizzaConeScene>(), MakeScene<ChikenSceneC>(), burger };
        Player.Step();

        // Passing true includes inactive icons, since MakeScene makes every icon inactive.
        var icons = scenes.SelectMany(s => s.GetComponentsInChildren<ToolIconButton>(true)).ToList();
        Assert.Equal(21, icons.Count);
        Assert.All(icons, icon => Assert.False(icon.lockIcon.activeSelf));
        Assert.Equal(5, MapScene.BackTimes);
        Assert.Empty(Object.FindObjectsOfType<IapPopUp>());
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void LevelsBoughtInASceneUnlockItsLevelIconsAndKeepUnlockedIconsOpen()
    {
        var canvas = MakeCanvas();
        // Only content is unlocked, not levels. The cheese icon, turned on after the first frame,
        // must open, while bread, marked Full_Version, stays locked until the level purchase.
        UnlockManager.instance.SaveUnlockAllContent();
        var pizza = MakeScene<PizzaConeScene>();
        var cheese = pizza.cheeseitem.GetComponentInChildren<ToolIconButton>(true);
        var bread = pizza.breaditem.GetComponentInChildren<ToolIconButton>(true);
        bread.iapShopType = IapPopUp.IapShopType.Full_Version;
        bread.gameObject.SetActive(true);
        Player.Step();
        cheese.gameObject.SetActive(true);
        Player.Step();
        Assert.False(cheese.lockIcon.activeSelf);
        Assert.True(bread.lockIcon.activeSelf);

        PluginManager.TestPurchased = true;
        canvas.GetComponentInChildren<IapPopUp>().OnClickBuy((int)IapPopUp.IapShopType.Full_Level);
        Player.Step(2);
        Assert.False(bread.lockIcon.activeSelf);
        Assert.True(pizza.mix.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void IconLockTurnsTouchesOffOnLockedIconsAndBackOnOnceUnlocked()
    {
        // The bar is built inactive so its fields are set before it starts. The icon then gets a
        // collider and a TouchEvent child, and the test expects the lock to switch both off and
        // back on.
        var bar = Make<MySodaIconLock>("Bar", null, false);
        bar.ISBox2D = true;
        bar.Box2Dindex = -1;
        bar.touchevent = true;
        bar.toucheventIndex = 1;
        var icon = MakeIcon(bar.transform);
        var box = icon.gameObject.AddComponent<BoxCollider2D>();
        var touch = Make<TouchEvent>("Touch", icon.transform);
        bar.gameObject.SetActive(true);
        Player.Step();
        Assert.False(box.enabled || touch.enabled);

        UnlockManager.instance.SaveUnlockAllContent();
        Player.Step();
        Assert.True(box.enabled && touch.enabled);
        Assert.Empty(Player.Exceptions);
    }
}
