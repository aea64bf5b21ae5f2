/*
 * Drives the sandwich steps with simulated frames and pointer input: choosing a toast, toasting
 * two slices, frying three bacon strips with the tongs, spreading jam with a painting knife, and
 * decorating and cutting the sandwich. Each step builder wires a step component to hand-made
 * objects at fixed world positions, so the drag and tap points in the tests must match those
 * positions. Player.Run and Player.Step advance time, and every test ends by checking that no
 * exception was recorded. Choices made in one step, such as StepChooseToast.MeatName, sit in
 * static fields, so a test that starts mid-way sets them before building its step.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Make, MakeSprite, MakeDragTool, MakePainter, DragTo, DragUI, Tap, Solid, Input and Player come
/// from PaintTest or its bases.
/// </summary>
public class SandwichTests : PaintTest
{
    /// <summary>
    /// Passes false as Make's third argument, as these tests do for tips, bars and next steps that
    /// must start inactive and are later checked to have been shown.
    /// </summary>
    static GameObject Hidden(string name, Transform parent) => Make(name, parent, false);

    /// <summary>
    /// Returns the DynamicAsset, whose url some builders set. With collider set, the object gets a
    /// one-unit BoxCollider2D, which taps, drops and tong moves need in order to hit it.
    /// </summary>
    static DynamicAsset Picture(string name, Transform parent, Vector3 local, bool collider = false)
    {
        var go = Make(name, parent);
        go.transform.localPosition = local;
        go.AddComponent<SpriteRenderer>();
        if (collider) go.AddComponent<BoxCollider2D>().size = Vector2.one;
        return go.AddComponent<DynamicAsset>();
    }

    /// <summary>
    /// Reads the name of the sprite now shown. It throws if there is no SpriteRenderer or no sprite
    /// has been assigned yet.
    /// </summary>
    static string SpriteName(Component c) => c.GetComponent<SpriteRenderer>().sprite.name;

    // A SpriteDrag tool under parent whose drops on its targets reach the step's (tool, target) handler.
    static Transform DragTool(string name, Transform parent, Vector3 position, UnityEngine.Events.UnityAction<GameObject, GameObject> onDropIn, params Collider2D[] targets)
    {
        // MakeDragTool places the tool at the world position, and SetParent with
        // worldPositionStays true keeps it there, so the tests can use world points for drags.
        var tool = MakeDragTool(name, position, targets);
        tool.transform.SetParent(parent, true);
        tool.gameObject.AddComponent<DynamicAsset>();
        // The step's handler receives the tool and the target it was dropped on.
        tool.callBack.OnDropInEvent.AddListener(onDropIn);
        return tool.transform;
    }

    // Presses at a world point, moves the held pointer through the others (a frame each) and releases at the last.
    static void PressMove(Vector3 from, params Vector3[] path)
    {
        // Each SetMouse followed by Step is one frame, so a one-point path takes three frames:
        // press at from, hold at the point, release there.
        Input.SetMouse(ToScreen(from), true);
        Player.Step();
        foreach (var p in path)
        {
            Input.SetMouse(ToScreen(p), true);
            Player.Step();
        }
        // Releases at the last path point. An empty path has no last element and throws
        // IndexOutOfRangeException.
        Input.SetMouse(ToScreen(path[path.Length - 1]), false);
        Player.Step();
    }

    [Fact]
    public void TappingAToastKeepsItAndNextShowsTheToasterStep()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        var step = Make<StepChooseToast>("ChooseToast");
        step.rainBowMoldScrollBar = Make<RectTransform>("ToastBar", null, false);
        var toasts = MakeIconBar(step.rainBowMoldScrollBar, step.OnRainbowMoldIconClicked, "icon1", "icon2", "icon3");
        step.CookMeat = Make("RoastStep", null, false).transform;
        // Both the toast bar and the roast step start inactive, and after a second the test
        // expects the bar to be shown.
        Player.Run(1f);
        Assert.True(step.rainBowMoldScrollBar.gameObject.activeSelf);

        // The later tap decides: after icon3 and then icon2, MeatName is expected to be "2" and
        // Next to be shown.
        toasts[2].onClick.Invoke();
        toasts[1].onClick.Invoke();
        Assert.Equal("2", StepChooseToast.MeatName);
        Assert.True(ui.nextBtn.gameObject.activeSelf);

        // Next shows the roast step at once. A second later the bar is hidden and the step
        // destroyed, which Unity's overloaded == reports as null.
        ui.nextBtn.onClick.Invoke();
        Assert.True(step.CookMeat.gameObject.activeSelf);
        Player.Run(1f);
        Assert.False(step.rainBowMoldScrollBar.gameObject.activeSelf);
        Assert.True(step == null);
        Assert.Empty(Player.Exceptions);
    }

    // The toaster step at the origin: two slices at the left, the toaster's slot, the knob, the lever, the bar of four
    // segments and the plate (off at the left) with the two slices that land on it.
    static StepRoastBread MakeRoastStep(GameUIController ui)
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        var step = Make<StepRoastBread>("RoastStep");
        step.UI = ui;
        var machine = Make("Machine", step.transform).transform;
        var slot = MakeSprite("Toaster", new Vector3(0, 1), machine);
        slot.size = new Vector2(2, 1);
        Hidden("SlicesIn", slot.transform);
        var slices = Make("Slices", step.transform).transform;
        // Both slices target the slot's 2 x 1 collider at (0, 1), which is the point the tests
        // drop them on.
        DragTool("slice1", slices, new Vector3(-4, -1), step.DrogBreadEnter, slot);
        DragTool("slice2", slices, new Vector3(-4, -2.5f), step.DrogBreadEnter, slot);
        var plate = MakeSprite("Plate", new Vector3(-6, -3), step.transform);
        // The plate's collider starts disabled, so the later drops onto the plate can only land
        // once the step enables it.
        plate.enabled = false;
        step.Plate = plate.transform;
        step.BreadOut = Picture("BreadOut", step.Plate, Vector3.zero, true).transform;
        step.BreadIn = Picture("BreadIn", step.Plate, Vector3.zero, true).transform;
        step.BreadOut.gameObject.SetActive(false);
        step.BreadIn.gameObject.SetActive(false);
        // Each piece in the toaster targets only the plate and calls PushPlate on a drop. Its
        // collider is switched off at the start, so it can't be dragged yet.
        step.BreadOut_M = DragTool("RoastMachine_breadOut", machine, new Vector3(-1, 0), step.PushPlate, plate);
        step.BreadIn_M = DragTool("RoastMachine_breadIn", machine, new Vector3(1, 0), step.PushPlate, plate);
        step.BreadOut_M.GetComponent<BoxCollider2D>().enabled = step.BreadIn_M.GetComponent<BoxCollider2D>().enabled = false;
        var knobs = Make("Knobs", machine).transform;
        step.Button_Big = MakeSprite("RoastMachine_Button_Big", new Vector3(2.5f, -1), knobs).transform;
        step.Button = Make("Dial", machine).transform;
        // The lever's collider also starts off. The tests reach it through Button_Right after the
        // knob has been turned.
        step.Button_Right = MakeSprite("RoastMachine _Right", new Vector3(3.5f, 0.5f), machine).transform;
        step.Button_Right.GetComponent<BoxCollider2D>().enabled = false;
        // Each of the four segments starts at zero scale. The toasting test reads segments 1 and 3
        // by child index, so their order under Segments matters.
        step.probar = Hidden("Bar", step.transform).transform;
        var segments = Make("Segments", step.probar).transform;
        for (int i = 0; i < 4; i++) Make("Segment" + i, segments).transform.localScale = Vector3.zero;
        step.roastOver = Make<ParticleSystem>("Sparkles", step.transform);
        step.Tip1 = Hidden("Tip1", step.transform).transform;
        step.Tip2 = Hidden("Tip2", step.transform).transform;
        step.Tip3 = Hidden("Tip3", step.transform).transform;
        // JamStep is made at the scene root, outside the step, so it can be shown and checked
        // after the step has finished.
        step.newtStep = Hidden("JamStep", null).transform;
        return step;
    }

    [Fact]
    public void ToastingTwoSlicesFillsTheBarOverTheToastingTimeAndPutsThemOnThePlate()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        // Sets the choice the toast step would have stored. With "2", the top piece on the plate
        // is later expected to show toast4_2.png.
        StepChooseToast.MeatName = "2";
        var step = MakeRoastStep(ui);
        // The first tip is expected after 2.1 seconds, before any input.
        Player.Run(2.1f);
        Assert.True(step.Tip1.gameObject.activeSelf);

        DragTo(new Vector3(-4, -1), new Vector3(0, 1));
        DragTo(new Vector3(-4, -2.5f), new Vector3(0, 1));
        Player.Run(1.1f);
        Vector3 knob = step.Button_Big.position;
        // Dragging the knob 2 units to the right is enough for Next to appear. The short-pull test
        // shows that 1 unit is not.
        PressMove(knob, knob + new Vector3(2, 0));
        Player.Run(1.1f);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Assert.True(step.Tip3.gameObject.activeSelf);

        Vector3 lever = step.Button_Right.position;
        // The lever starts at local y 0.5, and the pointer ends 2 units lower, at -1.5. The test
        // expects the lever at -1, not following the pointer all the way.
        PressMove(lever, lever + new Vector3(0, -2));
        Assert.Equal(-1f, step.Button_Right.localPosition.y, 3);
        Assert.True(step.probar.gameObject.activeSelf);
        // Six seconds in, segment 1 is full and segment 3 is still empty. Five seconds later the
        // whole bar has been hidden.
        Player.Run(6f);
        var segments = step.probar.GetChild(0);
        Assert.Equal(1f, segments.GetChild(1).localScale.x, 3);
        Assert.Equal(0f, segments.GetChild(3).localScale.x, 3);
        Player.Run(5f);
        Assert.False(step.probar.gameObject.activeSelf);

        // Both toasted pieces are dragged from the toaster onto the plate. Both plate pictures
        // must then show, and BreadIn the sprite of the chosen toast.
        DragTo(step.BreadOut_M.position, step.Plate.position);
        DragTo(step.BreadIn_M.position, step.Plate.position);
        Assert.True(step.BreadOut.gameObject.activeSelf && step.BreadIn.gameObject.activeSelf);
        Assert.Equal("toast4_2.png", SpriteName(step.BreadIn));
        ui.nextBtn.onClick.Invoke();
        Assert.True(step.newtStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void AShortPullLeavesTheKnobAndTheLeverOnlyFollowsDownwards()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        var step = MakeRoastStep(ui);
        Player.Run(2.1f);
        DragTo(new Vector3(-4, -1), new Vector3(0, 1));
        DragTo(new Vector3(-4, -2.5f), new Vector3(0, 1));
        Player.Run(1.1f);

        Vector3 knob = step.Button_Big.position;
        // A 1-unit pull, half of what the full test uses, leaves Next hidden.
        PressMove(knob, knob + new Vector3(1, 0));
        Player.Run(1.1f);
        Assert.False(ui.nextBtn.gameObject.activeSelf);

        Vector3 lever = step.Button_Right.position;
        // Down 1 takes the lever from local y 0.5 to -0.5. The move back up to 0.5 above its start
        // leaves it at -0.5, so it follows only downwards, and a pull this short does not show the
        // bar.
        PressMove(lever, lever + new Vector3(0, -1), lever + new Vector3(0, 0.5f));
        Assert.Equal(-0.5f, step.Button_Right.localPosition.y, 3);
        Assert.False(step.probar.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    // The frying step: three raw strips on the plate (left), the fryer (right) with a place for each strip, the tongs
    // above, carrying a strip as their second child.
    static StepCookBacon MakeBaconStep(GameUIController ui)
    {
        MakeCamera();
        var step = Make<StepCookBacon>("CookBacon");
        step.UI = ui;
        var plate = MakeSprite("Plate", new Vector3(-3, -2), step.transform);
        plate.size = new Vector2(3.5f, 1);
        // The plate's collider starts off, like the roast step's plate.
        plate.enabled = false;
        step.Plate = plate.transform;
        var raw = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // The raw strips sit at local x -1, 0 and 1 on the plate at (-3, -2), which is world x
            // -4, -3 and -2. Only bacon1's collider starts on, so the tongs can take only the
            // first strip at the start.
            raw[i] = Picture("bacon" + (i + 1), step.Plate, new Vector3(i - 1, 0), true).transform;
            raw[i].GetComponent<BoxCollider2D>().enabled = i == 0;
        }
        (step.bacon1_P, step.bacon2_P, step.bacon3_P) = (raw[0], raw[1], raw[2]);
        step.Pot = Make("Pot", step.transform).transform;
        var fryer = MakeSprite("fryer", new Vector3(3, -2), step.Pot);
        fryer.size = new Vector2(2, 1.5f);
        var frying = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // The frying strips are 0.6 units apart, at local x -0.6, 0 and 0.6 on the fryer at
            // (3, -2). Each has a 0.5 x 0.5 box and starts hidden with its collider off.
            frying[i] = Picture("bacon" + (i + 1) + "_G", fryer.transform, new Vector3(0.6f * (i - 1), 0), true).transform;
            frying[i].GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            frying[i].GetComponent<BoxCollider2D>().enabled = false;
            frying[i].GetComponent<DynamicAsset>().url = "sanwich/6/bacon1.png";
            frying[i].gameObject.SetActive(false);
        }
        (step.bacon1_G, step.bacon2_G, step.bacon3_G) = (frying[0], frying[1], frying[2]);
        // Every place the tongs can go is a target: the plate, the fryer and all six strips.
        // Clipmeat receives whichever of them a drop hits.
        var targets = new Collider2D[] { plate, fryer, raw[0].GetComponent<Collider2D>(), raw[1].GetComponent<Collider2D>(), raw[2].GetComponent<Collider2D>(),
            frying[0].GetComponent<Collider2D>(), frying[1].GetComponent<Collider2D>(), frying[2].GetComponent<Collider2D>() };
        step.tong = DragTool("tong", step.transform, new Vector3(0, 1.5f), step.Clipmeat, targets);
        // The tongs picture is child 0 and the carried strip is child 1. The tests read
        // GetChild(1) to tell whether the tongs hold a strip, so this order matters.
        Make("tongs", step.tong);
        Picture("carried", step.tong, Vector3.zero).url = "sanwich/6/bacon1.png";
        step.tong.GetChild(1).gameObject.SetActive(false);
        step.NextStep = Hidden("JamStep", null).transform;
        step.Over = Make<ParticleSystem>("Sparkles", step.transform);
        step.tip1 = Hidden("tip1", step.transform).transform;
        step.tip2 = Hidden("tip2", step.transform).transform;
        step.hot_P = Hidden("hot", step.transform).transform;
        return step;
    }

    /// <summary>
    /// Drags the tongs from wherever they now are to the target's position, one DragTo for each
    /// move.
    /// </summary>
    static void MoveTongTo(StepCookBacon step, Transform target) => DragTo(step.tong.position, target.position);

    [Fact]
    public void FryingThreeStripsAndPuttingThemBackShowsNext()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        var step = MakeBaconStep(ui);
        var fryer = step.Pot.GetChild(0);
        // One frame is enough for tip1 to show.
        Player.Step();
        Assert.True(step.tip1.gameObject.activeSelf);

        // Each strip goes from the plate to the fryer in turn. The fryer is Pot's child 0.
        foreach (var strip in new[] { step.bacon1_P, step.bacon2_P, step.bacon3_P })
        {
            MoveTongTo(step, strip);
            MoveTongTo(step, fryer);
        }
        Assert.True(step.bacon3_G.gameObject.activeSelf && step.hot_P.gameObject.activeSelf);
        // The last strip is expected to show bacon2.png after 6 seconds and bacon3.png after 10.5
        // seconds in total.
        Player.Run(6f);
        Assert.Equal("bacon2.png", SpriteName(step.bacon3_G));
        Player.Run(4.5f);
        Assert.Equal("bacon3.png", SpriteName(step.bacon3_G));

        foreach (var strip in new[] { step.bacon1_G, step.bacon2_G, step.bacon3_G })
        {
            MoveTongTo(step, strip);
            MoveTongTo(step, step.Plate);
        }
        // One frame after the last strip is put back, the plate shows the cooked sprite, Next
        // appears and the hot picture is hidden.
        Player.Step();
        Assert.True(step.bacon3_P.gameObject.activeSelf);
        Assert.Equal("bacon3.png", SpriteName(step.bacon3_P));
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        Assert.False(step.hot_P.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Assert.True(step.NextStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void TheTongsTakeTheStripsInOrderAndARawStripStaysOffThePlate()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        var step = MakeBaconStep(ui);
        Player.Step();

        // bacon2's collider is still off, so this move picks nothing up.
        MoveTongTo(step, step.bacon2_P);
        Assert.False(step.tong.GetChild(1).gameObject.activeSelf);
        MoveTongTo(step, step.bacon1_P);
        MoveTongTo(step, step.Pot.GetChild(0));
        // With bacon1 in the fryer, bacon2 can now be taken. It stays raw in the tongs while
        // bacon1 cooks, and the drop on the plate is refused: the tongs still hold it, neither raw
        // picture returns, and Next stays hidden.
        MoveTongTo(step, step.bacon2_P);
        Player.Run(10.5f);
        MoveTongTo(step, step.Plate);
        Player.Step();

        Assert.True(step.tong.GetChild(1).gameObject.activeSelf);
        Assert.False(step.bacon1_P.gameObject.activeSelf || step.bacon2_P.gameObject.activeSelf);
        Assert.False(ui.nextBtn.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    // Spread the jam: the plate with the toast and its canvas (a 2 x 2 painter at (1, 0)), the jam bar, the jar with its
    // lid, and the knife (a MakeupTool on a UGUIDrag, off at the left of a camera canvas of 100 px a unit) whose check
    // points cover the toast. The jar's trigger tells the step when the dragged knife is over the jam.
    [Fact]
    public void SpreadingTheJamPaintsTheToastAndCompletesTheStep()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        var canvas = MakeToolCanvas();
        canvas.transform.localScale = Vector3.one * 0.01f;
        Make<SpriteLayerInputManager>("Input");
        // Writes the second jar's jam picture as a 50 x 50 solid PNG, creating its folder first.
        // The test chooses jams[1] later.
        string jamFile = Path.Combine(Application.streamingAssetsPath, "sanwich/4-5/toast_jam2.png");
        Directory.CreateDirectory(Path.GetDirectoryName(jamFile));
        File.WriteAllBytes(jamFile, Solid(50, 50, new Color(0.8f, 0.1f, 0.2f, 1)).EncodeToPNG());

        // The step is built inactive and switched on only after every field is set, so its Awake
        // and OnEnable see the complete setup.
        var step = Make<StepDrawBread>("DrawBread", null, false);
        step.UI = ui;
        step.Plate = Make("Plate", step.transform).transform;
        step.Plate.localPosition = new Vector3(6, 0);
        step.Bread_P = Picture("Toast", step.Plate, Vector3.zero).transform;
        step.JamPainter = MakePainter("ToastCanvas", new Vector3(1, 0));
        step.Jam = Picture("Jam", step.transform, new Vector3(-10, -1), true).transform;
        step.Lid = Picture("Lid", step.Jam, new Vector3(0, 0.6f), true).transform;
        // The lid overlaps the jar and sorts above it. The tap at the lid's position is meant to
        // open it.
        step.Lid.GetComponent<SpriteRenderer>().sortingOrder = 1;
        step.finger = Make("finger", step.transform).transform;
        step.BUG = Hidden("BUG", step.transform).transform;
        step.NextStep = Hidden("DecorateStep", null).transform;
        step.JamChooseBar = Make<RectTransform>("JamBar", canvas.transform);
        var jams = MakeIconBar(step.JamChooseBar, step.ChoseJam, "jam1", "jam2", "jam3");
        step.Over = Make<ParticleSystem>("Sparkles", step.transform);
        step.Jamprogressbar = Make("Stars", step.transform).transform;
        step.Jamprogressstar1 = Make("star1", step.Jamprogressbar).transform;
        step.Jamprogressstar2 = Make("star2", step.Jamprogressbar).transform;
        step.Jamprogressstar3 = Make("star3", step.Jamprogressbar).transform;
        step.Jamprogressstar4 = Make("star4", step.Jamprogressbar).transform;

        var knife = step.KnifeTool = MakeTool<MakeupTool>("Knife", canvas, new Vector3(-10, -2));
        step.Knife = (RectTransform)knife.transform;
        Make("blade", knife.transform);
        Make<Image>("jamOnBlade", knife.transform, false).gameObject.AddComponent<DynamicAsset>();
        knife.painterCanvas = step.JamPainter;
        knife.penTex = Solid(300, 300, Color.white);
        knife.sourceTex = Solid(4, 4, Color.clear);
        knife.penScale = 0;
        // Nine check points on a 3 x 3 grid at -0.6, 0 and 0.6 in x and y. The strokes below run
        // at those y values across x 0.4 to 1.6, which is -0.6 to 0.6 about the painter's centre
        // at x 1.
        var grid = new ScribbleCheckData { gridSize = new Vector2(30, 30) };
        for (int y = -1; y <= 1; y++)
            for (int x = -1; x <= 1; x++)
                grid.checkPoints.Add(new Vector2(x * 0.6f, y * 0.6f));
        knife.checkDatas = new[] { grid };
        knife.containers = new[] { step.JamPainter.transform };
        knife.onUsing = new UnityEngine.Events.UnityEvent();
        knife.onAddComplete = new UnityEngine.Events.UnityEvent();
        var jar = step.Jam.GetComponent<Collider2D>();
        // On each drag frame the knife's world position is tested against the jar's collider, and
        // while it is inside, KnifeEnterJam_U is called.
        knife.GetComponent<UGUIDrag>().onDrag += (d, e) => { if (jar.OverlapPoint(knife.transform.position)) step.KnifeEnterJam_U(); };
        step.gameObject.SetActive(true);

        Player.Run(1.1f);
        // Before a jam is chosen, the toast shows toast4_1.png. After the choice and the tap on
        // the lid, the knife is expected to reach x -4.6 within 2.2 seconds.
        Assert.Equal("toast4_1.png", SpriteName(step.Bread_P));
        jams[1].onClick.Invoke();
        Player.Run(1.1f);
        Tap(step.Lid.position);
        Player.Run(2.2f);
        Assert.Equal(-4.6f, knife.transform.position.x, 2);

        // Dragging the knife over the jar loads it: child 1, the jam on the blade, becomes
        // visible.
        DragUI(knife.gameObject, step.Jam.position);
        Player.Run(0.5f);
        Assert.True(knife.transform.GetChild(1).gameObject.activeSelf);

        // The first stroke alone must paint more than a tenth of the canvas, and the other two
        // must add more than another tenth.
        DragUI(knife.gameObject, new Vector3(0.4f, -0.6f), new Vector3(1, -0.6f), new Vector3(1.6f, -0.6f));
        float share = step.JamPainter.GetPaintedRate();
        Assert.True(share > 0.1f);
        DragUI(knife.gameObject, new Vector3(0.4f, 0), new Vector3(1, 0), new Vector3(1.6f, 0));
        DragUI(knife.gameObject, new Vector3(0.4f, 0.6f), new Vector3(1, 0.6f), new Vector3(1.6f, 0.6f));
        Assert.True(step.JamPainter.GetPaintedRate() > share + 0.1f);
        // One frame later the stars are hidden and Next is shown.
        Player.Step();
        Assert.False(step.Jamprogressbar.gameObject.activeSelf);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Assert.True(step.NextStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    // The decorating step: the toasts brought from the jam step, a 4 x 3 area at the origin that the cheese, vegetable
    // and meat drawers share, the category buttons and icon pages, the steak bar, the knife (off at the right), the
    // capture into the eat step's displays and painters.
    static StepDec MakeDecorationStep(GameUIController ui)
    {
        MakeCamera();
        // The drawers create stickers from this registered prefab. It carries a SpriteRenderer so
        // that SpriteName can read the placed stickers.
        Player.RegisterAsset("Sticker", new GameObject("Sticker", typeof(SpriteRenderer), typeof(DynamicAsset)));
        var step = Make<StepDec>("StepDec", null, false);
        step.UI = ui;
        var t = step.transform;
        step.P_Bread = Make("Plate").transform;
        // Five toasts are made on the plate, and only the first two are active.
        for (int i = 0; i < 5; i++) Make("toast" + i, step.P_Bread, i < 2);
        step.Bread = Picture("Bread", t, Vector3.zero, true).transform;
        step.BreadUp = Picture("BreadUp", t, new Vector3(8, 1), true).transform;
        step.BreadUp.gameObject.SetActive(false);
        foreach (var name in new[] { "BreadDownS", "BreadUpS", "BreadDownS_A", "BreadUpS_A" })
            Picture(name, t, Vector3.zero).gameObject.SetActive(false);
        (step.BreadDownS, step.BreadUpS, step.BreadDownS_A, step.BreadUpS_A) = (t.Find("BreadDownS"), t.Find("BreadUpS"), t.Find("BreadDownS_A"), t.Find("BreadUpS_A"));
        // The knife targets only BreadUp, and dropping on it calls cutBread.
        step.Knife = DragTool("Knife", t, new Vector3(6, 2), step.cutBread, step.BreadUp.GetComponent<Collider2D>());
        step.Tip = Hidden("Tip", t).transform;
        step.fingerTip = Hidden("finger", t).transform;
        step.nextStep = Hidden("EatStep", null).transform;
        step.food3 = Make("food3", step.nextStep).transform;
        step.iceBase = Make("iceBase", t).transform;
        step.chocolateBase = Make("chocolateBase", t).transform;
        step.decorationBase = Make<DecorationContainer>("decorations", t).transform;
        var drawers = new DrawItem[3];
        string[] kinds = { "cheese", "vegetable", "meat" };
        for (int i = 0; i < 3; i++)
        {
            drawers[i] = Make<DrawItem>("draw" + kinds[i], t);
            // All three drawers share the same 4 x 3 box at the origin. The tests show that the
            // chosen category decides which drawer's sticker a tap places.
            drawers[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4, 3);
            drawers[i].container = step.decorationBase;
            drawers[i].prefabName = "Sticker";
            drawers[i].resourcePath = "sanwich/7-10/" + kinds[i] + "/" + kinds[i];
        }
        (step.drawChesse, step.drawVegetable, step.drawMeat) = (drawers[0], drawers[1], drawers[2]);
        step.decorationBar = Make<RectTransform>("DecorationBar", null, false);
        step.decorationContent = Make<RectTransform>("Content", step.decorationBar);
        step.decorationBar.gameObject.AddComponent<ScrollRect>().content = step.decorationContent;
        step.decorationContent.gameObject.AddComponent<DisplayGameObjects>();
        // The handlers are indexed like kinds: cheese, vegetable, meat.
        System.Action<GameObject>[] onIcon = { step.OnDecorationChesseClick, step.OnVegetableClick, step.OnMeatIconClick };
        var categories = Make("Categories").transform;
        for (int p = 0; p < 3; p++)
        {
            var page = Make(kinds[p] + "s", step.decorationContent).transform;
            for (int i = 1; i <= 3; i++)
            {
                var icon = Make<Button>(kinds[p] + i, page);
                var handler = onIcon[p];
                // icon and handler are declared inside the loops, so each listener captures its
                // own button and handler. The for variable p is shared by all iterations and would
                // read 3 by the time a click ran.
                icon.onClick.AddListener(() => handler(icon.gameObject));
            }
            var category = Make<Button>(kinds[p], categories);
            // category is a loop-body local for the same reason.
            category.onClick.AddListener(() => step.OnDecorationCategoryButtonClick(category.gameObject));
        }
        step.stikeBar = Make<RectTransform>("SteakBar", null, false);
        for (int i = 1; i <= 3; i++)
        {
            var steak = Make<Button>("stike_" + i, step.stikeBar);
            steak.onClick.AddListener(() => step.OnclickStike(steak.gameObject));
        }
        step.clear = Make<RectTransform>("Clear");
        step.clear.gameObject.AddComponent<Button>().onClick.AddListener(step.Clear);
        step.decorationCapture = Make<ScreenCaptureRect>("capture");
        // Camera.main is the camera made by MakeCamera at the top.
        step.decorationCapture.renderCamera = Camera.main;
        // The displays and painters sit under nextStep. The test checks them for the captured
        // sandwich.
        step.nextStepBaseDisplay = Make<SpriteRenderer>("baseDisplay", step.nextStep);
        step.nextStepDecorationDisplay = Make<SpriteRenderer>("decorationDisplay", step.nextStep);
        step.eatStepBasePainter = Make<RenderTexturePainter>("basePainter", step.nextStep);
        step.eatStepDecorationPainter = Make<RenderTexturePainter>("decorationPainter", step.nextStep);
        step.gameObject.SetActive(true);
        return step;
    }

    /// <summary>
    /// Presses the category button and then icon number icon, counted from 1, on that category's
    /// page. GameObject.Find finds only active objects, so Categories must be active.
    /// </summary>
    static void Choose(StepDec step, string kind, int icon)
    {
        GameObject.Find("Categories").transform.Find(kind).GetComponent<Button>().onClick.Invoke();
        step.decorationContent.Find(kind + "s").GetChild(icon - 1).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void DecoratingTheSandwichAndCuttingItCapturesItForTheEatStep()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        // With MeatName "3", the cut bread is expected to show toast4_3_1.png.
        StepChooseToast.MeatName = "3";
        var step = MakeDecorationStep(ui);
        Player.Run(1.5f);

        Choose(step, "cheese", 2);
        // The first sticker is enough for Next to appear.
        Tap(new Vector3(-1, 0.5f));
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        Choose(step, "vegetable", 1);
        Tap(new Vector3(0, 0));
        Choose(step, "meat", 3);
        Tap(new Vector3(1, -0.5f));
        // The stickers are added in tap order, so the third child is the meat sticker.
        Assert.Equal(3, step.decorationBase.childCount);
        Assert.Equal("meat3.png", SpriteName(step.decorationBase.GetChild(2)));

        // Next brings up the steak bar and BreadUp. The second steak sets BreadUpS to stike2.png
        // and StepDec.stikeindex to "2".
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.1f);
        Assert.True(step.stikeBar.gameObject.activeSelf && step.BreadUp.gameObject.activeSelf);
        step.stikeBar.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Player.Run(1.1f);
        Assert.Equal("stike2.png", SpriteName(step.BreadUpS));
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.1f);

        // The cut shows on Bread 2.1 seconds later. Two more seconds later the step is inactive,
        // the eat step is shown with its captured display and painter filled, the stickers hang
        // under food3, and Tobox.IsDisPlaySave is set.
        DragTo(step.Knife.position, step.BreadUp.position);
        Player.Run(2.1f);
        Assert.Equal("toast4_3_1.png", SpriteName(step.Bread));
        Player.Run(2f);
        Assert.True(step.nextStep.gameObject.activeSelf);
        Assert.False(step.gameObject.activeSelf);
        Assert.NotNull(step.nextStepDecorationDisplay.sprite);
        Assert.NotNull(step.eatStepDecorationPainter.sourceTexture);
        Assert.Same(step.food3, step.decorationBase.parent);
        Assert.Equal("2", StepDec.stikeindex);
        Assert.True(Tobox.IsDisPlaySave);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ClearTakesTheStickersOff()
    {
        var ui = MakeNextButtonUI<MakeBreadController>();
        var step = MakeDecorationStep(ui);
        Player.Run(1.5f);
        Choose(step, "cheese", 1);
        // Two taps with the first cheese icon place two stickers.
        Tap(new Vector3(-1, 0));
        Tap(new Vector3(1, 0));
        Assert.Equal(2, step.decorationBase.childCount);

        step.clear.GetComponent<Button>().onClick.Invoke();
        // Clear's removal is checked after a frame, since Unity's Destroy takes effect at the end
        // of the frame.
        Player.Step();
        Assert.Equal(0, step.decorationBase.childCount);
        Assert.Empty(Player.Exceptions);
    }
}
