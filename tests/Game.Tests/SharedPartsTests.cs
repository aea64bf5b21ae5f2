/*
 * Drives shared game components frame by frame through the test Player and checks what they leave
 * in the scene, in PlayerPrefs and in their callbacks. SharedPartsTests covers the GameManager hot
 * slots and the drag tool. SharedPartsSceneTests builds a small scene from code for each
 * component. Input arrives in two ways: Send hands one pointer event straight to an object's
 * handlers with ExecuteEvents, while Tap and Drag set the mouse with Input.SetMouse and then step
 * frames so components read it in their own updates. Most tests end by asserting that
 * Player.Exceptions is empty, so an error logged during any stepped frame fails them.
 */
using System.Reflection;
using Bone2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SharedPartsTests : StepTest
{
    /// <summary>
    /// An empty component that exists only to host coroutines, because StartCoroutine has to be
    /// called on a MonoBehaviour instance.
    /// </summary>
    class Runner : MonoBehaviour { }

    /// <summary>
    /// Nulls GameManager's static m_Instance through reflection, so the next GameManager.Instance
    /// call has to build a new manager. The tests use this to prove that slot data comes back from
    /// PlayerPrefs and not from the old manager's memory.
    /// </summary>
    static void NewGameManager()
        => typeof(GameManager).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    [Fact]
    public void HotSlotIsKeptInPrefsReadBackByANewManagerAndFilledIntoTheArmature()
    {
        // Resets the manager first so that a singleton left behind by another test cannot answer
        // for this one.
        NewGameManager();
        var girl = Make<Armature>("Girl");
        // The face renderer sits under a "slots" child of the armature. The later fill has to find
        // it below the armature by the slot name "face".
        var face = Make<SpriteRenderer>("face", Make("slots", girl.transform).transform);
        GameManager.Instance.FillHotSlot("face", "char/face3.png", face.transform);
        // The slot is stored in PlayerPrefs under the slot name as the key, and the stored string
        // holds the texture path.
        Assert.Contains("char/face3.png", PlayerPrefs.GetString("face"));

        // A new manager from here on, so the texture can only come from what was saved to prefs.
        NewGameManager();
        var runner = Make<Runner>("Runner");
        runner.StartCoroutine(GameManager.Instance.FillTextures(girl));
        // Gives the coroutine ten frames. The assertion below depends on the load finishing within
        // them.
        Player.Step(10);
        Assert.Equal("char/face3.png", face.sprite.texture.name);

        // Clearing deletes the prefs key, so a later manager has nothing to restore.
        GameManager.Instance.ClearHotSlot("face");
        Assert.False(PlayerPrefs.HasKey("face"));
        NewGameManager();
        // Clearing the sprite by hand means a texture left over from the first fill cannot satisfy
        // the Null assertion below.
        face.sprite = null;
        runner.StartCoroutine(GameManager.Instance.FillTextures(girl));
        Player.Step(10);
        Assert.Null(face.sprite);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void DragToolReportsADropOnAnotherColliderAsADropOut()
    {
        MakeCamera();
        var target = MakeSprite("target", new Vector3(3, 0, 0));
        var other = MakeSprite("other", new Vector3(-3, 0, 0));
        var tool = MakeDragTool("tool", Vector3.zero, target);
        // Appends each event name in the order it fires, so one string comparison checks both
        // which events fired and their order.
        string got = "";
        tool.callBack.OnDropInEvent.AddListener((t, on) => got += "in ");
        tool.callBack.OnDropOutEvent.AddListener(t => got += "out ");
        // One frame before any input so the components have started.
        Player.Step();

        // The tool's only target is at x = 3. Dropping it on the other sprite at x = -3 must raise
        // OnDropOut and not OnDropIn.
        DragTo(Vector3.zero, other.transform.position);
        Assert.Equal("out ", got);
        // Waits a second, then starts the next drag from wherever the tool now is, so the second
        // press still lands on the tool.
        Player.Run(1f);
        DragTo(tool.transform.position, target.transform.position);
        Assert.Equal("out in ", got);
        Assert.Empty(Player.Exceptions);
    }
}

/// <summary>The shared parts, each in a small scene of its own.</summary>
public class SharedPartsSceneTests : GameTest
{
    /// <summary>
    /// Makes a RectTransform of the given size under the parent. The UI tests build their views and
    /// items with it.
    /// </summary>
    static RectTransform UI(string name, Transform parent, float w, float h)
    {
        var rt = Make<RectTransform>(name, parent);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>
    /// Delivers one event of type T directly to the object's handlers through ExecuteEvents, with
    /// no raycast. The pointer's y is fixed at 512 and only x varies; the list-drag test uses x as
    /// the pointer's position.
    /// </summary>
    static void Send<T>(GameObject go, ExecuteEvents.EventFunction<T> f, float x = 0) where T : IEventSystemHandler
        => ExecuteEvents.Execute(go, new PointerEventData(null) { position = new Vector2(x, 512) }, f);

    /// <summary>
    /// A tap is one frame with the button down, then one frame with it up at the same screen point.
    /// Components that look for the press and the release in separate updates see both.
    /// </summary>
    static void Tap(Vector3 screen)
    {
        Input.SetMouse(screen, true);
        Player.Step();
        Input.SetMouse(screen, false);
        Player.Step();
    }

    /// <summary>Presses at a world point (the drag starts there on the next frame), drags to another and holds there a while, then lets go.</summary>
    static void Drag(Vector3 from, Vector3 to)
    {
        // Two frames with the button down at the start point, so the drag can begin before the
        // pointer moves.
        Input.SetMouse(Camera.main.WorldToScreenPoint(from), true);
        Player.Step(2);
        Input.SetMouse(Camera.main.WorldToScreenPoint(to), true);
        // Holds for 20 frames at the end point before release, giving the dragged object time to
        // arrive there.
        Player.Step(20);
        Input.SetMouse(Camera.main.WorldToScreenPoint(to), false);
        Player.Step();
    }

    /// <summary>Camera, Canvas, the ColliderEventScript and a 1 x 1 box at (1, 1) with a ClickWrapper; gives the box's screen point.</summary>
    static ClickWrapper MakeTapBox(out Vector3 screen)
    {
        MakeCamera();
        Make("Canvas");
        Make<ColliderEventScript>("ColliderEvents");
        var box = Make<BoxCollider2D>("box");
        box.size = Vector2.one;
        box.transform.position = Vector3.one;
        // The screen point of the box's centre. Taps at exactly this point should hit it.
        screen = Camera.main.WorldToScreenPoint(Vector3.one);
        return box.gameObject.AddComponent<ClickWrapper>();
    }

    // Nothing in src sends the progress indicator's events: they are sent here as a scene's script would.
    [Fact]
    public void ProgressIndicatorFillsStepByStepOnItsEventsAndHidesWhenFull()
    {
        // Created inactive and activated only after its images are assigned, so its start-up code
        // sees them set.
        var pi = Make<ProgressIndicator>("Progress", null, false);
        pi.background = Make<Image>("bg", pi.transform, false);
        pi.progress = Make<Image>("bar", pi.background.transform);
        pi.progress.fillAmount = 0;
        pi.mark = Make<Image>("mark", pi.transform);
        pi.gameObject.SetActive(true);
        // Shows the indicator for the name "cake" and then asks for half progress.
        Messenger.DispatchEvent(ProgressIndicator.EVENT_SHOW_PROGRESS, "cake");
        Messenger.DispatchEvent(ProgressIndicator.EVENT_SET_PROGRESS, "cake", 0.5f);
        Player.Step(10);
        Assert.True(pi.background.gameObject.activeSelf);
        // After 10 frames the bar is only at about 0.08, so the fill moves toward its target step
        // by step and does not jump there.
        Assert.InRange(pi.progress.fillAmount, 0.07f, 0.09f);
        Player.Step(100);
        // After 110 frames in all, the fill is close to 0.5 but not above it: it stops at the
        // requested value.
        Assert.InRange(pi.progress.fillAmount, 0.49f, 0.5f);

        // Requesting full progress hides the background once the fill gets there, and the fill
        // amount is reset to 0.
        Messenger.DispatchEvent(ProgressIndicator.EVENT_SET_PROGRESS, "cake", 1f);
        Player.Step(100);
        Assert.False(pi.background.gameObject.activeSelf);
        Assert.Equal(0, pi.progress.fillAmount);
        Assert.Empty(Player.Exceptions);
    }

    // Nothing in src sets a ProgressBar's progress: a scene's script would.
    [Fact]
    public void ProgressBarFillsItsBarToTheProgress()
    {
        var pb = Make<ProgressBar>("ProgressBar");
        pb.bar = Make<Image>("fill", pb.transform);
        Player.Step();
        // Asserted with no frame in between, so setting progress updates the image at once and
        // makes it a Filled image.
        pb.progress = 0.4f;
        Assert.Equal(Image.Type.Filled, pb.bar.type);
        Assert.Equal(0.4f, pb.bar.fillAmount);
    }

    // EVENT_SHOW_TAP / EVENT_HIDE_TAP are sent by the decoration steps, EVENT_SHOW_EAT_PARTICLE by TapEat;
    // nothing in src sends EVENT_SHOW_LEAN, EVENT_HIDE_LEAN or EVENT_SHOW_STAR.
    [Fact]
    public void GameIndicatiorShowsItsHintsAndEffectsOnItsEvents()
    {
        var gi = Make<GameIndicatior>("GameIndicatior");
        var at = new Vector3(1, 2, 0);
        Messenger.DispatchEvent("EVENT_SHOW_TAP", at);
        // Spawned indicators are found by Unity's default clone name under the GameIndicatior
        // object.
        var tap = gi.transform.Find("TapIndicator(Clone)");
        Assert.Equal(at, tap.position);
        Messenger.DispatchEvent("EVENT_HIDE_TAP");
        // Hiding deactivates the same instance that was shown, and does not destroy it.
        Assert.False(tap.gameObject.activeSelf);

        // The true flag is passed with the point. After half a second the lean indicator is
        // mirrored (x scale -1) and tilted to about 10 degrees.
        Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_LEAN, at, true);
        var lean = gi.transform.Find("LeanIndicator(Clone)");
        Player.Run(0.5f);
        Assert.Equal(-1, lean.localScale.x);
        Assert.InRange(lean.localEulerAngles.z, 9f, 11f);
        Messenger.DispatchEvent(GameIndicatior.EVENT_HIDE_LEAN);
        Assert.False(lean.gameObject.activeSelf);

        Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_STAR, at);
        Assert.Equal(at, gi.transform.Find("UGUIStar(Clone)").position);
        // Showing the star also plays the "Magic zing" clip on one of the AudioManager's sources.
        Assert.Contains(AudioManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.clip?.name == "Magic zing");
        Messenger.DispatchEvent(GameIndicatior.EVENT_SHOW_EAT_PARTICLE, at);
        Assert.Equal(at, gi.transform.Find("EatParticle(Clone)").position);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void FingerBouncesAtThePlaceItShowsSwapsItsFramesAndHides()
    {
        var finger = Make<FingerScript>("finger");
        finger.m_Render = finger.gameObject.AddComponent<SpriteRenderer>();
        var tex = new Texture2D(1, 1);
        finger.fingers = new[] { Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.zero) };
        // The static call moves this scene's finger to (1, 2) and starts the bounce and the frame
        // swap.
        FingerScript.doUpdownFinger(finger.transform, new Vector3(1, 2, 0));
        Player.Run(0.6f);
        // At 0.6 s the finger is 0.1 to 0.2 above the point and shows frame 0. At 1.1 s it is back
        // within 0.1 of the point and shows frame 1, so it bounces above the place and swaps
        // frames as it goes.
        Assert.InRange(finger.transform.position.y, 2.1f, 2.2f);
        Assert.Same(finger.fingers[0], finger.m_Render.sprite);
        Player.Run(0.5f);
        Assert.InRange(finger.transform.position.y, 2f, 2.1f);
        Assert.Same(finger.fingers[1], finger.m_Render.sprite);

        // HideFinger is static as well and deactivates this same finger.
        FingerScript.HideFinger();
        Assert.False(finger.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void UITouchScaleBouncesAPressedButtonUnlessTheButtonIsOff()
    {
        var btn = Make<Button>("Play");
        var touch = btn.gameObject.AddComponent<UITouchScale>();
        int downs = 0;
        touch.onTouchDown.AddListener(() => downs++);
        // One frame so UITouchScale starts before the press.
        Player.Step();
        Send(btn.gameObject, ExecuteEvents.pointerDownHandler);
        Player.Run(0.2f);
        // 0.2 s after the press the button has grown to about 1.06 times its size. By 0.45 s it is
        // back at exactly 1.
        Assert.InRange(btn.transform.localScale.x, 1.06f, 1.07f);
        Player.Run(0.25f);
        Assert.Equal(Vector3.one, btn.transform.localScale);

        // With the button not interactable, a press neither scales it nor calls onTouchDown, so
        // downs stays at 1.
        btn.interactable = false;
        Send(btn.gameObject, ExecuteEvents.pointerDownHandler);
        Player.Run(0.2f);
        Assert.Equal(Vector3.one, btn.transform.localScale);
        Assert.Equal(1, downs);
    }

    [Fact]
    public void TouchEventPassesPressDragAndRelease()
    {
        var pad = Make<TouchEvent>("Pad");
        string got = "";
        pad.touchDown = () => got += "down ";
        pad.touchdrag = () => got += "drag ";
        pad.touchUp = () => got += "up";
        // Each event type reaches its own callback in the order sent, giving "down drag up".
        Send(pad.gameObject, ExecuteEvents.pointerDownHandler);
        Send(pad.gameObject, ExecuteEvents.dragHandler);
        Send(pad.gameObject, ExecuteEvents.pointerUpHandler);
        Assert.Equal("down drag up", got);
    }

    [Fact]
    public void ClickWrapperHandsOnATapOnItsColliderWithTheScreenPoint()
    {
        var wrapper = MakeTapBox(out Vector3 screen);
        Vector3? got = null;
        wrapper.OnClick = p => got = p;
        // A tap 200 pixels to the right misses the 1 x 1 box, so OnClick is not called.
        Tap(screen + new Vector3(200, 0));
        Assert.Null(got);
        Tap(screen);
        // A tap on the box passes the exact screen point of the tap to OnClick.
        Assert.Equal(screen, got);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void BlockLayerStopsTapsWhileShown()
    {
        var wrapper = MakeTapBox(out Vector3 screen);
        int taps = 0;
        wrapper.OnClick = p => taps++;
        // The EventSystem lets the full-screen Image in the layer catch the pointer before it
        // reaches the collider.
        Make<EventSystem>("EventSystem");
        var prefab = Make<Canvas>("BlockLayer");
        prefab.gameObject.AddComponent<BlockLayer>();
        var cover = UI("Cover", prefab.transform, Screen.width, Screen.height);
        cover.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
        cover.gameObject.AddComponent<Image>();
        // Registered as the asset "BlockLayer" so that BlockLayer.Show can instantiate it.
        Player.RegisterAsset("BlockLayer", prefab);

        BlockLayer.Show();
        Player.Step();
        Tap(screen);
        Assert.Equal(0, taps);
        // Removal waits 0.5 s, so the 0.6 s run lets it finish before the next tap goes through.
        BlockLayer.Remove(0.5f);
        Player.Run(0.6f);
        Tap(screen);
        Assert.Equal(1, taps);

        // Removed in the frame it is shown, before its first frame has run.
        BlockLayer.Show();
        // Showing and removing in the same frame leaves no layer behind, and the next tap reaches
        // the box.
        BlockLayer.Remove();
        Player.Step();
        Tap(screen);
        Assert.Equal(2, taps);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void LoopScrollBarMovesAnItemToTheOtherEndAsTheListIsDragged()
    {
        var canvas = Make<Canvas>("Canvas");
        // A 300 x 100 view centred at (384, 512) holding three 100-wide items.
        var view = UI("List", canvas.transform, 300, 100);
        view.position = new Vector3(384, 512);
        var content = UI("Content", view, 300, 100);
        for (int i = 0; i < 3; i++) UI("item" + i, content, 100, 100);
        var list = view.gameObject.AddComponent<LoopScrollBar>();
        list.content = content;
        Player.Step();
        Send(view.gameObject, ExecuteEvents.beginDragHandler, 384);
        // The first move is 454 - 384 = 70 px, and the content's x follows it exactly.
        Send(view.gameObject, ExecuteEvents.dragHandler, 454);
        Assert.Equal(70, content.anchoredPosition.x, 3);
        Send(view.gameObject, ExecuteEvents.dragHandler, 494);
        // 110 px in all moves the last item, item2, to the front, and the content then reads x =
        // 0.
        Assert.Equal("item2", content.GetChild(0).name);
        Assert.Equal(0, content.anchoredPosition.x, 3);
        Send(view.gameObject, ExecuteEvents.dragHandler, 534);
        Send(view.gameObject, ExecuteEvents.dragHandler, 574);
        // Two more 40-px moves leave the content at x = 40.
        Assert.Equal(40, content.anchoredPosition.x, 3);
        Send(view.gameObject, ExecuteEvents.dragHandler, 434);
        // Dragging back to 434 puts item0 at the front again and item2 at the end: items wrap in
        // both directions.
        Assert.Equal("item0", content.GetChild(0).name);
        Assert.Equal("item2", content.GetChild(2).name);
        Send(view.gameObject, ExecuteEvents.endDragHandler, 434);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void FoodDragsOnlyAfterInitAndGoesBackUnlessDroppedOnTheTarget()
    {
        MakeCamera();
        Make("Canvas");
        var plate = Make<BoxCollider2D>("plate");
        plate.size = new Vector2(2, 2);
        plate.transform.position = new Vector3(2, 0, 0);
        BaseFoodObject food = null;
        // The food, its DragSprite and BaseFoodObject are built inside Player.Build.
        Player.Build(() =>
        {
            var col = Make<BoxCollider2D>("food");
            col.size = Vector2.one;
            col.gameObject.AddComponent<SpriteRenderer>();
            var drag = col.gameObject.AddComponent<DragSprite>();
            drag._dragType = DragSprite.DragType.BackToStart;
            drag.limitColliders = new Collider2D[] { plate };
            food = col.gameObject.AddComponent<BaseFoodObject>();
        });
        int served = 0;
        food.DragHandle.onClickEvent.AddListener(() => served++);
        // Before Init the food does not follow a drag and stays at the origin.
        Drag(Vector3.zero, new Vector3(0, 3, 0));
        Assert.Equal(Vector3.zero, food.transform.position);

        food.Init();
        Drag(Vector3.zero, new Vector3(0, 3, 0));
        // After Init the food follows the drag up past y = 2.8. The drop is off the plate, so 0.4
        // s later BackToStart has returned it to the origin.
        Assert.True(food.transform.position.y > 2.8f);
        Player.Run(0.4f);
        Assert.Equal(Vector3.zero, food.transform.position);
        // A drop on the plate at (2, 0) leaves the food there and fires onClickEvent once, counted
        // as served.
        Drag(Vector3.zero, new Vector3(2, 0, 0));
        Player.Run(0.4f);
        Assert.InRange(food.transform.position.x, 1.95f, 2.05f);
        Assert.Equal(1, served);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void DragSpriteInLimitColliderModeStaysWhereDroppedAndReportsADropOnItsLimit()
    {
        MakeCamera();
        Make("Canvas");
        var plate = Make<BoxCollider2D>("plate");
        plate.size = new Vector2(2, 2);
        plate.transform.position = new Vector3(2, 0, 0);
        var food = Make<BoxCollider2D>("food");
        food.gameObject.AddComponent<SpriteRenderer>();
        var drag = food.gameObject.AddComponent<DragSprite>();
        drag._dragType = DragSprite.DragType.MoveInLimitColliders;
        drag.limitColliders = new Collider2D[] { plate };
        int hits = 0;
        drag.onClickEvent.AddListener(() => hits++);
        Player.Step();

        // In MoveInLimitColliders mode a drop off the plate leaves the sprite where it was
        // dropped, with no hit reported.
        Drag(Vector3.zero, new Vector3(0, 3, 0));
        Player.Run(0.4f);
        Assert.True(drag.transform.position.y > 2.8f);
        Assert.Equal(0, hits);
        // Dropping on the plate fires onClickEvent once.
        Drag(new Vector3(0, 3, 0), new Vector3(2, 0, 0));
        Assert.Equal(1, hits);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void DropWaterEndsInTheCupOrFallsAwayAfterItsLifeTime()
    {
        var cup = Make<BoxCollider2D>("cup");
        cup.size = new Vector2(2, 1);
        DropWater Drop(float x)
        {
            var drop = Make<DropWater>("drop");
            drop.gameObject.AddComponent<Rigidbody2D>();
            drop.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
            // Drops start at height 2 with rigidbodies and fall. The one at x = 0 falls onto the 2
            // x 1 cup at the origin; the one at x = 5 misses it.
            drop.transform.position = new Vector3(x, 2, 0);
            drop.triggerCollider = cup;
            return drop;
        }
        var into = Drop(0);
        var past = Drop(5);
        int inCup = 0, lost = 0;
        into.OnTrigger += () => inCup++;
        past.OnDestory += go => lost++;
        Player.Run(1f);
        // Unity's overloaded == reports a destroyed object as null. The drop that hit the cup is
        // gone within 1 s, after OnTrigger fired once and with no OnDestory for the other drop
        // yet.
        Assert.True(into == null);
        Assert.Equal((1, 0), (inCup, lost));
        // At 2.2 s in all, the drop that missed has been destroyed after its life time and
        // reported once through OnDestory.
        Player.Run(1.2f);
        Assert.True(past == null);
        Assert.Equal(1, lost);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void DestoryTipRemovesTheTipWhenItsButtonIsTapped()
    {
        var tip = Make<DestoryTip>("Tip");
        var ok = Make<Button>("OK", tip.transform);
        ok.onClick.AddListener(tip.DestoryTipsGameobject);
        ok.onClick.Invoke();
        // Destroy takes effect at the end of the frame, so one step is needed before the tip reads
        // as null.
        Player.Step();
        Assert.True(tip == null);
    }

    [Fact]
    public void ModifySortingOrderPutsItsRendererOnTheSetLayerAndOrder()
    {
        var steam = Make<MeshRenderer>("Steam");
        var sort = steam.gameObject.AddComponent<ModifySortingOrder>();
        sort.sortingLayerName = "UI";
        sort.sortingOrder = 5;
        // After one frame the renderer carries the set layer and order.
        Player.Step();
        Assert.Equal(("UI", 5), (steam.sortingLayerName, steam.sortingOrder));
    }

    // As the decoration steps' category buttons do: the tab's place among its siblings picks the panel shown.
    [Fact]
    public void DisplayGameObjectsShowsOnlyThePanelOfTheChosenTab()
    {
        var content = Make<DisplayGameObjects>("Content");
        var tabs = Make("Tabs");
        string[] names = { "candy", "sprinkle", "fruit" };
        var panels = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            panels[i] = Make(names[i] + "s", content.transform);
            Make(names[i], tabs.transform);
        }
        // "sprinkle" is the second child of Tabs, so its index is 1 and only the second panel,
        // "sprinkles", stays active.
        content.ChangeDisplayWithIndex(DisplayGameObjects.GetIndexInParent(tabs.transform.Find("sprinkle").gameObject));
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(panels, p => p.activeSelf));
    }
}
