/*
 * Tests the soda steps in the order a player meets them: choosing a cup, filling it from the
 * dispenser, decorating the food, adding ice cream and drinking. Helpers build each step's scene
 * from code: they wire its fields, child order and listeners, and activate the step last so its
 * start-up code sees them. Choices pass between steps through static fields such as
 * StepChooseCupMold.MeatName, which one test sets directly. Progress comes from Player.Run and
 * Step, from pointer events sent by Press, and from DragTo and TapAt.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SodaTests : StepTest
{
    static RectTransform MakeRect(string name, Transform parent = null) => Make<RectTransform>(name, parent);

    /// <summary>
    /// Sends a single pointer-down or pointer-up event straight to the component's object. A hold
    /// lasts from the down call to the up call.
    /// </summary>
    static void Press(Component c, bool down)
    {
        if (down) ExecuteEvents.Execute(c.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        else ExecuteEvents.Execute(c.gameObject, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
    }

    [Fact]
    public void TappingACupKeepsItAndNextMovesOnWhileTheBarLeaves()
    {
        var ui = MakeNextButtonUI<MakeSodaUIController>();
        var step = Make<StepChooseCupMold>("ChooseCup");
        var bar = MakeRect("CupBar");
        // The cup bar starts inactive and off to the side at x = 768. After a second the step has
        // shown it and slid it to x = 0.
        bar.anchoredPosition = new Vector2(768, 0);
        bar.gameObject.SetActive(false);
        var cups = MakeIconBar(bar, step.OnRainbowMoldIconClicked, "icon1", "icon2", "icon3");
        step.rainBowMoldScrollBar = bar;
        step.CookMeat = Make("PourStep", null, false).transform;
        step.IceWater = MakeRect("IceWater");
        bool done = false;
        step.onStepDone += () => done = true;
        Player.Run(1f);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(0f, bar.anchoredPosition.x, 2);

        // Taps icon3 and then icon2. The later tap replaces the first, so the chosen name is "2"
        // and the mold index is 2.
        cups[2].onClick.Invoke();
        cups[1].onClick.Invoke();
        Assert.Equal("2", StepChooseCupMold.MeatName);
        Assert.Equal(2, StepChooseCupMold.MoldIndex);
        Assert.True(ui.nextBtn.gameObject.activeSelf);

        ui.nextBtn.onClick.Invoke();
        // Next activates the pour step at once, while the bar leaves over the following second.
        // After that the step reports done and is destroyed.
        Assert.True(step.CookMeat.gameObject.activeSelf);
        Player.Run(1f);
        Assert.False(bar.gameObject.activeSelf);
        Assert.True(done);
        Assert.True(step == null);
        Assert.Empty(Player.Exceptions);
    }

    // The dispenser "soda2" (child 2 its button, child 4 the flow) over the cup's soda, whose mask grows to height 6 in 2 s.
    PushMachine MakeDispenser(Transform cupWater, out TouchEvent handle)
    {
        var machine = Make("soda2", null, false);
        foreach (var n in new[] { "body", "glass", "button", "label", "flow" })
            Make<SpriteRenderer>(n, machine.transform).gameObject.AddComponent<DynamicAsset>();
        // The flow starts hidden. The test below expects it to show only while the tap is held.
        machine.transform.GetChild(4).gameObject.SetActive(false);
        handle = Make<TouchEvent>("handle");
        cupWater.gameObject.AddComponent<DynamicAsset>().url = "soda/2/cup_soda/1.png";
        // The mask starts at height 0. The tweener takes it to height 6 over 2 s, so a 1-second
        // hold should reach about 3.
        cupWater.gameObject.AddComponent<SpriteMask>().maskSize = new Rect(0, 0, 2, 0);
        var tweener = cupWater.gameObject.AddComponent<SpriteMaskTweener>();
        tweener.targetRect = new Rect(0, 0, 2, 6);
        tweener.tweenTime = 2;
        var pm = machine.AddComponent<PushMachine>();
        pm.handle = handle;
        pm.CupWater = cupWater;
        // Activated only after handle and CupWater are set.
        machine.SetActive(true);
        return pm;
    }

    [Fact]
    public void HoldingTheTapFillsTheCupAndReleasingStopsIt()
    {
        var pm = MakeDispenser(Make<SpriteRenderer>("CupWater").transform, out var handle);
        var mask = pm.CupWater.GetComponent<SpriteMask>();
        var flow = pm.transform.GetChild(4);
        Player.Step();

        Press(handle, true);
        Player.Run(1f);
        // One second of a 2 s fill toward height 6 puts the mask at about 3. Meanwhile the flow
        // shows, the button shows its pressed frame and the cup shows soda sprite "2.png".
        Assert.InRange(mask.maskSize.height, 2.5f, 3.5f);
        Assert.True(flow.gameObject.activeSelf);
        Assert.Equal("button1.png", pm.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("2.png", pm.CupWater.GetComponent<SpriteRenderer>().sprite.name);

        // Another animation running when the fill is stopped still plays to its end.
        var slide = Make("slide").transform;
        slide.DOMoveX(1, 0.4f);
        // Releasing before the cup is full drops the mask to 0.01 and hides the flow. The slide
        // tween still reaches x = 1, so stopping the fill leaves other tweens running.
        Press(handle, false);
        Player.Run(0.5f);
        Assert.Equal(0.01f, mask.maskSize.height);
        Assert.Equal(1f, slide.position.x);
        Assert.False(flow.gameObject.activeSelf);
        // The flow frames stop changing once the tap is released.
        var frames = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 20; i++, Player.Step()) frames.Add(flow.GetComponent<DynamicAsset>().url);
        Assert.Single(frames);
        Assert.Equal("button0.png", pm.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name);

        Press(handle, true);
        // A hold past the full 2 s reaches height 6, and releasing then keeps it at 6.
        Player.Run(2.1f);
        Press(handle, false);
        Player.Run(0.5f);
        Assert.Equal(6f, mask.maskSize.height, 3);
        Assert.Empty(Player.Exceptions);
    }

    // The decorating step over a 4 x 3 food area at the origin: candy, fruit and sprinkle drawers share the area, and
    // the category buttons (candy, sprinkle, fruit) pick the page of icons and the drawer that takes taps.
    StepDecoration MakeDecorationStep(out Button[] categories, out Transform container)
    {
        MakeCamera();
        var candy = new GameObject("CandyPrefab", typeof(SpriteRenderer));
        Player.RegisterAsset("Candy", candy);
        var fruit = new GameObject("FruitPrefab", typeof(SpriteRenderer), typeof(DynamicAsset));
        // Registered under the names the drawers use to instantiate candy and fruit.
        Player.RegisterAsset("Fruit", fruit);
        var step = Make<StepDecoration>("StepDecoration", null, false);
        container = Make<DecorationContainer>("decorations").transform;
        // Sprite.Create defaults to 100 pixels per unit, so 400 x 300 pixels with a centred pivot
        // gives a 4 x 3 area from x = -2 to 2 and y = -1.5 to 1.5. All three drawers share it.
        var food = new Texture2D(400, 300);
        step.drawCandy = MakeArea<DrawCandy>("drawCandy", food);
        step.drawCandy.container = container;
        step.drawFruit = MakeArea<DrawItem>("drawFruit", food);
        step.drawFruit.container = container;
        step.drawFruit.resourcePath = "soda/4/fruit";
        step.drawFruit.prefabName = "Fruit";
        step.drawSprinkle = MakeArea<DrawSprinkle>("drawSprinkle", food);
        step.drawSprinkle.container = container;
        // The sprinkle piece carries a Rigidbody2D and a small collider so it can fall and come to
        // rest.
        var piece = new GameObject("sprinkle", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(Rigidbody2D), typeof(DropItem));
        piece.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.1f);
        Player.RegisterAsset("sprinkle", piece);
        step.drawSprinkle.dropSprinklePrefab = piece.transform;
        step.decorationCapture = Make<ScreenCaptureRect>("capture");
        step.decorationCapture.renderCamera = Camera.main;
        step.nextStepBaseDisplay = Make<SpriteRenderer>("baseDisplay");
        step.nextStepDecorationDisplay = Make<SpriteRenderer>("decorationDisplay");
        step.eatStepBasePainter = Make<RenderTexturePainter>("basePainter", null, false);
        step.eatStepDecorationPainter = Make<RenderTexturePainter>("decorationPainter", null, false);
        step.iceBase = Make("iceBase").transform;
        step.chocolateBase = Make("chocolateBase").transform;
        step.decorationBase = container;
        step.decorationBar = MakeRect("DecorationBar");
        step.decorationBar.gameObject.SetActive(false);
        step.decorationContent = MakeRect("Content", step.decorationBar);
        step.decorationBar.gameObject.AddComponent<ScrollRect>().content = step.decorationContent;
        step.decorationContent.gameObject.AddComponent<DisplayGameObjects>();
        var pages = new[] { "candies", "sprinkles", "fruits" };
        System.Action<GameObject>[] onIcon = { step.OnCandyClick, step.OnSprinkleIconClick, step.OnDecorationFruitClick };
        for (int p = 0; p < 3; p++)
        {
            var page = Make(pages[p], step.decorationContent).transform;
            for (int i = 1; i <= 3; i++)
            {
                // Icons are named by the page's first letter plus a number from 1 to 3, for
                // example "c2".
                var icon = Make<Button>(pages[p][0] + i.ToString(), page);
                // handler and icon are declared inside the loop, so each listener captures its own
                // pair.
                var handler = onIcon[p];
                icon.onClick.AddListener(() => handler(icon.gameObject));
            }
        }
        var bar = Make("Categories").transform;
        categories = new Button[3];
        foreach (var (name, i) in new[] { ("candy", 0), ("sprinkle", 1), ("fruit", 2) })
        {
            var button = categories[i] = Make<Button>(name, bar);
            // Buttons keep sibling order candy, sprinkle, fruit, the same order as the pages under
            // the content.
            button.onClick.AddListener(() => step.OnDecorationCategoryButtonClick(button.gameObject));
        }
        // Activated after all fields are set.
        step.gameObject.SetActive(true);
        return step;
    }

    static T MakeArea<T>(string name, Texture2D food) where T : Component
    {
        var sr = Make<SpriteRenderer>(name);
        sr.sprite = Sprite.Create(food, new Rect(0, 0, food.width, food.height), new Vector2(0.5f, 0.5f));
        sr.gameObject.AddComponent<PolygonCollider2D>();
        return sr.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// n counts from 1, so icon n is child n - 1 of its page.
    /// </summary>
    static Button Icon(StepDecoration step, string page, int n) => step.decorationContent.Find(page).GetChild(n - 1).GetComponent<Button>();

    static void TapAt(Vector3 world)
    {
        Tap(world);
        // Half a second after the tap lets the placed item appear and settle.
        Player.Run(0.5f);
    }

    [Fact]
    public void DecoratingPlacesCandyFruitAndSprinklesAndNextCapturesTheFood()
    {
        var ui = MakeNextButtonUI<MakeSodaUIController>();
        var step = MakeDecorationStep(out var categories, out var container);
        bool done = false;
        step.onStepDone += () => done = true;
        Player.Run(1.5f);
        // After 1.5 s the decoration bar has slid to y = 180.
        Assert.Equal(180f, step.decorationBar.anchoredPosition.y, 2);

        categories[0].onClick.Invoke();
        Icon(step, "candies", 2).onClick.Invoke();
        Assert.True(step.decorationContent.Find("candies").gameObject.activeSelf && !step.decorationContent.Find("fruits").gameObject.activeSelf);
        TapAt(new Vector3(1, 0.5f, 0));
        var candy = container.GetChild(0);
        // Candy icon 2 places a candy named "candy_2" at the tapped point, and the next button
        // appears.
        Assert.Equal("candy_2", candy.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(new Vector2(1, 0.5f), (Vector2)candy.position);
        Assert.True(ui.nextBtn.gameObject.activeSelf);

        categories[2].onClick.Invoke();
        Icon(step, "fruits", 3).onClick.Invoke();
        TapAt(new Vector3(-1, 0, 0));
        Assert.Equal(2, container.childCount);
        // Fruit icon 3 adds a second child showing "fruit3.png".
        Assert.Equal("fruit3.png", container.GetChild(1).GetComponent<SpriteRenderer>().sprite.name);

        categories[1].onClick.Invoke();
        Icon(step, "sprinkles", 1).onClick.Invoke();
        Player.Step();
        TapAt(new Vector3(0, 2, 0));
        Player.Run(2f);
        // A tap at (0, 2), above the food, drops 10 sprinkles. That gives 12 children with the
        // candy and the fruit. Each one lands within the food's y range of -1.5 to 1.5, with a
        // small margin, and has its Rigidbody2D removed once it rests.
        Assert.Equal(12, container.childCount);
        for (int i = 2; i < 12; i++)
        {
            Assert.Null(container.GetChild(i).GetComponent<Rigidbody2D>());
            Assert.InRange(container.GetChild(i).position.y, -1.5f, 1.6f);
        }

        // Next captures the decorated food. The base display gets a sprite, and the decoration
        // display and the eat step's decoration painter share one texture.
        ui.nextBtn.onClick.Invoke();
        Player.Run(1f);
        Assert.NotNull(step.nextStepBaseDisplay.sprite);
        Assert.Same(step.nextStepDecorationDisplay.sprite.texture, step.eatStepDecorationPainter.sourceTexture);
        Assert.NotNull(step.eatStepBasePainter.sourceTexture);
        Assert.False(step.decorationBar.gameObject.activeSelf);
        Assert.True(done);
        Assert.Empty(Player.Exceptions);
    }

    // The ice cream soda step. Its child 0 is the cup (lid, CupModle, CupWater, CupDown, CupIce, CupStraw, straw to drag;
    // draggable onto CupUp), child 1 the food that takes a copy of it. With served, the cup is already in the food (as
    // after the cup went up) and the eat-or-serve choice is shown.
    StepWaterDown MakeWaterDownStep(GameUIController ui, bool served)
    {
        var step = Make<StepWaterDown>("StepWaterDown", null, false);
        var cup = MakeSprite("Cup", new Vector3(0, -2, 0), step.transform).transform;
        // The cup stays hidden until the step shows it.
        cup.gameObject.SetActive(false);
        Make<SpriteRenderer>("Lid", cup);
        step.CupModle = Make<DynamicAsset>("CupModle", cup, false).transform;
        step.CupModle.gameObject.AddComponent<SpriteRenderer>();
        step.CupWater = Make<SpriteRenderer>("CupWater", cup).transform;
        var cupDown = MakeSprite("CupDown", cup.position + new Vector3(0, 0.3f, 0), cup);
        step.CupIce = Make<SpriteRenderer>("CupIce", cup, false).transform;
        step.CupIce.gameObject.AddComponent<DynamicAsset>();
        step.CupIce.gameObject.AddComponent<SpriteMask>().maskSize = new Rect(0, 0, 1, 1.7f);
        step.CupStraw = MakeSprite("CupStraw", cup.position + new Vector3(0, 0.8f, 0), cup).transform;
        step.CupStraw.GetComponent<SpriteRenderer>().sortingOrder = 10;
        step.CupStraw.gameObject.SetActive(false);
        // The straw target sits beside the cup. Dropping the straw on it calls ReallyDrink.
        step.CupStraw_D = MakeSprite("CupStraw_D", new Vector3(0.4f, 0.8f, 0)).transform;
        step.CupStraw_D.gameObject.SetActive(false);
        var straw = MakeDragTool("Straw", cup.position + new Vector3(1.5f, 0, 0), step.CupStraw_D.GetComponent<Collider2D>());
        straw.transform.SetParent(cup, true);
        straw.gameObject.SetActive(false);
        straw.callBack.OnDropInEvent.AddListener((t, g) => step.ReallyDrink());
        step.food = Make("food", step.transform);
        step.food2 = Make("food2").transform;

        step.UI = ui;
        step.WaterOver = Make<ParticleSystem>("WaterOver");
        step.Ice_jian = Make<Particle2DSystem>("Ice_jian");
        step.WaterChose = Make("WaterChose", null, false).transform;
        step.IceChose = Make("IceChose", null, false).transform;
        var tubs = new Collider2D[3];
        // Three ice tubs at y = 2 and x = -3, -1.5 and 0 (-3 + 1.5 * i).
        for (int i = 0; i < 3; i++) tubs[i] = MakeSprite("Iceblow" + (i + 1), new Vector3(-3 + 1.5f * i, 2, 0), step.IceChose);
        // The spoon can be dropped on any tub or on the cup's CupDown, and each drop goes to
        // yaoICE.
        var spoon = MakeDragTool("CupSoop", new Vector3(6, 0, 0), tubs[0], tubs[1], tubs[2], cupDown);
        Make<SpriteRenderer>("scoop", spoon.transform, false).gameObject.AddComponent<DynamicAsset>();
        spoon.callBack.OnDropInEvent.AddListener(step.yaoICE);
        spoon.gameObject.SetActive(false);
        step.CupSoop = spoon.transform;
        var cupUp = MakeSprite("CupUp", new Vector3(6, 0, 0));
        step.CupUp = cupUp.transform;
        var cupDrag = cup.gameObject.AddComponent<SpriteDrag>();
        var cupListener = cup.gameObject.AddComponent<SpriteDragHoverListener>();
        cupListener.specifiedTargets = new Collider2D[] { cupUp };
        // Dragging the whole cup onto CupUp calls IceUp.
        cupListener.callBack.OnDropInEvent.AddListener(step.IceUp);
        step.Ice_X = MakeRect("Ice_X");
        foreach (var n in new[] { "tip1", "finger1", "tip2" })
            typeof(StepWaterDown).GetField(n).SetValue(step, Make(n, null, false).transform);

        // eatUI starts active only when served. Its children are "done" (0, hidden), "drink" (1)
        // and "again" (2, hidden).
        step.eatUI = Make("eatUI", null, served).transform;
        Make("done", step.eatUI, false);
        Make<Button>("drink", step.eatUI).onClick.AddListener(step.DrinkIce);
        Make<Button>("again", step.eatUI, false).onClick.AddListener(step.EatAgain);
        var serveEat = Make<ServeEatScript>("saveUI");
        serveEat.EatBtn = Make<Button>("eat", serveEat.transform);
        serveEat.ServeBtn = Make<Button>("serve", serveEat.transform);
        step.saveUI = serveEat.transform;
        if (served)
        {
            cup.gameObject.SetActive(true);
            cup.SetParent(step.food.transform, true);
            cupDrag.enabled = false;
            step.CupIce.gameObject.SetActive(true);
            // In the served case the cup is already in the food with its ice showing, its drag is
            // off, and its soda mask is at height 4.
            step.CupWater.gameObject.AddComponent<SpriteMask>().maskSize = new Rect(0, 0, 1, 4);
        }
        step.gameObject.SetActive(true);
        return step;
    }

    [Fact]
    public void PouredCupGetsIceCreamAndGoesUpToTheEatOrServeChoice()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeSodaUIController>();
        // Set as if the cup choice step had picked "2". The cup model then shows "cup2.png".
        StepChooseCupMold.MeatName = "2";
        var step = MakeWaterDownStep(ui, false);
        var cup = step.transform.GetChild(0);
        // A dispenser over the step's CupWater lets the hold below fill the cup.
        MakeDispenser(step.CupWater, out var tap);
        Player.Run(1.1f);
        Assert.True(cup.gameObject.activeSelf && step.WaterChose.gameObject.activeSelf);
        Assert.Equal("cup2.png", step.CupModle.GetComponent<SpriteRenderer>().sprite.name);

        Press(tap, true);
        Player.Run(2.1f);
        Press(tap, false);
        Player.Step();
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(2.1f);
        Assert.True(step.IceChose.gameObject.activeSelf && !step.WaterChose.gameObject.activeSelf);

        DragTo(step.CupSoop.position, step.IceChose.GetChild(1).position);
        // Scooping from the second tub, index 1, gives the spoon the "spoon2.png" scoop.
        Assert.Equal("spoon2.png", step.CupSoop.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        DragTo(step.CupSoop.position, cup.Find("CupDown").position);
        Assert.True(step.CupIce.gameObject.activeSelf);
        // Emptying the spoon on CupDown shows the cup's ice as "2.png" and brings back the next
        // button.
        Assert.Equal("2.png", step.CupIce.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.1f);
        Assert.False(step.IceChose.gameObject.activeSelf);

        DragTo(cup.position, step.CupUp.position);
        Player.Run(1.1f);
        // After the drag onto CupUp the cup ends at local zero under its new parent.
        Assert.Equal(Vector3.zero, cup.localPosition);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Assert.True(step.eatUI.gameObject.activeSelf);
        Assert.Same(step.food2, cup.parent);
        // The food's copy keeps the cup's child order of Lid, CupModle, CupWater and so on, so
        // child 2 is its CupWater, with mask height 4.
        Assert.Equal(4f, step.food.transform.GetChild(0).GetChild(2).GetComponent<SpriteMask>().maskSize.height);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void HoldingTheStrawDrinksTheSodaUntilEmptyThenNextGoesToTheMap()
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        var ui = MakeNextButtonUI<MakeSodaUIController>();
        var step = MakeWaterDownStep(ui, true);
        var drink = step.CupWater.GetComponent<SpriteMask>();
        Player.Step();

        step.eatUI.GetChild(1).GetComponent<Button>().onClick.Invoke();
        // Child 6 of the food's cup copy is the straw to drag, following the child order given
        // above.
        var straw = step.food.transform.GetChild(0).GetChild(6);
        Assert.True(straw.gameObject.activeSelf && !step.saveUI.GetComponent<ServeEatScript>().ServeBtn.gameObject.activeSelf);
        // Dropping the straw on CupStraw_D shows the straw in the cup.
        DragTo(straw.position, step.CupStraw_D.position);
        Assert.True(step.CupStraw.gameObject.activeSelf);

        Input.SetMouse(ToScreen(step.CupStraw.position), true);
        Player.Run(1f);
        Input.SetMouse(ToScreen(step.CupStraw.position), false);
        Player.Run(1f);
        // A one-second hold on the straw lowers the soda from 4 to between 3.3 and 3.5. Releasing
        // stops the drinking.
        Assert.InRange(drink.maskSize.height, 3.3f, 3.5f);

        Input.SetMouse(ToScreen(step.CupStraw.position), true);
        Player.Run(6f);
        // Six more seconds of holding empties the cup. Then the next button and "done" appear, and
        // next loads MapScene.
        Assert.True(drink.maskSize.height <= 0);
        Assert.True(ui.nextBtn.gameObject.activeSelf && step.eatUI.GetChild(0).gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(0.5f);
        Assert.Equal("MapScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ATapOnTheUIPlacesNoCandy()
    {
        var ui = MakeNextButtonUI<MakeSodaUIController>();
        var step = MakeDecorationStep(out var categories, out var container);
        Make<EventSystem>("EventSystem");
        var panel = Make<Image>("Panel", Make<Canvas>("Overlay").transform);
        panel.rectTransform.sizeDelta = new Vector2(100, 100);
        // The panel covers the screen point of (1, 0.5), so a tap there reaches the UI and places
        // no candy.
        panel.transform.position = ToScreen(new Vector3(1, 0.5f, 0));
        Player.Step();
        categories[0].onClick.Invoke();
        Icon(step, "candies", 1).onClick.Invoke();

        TapAt(new Vector3(1, 0.5f, 0));
        Assert.Equal(0, container.childCount);
        // A tap at (-1, -0.5), clear of the panel, places one candy.
        TapAt(new Vector3(-1, -0.5f, 0));
        Assert.Equal(1, container.childCount);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void SprinklesThatMissTheFoodFallAwayAndAreRemoved()
    {
        MakeNextButtonUI<MakeSodaUIController>();
        var step = MakeDecorationStep(out var categories, out var container);
        Player.Step();
        categories[1].onClick.Invoke();
        Icon(step, "sprinkles", 2).onClick.Invoke();
        Player.Step();

        // The tap at (4, 3) is outside the 4 x 3 food area. Its ten sprinkles fall past the food,
        // and all of them are removed within 2 s.
        TapAt(new Vector3(4, 3, 0));
        Assert.Equal(10, container.childCount);
        Player.Run(2f);
        Assert.Equal(0, container.childCount);
        Assert.Empty(Player.Exceptions);
    }
}
