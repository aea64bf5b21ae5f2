/*
 * Plays the burger game's steps end to end through their own scripts. Each test builds a small
 * object tree with the Make helpers and wires the fields and button listeners the step scripts
 * read. It then plays the tree by advancing Player and feeding taps, drags and clicks. Finally it
 * asserts which objects are active, which sprite names show and which static values are left
 * behind. Steps pass state onward through static fields such as BurgerCutView.BugerURL,
 * CookMeat.MeatURL, CookRice.sushi1URL and BurgerScene.Issushi2, so the decorating test sets those
 * statics itself. Every test ends by asserting Player.Exceptions is empty, so anything recorded
 * there during play fails it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Make, MakeSprite, MakeDragTool, MakeCamera, DragTo, Tap, ToScreen and Player are called without
/// qualification and come from StepTest. The static helpers at the bottom of the class build the
/// mould and bun trees, whose child order the step scripts index into.
/// </summary>
public class BurgerTests : StepTest
{
    // Choose a bun: buns 0 to 4 open the knife (cut view with that bun's pictures), 5 to 7 the three sushi buns.
    [Theory]
    [InlineData(2, "CutView")]
    [InlineData(5, "Sushi1")]
    [InlineData(6, "Sushi2")]
    [InlineData(7, "Sushi3")]
    public void ChoosingABunOpensItsNextStep(int bun, string opened)
    {
        // The scene is played briefly before any button is pressed, so its start-up has run when
        // the bun is chosen.
        var scene = MakeBurgerScene();
        Player.Run(0.2f);

        // The bun button's listener calls choose.OnClick with the index captured in
        // MakeBurgerScene. Next then calls scene.OnChooseBurgerFinished, which decides which step
        // opens for that index.
        scene.bugerChooseView.btnBurgers[bun].GetComponent<Button>().onClick.Invoke();
        scene.bugerChooseView.btnNext.GetComponent<Button>().onClick.Invoke();
        Player.Step();

        // GameObject.Find returns only active objects, and every step object starts inactive in
        // MakeBurgerScene, so a non-null result proves the named step was switched on.
        Assert.True(GameObject.Find(opened) != null);
        Assert.False(scene.bugerChooseView.gameObject.activeSelf);
        // The static flag is checked in every case: it must be true for bun 6 and false for buns
        // 2, 5 and 7, so choosing another bun must leave it false.
        Assert.Equal(bun == 6, BurgerScene.Issushi2);
        // Only the knife buns reach this check: for bun 2 the cut view's upper half must show
        // burger3_2.png.
        if (bun < 5) Assert.Equal("burger3_2.png", scene.bugerCutView.bugerUp.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(Player.Exceptions);
    }

    // Cut the bun: drag the knife onto the cut line; when the cut is over, the Next button opens the meat step.
    [Fact]
    public void CuttingTheBunShowsNextThatOpensTheMeatStep()
    {
        // The camera is made first so that ToScreen has a view through which to map the knife and
        // cut-line positions to screen points.
        MakeCamera();
        var scene = MakeBurgerScene();
        var cut = scene.bugerCutView;
        Player.Step();
        // The cut view is opened directly, without the choose step: Init(1) selects the bun
        // pictures, and Show plus 1.1 of play come before the knife is touched.
        cut.Init(1);
        cut.Show();
        Player.Run(1.1f);

        var knife = cut.drag.gameObject;
        // The knife starts at (2, 2, 0), as set in MakeBurgerScene, and the cut line sits at the
        // origin. Both ends of the drag are turned into screen points.
        Vector3 from = ToScreen(knife.transform.position), to = ToScreen(cut.col.transform.position);
        // The mouse is held down at the knife for one step before the pointer events are sent, so
        // polled input and the drag events agree on a press.
        Input.SetMouse(from, true);
        Player.Step();
        // The begin-drag and drag events are executed straight on the knife with hand-made
        // PointerEventData, with no raycast involved. The second event carries the cut line's
        // screen point.
        ExecuteEvents.Execute(knife, new PointerEventData(null) { position = from }, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(knife, new PointerEventData(null) { position = to }, ExecuteEvents.dragHandler);
        Player.Step();
        // Once the knife reaches the line, its UGUIDrag must already be switched off.
        Assert.False(cut.drag.enabled);
        Input.SetMouse(to, false);
        cut.OnCutFinished(); // the cut animation's end event
        Player.Run(1.1f);

        // The cut view's Next button is checked only after OnCutFinished and 1.1 more of play. Its
        // click must open Step7_1 and close the cut view.
        Assert.True(cut.btnNext.gameObject.activeSelf);
        cut.btnNext.GetComponent<Button>().onClick.Invoke();
        Assert.True(cut.Stepcookmeat.gameObject.activeSelf);
        Assert.False(cut.gameObject.activeSelf);
        // BugerURL is static and keeps the path of the picture chosen by Init(1). The decorating
        // test sets this value by hand instead of running the cut.
        Assert.Equal("BurgerScene/cutbuger/burger1_1.png", BurgerCutView.BugerURL);
        Assert.Empty(Player.Exceptions);
    }

    // The burger scene as its page holds it: the bun choice, the cut view (knife, cut line), the sushi steps.
    static BurgerScene MakeBurgerScene()
    {
        // The scene is built inactive and switched on only at the end, so start-up code in it or
        // its children sees every field already assigned.
        var scene = Make<BurgerScene>("BurgerScene", null, false);
        var t = scene.transform;
        scene.GameView = Make<SpriteRenderer>("GameView", t).gameObject;
        // The six item rects are only placeholders the scene holds; no test here reads them back.
        scene.BurgerChooseItem = Make<RectTransform>("a", t); scene.CenterItem = Make<RectTransform>("b", t);
        scene.meatchooseitem = Make<RectTransform>("c", t); scene.cheeseitem = Make<RectTransform>("d", t);
        scene.vegetableitem = Make<RectTransform>("e", t); scene.meatitem = Make<RectTransform>("f", t);
        var choose = scene.bugerChooseView = Make<BurgerChooseView>("ChooseView", t);
        choose.gameObject.AddComponent<RectTransform>();
        // Eight buttons, indices 0 to 7, cover the knife buns 0 to 4 and the sushi buns 5 to 7
        // used by the theory.
        choose.btnBurgers = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            // The index is copied into id so each listener keeps its own value. Capturing the
            // shared loop variable i would make every button call OnClick(8), its value after the
            // loop.
            int id = i;
            var btn = Make<Button>("bun" + i, choose.transform);
            // Each bun button gets a child named highlight, created inactive.
            Make("highlight", btn.transform, false);
            btn.onClick.AddListener(() => choose.OnClick(id));
            choose.btnBurgers[i] = btn.transform;
        }
        // One Next button serves the choose view, through btnNext, and the scene, through nextbut.
        // It starts hidden, and its click runs OnChooseBurgerFinished.
        var next = Make<Button>("btnNext", t, false);
        next.onClick.AddListener(scene.OnChooseBurgerFinished);
        choose.btnNext = scene.nextbut = next.transform;
        var cut = scene.bugerCutView = Make<BurgerCutView>("CutView", t, false);
        // The Animation goes with the cut animation, whose end event the cutting test calls by
        // hand through OnCutFinished.
        cut.gameObject.AddComponent<Animation>();
        cut.cutover = Make<ParticleSystem>("cutover", cut.transform);
        // Both bun halves are sprites driven by DynamicAsset; the choosing test reads the upper
        // half's sprite name.
        cut.bugerDown = Make<SpriteRenderer>("down", cut.transform).gameObject.AddComponent<DynamicAsset>();
        cut.bugerUp = Make<SpriteRenderer>("up", cut.transform).gameObject.AddComponent<DynamicAsset>();
        cut.col = MakeSprite("cutLine", new Vector3(0, 0, 0), cut.transform);
        cut.drag = Make<RectTransform>("knife", cut.transform).gameObject.AddComponent<UGUIDrag>();
        // The knife starts away from the cut line at the origin, so the cutting drag has a
        // distance to cover; triggerPos points at the knife's own transform.
        cut.drag.transform.position = new Vector3(2, 2, 0);
        cut.drag.triggerPos = cut.drag.transform;
        var cutNext = Make<Button>("cutNext", t, false);
        // The cut view's Next calls ShownextStep, which must open Stepcookmeat (Step7_1) and hide
        // the cut view.
        cutNext.onClick.AddListener(cut.ShownextStep);
        cut.btnNext = cutNext.transform;
        cut.Stepcookmeat = Make("Step7_1", t, false).transform;
        // The names of the three sushi steps must match the InlineData values, because the
        // choosing test finds them by name.
        scene.sushi1 = Make("Sushi1", t, false).transform;
        scene.sushi2 = Make("Sushi2", t, false).transform;
        scene.sushi3 = Make("Sushi3", t, false).transform;
        scene.gameObject.SetActive(true);
        return scene;
    }

    // Sushi buns 1 and 2 (GameViewControner, stepTiemo): drag the cling-film box onto each mould, tap the box to
    // pull the film, tap the film to spread it and again to wrap; Next starts the rice step.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WrappingBothMouldsShowsNextAndNextStartsTheRiceStep(bool sushi2)
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        // ui.nextBtn is the Next button that the sushi and meat steps show and that the tests
        // click.
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var root = Make("Step3_1");
        // The dynamic type lets one test body drive two unrelated script types, with member names
        // bound when each line runs. For sushi 1, GameViewControner plays the wrap and a separate
        // stepbaoxianmo holds the next-step fields. For sushi 2, stepTiemo holds both, so view and
        // step are the same object.
        dynamic view = sushi2 ? root.AddComponent<stepTiemo>() : root.AddComponent<GameViewControner>();
        dynamic step = sushi2 ? view : root.AddComponent<stepbaoxianmo>();
        // The moulds sit at x = -1.5 and 1.5. Each has a hidden wrapped sprite as child 0, and the
        // loop below checks that this child is shown.
        var moulds = new[] { MakeMould("modle1", -1.5f, root.transform), MakeMould("modle2", 1.5f, root.transform) };
        var box = MakeDragTool("hezi", new Vector3(0, 2, 0), moulds);
        box.transform.SetParent(root.transform, true);
        // The box's mask starts 0.5 high, and the tweener, handed to the view as mo, gets a
        // 2.4-high target rect.
        box.gameObject.AddComponent<SpriteMask>().maskSize = new Rect(0, 0, 1, 0.5f);
        var tweener = box.gameObject.AddComponent<SpriteMaskTweener>();
        tweener.targetRect = new Rect(0, 0, 1, 2.4f);
        box.gameObject.AddComponent<DynamicAsset>();
        // The film starts hidden with no sprite. Its DynamicAsset already holds the cling_wrap4_2
        // url but is disabled, so the sprite checked after the first film tap must come from the
        // view.
        var film = MakeSprite("mo", new Vector3(0, 1, 0), box.transform);
        film.enabled = false;
        var filmAsset = film.gameObject.AddComponent<DynamicAsset>();
        filmAsset.url = "BurgerScene/step3-sushi1/3-1/cling_wrap4_2.png";
        filmAsset.enabled = false;
        film.GetComponent<SpriteRenderer>().sprite = null;
        // Sorting order 5 draws the film above the box's other sprites.
        film.GetComponent<SpriteRenderer>().sortingOrder = 5;
        // Drops reach the view only through this listener, which passes the tool and the target on
        // to OnConllsion.
        box.callBack.OnDropInEvent.AddListener((tool, target) => view.OnConllsion(tool, target));
        view.hezi = box.GetComponent<SpriteDrag>();
        view.mo = tweener;
        view.UI = ui;
        view.Tw = Make<ParticleSystem>("Tw", root.transform);
        view.finger = Make("finger", root.transform, false).transform;
        // This is the only field whose name differs between the two step types: stepTiemo has
        // RiceStep and stepbaoxianmo has richblow. The final Find looks for whichever one applies.
        if (sushi2) step.RiceStep = Make("richStep", null, false).transform;
        else step.richblow = Make("richblow", null, false).transform;
        // rice1 and rice2 start inactive, and the final Find needs rice2 to have been switched on
        // by Next.
        step.rice1 = Make("rice1", null, false).transform;
        step.rice2 = Make("rice2", null, false).transform;
        Player.Step();

        // Each mould gets the same four actions: drop the box on it, tap the box, then tap the
        // film twice. The 0.6, 1.2 and 0.5 of play between them leave room for the view's timed
        // changes before the next input.
        foreach (var mould in moulds)
        {
            DragTo(box.transform.position, mould.transform.position);
            Player.Run(0.6f);
            Tap(box.transform.position);
            Player.Run(1.2f);
            Tap(film.transform.position);
            Assert.Equal("cling_wrap4_2.png", film.GetComponent<SpriteRenderer>().sprite.name);
            Tap(film.transform.position);
            // Child 0 is the wrapped sprite made by MakeMould; it must be enabled by the second
            // film tap.
            Assert.True(mould.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
            Player.Run(0.5f);
        }

        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        // Both objects must be active for Find to return them, so Next must open the rice step and
        // rice2 together.
        Assert.True(GameObject.Find(sushi2 ? "richStep" : "richblow") != null && GameObject.Find("rice2") != null);
        Assert.Empty(Player.Exceptions);
    }

    // Sushi bun 1: two spoonfuls of rice into each mould, then three presses of the rice machine on each.
    [Fact]
    public void FillingAndPressingBothMouldsLeadsToTheFryStep()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        // The step root is built inactive and switched on once its fields are set; 2.1 of play
        // then passes before the first drag.
        var root = Make("Step3_2", null, false);
        var step = root.AddComponent<Steprich>();
        var moulds = new[] { MakeRiceMould("modle1", -1.5f, root.transform), MakeRiceMould("modle2", 1.5f, root.transform) };
        var bowl = MakeSprite("rich_bowl", new Vector3(-2, 2.5f, 0), root.transform);
        // One spoonful is two drags: spoon to bowl, then bowl to mould. The spoon can drop only on
        // the bowl and the two moulds.
        var spoon = MakeDragTool("spoon", new Vector3(2, 2.5f, 0), bowl, moulds[0], moulds[1]);
        Make("rice", spoon.transform, false);
        // Every hover-enter of the spoon on a target is handed to yaorich.
        spoon.callBack.OnHoverEnterEvent.AddListener(step.yaorich);
        // The press accepts only the rice layers returned by Rice, not the moulds themselves.
        var press = MakeDragTool("ricemachine", new Vector3(0, 0.5f, 0), Rice(moulds[0]), Rice(moulds[1]));
        press.callBack.OnDropInEvent.AddListener(step.RiceCachine);
        step.blowrich = bowl.transform; step.spoon = spoon.transform; step.ricemachine = press.transform;
        step.modle1 = moulds[0].transform; step.modle2 = moulds[1].transform;
        step.cookerstep = Make("cooker", null, false).transform;
        step.UI = ui;
        step.RiceOver = Make<ParticleSystem>("RiceOver");
        step.tip2 = Make("tip2").transform; step.tip3 = Make("tip3").transform;
        root.SetActive(true);
        Player.Run(2.1f);

        // Two moulds times two spoonfuls make four fills in all, each followed by 0.4 of play.
        foreach (var mould in moulds)
            for (int i = 0; i < 2; i++)
            {
                DragTo(spoon.transform.position, bowl.transform.position);
                DragTo(bowl.transform.position, mould.transform.position);
                Player.Run(0.4f);
            }
        Assert.Equal("rice1_2.png", Rice(moulds[1]).GetComponent<SpriteRenderer>().sprite.name);
        // This first Next moves from filling to pressing; the second Next, after the presses, must
        // open the cooker step and close this one.
        ui.nextBtn.onClick.Invoke();
        // Three presses per mould make six in all, each given 4 of play. The first mould's rice
        // must end on rice1_5.png.
        foreach (var mould in moulds)
            for (int i = 0; i < 3; i++)
            {
                DragTo(press.transform.position, Rice(mould).transform.position);
                Player.Run(4f);
            }

        Assert.Equal("rice1_5.png", Rice(moulds[0]).GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Assert.True(step.cookerstep.gameObject.activeSelf);
        Assert.False(root.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    // Sushi bun 1: pour oil into the pan until the four stars show, fry both rice balls and put them on the plate.
    [Fact]
    public void FryingBothRiceBallsKeepsTheSushiBunForDecorating()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var root = Make("Step3_3", null, false);
        var step = root.AddComponent<CookRice>();
        var pan = MakeSprite("cooker3", new Vector3(2.14f, -3f, 0), root.transform);
        var plate = MakeSprite("plate", new Vector3(3.5f, 0, 0), root.transform);
        var bottle = MakeDragTool("bottle", new Vector3(0, 2.5f, 0), pan);
        // Each hover-in of the bottle over the pan calls DisplayYou, ignoring the tool and target
        // arguments.
        bottle.callBack.OnHoverInEvent.AddListener((tool, target) => step.DisplayYou());
        // Each rice ball can drop on the pan or the plate. FiredRice and PushPlate both listen to
        // the same drop event, so each handler receives every drop, whichever the target.
        var rice = new[] { MakeDragTool("rice1", new Vector3(-1.5f, 1, 0), pan, plate), MakeDragTool("rice2", new Vector3(-0.5f, 1, 0), pan, plate) };
        foreach (var r in rice)
        {
            // With worldPositionStays set to true, the balls keep their world positions when moved
            // under the step root.
            r.transform.SetParent(root.transform, true);
            r.GetComponent<SpriteDrag>().enabled = false;
            // Both balls start with the url of the pressed rice picture, rice1_5.png, and the fry
            // must change it to fry_rice3.png.
            r.gameObject.AddComponent<DynamicAsset>().url = "BurgerScene/step3-sushi1/3-2/rice1_5.png";
            r.callBack.OnDropInEvent.AddListener(step.FiredRice);
            r.callBack.OnDropInEvent.AddListener(step.PushPlate);
        }
        step.cooker = Make("cooker", root.transform).transform; step.cooker3 = pan.transform; step.plate = plate.transform;
        step.bottle = bottle.transform; step.bottle1 = Make("bottle1").transform; step.bottle2 = Make("bottle2").transform;
        step.proBar = Make("proBar").transform;
        step.start1 = Make("s1").transform; step.start2 = Make("s2").transform; step.start3 = Make("s3").transform; step.start4 = Make("s4").transform;
        step.modle1 = Make("modle1").transform; step.modle2 = Make("modle2").transform;
        step.rice1 = rice[0].transform; step.rice2 = rice[1].transform;
        step.stepnext = Make("Decoration", null, false).transform;
        step.you = Make<SpriteRenderer>("oil");
        step.YouP = Make<ParticleSystem>("YouP"); step.YouOver = Make<ParticleSystem>("YouOver"); step.cookP = Make<ParticleSystem>("cookP");
        step.UI = ui;
        step.tip4 = Make("tip4").transform; step.tip5 = Make("tip5").transform; step.tip6 = Make("tip6").transform;
        root.SetActive(true);
        Player.Run(1.1f);
        RegisterSound("Sounds/Magic effect", 10);

        // Pouring is a held mouse: pressed on the bottle for one step, then held over the pan for
        // 5 of play, then released. That hold runs past the point where the oil is full, which the
        // sound check below depends on.
        Input.SetMouse(ToScreen(bottle.transform.position), true);
        Player.Step();
        Input.SetMouse(ToScreen(pan.transform.position), true);
        Player.Run(5f);
        Input.SetMouse(ToScreen(pan.transform.position), false);
        Player.Step();
        Assert.True(step.you.color.a >= 1f && !bottle.GetComponent<SpriteDrag>().enabled);
        // Pouring on after the oil is full finishes the pour once.
        Assert.Single(Sounds("Sounds/Magic effect"));
        foreach (var r in rice)
        {
            // Each ball gets 1.1 of play, is dropped on the pan and gets 5.2 of play, which must
            // cover the whole fry because the sprite is checked right after. It then goes onto the
            // plate.
            Player.Run(1.1f);
            DragTo(r.transform.position, pan.transform.position);
            Player.Run(5.2f);
            Assert.Equal("fry_rice3.png", r.GetComponent<SpriteRenderer>().sprite.name);
            DragTo(r.transform.position, plate.transform.position);
        }
        Player.Run(1.1f);

        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        // sushi1URL is static and must keep the fried picture's full path once Next is clicked.
        Assert.Equal("BurgerScene/step3-sushi1/3-3/fry_rice3.png", CookRice.sushi1URL);
        Assert.True(step.stepnext.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    // Sushi bun 2: tap each film twice to tear it off, Next, shake sesame on both buns, Next moves them to decorating.
    [Fact]
    public void TearingTheFilmsAndSeasoningBothBunsMovesThemToDecorating()
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var root = Make("Step4_3", null, false);
        var step = root.AddComponent<StepBreakCling>();
        var buns = Make("buns", root.transform);
        // The two buns sit at local x = -1.6 and 1.4 under a shared buns parent. MakeSushiBun
        // returns each bun's triangle, which is what the shaker drops on.
        var tris = new[] { MakeSushiBun("rice1", -1.6f, buns.transform), MakeSushiBun("rice1_2", 1.4f, buns.transform) };
        // Each cling sprite is placed over its bun's triangle, so tapping the cling never reaches
        // the triangle position by accident of offset.
        var clings = new[] { MakeSprite("cling1", tris[0].transform.position, root.transform), MakeSprite("cling2", tris[1].transform.position, root.transform) };
        foreach (var c in clings) c.gameObject.AddComponent<DynamicAsset>();
        var shaker = MakeDragTool("zhima", new Vector3(5, 2.5f, 0), tris);
        shaker.transform.SetParent(root.transform, true);
        shaker.callBack.OnDropInEvent.AddListener(step.PushZM);
        var dec = Make("StepDec", null, false);
        Make("bg", dec.transform);
        var food = Make("food", dec.transform);
        Make("plate", food.transform); Make("bun", food.transform);
        step.cling1 = clings[0].transform; step.cling2 = clings[1].transform; step.Zm = shaker.transform;
        step.tri1 = tris[0].transform; step.tri2 = tris[1].transform;
        // Child 4 of each bun is the sesame, made at scale zero; after shaking, the second bun's
        // sesame must be at scale one.
        step.ManyZm1 = tris[0].transform.parent.GetChild(4); step.ManyZm2 = tris[1].transform.parent.GetChild(4);
        // stepnext and StepDec both point at the same decoration root.
        step.stepnext = dec.transform; step.StepDec = dec.transform; step.UI = ui;
        step.Show = Make<ParticleSystem>("Show"); step.ZMshow = Make<ParticleSystem>("ZMshow");
        step.tip2 = Make("tip2").transform; step.finger2 = Make("finger2").transform;
        root.SetActive(true);
        Player.Run(1.1f);

        // Two taps on each cling, with no play between them, tear it off; after one more step the
        // second cling must be hidden.
        foreach (var c in clings) { Tap(c.transform.position); Tap(c.transform.position); }
        Player.Step();
        Assert.False(clings[1].gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.1f);
        foreach (var tri in tris)
        {
            DragTo(shaker.transform.position, tri.transform.position);
            Player.Run(2.6f);
        }

        Assert.Equal(Vector3.one, step.ManyZm2.localScale);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Assert.True(dec.activeSelf);
        Assert.False(root.activeSelf);
        // The triangle's parent is its bun, so this requires the buns to have been moved under the
        // decoration's food object.
        Assert.Same(food.transform, tris[1].transform.parent.parent);
        Assert.Empty(Player.Exceptions);
    }

    // Sushi bun 2: coloured rice into the mould cells, Next, two presses per mould, Next hands the buns to the film step.
    [Fact]
    public void ColouredRiceCellsArePressedInTwoStagesPerMould()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var root = Make("Step4_2", null, false);
        var step = root.AddComponent<Steprich2>();
        var moulds = new[] { MakeSprite("modle1", new Vector3(-1.5f, -1, 0), root.transform), MakeSprite("modle2", new Vector3(1.5f, -1, 0), root.transform) };
        // Each mould starts with its renderer off and gets children a, b and a particle system, in
        // that order.
        foreach (var m in moulds) { m.enabled = false; Make("a", m.transform); Make("b", m.transform); Make<ParticleSystem>("p", m.transform); }
        var cells = new BoxCollider2D[6];
        // Six cells sit at x = -2.5 to 2.5 in steps of 1, each with three part children. Cells 0
        // to 2 become rice1 to rice3, and cells 3 to 5 become rice1_2 to rice3_2.
        for (int i = 0; i < 6; i++)
        {
            cells[i] = MakeSprite("cell" + i, new Vector3(-2.5f + i, 1, 0), root.transform);
            cells[i].gameObject.AddComponent<DynamicAsset>();
            for (int k = 0; k < 3; k++) Make("part" + k, cells[i].transform);
        }
        var bowl = MakeSprite("Rice3", new Vector3(-2, 2.8f, 0), root.transform);
        // The spoon's drop targets are the bowl and only the two outer cells, 0 and 5, which are
        // the only cells the loop fills.
        var spoon = MakeDragTool("spoon", new Vector3(2, 2.8f, 0), bowl, cells[0], cells[5]);
        Make<SpriteRenderer>("rice", spoon.transform).gameObject.AddComponent<DynamicAsset>().gameObject.SetActive(false);
        spoon.callBack.OnHoverEnterEvent.AddListener(step.yaorich);
        var press = MakeDragTool("ricemachine", new Vector3(0, -3, 0), moulds);
        press.callBack.OnDropInEvent.AddListener(step.RiceCachine);
        var film = Make("Step4_3", null, false);
        Make("buns", film.transform);
        step.spoon = spoon.transform; step.ricemachine = press.transform;
        step.modle1 = moulds[0].transform; step.modle2 = moulds[1].transform; step.breakClingstep = film.transform;
        step.rice1 = cells[0].transform; step.rice2 = cells[1].transform; step.rice3 = cells[2].transform;
        step.rice1_2 = cells[3].transform; step.rice2_2 = cells[4].transform; step.rice3_2 = cells[5].transform;
        step.CenterSco = Make<RectTransform>("CenterSco");
        step.UI = ui; step.RiceOver = Make<ParticleSystem>("RiceOver");
        root.SetActive(true);
        Player.Run(2.1f);

        // Each fill is spoon to bowl, then bowl to cell; the cell shows bowl1_rice3.png right
        // after the drop.
        foreach (var cell in new[] { cells[0], cells[5] })
        {
            DragTo(spoon.transform.position, bowl.transform.position);
            DragTo(bowl.transform.position, cell.transform.position);
            Assert.Equal("bowl1_rice3.png", cell.GetComponent<SpriteRenderer>().sprite.name);
            Player.Run(1f);
        }
        // The inner cells 1 to 4 are never filled by drags and are given urls by hand instead, so
        // i = 1 gives bowl1_rice1.png and i = 4 gives bowl1_rice4.png.
        for (int i = 1; i < 5; i++) cells[i].GetComponent<DynamicAsset>().url = "BurgerScene/step4-sushi2/4-2/bowl1_rice" + i + ".png";
        Player.Step();
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.6f);
        // Two presses per mould make four in all, each given 4 of play. Cell 0 goes from
        // bowl1_rice3 to bowl3_rice3 over them.
        foreach (var m in moulds)
            for (int i = 0; i < 2; i++)
            {
                DragTo(press.transform.position, m.transform.position);
                Player.Run(4f);
            }

        Assert.Equal("BurgerScene/step4-sushi2/4-2/bowl3_rice3.png", cells[0].GetComponent<DynamicAsset>().url);
        Assert.Equal("bowl3_rice3.png", cells[5].GetComponent<SpriteRenderer>().sprite.name);
        ui.nextBtn.onClick.Invoke();
        Player.Run(0.6f);
        Assert.True(film.activeSelf);
        // The film step's child 0 is buns, and cells[3] (rice1_2) must be moved under it by the
        // last Next.
        Assert.Same(film.transform.GetChild(0), cells[3].transform.parent);
        Assert.Empty(Player.Exceptions);
    }

    // A sushi bun from the pressing step: child 2 is the triangle that takes sesame, child 4 the sesame (scale 0).
    static BoxCollider2D MakeSushiBun(string name, float x, Transform parent)
    {
        // The order of creation fixes the indices a, b, tri, c, sesame, so the triangle is child 2
        // and the sesame child 4, the index the tearing test reads.
        var bun = Make(name, parent);
        bun.transform.localPosition = new Vector3(x, 0, 0);
        Make("a", bun.transform); Make("b", bun.transform);
        var tri = MakeSprite("tri", bun.transform.position, bun.transform);
        tri.enabled = false;
        Make("c", bun.transform);
        Make("sesame", bun.transform).transform.localScale = Vector3.zero;
        return tri;
    }

    // Sushi bun 3: three spoonfuls per mould, Next, three presses per bun, Next takes both buns to the next step.
    [Fact]
    public void FillingAndPressingTheRiceBunsHandsThemOn()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var root = Make("Step5_2", null, false);
        var step = root.AddComponent<Steprich3>();
        var moulds = new[] { MakeRiceMould("modle1", -1.5f, root.transform), MakeRiceMould("modle2", 1.5f, root.transform) };
        // Each rice layer gets three inactive part children, and the final check needs part 2 of
        // the second mould's rice switched on.
        foreach (var m in moulds) for (int k = 0; k < 3; k++) Make("part" + k, Rice(m).transform, false);
        var bowl = MakeSprite("rich_bowl", new Vector3(-2, 2.5f, 0), root.transform);
        var spoon = MakeDragTool("spoon", new Vector3(2, 2.5f, 0), bowl, moulds[0], moulds[1]);
        Make("rice", spoon.transform, false);
        spoon.callBack.OnHoverEnterEvent.AddListener(step.yaorich);
        var press = MakeDragTool("ricemachine", new Vector3(0, 0.5f, 0), Rice(moulds[0]), Rice(moulds[1]));
        press.callBack.OnDropInEvent.AddListener(step.RiceCachine);
        // Step5_3's only child is plate, under which the buns must end up.
        var next = Make("Step5_3", null, false);
        Make("plate", next.transform);
        step.blowrich = bowl.transform; step.spoon = spoon.transform; step.ricemachine = press.transform;
        step.modle1 = moulds[0].transform; step.modle2 = moulds[1].transform; step.cookerstep = next.transform;
        step.rice1 = Rice(moulds[0]).transform; step.rice1_2 = Rice(moulds[1]).transform;
        step.UI = ui; step.RiceOver = Make<ParticleSystem>("RiceOver");
        root.SetActive(true);
        Player.Run(2.1f);

        // Three spoonfuls per mould make six fills; after them the second mould's own renderer
        // must be off.
        foreach (var mould in moulds)
            for (int i = 0; i < 3; i++)
            {
                DragTo(spoon.transform.position, bowl.transform.position);
                DragTo(bowl.transform.position, mould.transform.position);
                Player.Run(0.4f);
            }
        Assert.False(moulds[1].enabled);
        ui.nextBtn.onClick.Invoke();
        foreach (var mould in moulds)
            for (int i = 0; i < 3; i++)
            {
                DragTo(press.transform.position, Rice(mould).transform.position);
                Player.Run(4f);
            }

        Assert.Equal("sushibun3_2.png", step.rice1.GetComponent<SpriteRenderer>().sprite.name);
        ui.nextBtn.onClick.Invoke();
        Player.Run(0.6f);
        Assert.True(next.activeSelf && step.rice1_2.GetChild(2).gameObject.activeSelf);
        // rice1's parent must become plate, child 0 of Step5_3.
        Assert.Same(next.transform.GetChild(0), step.rice1.parent);
        Assert.Empty(Player.Exceptions);
    }

    // Choose the meat, then with the tongs: meat onto the grill, flip it, take it back to the dish; Next to decorating.
    [Fact]
    public void TheChosenPattyIsGrilledOnBothSidesAndServed()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var choose = Make<StepChooseMeatMold>("Step7_1", null, false);
        choose.rainBowMoldScrollBar = Make<RectTransform>("bar", choose.transform, false);
        // The meat choice holds one icon, meat3, inside a scroll rect's content; every meat sprite
        // checked later starts with meat3.
        choose.rainBowMoldScrollBar.gameObject.AddComponent<ScrollRect>().content = Make<RectTransform>("content", choose.rainBowMoldScrollBar);
        var icon = Make<Button>("meat3", choose.rainBowMoldScrollBar.GetComponent<ScrollRect>().content);
        // The click passes the icon object itself to OnRainbowMoldIconClicked.
        icon.onClick.AddListener(() => choose.OnRainbowMoldIconClicked(icon.gameObject));
        var root = Make("Step7_2", null, false);
        var cook = root.AddComponent<CookMeat>();
        // choose.CookMeat is the grilling step that the Next click must open.
        choose.CookMeat = root.transform;
        var meat = MakeSprite("meat_modle", new Vector3(3, -1, 0), root.transform);
        meat.gameObject.AddComponent<DynamicAsset>();
        var dish = MakeSprite("meat_dish", new Vector3(3, -1.5f, 0), root.transform);
        dish.enabled = false;
        var grill = MakeSprite("BG_CookMeat", new Vector3(0, -0.5f, 0), root.transform);
        // The tongs can drop on the meat, the grill or the dish, and every drop goes to TongMeat.
        var tongs = MakeDragTool("tongs", new Vector3(3, 2, 0), meat, grill, dish);
        tongs.transform.SetParent(root.transform, true);
        tongs.callBack.OnDropInEvent.AddListener(cook.TongMeat);
        cook.MeatModle = meat.transform; cook.Meatdish = dish.transform; cook.MeatTong = tongs.transform; cook.kaojia = grill.transform;
        cook.FireAnim = Make("fire", null, false).transform;
        cook.BUG = MakeSprite("grillArea", new Vector3(0, 3, 0)).transform;
        cook.StepDce = Make("Step8", null, false).transform;
        cook.UI = ui; cook.Over = Make<ParticleSystem>("Over");
        cook.tip1 = Make("tip1").transform; cook.tip2 = Make("tip2").transform; cook.tip3 = Make("tip3").transform;
        choose.gameObject.SetActive(true);
        Player.Step();

        icon.onClick.Invoke();
        ui.nextBtn.onClick.Invoke();
        Player.Run(2.1f);
        Assert.Equal("meat3_1.png", meat.GetComponent<SpriteRenderer>().sprite.name);
        // Pick up the meat, drop it on the grill and give 9.3 of play so the first side reaches
        // meat3_3. Then pick it up again to flip it, give 10.2 for the second side, pick it up and
        // drop it on the dish.
        DragTo(tongs.transform.position, meat.transform.position);
        Player.Run(0.6f);
        DragTo(tongs.transform.position, grill.transform.position);
        Player.Run(9.3f);
        Assert.Equal("meat3_3.png", meat.GetComponent<SpriteRenderer>().sprite.name);
        DragTo(tongs.transform.position, meat.transform.position);
        Player.Run(10.2f);
        DragTo(tongs.transform.position, meat.transform.position);
        Player.Run(0.6f);
        DragTo(tongs.transform.position, dish.transform.position);

        Assert.Equal("BurgerScene/step7/meat3_4.png", CookMeat.MeatURL);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        // After Next, 7 of play passes before the decorating step is checked active and the meat's
        // sprite is read again.
        Player.Run(7f);
        Assert.True(cook.StepDce.gameObject.activeSelf);
        Assert.Equal("meat3_4.png", meat.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Empty(Player.Exceptions);
    }

    // Decorate: pick a cheese, tap the burger to put it on, Next: the burger is captured for the eat step; a sushi
    // burger made next is not taken for a bun burger.
    [Fact]
    public void DecoratingTheBurgerCapturesItForTheEatStep()
    {
        var cam = MakeCamera();
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        // These statics are set by hand so the step shows the chosen bun and meat; after 2 of
        // play, up must show burger2_2.png and the meat meat3_4.png.
        BurgerCutView.BugerURL = "BurgerScene/cutbuger/burger2_1.png";
        BurgerCutView.BugerURL_U = "BurgerScene/cutbuger/burger2_2.png";
        CookMeat.MeatURL = "BurgerScene/step7/meat3_4.png";
        var prefab = Make<SpriteRenderer>("cheeseItem", null, false);
        prefab.gameObject.AddComponent<DynamicAsset>();
        // The prefab is registered under the same name that each draw area uses as prefabName.
        Player.RegisterAsset("cheeseItem", prefab.gameObject);
        var step = Make<MyStepDecoration>("Step8", null, false);
        var t = step.transform;
        step.iceBase = Make("iceBase", t).transform;
        step.chocolateBase = Make("chocolateBase", t).transform;
        step.decorationBase = Make("decorationBase", t).transform;
        // The bun halves and the meat are DynamicAsset sprites under iceBase, and the upper half
        // starts inactive.
        step.BugerDown = Make<SpriteRenderer>("down", step.iceBase).gameObject.AddComponent<DynamicAsset>().transform;
        step.BugerCenter = Make<SpriteRenderer>("meat", step.iceBase).gameObject.AddComponent<DynamicAsset>().transform;
        step.BugerUp = Make<SpriteRenderer>("up", step.iceBase, false).gameObject.AddComponent<DynamicAsset>().transform;
        var items = Make<DecorationContainer>("items", step.chocolateBase).transform;
        // Each draw area is a sprite collider at (0, y) that points at the items container, the
        // cheeseItem prefab and a resource path under BurgerScene/dec plus its own name.
        DrawItem MakeArea(string name, float y)
        {
            var area = MakeSprite(name, new Vector3(0, y, 0), t).gameObject.AddComponent<DrawItem>();
            area.container = items; area.prefabName = "cheeseItem"; area.resourcePath = "BurgerScene/dec/" + name;
            return area;
        }
        // Cheese is at y 0, meat at 1.5 and vegetable at -1.5; only the cheese area is tapped.
        step.drawChesse = MakeArea("cheese", 0); step.drawMeat = MakeArea("meatArea", 1.5f); step.drawVegetable = MakeArea("veg", -1.5f);
        step.decorationCapture = Make<ScreenCaptureRect>("capture", t);
        step.decorationCapture.renderCamera = cam;
        step.nextStepBaseDisplay = Make<SpriteRenderer>("eatBase");
        step.nextStepDecorationDisplay = Make<SpriteRenderer>("eatDecoration");
        step.eatStepBasePainter = Make<RenderTexturePainter>("basePainter");
        step.eatStepDecorationPainter = Make<RenderTexturePainter>("decorationPainter");
        step.decorationBar = Make<RectTransform>("bar", t);
        step.decorationBar.gameObject.AddComponent<ScrollRect>().content = Make<RectTransform>("content", step.decorationBar);
        var icon = Make("cheese_2", step.decorationBar.GetComponent<ScrollRect>().content);
        // cheese_1 is moved first, so the clicked icon cheese_2 sits at index 1, and the item
        // placed by the tap must show cheese2.png.
        Make("cheese_1", icon.transform.parent).transform.SetAsFirstSibling();
        step.decorationContent = Make<RectTransform>("decorationContent", t);
        step.food1 = Make("food1").transform;
        step.ClearButton = Make<RectTransform>("clear", t);
        step.stepeat = Make("Step9", null, false).transform;
        step.gameObject.SetActive(true);
        Player.Run(2f);
        Assert.Equal("burger2_2.png", step.BugerUp.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("meat3_4.png", step.BugerCenter.GetComponent<SpriteRenderer>().sprite.name);

        step.OnDecorationChesseClick(icon);
        Tap(step.drawChesse.transform.position);
        Assert.Equal("cheese2.png", items.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        bool done = false;
        // onStepDone is an event, so the flag proves it was raised during Next.
        step.onStepDone += () => done = true;
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.2f);

        Assert.True(done);
        Assert.True(step.stepeat.gameObject.activeSelf);
        Assert.False(step.gameObject.activeSelf);
        // The capture must have filled both the eat step's decoration sprite and the base
        // painter's source texture.
        Assert.NotNull(step.nextStepDecorationDisplay.sprite);
        Assert.NotNull(step.eatStepBasePainter.sourceTexture);
        // items sits under chocolateBase, so this requires chocolateBase to have been moved under
        // food1.
        Assert.Same(step.food1, items.parent.parent);
        // BugerURL must be null once the burger is handed on, and the static Buger flag must be
        // true.
        Assert.Null(BurgerCutView.BugerURL);
        Assert.True(CharacterSceneScript.Buger);

        // The next burger is a sushi burger: the serve must not place it as a bun burger.
        var scene = MakeBurgerScene();
        Player.Run(0.2f);
        scene.bugerChooseView.btnBurgers[6].GetComponent<Button>().onClick.Invoke();
        scene.bugerChooseView.btnNext.GetComponent<Button>().onClick.Invoke();
        Assert.False(CharacterSceneScript.Buger);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// GetComponent gives null if child 1 has no BoxCollider2D; moulds from MakeMould alone have
    /// only one child, so they don't fit this helper.
    /// </summary>
    static BoxCollider2D Rice(Collider2D mould) => mould.transform.GetChild(1).GetComponent<BoxCollider2D>();

    // A mould: 0 the wrap, 1 the rice layer (collider, DynamicAsset), 2 its particles.
    static BoxCollider2D MakeRiceMould(string name, float x, Transform parent)
    {
        // MakeMould adds the wrapped sprite first, so the rice layer becomes child 1 and the
        // particles child 2, the indices Rice and the step scripts rely on.
        var mould = MakeMould(name, x, parent);
        MakeSprite("rice", mould.transform.position, mould.transform).gameObject.AddComponent<DynamicAsset>();
        Make<ParticleSystem>("particle", mould.transform);
        return mould;
    }

    static BoxCollider2D MakeMould(string name, float x, Transform parent)
    {
        // Every mould sits at height -1.09, and its wrapped child starts hidden until the wrapping
        // step shows it.
        var mould = MakeSprite(name, new Vector3(x, -1.09f, 0), parent);
        Make<SpriteRenderer>("wrapped", mould.transform).enabled = false;
        return mould;
    }
}
