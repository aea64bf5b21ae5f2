/*
 * Tests that drive the end of a recipe by stepping frames and running game time, then check
 * scenes, statics and objects. A food scene built around Tobox hides its eat-or-serve choice until
 * Tobox.IsDisPlaySave is set. Serve carries the food into the character scene in ServeFood mode;
 * Eat stays in the food scene. BuildServeScene wires that character scene, where food is picked
 * for the lunch box, MyNext closes it, and customers take the box, leave gems and let Next go to
 * the map. CharacterSceneScript.Mode, CurrentFood and m_ServeInx are static and outlive scene
 * loads, so each test sets or resets the ones it relies on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The end of a recipe: eat or serve, and serving the lunch box to customers.</summary>
public class EatServeTests : CharacterSceneTest
{
    /// <summary>
    /// Set by BuildServeScene when the character scene loads; the asserts read the scene's parts
    /// through it.
    /// </summary>
    CharacterSceneScript page;
    /// <summary>
    /// Food-choice helper whose six bars and slots BuildServeScene wires; the customer test calls
    /// its click handlers directly.
    /// </summary>
    A_MyfoodChoose_Help choose;
    /// <summary>
    /// MyNext button; its click runs page.MyDisPlayBox, and its anchored x shows whether it has
    /// slid into place.
    /// </summary>
    Button myNext;

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one and puts the
    /// private static m_ServeInx back to 0 through reflection, so no test starts from an index left
    /// by an earlier one.
    /// </summary>
    public EatServeTests()
    {
        typeof(CharacterSceneScript).GetField("m_ServeInx", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
    }

    // A finished food as a food scene holds it (its name picks its place in the lunch box).
    static Transform MakeFood(string name)
    {
        // The "cup" child gives the food a SpriteRenderer to draw with.
        var food = Make(name).transform;
        Make<SpriteRenderer>("cup", food);
        return food;
    }

    // The food scene's end: Tobox with the food and the hidden eat-or-serve buttons.
    static Tobox MakeTobox(Transform food)
    {
        var box = Make<Tobox>("Tobox");
        box.food = food;
        // The food is parented under the box; the eat test checks it is still there after Eat.
        food.SetParent(box.transform);
        // The eat-or-serve UI is created inactive, so the first assert of the serve test can see
        // it stay hidden until the recipe ends.
        box.serveEatUI = Make<ServeEatScript>("ServeEatUI", null, false);
        box.serveEatUI.EatBtn = Make<Button>("Eat", box.serveEatUI.transform);
        box.serveEatUI.ServeBtn = Make<Button>("Serve", box.serveEatUI.transform);
        return box;
    }

    // The character scene with its serving parts: the open lunch box (bottom with six food slots, child 9 the
    // empty-slot picture; lid), the closed box handed over (a hidden template), the food-choice bars, the UI copies
    // of the food, the finger, the star box, and MyNext that closes the box.
    void BuildServeScene()
    {
        // The character scene comes with NextButton, Desk and the customers; here only the serving
        // parts are added.
        page = MakeCharacterScene();
        var canvas = page.cavans;
        page.MyBoxDown = Make("boxDown").transform;
        page.MyBoxUp = Make("boxUp").transform;
        // "slots" is the first child of MyBoxDown, so a food copied into the bottom lands at child
        // 1, as the serve test expects.
        var slots = Make("slots", page.MyBoxDown).transform;
        // Six inactive slot objects, each with a SpriteRenderer and DynamicAsset; indices 0 to 5
        // are food1 to food6.
        var foods = Enumerable.Range(1, 6).Select(i => Make<SpriteRenderer>("food" + i, slots, false).gameObject.AddComponent<DynamicAsset>().transform).ToArray();
        // Four more children follow the six foods, so index 9 is "empty", the picture hidden once
        // a slot is filled.
        for (int i = 6; i < 10; i++) Make(i == 9 ? "empty" : "x", slots);
        // The page holds only five food slots; the sixth is set on the choice helper alone.
        page.food1 = foods[0]; page.food2 = foods[1]; page.food3 = foods[2]; page.food4 = foods[3]; page.food5 = foods[4];
        // Hidden template for the closed box: disabled and inactive, so only its "MyBox(Clone)"
        // copies appear as handed-over boxes.
        var closed = MakeSprite("MyBox", new Vector3(0, -3f));
        closed.enabled = false;
        closed.gameObject.SetActive(false);
        page.MyBox = closed.transform;
        // Local helper: a 100 x 100 RectTransform under the scene's canvas.
        RectTransform Ui(string name) => MakeUI<RectTransform>(name, canvas, new Vector2(100, 100));
        page.food1back = Ui("food1back"); page.food2back = Ui("food2back"); page.food3back = Ui("food3back");
        page.food4back = Ui("food4back"); page.food5back = Ui("food5back");
        page.C1 = Ui("C1"); page.C2 = Ui("C2"); page.C3 = Ui("C3"); page.C4 = Ui("C4"); page.C5 = Ui("C5");
        page.starBox = Ui("starBox");
        // The star box starts hidden.
        page.starBox.gameObject.SetActive(false);
        page.ownNext = Ui("ownNext");
        page.foodChoose = Ui("foodChoose");
        page.finger = Make<FingerScript>("finger");
        page.finger.m_Render = page.finger.gameObject.AddComponent<SpriteRenderer>();
        // An empty sprite array gives the finger nothing to animate.
        page.finger.fingers = new Sprite[0];
        page.Myfinger = Make("Myfinger", null, false).transform;
        myNext = MakeUI<Button>("MyNext", canvas, new Vector2(100, 100));
        // Clicking MyNext closes the box through the page's display method.
        myNext.onClick.AddListener(page.MyDisPlayBox);
        page.MyNext = myNext.transform;

        choose = Make<A_MyfoodChoose_Help>("FoodChoose", canvas);
        choose.firstBar = Ui("firstBar");
        choose.food1Bar = Ui("b1"); choose.food2Bar = Ui("b2"); choose.food3Bar = Ui("b3");
        choose.food4Bar = Ui("b4"); choose.food5Bar = Ui("b5"); choose.food6Bar = Ui("b6");
        // The choice helper moves MyNext through its RectTransform.
        choose.mynext = (RectTransform)myNext.transform;
        choose.food1 = foods[0]; choose.food2 = foods[1]; choose.food3 = foods[2];
        choose.food4 = foods[3]; choose.food5 = foods[4]; choose.food6 = foods[5];
        // A persistent listener on NextButton runs Char_Next.Playbutton, which the customer test
        // uses to reach the map.
        page.NextButton.onClick.AddPersistentListener((UnityEngine.Events.UnityAction)Make<Char_Next>("CharUI").Playbutton);
    }

    /// <summary>
    /// Serve in the food scene loads the character scene, keeps the same food object and shows the
    /// desk.
    /// </summary>
    [Fact]
    public void ServingTheFinishedFoodTakesItToTheCharacterSceneInServeMode()
    {
        Tobox box = null;
        Transform food = null;
        // The food scene, registered as "Soda", builds a camera and a Tobox and keeps both in
        // locals for the asserts.
        Player.RegisterScene("Soda", () => { MakeCamera(); box = MakeTobox(food = MakeFood("food2")); });
        Player.RegisterScene("Character", BuildServeScene);
        Player.LoadFirstScene("Soda");
        // One frame before the recipe's last step: the choice stays hidden.
        Player.Step();
        Assert.False(box.serveEatUI.gameObject.activeSelf);

        Tobox.IsDisPlaySave = true; // the last step of the recipe
        Player.Step();
        Assert.True(box.serveEatUI.gameObject.activeSelf);
        box.serveEatUI.ServeBtn.onClick.Invoke();
        // 2.5 s covers the scene load.
        Player.Run(2.5f);

        Assert.Equal("Character", SceneManager.GetActiveScene().name);
        Assert.Equal(CharacterSceneScript.SceneMode.ServeFood, CharacterSceneScript.Mode);
        // Unity's overloaded == makes this false for a destroyed object, so it proves the food
        // survived the load.
        Assert.True(food != null);
        Assert.Same(food, CharacterSceneScript.CurrentFood);
        // A copy of the served food sits in the open box's bottom, after the "slots" child.
        Assert.Equal("food2(Clone)", page.MyBoxDown.GetChild(1).name);
        Assert.True(page.Desk.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// Eat hides the choice without loading a scene or entering ServeFood mode, and leaves the food
    /// in the box.
    /// </summary>
    [Fact]
    public void EatingHidesTheChoiceAndStaysInTheFoodScene()
    {
        MakeCamera();
        var food = MakeFood("food2");
        var box = MakeTobox(food);
        Tobox.IsDisPlaySave = true;
        Player.Step();

        box.serveEatUI.EatBtn.onClick.Invoke();
        Player.Run(0.5f);

        Assert.False(box.serveEatUI.gameObject.activeSelf);
        // No loading screen is running, so no scene change has begun.
        Assert.Null(Loading.current);
        Assert.Equal(CharacterSceneScript.SceneMode.AddPhoto, CharacterSceneScript.Mode);
        Assert.Same(box.transform, food.parent);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// A customer visit from start to finish: fill the box, close it, hand it over twice, then Next
    /// to the map.
    /// </summary>
    [Fact]
    public void CustomerTakesTheLunchBoxLeavesGemsAndNextGoesToTheMap()
    {
        // Sets the statics as a served food would, without going through the food scene.
        CharacterSceneScript.Mode = CharacterSceneScript.SceneMode.ServeFood;
        var food = MakeFood("food2");
        // Kept across the scene load, as a food carried from the food scene would be.
        Object.DontDestroyOnLoad(food.gameObject);
        CharacterSceneScript.CurrentFood = food;
        Player.RegisterScene("Character", BuildServeScene);
        Player.LoadFirstScene("Character");
        // 1.5 s lets the character scene start and show the food choice.
        Player.Run(1.5f);

        // The two choices together put the "hamburger2.png" sprite into food1 and hide the
        // empty-slot picture.
        choose.OnClickfood("1");
        choose.OnClickfood1("2");
        Assert.Equal("hamburger2.png", page.food1.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(page.food1.parent.GetChild(9).gameObject.activeSelf);
        Player.Run(1f);
        // A second after the choice, MyNext has slid to an anchored x of -60.
        Assert.Equal(-60f, ((RectTransform)myNext.transform).anchoredPosition.x, 0);
        myNext.onClick.Invoke();
        // In 3.1 s the box closes, the bottom is hidden, a closed-box copy appears and the first
        // customer walks to x 0.
        Player.Run(3.1f);
        var guest = page.boy;
        Assert.Equal(0f, guest.transform.localPosition.x, 2);
        var box = GameObject.Find("MyBox(Clone)");
        Assert.False(page.MyBoxDown.gameObject.activeSelf);
        // The food goes into the box only: no loose copy is left in the scene.
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "food2(Clone)" && t.parent == null);

        // Tapping the closed box hands it over; 1.1 s later it hangs from the customer's hand.
        Tap(box.transform.position);
        Player.Run(1.1f);
        Assert.Same(guest.GetComponent<BodyParts>().Hand, box.transform.parent);
        Player.Run(0.3f);
        // A gem copy appears 0.3 s later and is gone 3 s after, when NextButton shows.
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "gem(Clone)");
        Player.Run(3f);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "gem(Clone)");
        Assert.True(page.NextButton.gameObject.activeSelf);
        // 5.1 s later the box is destroyed (Unity null) and the customer has walked on to x -10.
        Player.Run(5.1f);
        Assert.True(box == null);
        Assert.Equal(-10f, guest.transform.localPosition.x, 2);

        // 4.1 s later a new closed box is out, and this time girl1 takes it.
        Player.Run(4.1f);
        box = GameObject.Find("MyBox(Clone)");
        Tap(box.transform.position);
        Player.Run(1.1f);
        Assert.Same(page.girl1.GetComponent<BodyParts>().Hand, box.transform.parent);

        // Next loads MapScene, sets IsCharTomap to 1, clears CurrentFood and puts Mode back to
        // AddPhoto.
        page.NextButton.onClick.Invoke();
        Player.Run(0.5f);
        Assert.Equal("MapScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("IsCharTomap"));
        Assert.Null(CharacterSceneScript.CurrentFood);
        Assert.Equal(CharacterSceneScript.SceneMode.AddPhoto, CharacterSceneScript.Mode);
        Assert.Empty(Player.Exceptions);
    }
}

/// <summary>Eating by taps, the lunch box notes and drawing on paper.</summary>
public class EatAndDrawTests : PaintTest
{
    /// <summary>
    /// Copies the painter's render texture into a readable Texture2D and returns true if any opaque
    /// pixel matches the colour within 1 per channel, so rounding still matches: (254, 71, 54)
    /// counts as (255, 70, 54). RenderTexture.active is reset to null after the read.
    /// </summary>
    static bool Shows(RenderTexturePainter painter, Color32 c)
    {
        var tex = new Texture2D(painter.canvasWidth, painter.canvasHeight);
        RenderTexture.active = painter.renderTexture;
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        RenderTexture.active = null;
        return tex.GetPixels32().Any(p => p.a == 255 && System.Math.Abs(p.r - c.r) <= 1 && System.Math.Abs(p.g - c.g) <= 1 && System.Math.Abs(p.b - c.b) <= 1);
    }

    // Holds the mouse down and moves it from one world point to another over a few frames, then lets go.
    static void Stroke(Vector3 from, Vector3 to)
    {
        // Five points at t = 0, 0.25, 0.5, 0.75 and 1 with the button held, one frame each, so the
        // painter sees the mouse move.
        for (int i = 0; i <= 4; i++)
        {
            Input.SetMouse(ToScreen(Vector3.Lerp(from, to, i / 4f)), true);
            Player.Step();
        }
        Input.SetMouse(ToScreen(to), false);
        Player.Step();
    }

    // Four bites (a 96-pixel round bite on a 100 x 100 piece) eat a piece.
    static void EatUp(RenderTexturePainter piece)
    {
        foreach (var d in new[] { new Vector3(-0.25f, -0.25f), new Vector3(0.25f, -0.25f), new Vector3(-0.25f, 0.25f), new Vector3(0.25f, 0.25f) })
            Tap(piece.transform.position + d);
    }

    /// <summary>
    /// Pieces are eaten one after another; Eat Again refills them and Next leaves for the map.
    /// </summary>
    [Fact]
    public void TapsEatThePiecesInTurnThenEatAgainRestoresThemAndNextGoesToTheMap()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var step = Make<StepEatFood>("StepEatFood", null, false);
        var pieces = new RenderTexturePainter[2];
        for (int i = 0; i < 2; i++)
        {
            // Two solid red 100 x 100 Copy painters at x -1.5 and 1.5.
            pieces[i] = MakePainter("piece" + i, new Vector3(-1.5f + 3 * i, 0), 100, RenderTexturePainter.PaintType.Copy, Solid(100, 100, new Color(1, 0, 0, 1)), true);
            pieces[i].brushScale = 1.5f;
            // TapEat starts enabled only on the second piece.
            pieces[i].gameObject.AddComponent<TapEat>().enabled = i > 0;
        }
        step.eatItems = pieces.Select(p => p.transform).ToArray();
        step.eatAgain = Make<RectTransform>("eatAgain", null, false);
        step.eattip = Make<RectTransform>("eattip");
        step.tapEat = Make<RectTransform>("tapEat", null, false);
        step.screenCaptureRect = Make<ScreenCaptureRect>("Capture");
        step.gameObject.SetActive(true);
        Player.Run(1.1f);
        Assert.True(step.tapEat.gameObject.activeSelf);
        // Before "tap to eat" is pressed, a tap leaves the piece whole.
        Tap(pieces[0].transform.position);
        Assert.Equal(1f, pieces[0].GetPaintedRate());

        step.OnClicEat(); // the "tap to eat" button
        // After it, one bite takes about half of a piece: a rate between 0.3 and 0.7.
        Tap(pieces[0].transform.position + new Vector3(-0.25f, -0.25f));
        Assert.InRange(pieces[0].GetPaintedRate(), 0.3f, 0.7f);
        // The second piece stays whole while the first is still being eaten.
        Tap(pieces[1].transform.position);
        Assert.Equal(1f, pieces[1].GetPaintedRate());
        EatUp(pieces[0]);
        Assert.Equal(0f, pieces[0].GetPaintedRate());
        // Eat Again stays hidden until the last piece is gone.
        Assert.False(step.eatAgain.gameObject.activeSelf);
        EatUp(pieces[1]);
        Assert.Equal(0f, pieces[1].GetPaintedRate());
        Assert.True(step.eatAgain.gameObject.activeSelf);
        Assert.True(ui.nextBtn.gameObject.activeSelf);

        // Eat Again refills every piece, hides itself, and taps eat again.
        step.OnClickEatAgain();
        Assert.True(pieces.All(p => p.GetPaintedRate() == 1f));
        Assert.False(step.eatAgain.gameObject.activeSelf);
        Tap(pieces[0].transform.position);
        Assert.True(pieces[0].GetPaintedRate() < 1f);

        ui.nextBtn.onClick.Invoke();
        Player.Run(0.5f);
        Assert.Equal("MapScene", SceneManager.GetActiveScene().name);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// Tapping a note zooms it in for drawing; colour, size and eraser change the pen, and OK sets
    /// it back.
    /// </summary>
    [Fact]
    public void TappedNoteZoomsTakesThePenColourSizeAndEraserAndOkPutsItBack()
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        var step = Make<BoxDraw>("BoxDraw", null, false);
        RectTransform Bar(string name) => Make<RectTransform>(name, step.transform);
        step.FirstBar = Bar("FirstBar"); step.Color = Bar("Color"); step.size = Bar("size"); step.foodBar = Bar("foodBar");
        step.food1Bar = Bar("f1"); step.food2Bar = Bar("f2"); step.food3Bar = Bar("f3"); step.food4Bar = Bar("f4"); step.food5Bar = Bar("f5");
        step.right = Bar("right");
        step.right.gameObject.SetActive(false);
        var notes = new RenderTexturePainter[3];
        for (int i = 0; i < 3; i++)
        {
            // Three notes in a row at y -3, each a sprite with a tween that does not autoplay and
            // a disabled 100 x 100 painter child with a thin brush.
            var note = MakeSprite("box_note" + (i + 1), new Vector3(-2.5f + 2.5f * i, -3f), step.transform);
            note.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>().autoPlay = false;
            notes[i] = Make<RenderTexturePainter>("painter", note.transform);
            notes[i].canvasWidth = notes[i].canvasHeight = 100;
            notes[i].brushScale = 0.1f;
            notes[i].enabled = false;
        }
        step.note1 = notes[0]; step.note2 = notes[1]; step.note3 = notes[2];
        step.gameObject.SetActive(true);
        Player.Step();

        // The tapped note grows to scale 4 in 1.1 s, its painter turns on, the right-hand bar
        // shows and the other notes hide.
        Tap(notes[0].transform.position);
        Player.Run(1.1f);
        Assert.Equal(4f, notes[0].transform.parent.localScale.x, 2);
        Assert.True(notes[0].enabled && step.right.gameObject.activeSelf);
        Assert.False(notes[1].transform.parent.gameObject.activeSelf);
        Stroke(new Vector3(-1.5f, 1.5f), new Vector3(1.5f, 1.5f));
        float thin = notes[0].GetPaintedRate();
        // The first stroke uses the default pen colour (255, 70, 54).
        Assert.True(thin > 0f && Shows(notes[0], new Color32(255, 70, 54, 255)));

        // Colour "6" and size "3" give (0, 158, 150) and a line covering more than 1.5 times the
        // thin one.
        step.OnClickColorIndex("6");
        step.OnClicSizeBar("3");
        Stroke(new Vector3(-1.5f, 0.5f), new Vector3(1.5f, 0.5f));
        Assert.True(Shows(notes[0], new Color32(0, 158, 150, 255)));
        Assert.True(notes[0].GetPaintedRate() - thin > 1.5f * thin);

        // After clear() the same stroke lowers the painted rate, so it erases.
        step.clear();
        float drawn = notes[0].GetPaintedRate();
        Stroke(new Vector3(-1.5f, 1.5f), new Vector3(1.5f, 1.5f));
        Assert.True(notes[0].GetPaintedRate() < drawn);

        // OK shrinks the note back to scale 1, shows the others, hides the bar, and turns off the
        // painter and eraser, so a stroke across it paints nothing.
        step.PainterHelp();
        Player.Run(1.1f);
        Assert.Equal(1f, notes[0].transform.parent.localScale.x, 2);
        Assert.True(notes[1].transform.parent.gameObject.activeSelf && !step.right.gameObject.activeSelf);
        Assert.False(notes[0].enabled || notes[0].isErase);
        drawn = notes[0].GetPaintedRate();
        Stroke(notes[0].transform.position + new Vector3(-0.4f, 0), notes[0].transform.position + new Vector3(0.4f, 0));
        Assert.Equal(drawn, notes[0].GetPaintedRate());
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// Dragging the pen across the paper paints, dragging the eraser wipes, and the paper picture
    /// changes by index.
    /// </summary>
    [Fact]
    public void PenDrawsItsColourOnThePaperTheEraserWipesAndThePaperChanges()
    {
        MakeCamera();
        var paper = Make<DrawPaper>("DrawPaper");
        paper.painter = MakePainter("Paper", Vector3.zero);
        paper.paperDisplay = Make<SpriteRenderer>("PaperBg");
        var pen = MakeDragTool("pen", new Vector3(-3, 0));
        // The stroke follows the pen's "tip" child.
        pen.GetComponent<SpriteDrag>().triggerPos = Make("tip", pen.transform).transform;
        pen.callBack.OnPickEvent.AddListener(paper.OnPenPickUp);
        pen.callBack.OnDropEvent.AddListener(paper.OnPenPutDone);
        var eraser = MakeDragTool("eraser", new Vector3(3, 0));
        eraser.callBack.OnPickEvent.AddListener(paper.OnEraserPickUp);
        eraser.callBack.OnDropEvent.AddListener(paper.OnEraserPutDone);
        Player.Step();

        // Pen colour 7 paints (255, 232, 51); a drag from x -3 to 0.8 covers more than a fifth of
        // the paper.
        paper.SetPenColor(7);
        DragTo(new Vector3(-3, 0), new Vector3(0.8f, 0));
        float drawn = paper.painter.GetPaintedRate();
        Assert.True(drawn > 0.2f && Shows(paper.painter, new Color32(255, 232, 51, 255)));

        // The eraser drag takes away more than half of that, and dropping the eraser ends erase
        // mode.
        DragTo(new Vector3(3, 0), new Vector3(-0.5f, 0));
        Assert.True(paper.painter.GetPaintedRate() < drawn / 2);
        Assert.False(paper.painter.isErase);

        // Index 2 shows "paper3": sprite names count from 1.
        paper.ChangePaperDisplayWithIndex(2);
        Assert.Equal("paper3", paper.paperDisplay.sprite.name);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>
    /// Taps place stickers at the tap point; with maxCount reached, the oldest one is removed.
    /// </summary>
    [Fact]
    public void TapsPlaceStickersWhereTappedAndTheOldestGoesPastTheMost()
    {
        MakeCamera();
        Player.RegisterAsset("sticker", Make<SpriteRenderer>("sticker").transform);
        var area = MakeSprite("StickerArea", Vector3.zero);
        area.size = new Vector2(4, 4);
        var stickers = area.gameObject.AddComponent<DrawSticker>();
        stickers.prefabName = "sticker";
        stickers.resourcePath = "dec/sticker/sticker_";
        // resourcePath plus displayIndex names the sprite: "sticker_3".
        stickers.displayIndex = 3;
        stickers.maxCount = 2;
        Player.Step();

        Tap(new Vector3(-1, 1));
        Tap(new Vector3(1, -1));
        // 0.6 s lets each sticker reach scale 1 at its tap point.
        Player.Run(0.6f);
        Assert.Equal(2, area.transform.childCount);
        var first = area.transform.GetChild(0);
        Assert.Equal(new Vector2(-1, 1), (Vector2)first.position);
        Assert.Equal(1f, first.localScale.x, 2);
        Assert.Equal("sticker_3", first.GetComponent<SpriteRenderer>().sprite.name);

        // A third tap with the limit at 2 keeps two stickers and drops the first, so the one from
        // (1, -1) becomes child 0.
        Tap(new Vector3(0, 0));
        Assert.Equal(2, area.transform.childCount);
        Assert.Equal(new Vector2(1, -1), (Vector2)area.transform.GetChild(0).position);
        Assert.Empty(Player.Exceptions);
    }
}
