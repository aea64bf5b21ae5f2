/*
 * Checks the chicken nuggets scene one step at a time. Each test builds the step's objects by hand
 * and links them into its fields, fills the remaining Transform fields with Fill, and then feeds
 * drags, taps, mouse holds and phone shakes through the test player. It checks sprite names,
 * progress bars and the Next button. FlourOnChicken, Blender and FriedNuggets build a step and
 * bring it to a set point, so two tests can share that set-up. Fill is always called after the
 * hand-made fields are set, because it only fills the ones still null.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The chicken nuggets scene's steps.</summary>
public class ChickenTests : StepTest
{
    /// <summary>
    /// Gives each unset public Transform field of a step a hidden sprite named after the field (SpriteRenderer and
    /// DynamicAsset, as the scene's sprites hold): under the step, or at the root for the next step.
    /// </summary>
    static void Fill(MonoBehaviour step)
    {
        // GetFields with no flags returns the public fields. Only those typed exactly Transform
        // that are still null are filled, so fields a test set by hand are kept, and fields of
        // other types, RectTransform included, are skipped.
        foreach (var f in step.GetType().GetFields())
        {
            if (f.FieldType != typeof(Transform) || f.GetValue(step) != null) continue;
            // Every object is made inactive. A field named nextStep or nextstep, in any case, is
            // put at the root instead, so it is not a child of the step, which the tests expect to
            // be hidden once it is done.
            var go = Make(f.Name, f.Name.ToLower() == "nextstep" ? null : step.transform, false);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<DynamicAsset>();
            f.SetValue(step, go.transform);
        }
    }

    /// <summary>A progress bar: back and fill images, as the steps read Progress.GetChild(1).</summary>
    static Image Bar(Transform progress)
    {
        Make("Back", progress);
        var fill = Make<Image>("Fill", progress);
        // The fill starts empty so the tests can watch it reach 1.
        fill.fillAmount = 0;
        return fill;
    }

    /// <summary>Shakes the phone: the acceleration swings well past 1 g each frame; then it lies still.</summary>
    static void Shake(float seconds)
    {
        // One frame per pass, seconds / Player.FrameDeltaTime passes in all. Each vector is about
        // 1.57 g long, and the signs of x and y flip every frame.
        for (int i = 0; i < seconds / Player.FrameDeltaTime; i++)
        {
            Input.SetAcceleration(i % 2 == 0 ? new Vector3(0.9f, 0.8f, -1f) : new Vector3(-0.9f, -0.8f, -1f));
            Player.Step();
        }
        // Ends lying flat at exactly 1 g, so no shaking carries on after the call.
        Input.SetAcceleration(new Vector3(0, 0, -1));
    }

    static string SpriteName(Transform t) => t.GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void ChoosingABoxKeepsItsNameAndNextShowsTheNextStep()
    {
        var ui = MakeNextButtonUI<MakeChiken>();
        var step = Make<StepChoose>("StepChoose");
        // A scroll bar whose content holds icon1 and icon2. Only icon2 has a listener, which
        // passes its own GameObject to the step.
        step.rainBowMoldScrollBar = Make<RectTransform>("Bar", step.transform);
        var content = Make<RectTransform>("Content", step.rainBowMoldScrollBar);
        step.rainBowMoldScrollBar.gameObject.AddComponent<ScrollRect>().content = content;
        Make<Button>("icon1", content);
        var icon = Make<Button>("icon2", content);
        icon.onClick.AddListener(() => step.OnRainbowMoldIconClicked(icon.gameObject));
        Fill(step);
        Player.Run(1f);

        icon.onClick.Invoke();
        // ChooseName is read through the type, so it is static and outlives the step. From the
        // icon named icon2 the test expects "2".
        Assert.Equal("2", StepChoose.ChooseName);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(1f);

        Assert.True(step.nextstep.gameObject.activeSelf);
        // Unity's overloaded == makes a destroyed component equal null, so this checks that Next
        // destroyed the step.
        Assert.True(step == null);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void HammerHitsThriceThenKnifeCutsFourTimesAndNextShowsTheNextStep()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeChiken>();
        var step = Make<HitChiken>("HitChiken");
        step.UI = ui;
        // A 4 by 3 chicken. The hammer is a drag tool aimed at it, and dropping the hammer there
        // calls HitChikens.
        var chiken = MakeSprite("chiken", new Vector3(0, 0.5f, 0), step.transform);
        chiken.size = new Vector2(4, 3);
        var hammer = MakeDragTool("humer", new Vector3(-5, 4, 0), chiken);
        hammer.gameObject.AddComponent<DynamicAsset>();
        hammer.callBack.OnDropInEvent.AddListener(step.HitChikens);
        step.humer = hammer.transform;
        // The lines parent starts inactive. line_H is at y 3.1, and the four vertical lines at the
        // xs values start inactive, and all five are the knife's targets.
        var lines = Make("lines", step.transform, false);
        var cuts = new Collider2D[5];
        cuts[0] = MakeSprite("line_H", new Vector3(0, 3.1f, 0), lines.transform);
        float[] xs = { 1.55f, 0.72f, -0.17f, -1.14f };
        for (int i = 1; i < 5; i++)
        {
            cuts[i] = MakeSprite("line_V" + i, new Vector3(xs[i - 1], 1.5f, 0), lines.transform);
            cuts[i].gameObject.SetActive(false);
        }
        step.line_H = cuts[0].transform;
        step.line_V1 = cuts[1].transform; step.line_V2 = cuts[2].transform;
        step.line_V3 = cuts[3].transform; step.line_V4 = cuts[4].transform;
        var knife = MakeDragTool("knife", new Vector3(-10, 6, 0), cuts);
        knife.gameObject.AddComponent<DynamicAsset>();
        // Picking up the knife calls DisPlayTip with the lines object.
        knife.callBack.OnPickEvent.AddListener(t => step.DisPlayTip(lines));
        knife.callBack.OnDropInEvent.AddListener(step.CutChinke);
        step.knife = knife.transform;
        Fill(step);
        Player.Run(1.2f);

        // Three hammer drops, each given 4.2 s to play out, should end with chikenhit3 showing.
        for (int i = 0; i < 3; i++)
        {
            DragTo(hammer.transform.position, chiken.transform.position);
            Player.Run(4.2f);
        }
        Assert.True(step.chikenhit3.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.2f);
        // The knife goes to each line in array order: the horizontal one first, then V1 to V4,
        // with 2.2 s after each cut.
        foreach (var line in cuts)
        {
            DragTo(knife.transform.position, line.transform.position);
            Player.Run(2.2f);
        }
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.2f);

        Assert.True(step.nextStep.gameObject.activeSelf);
        // After the second Next, the step's object stands at local x 10 and the next step shows.
        Assert.Equal(10f, step.transform.localPosition.x, 3);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void EggsCrackedWhiskedPouredAndShakenLeadToTheNextStep()
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        var ui = MakeNextButtonUI<MakeChiken>();
        var step = Make<StepEgg>("StepEgg");
        step.UI = ui;
        var bowl = MakeSprite("blow_down", new Vector3(0, -2, 0), step.transform);
        bowl.size = new Vector2(3, 2);
        // The bowl's SpriteDrag starts disabled. Later the bowl is dragged onto the chicken, so by
        // then the step must have turned it on.
        bowl.gameObject.AddComponent<SpriteDrag>().enabled = false;
        // The inactive mix sprite is the bowl's child 0, whose sprite name is read after whisking.
        Make<DynamicAsset>("mix", bowl.transform, false).gameObject.AddComponent<SpriteRenderer>();
        step.blow_down = bowl.transform;
        var chicken = MakeSprite("bowl_down_C", new Vector3(-10, -4, 0), step.transform);
        chicken.size = new Vector2(3, 2);
        Make<DynamicAsset>("chunk", chicken.transform).gameObject.AddComponent<SpriteRenderer>();
        step.bowl_down_C = chicken.transform;
        // The bowl's only hover target is the chicken, and dropping the bowl on it calls DownEgg.
        var pour = bowl.gameObject.AddComponent<SpriteDragHoverListener>();
        pour.specifiedTargets = new Collider2D[] { chicken };
        pour.callBack.OnDropInEvent.AddListener((t, g) => step.DownEgg());
        var eggs = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Each egg is a drag tool aimed at the bowl. It is moved under the step keeping its
            // world position, shrunk to a 0.1 box collider and drawn above the bowl.
            var egg = MakeDragTool("egg" + (i + 1), new Vector3(-2 + 2 * i, 3, 0), bowl);
            egg.transform.SetParent(step.transform, true);
            egg.GetComponent<BoxCollider2D>().size = Vector2.one * 0.1f;
            egg.GetComponent<SpriteRenderer>().sortingOrder = 1;
            egg.callBack.OnDropInEvent.AddListener(step.hitEgg);
            eggs[i] = egg.transform;
        }
        step.egg1 = eggs[0]; step.egg2 = eggs[1]; step.egg3 = eggs[2];
        var whisk = MakeDragTool("blende1", new Vector3(-10, 1, 0), bowl);
        whisk.gameObject.AddComponent<SpriteMask>();
        whisk.callBack.OnHoverInEvent.AddListener(step.MixEgg);
        step.blende1 = whisk.transform;
        step.blende2 = Make("blende2", step.transform).transform;
        Make<SpriteMask>("blende", step.blende2).gameObject.AddComponent<DynamicAsset>();
        step.Egg_d_c = Make<ParticleSystem>("Egg_d_c", step.transform, false);
        Fill(step);
        // X_egg and C_egg come from Fill and get a DOTweenAnimation each before the first frame.
        step.X_egg.gameObject.AddComponent<DOTweenAnimation>();
        step.C_egg.gameObject.AddComponent<DOTweenAnimation>();
        var bar = Bar(step.Progress);
        Player.Step();

        // Each egg is dropped in the bowl with 0.6 s to play. Then each is tapped once, and after
        // the third tap F_egg3 and Next show.
        foreach (var egg in eggs)
        {
            DragTo(egg.position, bowl.transform.position);
            Player.Run(0.6f);
        }
        foreach (var egg in eggs) Tap(egg.position);
        Assert.True(step.F_egg3.gameObject.activeSelf);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.2f);

        // The mouse is pressed on the whisk and then held over the bowl for 5.5 s; the mix sprite
        // is expected to reach mix5.png.
        Input.SetMouse(ToScreen(whisk.transform.position), true);
        Player.Step();
        Input.SetMouse(ToScreen(bowl.transform.position), true);
        Player.Run(5.5f);
        Input.SetMouse(ToScreen(bowl.transform.position), false);
        Player.Step();
        Assert.Equal("mix5.png", SpriteName(bowl.transform.GetChild(0)));
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.2f);

        // The bowl is poured on the chicken, and 2.8 s later the progress bar is up. Then 2.1 s of
        // shaking fills it and shows chicken_chunk2.png.
        DragTo(bowl.transform.position, chicken.transform.position);
        Player.Run(2.8f);
        Assert.True(step.Progress.gameObject.activeSelf);
        Shake(2.1f);
        Assert.Equal(1f, bar.fillAmount);
        Assert.Equal("chicken_chunk2.png", SpriteName(chicken.transform.GetChild(0)));
        ui.nextBtn.onClick.Invoke();
        Player.Step();

        Assert.True(step.nextStep.gameObject.activeSelf);
        Assert.False(step.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>The flour step up to the shaking: the chicken has fallen into the pot and the flour is on it.</summary>
    PushChiken FlourOnChicken(out GameUIController ui, out Image bar)
    {
        MakeCamera();
        ui = MakeNextButtonUI<MakeChiken>();
        var step = Make<PushChiken>("PushChiken");
        step.UI = ui;
        // Three chicken pieces with Rigidbody2D bodies not simulated, at y 3 above the pot at y
        // -3.
        step.chiken = Make("chiken", step.transform).transform;
        step.chiken.position = new Vector3(-10, 3, 0);
        for (int i = 0; i < 3; i++)
            Make<SpriteRenderer>("piece" + i, step.chiken).gameObject.AddComponent<Rigidbody2D>().simulated = false;
        step.pot = Make("pot", step.transform).transform;
        step.pot.position = new Vector3(-10, -3, 0);
        // The pot box is the scoop's second target. Its collider and its sprite renderer both
        // start disabled.
        var potBox = MakeSprite("potBox", step.pot.position, step.pot);
        potBox.size = new Vector2(3, 2);
        potBox.enabled = false;
        potBox.GetComponent<SpriteRenderer>().enabled = false;
        potBox.gameObject.AddComponent<DynamicAsset>();
        var flour = MakeSprite("flour", new Vector3(10, 3, 0), step.transform);
        flour.size = new Vector2(2, 2);
        step.flour = flour.transform;
        // The scoop is aimed at the flour and the pot box, and each drop calls yaoflour.
        // flourInScoop starts inactive.
        var scoop = MakeDragTool("scoop", new Vector3(10, 0, 0), flour, potBox);
        Make("flourInScoop", scoop.transform, false);
        scoop.callBack.OnDropInEvent.AddListener(step.yaoflour);
        step.scoop = scoop.transform;
        Fill(step);
        bar = Bar(step.Progress);
        Player.Run(3.2f);

        // After 3.2 s the first piece is below its starting y of 3, so it has fallen, and Next
        // shows.
        Assert.True(step.chiken.GetChild(0).position.y < 3f);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Run(1.2f);
        // The scoop goes to the flour and then to the pot; 1.2 s later the step waits for shaking.
        DragTo(scoop.transform.position, flour.transform.position);
        DragTo(scoop.transform.position, potBox.transform.position);
        Player.Run(1.2f);
        return step;
    }

    [Fact]
    public void ChickenFallsIntoThePotIsFlouredAndShakingCoatsIt()
    {
        var step = FlourOnChicken(out var ui, out var bar);
        Assert.True(step.Progress.gameObject.activeSelf);

        Shake(2.1f);
        Assert.Equal(1f, bar.fillAmount);
        // After a full bar, star4 is scaled to at least 0.9, the pot's child 0 shows chunk2 and
        // the chicken's own sprite is hidden.
        Assert.True(step.star4.localScale.x >= 0.9f);
        Assert.Equal("chicken_chunk2.png", SpriteName(step.pot.GetChild(0)));
        Assert.False(step.chiken.GetComponentInChildren<SpriteRenderer>().enabled);
        ui.nextBtn.onClick.Invoke();
        Player.Step();

        Assert.True(step.nextStep.gameObject.activeSelf);
        Assert.False(step.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void OnlyShakingCountsAndShakingTimeAddsUpAcrossPauses()
    {
        FlourOnChicken(out var ui, out var bar);

        // Lying still for 3 s adds nothing.
        Input.SetAcceleration(new Vector3(0, 0, -1));
        Player.Run(3f);
        Assert.Equal(0f, bar.fillAmount);
        // 1 s of shaking then 1 s still leaves the bar about half full, to one decimal, with no
        // Next. Then 1.1 s more, 2.1 s in all, completes it. So shaking time is summed across the
        // pause, and a full bar takes about 2 s of it.
        Shake(1f);
        Player.Run(1f);
        Assert.Equal(0.5f, bar.fillAmount, 1);
        Assert.False(ui.nextBtn.gameObject.activeSelf);
        Shake(1.1f);

        Assert.True(ui.nextBtn.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>The crumbs step: the plates, the blender, its button, the jar and the bowls.</summary>
    StepBlend Blender(out GameUIController ui, out Image bar)
    {
        MakeCamera();
        Make<SpriteLayerInputManager>("Input");
        ui = MakeNextButtonUI<MakeChiken>();
        var step = Make<StepBlend>("StepBlend");
        step.UI = ui;
        var blender = MakeSprite("Mainech", new Vector3(0, -1, 0), step.transform);
        blender.size = new Vector2(3, 3);
        step.Mainech = blender.transform;
        // Two plates at x -3 and 3, each holding a food child. Dropping one on the blender calls
        // PushToMainech.
        for (int i = 0; i < 2; i++)
        {
            var plate = MakeDragTool("Plate" + (i + 1), new Vector3(6 * i - 3, 3, 0), blender);
            Make("food", plate.transform);
            plate.callBack.OnDropInEvent.AddListener(step.PushToMainech);
            if (i == 0) step.Plate1 = plate.transform; else step.Plate2 = plate.transform;
        }
        var button = MakeSprite("mainech_button", new Vector3(3, -3, 0), step.transform);
        // The blender button's collider starts disabled.
        button.enabled = false;
        step.Mainech_button = button.transform;
        var bowl = MakeSprite("bowl_down", new Vector3(10, -4, 0), step.transform);
        bowl.size = new Vector2(2, 1.5f);
        step.bowl_down = bowl.transform;
        // The jar sits where the blender is, with its drag disabled. It is aimed at the bowl, and
        // dropping it there calls EnterToblow.
        var jar = MakeDragTool("Mainech_down", new Vector3(0, -1, 0), bowl);
        jar.GetComponent<SpriteDrag>().enabled = false;
        jar.callBack.OnDropInEvent.AddListener(step.EnterToblow);
        step.Mainech_down = jar.transform;
        // In bowl_C_down the chicken sprite is child 0, read after shaking, and the crumbs start
        // inactive.
        step.bowl_C_down = Make("bowl_C_down", step.transform).transform;
        Make<DynamicAsset>("chicken", step.bowl_C_down).gameObject.AddComponent<SpriteRenderer>();
        Make<DOTweenAnimation>("crumbs", step.bowl_C_down, false);
        step.Dust_D = Make<ParticleSystem>("Dust_D", step.transform, false);
        Fill(step);
        // bowl_shadow comes from Fill and gets a DOTweenAnimation.
        step.bowl_shadow.gameObject.AddComponent<DOTweenAnimation>();
        bar = Bar(step.Progress);
        Player.Step();
        return step;
    }

    [Fact]
    public void PlatesIntoBlenderBlendPourAndShakeLeadToTheNextStep()
    {
        var step = Blender(out var ui, out var bar);

        DragTo(step.Plate1.position, step.Mainech.position);
        Player.Run(1.2f);
        DragTo(step.Plate2.position, step.Mainech.position);
        Player.Run(1.2f);
        // With both plates in, one tap and 9.5 s of blending end at blender_mix7.png, with two
        // children left under the blender.
        Tap(step.Mainech_button.position);
        Player.Run(9.5f);
        Assert.Equal("blender_mix7.png", SpriteName(step.Mix));
        Assert.Equal(2, step.Mainech.childCount);
        DragTo(step.Mainech_down.position, step.bowl_down.position);
        Player.Run(1.7f);
        ui.nextBtn.onClick.Invoke();
        Player.Run(4.5f);
        Assert.True(step.Progress.gameObject.activeSelf);
        Shake(2.1f);
        Assert.Equal(1f, bar.fillAmount);
        Assert.Equal("chicken_chunk3.png", SpriteName(step.bowl_C_down.GetChild(0)));
        // Half a second more shaking after the bar is already full.
        Shake(0.5f);
        ui.nextBtn.onClick.Invoke();
        // The Next button's own click and the step's: no more for the extra shaking.
        Assert.Equal(2, Sounds("Sounds/Click button").Length);
        Player.Step();

        Assert.True(step.NextStep.gameObject.activeSelf);
        Assert.False(step.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void BlenderButtonWorksOnlyOnceBothPlatesAreIn()
    {
        var step = Blender(out _, out _);

        DragTo(step.Plate1.position, step.Mainech.position);
        Player.Run(1.2f);
        // With one plate in, the tap must not start the mix.
        Tap(step.Mainech_button.position);
        Player.Run(1f);
        Assert.False(step.Mix.gameObject.activeSelf);
        DragTo(step.Plate2.position, step.Mainech.position);
        Player.Run(1.2f);
        // The second plate brings up finger1. Two taps a second apart then leave Mix showing.
        Assert.True(step.finger1.gameObject.activeSelf);
        Tap(step.Mainech_button.position);
        Player.Run(1f);
        Tap(step.Mainech_button.position);
        Player.Run(1f);

        Assert.True(step.Mix.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>The fry step until the nuggets are done and the spatula is in: tray dropped on the pot.</summary>
    Fired_C FriedNuggets(out GameUIController ui, out Collider2D pot2, out Collider2D plate0)
    {
        MakeCamera();
        ui = MakeNextButtonUI<MakeChiken>();
        var step = Make<Fired_C>("Fired_C");
        step.UI = ui;
        var pot = MakeSprite("pot1_p", new Vector3(-10, 0, 0), step.transform);
        pot.size = new Vector2(3, 2);
        step.pot1_p = pot.transform;
        // pot2 lies over the pot as the spatula's first target, and plate0 is the second.
        pot2 = MakeSprite("pot2", pot.transform.position, pot.transform);
        var tray = MakeDragTool("tray", new Vector3(0, 4, 0), pot);
        Make("tray", tray.transform);
        Make("nuggets", tray.transform);
        tray.callBack.OnDropInEvent.AddListener(step.Pushdown_C);
        step.plate_A = Make("plate_A", step.transform).transform;
        step.plate_A.position = new Vector3(-10, -3, 0);
        plate0 = MakeSprite("plate0", step.plate_A.position, step.plate_A);
        var spatula = MakeDragTool("spatula", new Vector3(10, 3, 0), pot2, plate0);
        Make("load", spatula.transform, false);
        spatula.callBack.OnDropInEvent.AddListener(step.PotToPlate);
        step.spatula = spatula.transform;
        Fill(step);
        Player.Run(1.2f);

        // The tray is dropped on the pot. At 3.6 s P_C11 shows chicken1.png, and a further 6.2 s
        // brings the frying to its end for the callers.
        DragTo(tray.transform.position, pot.transform.position);
        Player.Run(3.6f);
        Assert.Equal("chicken1.png", SpriteName(step.P_C11));
        Player.Run(6.2f);
        return step;
    }

    [Fact]
    public void NuggetsFryThroughThreePicturesAndThreeScoopsFillThePlate()
    {
        var step = FriedNuggets(out var ui, out var pot2, out var plate0);
        Assert.True(step.P_C1.gameObject.activeSelf);
        Assert.Equal("chicken3.png", SpriteName(step.P_C1));

        // Three round trips from the pot to the plate show plate_three and hide P_C11.
        for (int i = 0; i < 3; i++)
        {
            DragTo(step.spatula.position, pot2.transform.position);
            DragTo(step.spatula.position, plate0.transform.position);
        }
        Assert.True(step.plate_three.gameObject.activeSelf);
        Assert.False(step.P_C11.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        Player.Step();

        Assert.True(step.nextStep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void SpatulaCarriesOneBatchAtATime()
    {
        var step = FriedNuggets(out _, out var pot2, out var plate0);

        // Dropping on the plate before any scoop shows nothing on it.
        DragTo(step.spatula.position, plate0.transform.position);
        Assert.False(step.plate_one.gameObject.activeSelf);
        DragTo(step.spatula.position, pot2.transform.position);
        // One scoop is dropped three units right of the plate and then the spatula goes back to
        // the pot. The checks expect P_C1 hidden and P_C5 shown.
        DragTo(step.spatula.position, plate0.transform.position + Vector3.right * 3);
        DragTo(step.spatula.position, pot2.transform.position);

        Assert.False(step.P_C1.gameObject.activeSelf);
        Assert.True(step.P_C5.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ChosenBoxIsShownAndTheNuggetsSlideIntoIt()
    {
        // Sets the static choice that StepChoose would leave, so the step shows box3.png.
        StepChoose.ChooseName = "3";
        var step = Make<StepFall_Over>("StepFall_Over");
        Fill(step);
        step.box_C.localScale = Vector3.zero;

        Player.Run(1.6f);
        Assert.Equal("box3.png", SpriteName(step.box));
        Player.Run(2.2f);

        // By 3.8 s in all, box_C has grown from 0 to scale 1, Plate_one has shrunk to 0 and
        // nextstep shows.
        Assert.Equal(Vector3.one, step.box_C.localScale);
        Assert.Equal(Vector3.zero, step.Plate_one.localScale);
        Assert.True(step.nextstep.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void WithNoChoiceTheFirstBoxIsShown()
    {
        var step = Make<StepFall_Over>("StepFall_Over");
        Fill(step);

        Player.Run(1.6f);

        Assert.Equal("box1.png", SpriteName(step.box));
        Assert.Empty(Player.Exceptions);
    }

    /// <summary>A drawer over the 4 x 3 nuggets at the origin: a sprite with a PolygonCollider2D fitted to it.</summary>
    static T Area<T>(string name, Transform parent) where T : Component
    {
        // Sprite.Create uses 100 pixels per unit by default, so the 400 by 300 texture gives 4 by
        // 3 units around a centred pivot. The PolygonCollider2D is added after the sprite is set,
        // so Unity shapes it from that sprite.
        var sr = Make<SpriteRenderer>(name, parent);
        var food = new Texture2D(400, 300);
        sr.sprite = Sprite.Create(food, new Rect(0, 0, 400, 300), new Vector2(0.5f, 0.5f));
        sr.gameObject.AddComponent<PolygonCollider2D>();
        return sr.gameObject.AddComponent<T>();
    }

    [Fact]
    public void DecoratingWithCandySprinklesAndFruitThenNextCapturesTheNuggets()
    {
        MakeCamera();
        var ui = MakeNextButtonUI<MakeChiken>();
        // Candy and Fruit prefabs are registered by name. The sprinkle piece has a Rigidbody2D, a
        // DropItem and a 0.1 collider.
        Player.RegisterAsset("Candy", new GameObject("CandyPrefab", typeof(SpriteRenderer)));
        Player.RegisterAsset("Fruit", new GameObject("FruitPrefab", typeof(SpriteRenderer), typeof(DynamicAsset)));
        var piece = new GameObject("sprinkle", typeof(SpriteRenderer), typeof(DynamicAsset), typeof(Rigidbody2D), typeof(DropItem));
        piece.AddComponent<BoxCollider2D>().size = Vector2.one * 0.1f;
        Player.RegisterAsset("sprinkle", piece);
        var step = Make<Step_Dce_Chiken>("Step_Dce_Chiken");
        var decorations = step.decorationBase = Make<DecorationContainer>("decorationBase", step.transform).transform;
        step.food5 = Make("food5").transform;
        step.drawCandy = Area<DrawCandy>("drawCandy", step.transform);
        // The candy drawer keeps at most two candies.
        step.drawCandy.maxCount = 2;
        step.drawSprinkle = Area<DrawSprinkle>("drawSprinkle", step.transform);
        step.drawSprinkle.dropSprinklePrefab = piece.transform;
        step.drawFruit = Area<DrawItem>("drawFruit", step.transform);
        step.drawFruit.prefabName = "Fruit";
        step.drawFruit.resourcePath = "chiken_nuggets/step10/fruit";
        // All three drawers put their pieces in the one decoration container.
        step.drawCandy.container = step.drawSprinkle.container = step.drawFruit.container = decorations;
        step.decorationCapture = Make<ScreenCaptureRect>("capture");
        step.decorationCapture.renderCamera = Camera.main;
        step.nextStepBaseDisplay = Make<SpriteRenderer>("baseDisplay");
        step.nextStepDecorationDisplay = Make<SpriteRenderer>("decorationDisplay");
        step.eatStepBasePainter = Make<RenderTexturePainter>("basePainter", null, false);
        step.eatStepDecorationPainter = Make<RenderTexturePainter>("decorationPainter", null, false);
        step.decorationBar = Make<RectTransform>("DecorationBar");
        step.decorationContent = Make<RectTransform>("Content", step.decorationBar);
        step.decorationBar.gameObject.AddComponent<ScrollRect>().content = step.decorationContent;
        step.decorationContent.gameObject.AddComponent<DisplayGameObjects>();
        step.ClearButton = Make<RectTransform>("Clear");
        System.Action<GameObject>[] onIcon = { step.OnCandyClick, step.OnSprinkleIconClick, step.OnDecorationFruitClick };
        var categories = new Button[3];
        var icons = new Button[3];
        string[] names = { "candy", "sprinkle", "fruit" };
        // A for loop shares i across passes, so category, icon and handler are copied into locals
        // for each lambda to keep its own.
        for (int i = 0; i < 3; i++)
        {
            var category = categories[i] = Make<Button>(names[i], ui.transform);
            category.onClick.AddListener(() => step.OnDecorationCategoryButtonClick(category.gameObject));
            var icon = icons[i] = Make<Button>("icon", Make(names[i] + "s", step.decorationContent).transform);
            var handler = onIcon[i];
            icon.onClick.AddListener(() => handler(icon.gameObject));
        }
        Fill(step);
        Player.Run(1.5f);

        categories[0].onClick.Invoke();
        icons[0].onClick.Invoke();
        // One candy tap becomes the container's child 0, candy_1, and Next shows.
        Tap(new Vector3(1, 0.5f, 0));
        Assert.Equal("candy_1", SpriteName(decorations.GetChild(0)));
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        categories[1].onClick.Invoke();
        icons[1].onClick.Invoke();
        Player.Step();
        // The sprinkle area is tapped and given 2.5 s, then one fruit is placed. That gives twelve
        // children: the candy at 0, a sprinkle at 1 and the fruit last at 11.
        Tap(new Vector3(0, 1, 0));
        Player.Run(2.5f);
        categories[2].onClick.Invoke();
        icons[2].onClick.Invoke();
        Tap(new Vector3(-1, 0, 0));
        Assert.Equal(12, decorations.childCount);
        Assert.Equal("sprinkles1.png", SpriteName(decorations.GetChild(1)));
        Assert.Equal("fruit1.png", SpriteName(decorations.GetChild(11)));
        // The candy drawer keeps its own last two candies in the shared container.
        categories[0].onClick.Invoke();
        icons[0].onClick.Invoke();
        // Two more candies with a maximum of two still leave exactly two candy_1 children.
        Tap(new Vector3(1, -0.5f, 0));
        Tap(new Vector3(0.5f, -0.5f, 0));
        Assert.Equal(2, decorations.Cast<Transform>().Count(c => SpriteName(c) == "candy_1"));
        bool done = false;
        // onStepDone is hooked before Next so the test can see it fire within 0.2 s.
        step.onStepDone += () => done = true;
        ui.nextBtn.onClick.Invoke();
        Player.Run(0.2f);
        Assert.True(done);

        // One captured texture is both the decoration display's sprite and the painter's source.
        // The decorations have moved under food5, and no DropItem is left there.
        Assert.Same(step.nextStepDecorationDisplay.sprite.texture, step.eatStepDecorationPainter.sourceTexture);
        Assert.NotNull(step.eatStepBasePainter.sourceTexture);
        Assert.Same(step.food5, decorations.parent);
        Assert.Empty(step.food5.GetComponentsInChildren<DropItem>());
        Assert.True(step.nextstep.gameObject.activeSelf);
        Assert.False(step.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }
}
