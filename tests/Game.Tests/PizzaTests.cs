/*
 * Plays the pizza cone scene stage by stage through simulated drags, holds, taps and Next presses,
 * checking sprite names, visibility, scales and sounds as each stage advances. Each Make*Step
 * method builds one step's object tree from scratch, stores the created UI in the shared ui field,
 * then runs time so the step is ready before input starts. Next reads ui, so a builder must run
 * before it. Drag tools are made with MakeDragTool and the colliders they react to, and their
 * hover and drop callbacks are wired straight to the step's public methods.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The pizza cone scene: dough (StepMix), cone (StepPush), sauce (StepCone), decoration (StepDec_4).
public class PizzaTests : StepTest
{
    /// <summary>
    /// Set by every step builder; Next asserts on its next button and clicks it.
    /// </summary>
    MakePizzaCone ui;

    /// <summary>
    /// Fails if the Next button is hidden, otherwise clicks it and runs the given time; tests pass
    /// 0.1 where they act at once or only check the step switch.
    /// </summary>
    void Next(float wait = 1.1f)
    {
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(wait);
    }

    /// <summary>
    /// Creates a child object, inactive unless active is true, and returns its transform.
    /// </summary>
    static Transform T(string name, Transform parent, bool active = false) => Make(name, parent, active).transform;

    static T Add<T>(Transform t) where T : Component => t.gameObject.AddComponent<T>();

    /// <summary>
    /// SetParent with true keeps the tool's world position, so it stays at pos after being
    /// reparented.
    /// </summary>
    static SpriteDragHoverListener Tool(string name, Transform parent, Vector3 pos, params Collider2D[] targets)
    {
        var tool = MakeDragTool(name, pos, targets);
        tool.transform.SetParent(parent, true);
        return tool;
    }

    /// <summary>
    /// Builds an active sprite mask with a tweener whose target rect is the full unit rect.
    /// </summary>
    static Transform MaskTweener(string name, Transform parent)
    {
        var t = T(name, parent, true);
        Add<SpriteMask>(t);
        Add<SpriteMaskTweener>(t).targetRect = new Rect(0, 0, 1, 1);
        return t;
    }

    /// <summary>Holds a dragged tool at a world point for some seconds, then lets go.</summary>
    static void Hold(Vector3 from, Vector3 at, float seconds)
    {
        Input.SetMouse(ToScreen(from), true);
        Player.Step();
        // The press begins at from, then the pointer jumps to at and stays there for the whole
        // duration before release.
        Input.SetMouse(ToScreen(at), true);
        Player.Run(seconds);
        Input.SetMouse(ToScreen(at), false);
        Player.Step();
    }

    /// <summary>
    /// Builds the dough stage around a bowl at (0, -2); the scoop and spoon each target two
    /// colliders, their supply and the bowl, while the other tools target only the bowl.
    /// </summary>
    StepMix MakeMixStep()
    {
        MakeCamera();
        ui = MakeNextButtonUI<MakePizzaCone>();
        var step = Make<StepMix>("Step1");
        var s = step.transform;
        step.UI = ui;
        var bowl = MakeSprite("bowl", new Vector3(0, -2), s);
        // The four bowl layers are inactive children of the bowl, shown as the stages run.
        step.B_flour = T("B_flour", bowl.transform);
        step.B_water = T("B_water", bowl.transform);
        step.B_mix = T("B_mix", bowl.transform);
        step.B_Yeast = T("B_Yeast", bowl.transform);
        Add<SpriteRenderer>(step.B_mix);
        Add<DynamicAsset>(step.B_mix);
        // The mix layer's scale tween toward 1.2 is set up without auto-play; the test checks the
        // rise after the towel stage.
        var rise = Add<DOTweenAnimation>(step.B_mix);
        rise.animationType = DOTweenAnimation.AnimationType.Scale;
        rise.endValueV3 = new Vector3(1.2f, 1.2f, 1.2f);
        rise.autoPlay = false;
        step.flour = T("flourGroup", s, true);
        var bag = MakeSprite("flour", new Vector3(0.11f, 2), step.flour);
        var scoop = Tool("scoop", step.flour, new Vector3(-2, 2), bag, bowl);
        T("scoopFlour", scoop.transform);
        // Hover-enter on either the bag or the bowl calls ScoopFlour; the test's round trips
        // between them depend on both targets.
        scoop.callBack.OnHoverEnterEvent.AddListener(step.ScoopFlour);
        var olive = Tool("olive", s, new Vector3(2.02f, 3.5f), bowl);
        olive.callBack.OnDropInEvent.AddListener(step.FallOil);
        step.olive = olive.transform;
        var jar = MakeSprite("Yeast", new Vector3(0.13f, 3.5f), s);
        step.Yeast = jar.transform;
        var spoon = Tool("spoon", s, new Vector3(-2, 3.5f), jar, bowl);
        T("spoonYeast", spoon.transform);
        spoon.callBack.OnHoverEnterEvent.AddListener(step.FailYeast);
        var kettle = Tool("Kettle", s, new Vector3(1.3f, 0.5f), bowl);
        kettle.callBack.OnDropInEvent.AddListener(step.WaterFall);
        step.Kettle = kettle.transform;
        var blender = Tool("blender", s, new Vector3(1.3f, -4.5f), bowl);
        Add<SpriteMask>(blender.transform);
        // The blender calls Blender while it hovers over the bowl and UpBlender when dropped; the
        // blender test sums the held time across two holds.
        blender.callBack.OnHoverInEvent.AddListener(step.Blender);
        blender.callBack.OnDropEvent.AddListener(g => step.UpBlender());
        step.blender = blender.transform;
        var towel = Tool("towel", s, new Vector3(-2, -4.5f), bowl);
        towel.callBack.OnDropInEvent.AddListener(step.Towel);
        step.towel = towel.transform;
        step.fall1 = T("fall1", s);
        step.olive_B = T("olive_B", s);
        step.FallingWater = T("FallingWater", s);
        Add<DynamicAsset>(step.FallingWater);
        // The star bar and four stars show blender progress; the tests read the scales of star2
        // and star4.
        step.starbar = T("starbar", s);
        step.star1 = T("star1", s); step.star2 = T("star2", s); step.star3 = T("star3", s); step.star4 = T("star4", s);
        step.B_towel = T("B_towel", s);
        // The hourglass and its falling sand start active, with the two mask tweeners as children.
        step.Glassfalling = T("Glassfalling", s, true);
        Add<DynamicAsset>(step.Glassfalling);
        step.hourglass = T("hourglass", s, true);
        step.hourglassUp = MaskTweener("hourglassUp", step.hourglass);
        step.hourglassDown = MaskTweener("hourglassDown", step.hourglass);
        // The next step's root has no parent and starts inactive, so the last Next can be seen
        // turning it on.
        step.nextStep = T("Step2", null);
        step.tip1 = T("tip1", s); step.tip2 = T("tip2", s); step.tip3 = T("tip3", s);
        step.tip4 = T("tip4", s); step.tip5 = T("tip5", s); step.tip6 = T("tip6", s);
        Player.Run(1.1f);
        return step;
    }

    [Fact]
    public void MakingTheDoughRunsEveryStageAndTheLastNextShowsTheRollingStep()
    {
        var step = MakeMixStep();
        // Tools and props are found by the names the builder gave them.
        var bowl = step.transform.Find("bowl");
        var scoop = step.flour.Find("scoop");
        var bag = step.flour.Find("flour").position;
        Assert.True(step.tip1.gameObject.activeSelf);

        // The scoop is dragged onto the bag first, then three round trips bring the flour layer to
        // full scale.
        DragTo(scoop.position, bag);
        for (int i = 0; i < 3; i++) { DragTo(bag, bowl.position); DragTo(bowl.position, bag); }
        Assert.Equal(1f, step.B_flour.localScale.x);
        Next();
        DragTo(step.olive.position, bowl.position);
        Player.Run(1.1f);
        // Dropping the oil and waiting 1.1 s shows the oil layer in the bowl.
        Assert.True(step.olive_B.gameObject.activeSelf);
        Next();
        DragTo(step.transform.Find("spoon").position, step.Yeast.position);
        DragTo(step.Yeast.position, bowl.position);
        Assert.True(step.B_Yeast.gameObject.activeSelf);
        Next();
        DragTo(step.Kettle.position, bowl.position);
        Player.Run(2.6f);
        Next();
        // Holding the blender in the bowl for 10.2 s shows the final mix sprite and fills the
        // fourth star.
        Hold(step.blender.position, bowl.position, 10.2f);
        Assert.Equal("bowl_mix5.png", step.B_mix.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1f, step.star4.localScale.x, 1);
        Next();
        DragTo(step.towel.position, bowl.position);
        Assert.True(step.B_towel.gameObject.activeSelf);
        // With the towel on, 10.2 s lets the dough's scale pass 1.15 on its way to 1.2.
        Player.Run(10.2f);
        Assert.True(step.B_mix.localScale.x > 1.15f);
        Next();

        // The last Next deactivates this step and activates Step2.
        Assert.False(step.gameObject.activeSelf);
        Assert.True(step.nextStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// Builds the rolling stage; this is the only builder that adds a SpriteLayerInputManager, and
    /// the stick, cutter and wheel all target the dough's collider.
    /// </summary>
    StepPush MakePushStep()
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        ui = MakeNextButtonUI<MakePizzaCone>();
        var step = Make<StepPush>("Step2");
        var s = step.transform;
        step.UI = ui;
        var mould = MakeSprite("tool3", new Vector3(1.35f, -2), s);
        T("doughOnMould", mould.transform);
        step.tool3 = mould.transform;
        var dough = Tool("dough", s, Vector3.zero, mould);
        Add<DynamicAsset>(dough.transform);
        Add<DynamicAsset>(T("flour", dough.transform, true));
        // Dragging the dough starts disabled.
        dough.GetComponent<SpriteDrag>().enabled = false;
        dough.callBack.OnDropInEvent.AddListener(step.DoughEnterTool3);
        step.dough = dough.transform;
        var doughCol = dough.GetComponent<Collider2D>();
        var stick = Tool("stick", s, new Vector3(0, 2.5f), doughCol);
        // Entering the dough starts the roll, each frame over it calls StickDough, and dropping
        // calls UPStick.
        stick.callBack.OnHoverEnterEvent.AddListener((t, g) => step.PlayRoll());
        stick.callBack.OnHoverInEvent.AddListener(step.StickDough);
        stick.callBack.OnDropEvent.AddListener(g => step.UPStick());
        step.stick = stick.transform;
        var cutter = Tool("tool1", s, new Vector3(0, -2.5f), doughCol);
        cutter.callBack.OnDropInEvent.AddListener(step.tool1EnterDough);
        step.tool1 = cutter.transform;
        var wheel = Tool("tool2", s, new Vector3(0, -4), doughCol);
        Add<DynamicAsset>(T("wheel", wheel.transform, true));
        wheel.callBack.OnDropInEvent.AddListener(step.Tool2EnterDough);
        step.tool2 = wheel.transform;
        var mark = MakeSprite("dashed_tip2_Center", Vector3.zero, s);
        mark.GetComponent<SpriteRenderer>().sortingOrder = 5;
        mark.gameObject.SetActive(false);
        step.doughTipCenter = mark.transform;
        step.cut3 = MaskTweener("cut3", s);
        step.oven = MakeSprite("oven", new Vector3(0, -3.5f), s).transform;
        // The zoomed oven panel starts at scale zero above the oven and holds the two knobs 1.5
        // units either side of its centre.
        step.Big = T("Big", s, true);
        step.Big.position = new Vector3(0, 2.5f);
        step.Big.localScale = Vector3.zero;
        step.BigButton1 = MakeSprite("oven_bigButton1", new Vector3(-1.5f, 2.5f), step.Big).transform;
        step.BigButton2 = MakeSprite("oven_bigButton2", new Vector3(1.5f, 2.5f), step.Big).transform;
        step.oven_Button_Up = T("oven_Button_Up", s);
        step.oven_Button_Down = T("oven_Button_Down", s);
        step.cone = T("cone", s, true);
        Add<SpriteRenderer>(step.cone);
        Add<DynamicAsset>(step.cone);
        step.Light = T("Light", s);
        step.show = Add<ParticleSystem>(s);
        step.board = T("board", s, true);
        step.doughTip = T("doughTip", s); step.tool2Tip = T("tool2Tip", s);
        step.finger1 = T("finger1", s); step.finger2 = T("finger2", s);
        step.tip1 = T("tip1", s); step.tip2 = T("tip2", s); step.tip3 = T("tip3", s); step.tip4 = T("tip4", s);
        step.nextStep = T("Step3", null);
        Player.Run(1.1f);
        return step;
    }

    /// <summary>Presses an oven knob and drags the pointer sideways by dx.</summary>
    static void Turn(Transform knob, float dx)
    {
        Input.SetMouse(ToScreen(knob.position), true);
        Player.Step();
        // One frame pressed on the knob, one frame moved by dx, one frame released there.
        Input.SetMouse(ToScreen(knob.position + new Vector3(dx, 0)), true);
        Player.Step();
        Input.SetMouse(ToScreen(knob.position + new Vector3(dx, 0)), false);
        Player.Step();
    }

    /// <summary>
    /// Name of the sprite on t's SpriteRenderer, which the tests compare against file names.
    /// </summary>
    static string Pic(Transform t) => t.GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void RollingCuttingMouldingAndBothKnobsBakeTheConeAndNextShowsTheSauceStep()
    {
        var step = MakePushStep();
        var dough = step.dough.position;

        // Two 5.1 s rolls with a 0.6 s pause between them are needed to reach the seventh dough
        // sprite.
        Hold(step.stick.position, dough, 5.1f);
        Player.Run(0.6f);
        Hold(step.stick.position, dough, 5.1f);
        Assert.Equal("dough7.png", Pic(step.dough));
        Next();
        DragTo(step.tool1.position, dough);
        Player.Run(2.7f);
        Assert.Equal("dough_cut1.png", Pic(step.dough));
        // The short wait lets the tap follow right after Next and switch the dough to the second
        // cut sprite.
        Next(0.1f);
        Tap(dough);
        Assert.Equal("dough_cut2.png", Pic(step.dough));
        Player.Run(1.1f);
        DragTo(step.tool2.position, dough);
        Player.Run(2.7f);
        Next();
        // The dough, now draggable, goes onto the mould, whose first child, doughOnMould, then
        // shows.
        DragTo(step.dough.position, step.tool3.position);
        Assert.True(step.tool3.GetChild(0).gameObject.activeSelf);
        Next();
        // Tapping the oven opens the knob panel; the left knob is turned left, the right knob
        // right, and 7.5 s bakes the cone to its third sprite.
        Tap(step.oven.position);
        Player.Run(1.1f);
        Turn(step.BigButton1, -1.5f);
        Turn(step.BigButton2, 1.5f);
        Player.Run(7.5f);
        Assert.Equal("cone3.png", Pic(step.cone));
        Next(0.1f);

        Assert.True(step.nextStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// Builds the sauce stage: the cone starts on the right and drops into the holder. The spoon's
    /// target array puts the holder's lower part at index 0 and the six sauce jars at 1 to 6, at x
    /// from -3 to 2 along y = 3.
    /// </summary>
    StepCone MakeConeStep()
    {
        MakeCamera();
        ui = MakeNextButtonUI<MakePizzaCone>();
        var step = Make<StepCone>("Step3");
        var s = step.transform;
        step.UI = ui;
        var holder = MakeSprite("tool1", new Vector3(-1.81f, 0), s);
        step.tool1 = holder.transform;
        step.tool1_cone = T("tool1_cone", holder.transform);
        var down = MakeSprite("tool1_down", new Vector3(-1.81f, 0), holder.transform);
        step.coneModle = T("coneModle", s, true);
        step.coneModle.position = new Vector3(1.77f, 0);
        var cone = Tool("cone", step.coneModle, new Vector3(1.77f, 0), holder);
        cone.callBack.OnDropInEvent.AddListener(step.PushCone);
        var sauces = new Collider2D[7];
        for (int i = 1; i <= 6; i++) sauces[i] = MakeSprite("sauce" + i, new Vector3(-4 + i, 3), s);
        sauces[0] = down;
        var spoon = Tool("JamSpoon", s, new Vector3(2.1f, -1), sauces);
        var inSpoon = T("sauceInSpoon", spoon.transform);
        Add<SpriteRenderer>(inSpoon);
        Add<DynamicAsset>(inSpoon);
        // Hover-enter on any target calls YaoJam; the tests expect a jar to load its sauce into
        // the spoon and the holder to take it into the next cone layer.
        spoon.callBack.OnHoverEnterEvent.AddListener(step.YaoJam);
        step.JamSpoon = spoon.transform;
        step.coneJam1 = T("coneJam1", holder.transform); step.coneJam2 = T("coneJam2", holder.transform); step.coneJam3 = T("coneJam3", holder.transform);
        foreach (var t in new[] { step.coneJam1, step.coneJam2, step.coneJam3 }) { Add<SpriteRenderer>(t); Add<DynamicAsset>(t); }
        step.JamChosse = Make<RectTransform>("JamChosse", s, false);
        step.jamOver = Add<ParticleSystem>(s);
        step.nextStep = T("Step4", null);
        Player.Run(1.1f);
        return step;
    }

    [Fact]
    public void TheConeGoesIntoTheHolderAndThreeSpoonsOfSauceFillItThenNextShowsDecorating()
    {
        var step = MakeConeStep();
        // The cone is found under coneModle by path and dropped on the holder, which then shows
        // tool1_cone.
        DragTo(step.transform.Find("coneModle/cone").position, step.tool1.position);
        Assert.True(step.tool1_cone.gameObject.activeSelf);
        Player.Run(1.1f);
        Next();
        Assert.True(step.JamChosse.gameObject.activeSelf);
        var down = step.tool1.Find("tool1_down");
        // Sauces 2, 5 and 1 are scooped in turn; each shows in the spoon and then fills the next
        // cone layer in that order.
        foreach (var n in new[] { 2, 5, 1 })
        {
            DragTo(step.JamSpoon.position, step.transform.Find("sauce" + n).position);
            Assert.Equal("spoon1_sauce" + n + ".png", Pic(step.JamSpoon.GetChild(0)));
            DragTo(step.JamSpoon.position, down.position);
        }

        Assert.Equal("cone_sauce2.png", Pic(step.coneJam1));
        Assert.Equal("cone_sauce5.png", Pic(step.coneJam2));
        Assert.Equal("cone_sauce1.png", Pic(step.coneJam3));
        Next(0.1f);
        Assert.True(step.nextStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void TheBlenderKeepsItsMixingWhenLiftedAndFinishesAfterTenSecondsInTheBowlInAll()
    {
        var step = MakeMixStep();
        var bowl = step.transform.Find("bowl").position;
        // Five seconds in the bowl, then lifting: the star bar and Next stay hidden and the second
        // star is half full. A further 5.1 s makes more than ten in all and shows Next, so mixing
        // time is kept across lifts.
        Hold(step.blender.position, bowl, 5f);
        Assert.False(step.starbar.gameObject.activeSelf);
        Assert.False(ui.nextBtn.gameObject.activeSelf);
        Assert.Equal(0.5f, step.star2.localScale.x, 1);
        Hold(step.blender.position, bowl, 5.1f);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// Counts looping, playing sources of the rolling sound; more than one would mean overlapping
    /// loops.
    /// </summary>
    static int RollingSounds() => Sounds("Sounds/Rolling pin").Count(s => s.loop && s.isPlaying);

    [Fact]
    public void TheRollingSoundPlaysEachTimeThePinIsOnTheDoughAndStopsWhenItIsLifted()
    {
        var step = MakePushStep();
        // After picking up the pin, two press-and-release cycles over the dough must each give
        // exactly one playing loop while pressed and none after release.
        Input.SetMouse(ToScreen(step.stick.position), true);
        Player.Step();
        for (int i = 0; i < 2; i++)
        {
            Input.SetMouse(ToScreen(step.dough.position), true);
            Player.Step(2);
            Assert.Equal(1, RollingSounds());
            Input.SetMouse(ToScreen(step.dough.position), false);
            Player.Step();
            Assert.Equal(0, RollingSounds());
        }
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void EachOvenKnobTurnsOnlyItsOwnWayAndTheOvenBakesOnceBothAreOn()
    {
        // With the panel open, each knob is first turned the wrong way and must stay enabled; the
        // light is still off after only the left knob is on and comes on once both are.
        var step = MakePushStep();
        Tap(step.oven.position);
        Player.Run(1.1f);
        Turn(step.BigButton1, 1.5f);
        Assert.True(step.BigButton1.GetComponent<BoxCollider2D>().enabled);
        Turn(step.BigButton1, -1.5f);
        Player.Run(1.1f);
        Assert.False(step.Light.gameObject.activeSelf);
        Turn(step.BigButton2, -1.5f);
        Assert.True(step.BigButton2.GetComponent<BoxCollider2D>().enabled);
        Turn(step.BigButton2, 1.5f);
        Player.Run(1.1f);
        Assert.True(step.Light.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void AnEmptySpoonPutsNoSauceInTheCone()
    {
        var step = MakeConeStep();
        DragTo(step.transform.Find("coneModle/cone").position, step.tool1.position);
        Player.Run(1.1f);
        Next();
        var down = step.tool1.Find("tool1_down").position;
        // A spoon brought to the holder before touching any sauce leaves the first cone layer
        // hidden; after a scoop of sauce 3 only that first layer fills.
        DragTo(step.JamSpoon.position, down);
        Assert.False(step.coneJam1.gameObject.activeSelf);
        DragTo(down, step.transform.Find("sauce3").position);
        DragTo(step.JamSpoon.position, down);
        DragTo(down, down);
        Assert.Equal("cone_sauce3.png", Pic(step.coneJam1));
        Assert.False(step.coneJam2.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    // Decorating over a 2 x 2 food area at the origin: cheese, vegetable and meat drawers share it (colliders off until
    // a category is chosen); the categories pick the page of icons and the drawer that takes taps.
    StepDec_4 MakeDecorationStep(out Button[] categories)
    {
        MakeCamera();
        ui = MakeNextButtonUI<MakePizzaCone>();
        // Registers the prefab loaded under the name Item, which both drawers are given as
        // prefabName.
        Player.RegisterAsset("Item", new GameObject("ItemPrefab", typeof(SpriteRenderer), typeof(DynamicAsset)));
        // The step is created inactive and activated only after every field is set, so its
        // start-up code runs on the full setup.
        var step = Make<StepDec_4>("Step4", null, false);
        var s = step.transform;
        var container = Make<DecorationContainer>("decorations", s).transform;
        // A 200 x 200 texture as a centred sprite covers 2 x 2 units around the origin at the
        // default 100 pixels per unit.
        var food = new Texture2D(200, 200);
        T Area<T>(string name) where T : Component
        {
            var sr = Make<SpriteRenderer>(name, s);
            sr.sprite = UnityEngine.Sprite.Create(food, new Rect(0, 0, 200, 200), new Vector2(0.5f, 0.5f));
            sr.gameObject.AddComponent<PolygonCollider2D>().enabled = false;
            return sr.gameObject.AddComponent<T>();
        }
        // The cheese and vegetable drawers load from pizzacone/11/ plus their name and place items
        // in the shared container.
        foreach (var name in new[] { "cheese", "vegetable" })
        {
            var draw = Area<DrawItem>("draw" + name);
            draw.container = container;
            draw.resourcePath = "pizzacone/11/" + name;
            draw.prefabName = "Item";
            if (name == "cheese") step.drawchese = draw; else step.drawvegetable = draw;
        }
        step.drawSprinkle = Area<DrawSprinkle>("drawmeat");
        step.drawSprinkle.container = container;
        // The meat piece template carries a Rigidbody2D, a small box collider and DropItem; after
        // Next no DropItem may remain among the pieces.
        var piece = new GameObject("meat", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(Rigidbody2D), typeof(DropItem));
        piece.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.1f);
        step.drawSprinkle.dropSprinklePrefab = piece.transform;
        step.decorationCapture = Make<ScreenCaptureRect>("capture", s);
        step.decorationCapture.renderCamera = Camera.main;
        step.nextStepBaseDisplay = Make<SpriteRenderer>("baseDisplay");
        step.nextStepDecorationDisplay = Make<SpriteRenderer>("decorationDisplay");
        step.eatStepBasePainter = Make<RenderTexturePainter>("basePainter", null, false);
        step.eatStepDecorationPainter = Make<RenderTexturePainter>("decorationPainter", null, false);
        step.iceBase = T("iceBase", s, true);
        step.chocolateBase = T("chocolateBase", s, true);
        // decorationBase is the same container the drawers fill, so the test reads the placed
        // pieces from it.
        step.decorationBase = container;
        step.pizza = T("pizza", s, true);
        step.chees = T("chees", s, true);
        Add<SpriteRenderer>(step.chees);
        Add<DynamicAsset>(step.chees);
        step.cuozi = T("cuozi", s, true);
        step.ClearButton = Make<RectTransform>("Clear", s);
        step.food4 = T("food4", null, true);
        step.foodDone = T("foodDone", s, true);
        step.LastStep = T("Step3", null, true);
        step.NextStep = T("Step5", null);
        // The decoration bar starts inactive, with a ScrollRect whose content holds the icon
        // pages.
        step.decorationBar = Make<RectTransform>("DecorationBar", null, false);
        step.decorationContent = Make<RectTransform>("Content", step.decorationBar);
        step.decorationBar.gameObject.AddComponent<ScrollRect>().content = step.decorationContent;
        step.decorationContent.gameObject.AddComponent<DisplayGameObjects>();
        // Indexed by the page number p: 0 cheese, 1 vegetable, 2 meat.
        System.Action<GameObject>[] onIcon = { step.OndrawcheseIconClick, step.OndrawvegetableIconClick, step.OnSprinkleIconClick };
        var bar = T("Categories", null, true);
        categories = new Button[3];
        // Each category adds one page of three icon buttons under the content, in this order, so
        // the page index equals the category index that Choose uses.
        foreach (var (name, p) in new[] { ("cheese", 0), ("vegetable", 1), ("meat", 2) })
        {
            var page = T(name + "s", step.decorationContent, true);
            for (int i = 1; i <= 3; i++)
            {
                var icon = Make<Button>(name + i, page);
                // icon is declared inside the loop, so each listener captures its own button.
                icon.onClick.AddListener(() => onIcon[p](icon.gameObject));
            }
            var button = categories[p] = Make<Button>(name, bar);
            button.onClick.AddListener(() => step.OnDecorationCategoryButtonClick(button.gameObject));
        }
        step.gameObject.SetActive(true);
        Player.Run(1.5f);
        return step;
    }

    /// <summary>
    /// Clicks a category button, then the icon with the given 1-based number on that category's
    /// page.
    /// </summary>
    static void Choose(StepDec_4 step, Button[] categories, int category, int icon)
    {
        categories[category].onClick.Invoke();
        step.decorationContent.GetChild(category).GetChild(icon - 1).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void CheeseVegetablesAndMeatGoOnByTapsAndNextCapturesThePizzaForTheEatStep()
    {
        var step = MakeDecorationStep(out var categories);
        var pieces = step.decorationBase;
        // Cheese icon 2 sets the cheese layer's sprite, and a tap places a cheese piece as the
        // first child; one placed piece is enough to show Next.
        Choose(step, categories, 0, 2);
        Assert.Equal("cheese0_2.png", Pic(step.chees));
        Tap(new Vector3(0.5f, 0.5f));
        Assert.Equal("cheese2.png", Pic(pieces.GetChild(0)));
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        Choose(step, categories, 1, 3);
        Tap(new Vector3(-0.5f, 0));
        Assert.Equal("vegetable3.png", Pic(pieces.GetChild(1)));
        // The meat tap scatters pieces: two seconds later there are 12 children, ten more than the
        // cheese and vegetable pieces.
        Choose(step, categories, 2, 1);
        Tap(new Vector3(0, 0.5f));
        Player.Run(2f);
        Assert.Equal(12, pieces.childCount);

        // Next is expected to fill the next step's displays and the eat step's painters from
        // captures and to move the pieces under food4 with every DropItem removed. It also sets
        // the save flag and switches from Step3 to Step5.
        Next();
        Assert.NotNull(step.nextStepBaseDisplay.sprite);
        Assert.Same(step.nextStepDecorationDisplay.sprite.texture, step.eatStepDecorationPainter.sourceTexture);
        Assert.NotNull(step.eatStepBasePainter.sourceTexture);
        Assert.Same(step.food4, pieces.parent);
        Assert.Empty(pieces.GetComponentsInChildren<DropItem>());
        Assert.True(Tobox.IsDisPlaySave);
        Assert.True(step.NextStep.gameObject.activeSelf && !step.LastStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }
}
