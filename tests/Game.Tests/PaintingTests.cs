/*
 * Drives each painting and cleaning tool through simulated drags and taps, then checks the painted
 * share, progress, completion events and sounds that result. Every test builds its scene with the
 * PaintTest helpers and advances time with Player.Step or Player.Run. Every test ends by asserting
 * that Player.Exceptions stayed empty. Grid and Row are built to line up: Grid sets a 3 x 3 block
 * of check points spaced by step around the origin. Row gives three points at x = -0.6, 0 and 0.6,
 * so with step 0.6 a Row at a grid row's height passes that row's three points.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PaintingTests : PaintTest
{
    /// <summary>
    /// Returns check data holding nine points, every combination of -step, 0 and step on both axes,
    /// with the same gridSize value on x and y.
    /// </summary>
    static ScribbleCheckData Grid(float step, float gridSize)
    {
        var data = new ScribbleCheckData { gridSize = new Vector2(gridSize, gridSize) };
        for (int y = -1; y <= 1; y++)
            for (int x = -1; x <= 1; x++)
                data.checkPoints.Add(new Vector2(x * step, y * step));
        return data;
    }

    static Vector3[] Row(float y) => new[] { new Vector3(-0.6f, y), new Vector3(0, y), new Vector3(0.6f, y) };

    [Fact]
    public void ScribbleToolDragPenPaintsWhereThePenPasses()
    {
        var canvas = MakeToolCanvas();
        var painter = MakePainter("Canvas", Vector3.zero);
        var pen = MakeTool<ScribbleTool>("Pen", canvas, new Vector3(-3, 0));
        pen.scribbleMode = ScribbleTool.ScribbleMode.DragPen;
        pen.painterCanvas = painter;
        // One frame runs with the fields above already assigned, before any input is simulated.
        Player.Step();

        DragUI(pen.gameObject, new Vector3(-0.8f, 0), new Vector3(0, 0), new Vector3(0.8f, 0));
        // A three-point drag through the middle is expected to paint between a quarter and a half
        // of the canvas.
        Assert.InRange(painter.GetPaintedRate(), 0.25f, 0.5f);
        // After release and half a second, the pen is expected back at its starting slot at (-3,
        // 0).
        Player.Run(0.5f);
        Assert.Equal(new Vector3(-3, 0), pen.transform.position);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ScribbleToolMouseModeDrawsWithTheHandAfterATapAndStopsAfterASecond()
    {
        var canvas = MakeToolCanvas();
        var painter = MakePainter("Canvas", Vector3.zero);
        var tool = MakeTool<ScribbleTool>("Brush", canvas, new Vector3(-3, 0));
        tool.painterCanvas = painter;
        tool.hand = Make<UnityEngine.UI.Image>("Hand", canvas.transform, false);
        Player.Step();

        // Tapping the tool shows the hand; the drag that follows moves the pointer, not the tool,
        // and is expected to paint.
        ClickUI(tool.gameObject);
        Assert.True(tool.hand.gameObject.activeSelf);
        DragTo(new Vector3(-0.8f, 0), new Vector3(0.8f, 0));
        float share = painter.GetPaintedRate();
        Assert.InRange(share, 0.15f, 0.5f);

        // A second tap plus 0.6 s hides the hand, and a vertical drag afterwards must leave the
        // painted share exactly unchanged.
        ClickUI(tool.gameObject);
        Player.Run(0.6f);
        Assert.False(tool.hand.gameObject.activeSelf);
        DragTo(new Vector3(0, -0.8f), new Vector3(0, 0.8f));
        Assert.Equal(share, painter.GetPaintedRate());
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void EraserToolErasesItsPainters()
    {
        var canvas = MakeToolCanvas();
        // The face starts as solid red in erase mode, so its painted rate begins at 1 and the
        // eraser can only lower it.
        var face = MakePainter("Face", Vector3.zero, 200, RenderTexturePainter.PaintType.Copy, Solid(50, 50, new Color(1, 0, 0, 1)), erase: true);
        var eraser = MakeTool<EarserTool>("Eraser", canvas, new Vector3(-3, 0));
        eraser.painterCanvas = new[] { face };
        Player.Step();

        Assert.Equal(1f, face.GetPaintedRate());
        DragUI(eraser.gameObject, new Vector3(-1, 0), new Vector3(1, 0));
        // A sweep through the centre should leave between half and 0.8 of the face painted.
        Assert.InRange(face.GetPaintedRate(), 0.5f, 0.8f);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void MakeupToolSpreadsItsTextureAndCompletesAtItsShare()
    {
        var canvas = MakeToolCanvas();
        var toast = MakePainter("Toast", Vector3.zero);
        var knife = MakeTool<MakeupTool>("Knife", canvas, new Vector3(-3, 0));
        knife.painterCanvas = toast;
        knife.sourceTex = Solid(50, 50, new Color(1, 0, 0, 1));
        knife.checkDatas = new[] { Grid(0.6f, 30) };
        knife.containers = new[] { toast.transform };
        knife.addFoamCompleteRate = 0.6f;
        knife.onUsing = new UnityEvent();
        knife.onAddComplete = new UnityEvent();
        int completed = 0;
        knife.onAddComplete.AddListener(() => completed++);
        Player.Step();

        DragUI(knife.gameObject, Row(0));
        // Nine check points at a complete rate of 0.6 need 5.4 points; the middle row covers
        // three, so Progress is 3 / 5.4, about 0.556, checked to three places.
        Assert.Equal(3 / 5.4f, knife.Progress, 3);
        Assert.Equal(0, completed);
        Assert.InRange(toast.GetPaintedRate(), 0.2f, 0.6f);
        // No object named temp paint canvas may be left in the scene after the drag.
        Assert.Null(GameObject.Find("temp paint canvas"));

        // The top row brings the total to six of nine points, past 5.4, so Progress reaches at
        // least 1 and the completion event has fired.
        DragUI(knife.gameObject, Row(0.6f));
        Assert.True(knife.Progress >= 1f);
        Assert.True(completed > 0);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void FoamToolAddsFoamWhereItPassesAndTheShowerWashesItOff()
    {
        var canvas = MakeToolCanvas();
        var body = Make("Body");
        var foamTool = MakeTool<FoamTool>("Sponge", canvas, new Vector3(-3, 0));
        foamTool.hand = Make<UnityEngine.UI.Image>("Hand", canvas.transform, false);
        foamTool.checkDatas = new[] { Grid(0.6f, 30) };
        foamTool.foamAddContainers = new[] { body.transform };
        // The prefab is a plain object; the childCount checks below count the copies placed under
        // the body.
        foamTool.foamPrefab = Make("Foam").transform;
        foamTool.addFoamCompleteRate = 0.5f;
        foamTool.onUsing = new UnityEvent();
        foamTool.onAddComplete = new UnityEvent();
        int added = 0;
        foamTool.onAddComplete.AddListener(() => added++);
        // The clip is registered under the same path the tool is given for dragging, so Sounds can
        // find its sources later.
        foamTool.dragingToolSoundPath = "Sounds/Foam";
        RegisterSound("Sounds/Foam", 1);
        var shower = MakeTool<FoamCleanTool>("Shower", canvas, new Vector3(3, 0));
        shower.foamTools = new[] { foamTool };
        // The shower's drag trigger point is its own transform.
        shower.GetComponent<UGUIDrag>().triggerPos = shower.transform;
        shower.onRemoveComplete = new UnityEvent();
        int washed = 0;
        shower.onRemoveComplete.AddListener(() => washed++);
        Player.Step();

        ClickUI(foamTool.gameObject);
        // The drag starts left of the grid and crosses the middle row, giving one foam per point:
        // three foams and three children under the body.
        MouseDrag(new Vector3(-1.2f, 0), Row(0)[0], Row(0)[1], Row(0)[2]);
        Assert.Equal(3, foamTool.GetFoamCount());
        Assert.Equal(3, body.transform.childCount);
        Assert.Equal(0, added);
        MouseDrag(new Vector3(-1.2f, 0.6f), Row(0.6f)[0], Row(0.6f)[1], Row(0.6f)[2]);
        // The top row adds two more for five; at a rate of 0.5 the target is 4.5 of nine points,
        // so Progress is at least 1, yet the completion event is only seen after the next drag.
        Assert.Equal(5, foamTool.GetFoamCount());
        Assert.True(foamTool.Progress >= 1f);
        MouseDrag(new Vector3(-1.2f, 0.6f), Row(0.6f)[0], Row(0.6f)[1]);
        Assert.Equal(1, added);

        // The shower is initialised only now, after the foam exists.
        shower.InitData();
        DragUI(shower.gameObject, Row(0));
        // Washing the middle row alone does not complete; after the top row the foam count is zero
        // and the event has fired.
        Assert.Equal(0, washed);
        DragUI(shower.gameObject, Row(0.6f));
        Assert.Equal(0, foamTool.GetFoamCount());
        Assert.True(washed > 0);
        // Half a second later the foam objects are also expected gone from the body.
        Player.Run(0.5f);
        Assert.Equal(0, body.transform.childCount);

        // A reset in the middle of a drag stops the drag sound, and the next drag plays it again.
        bool Sounding() => Sounds("Sounds/Foam").Any(a => a.isPlaying);
        for (int i = 0; i < 2; i++)
        {
            ClickUI(foamTool.gameObject);
            // The press starts off the grid and the next frame moves onto a check point, so the
            // sound is playing when ResetStatus runs mid-drag.
            Input.SetMouse(ToScreen(new Vector3(-1.2f, 0)), true);
            Player.Step();
            Input.SetMouse(ToScreen(Row(0)[0]), true);
            Player.Step();
            Assert.True(Sounding());
            foamTool.ResetStatus();
            Assert.False(Sounding());
            // Releasing ends the drag, so the second pass starts a new one and must hear the sound
            // again.
            Input.SetMouse(ToScreen(Row(0)[0]), false);
            Player.Step();
        }
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ScreenCaptureRectShowsEachCaptureInItsOutputsAndScalesThemOnce()
    {
        MakeCamera().orthographicSize = 10;
        var capture = Make<ScreenCaptureRect>("capture");
        capture.renderCamera = Camera.main;
        var shown = Make<SpriteRenderer>("shown");
        var painter = Make<RenderTexturePainter>("painter", null, false);
        capture.outPutSprites = new[] { shown };
        capture.outPutPainters = new[] { painter };
        var target = MakeSprite("target", Vector3.zero).transform;
        Player.Step();

        // The first capture must set a scale other than one on the output sprite.
        capture.AddCaptureTarget(target);
        capture.Capture();
        Vector3 scale = shown.transform.localScale;
        Assert.NotEqual(Vector3.one, scale);
        // Capture returns the texture it produced; the sprite's texture and the painter's source
        // must both be that same instance.
        var again = capture.Capture();
        Assert.Same(again, shown.sprite.texture);
        Assert.Same(again, painter.sourceTexture);
        // After clearing and re-adding the target, a third capture must give the first capture's
        // scale on both outputs instead of scaling them again.
        capture.ClearAllCaptureTarget();
        capture.AddCaptureTarget(target);
        capture.Capture();
        Assert.Equal(scale, shown.transform.localScale);
        Assert.Equal(scale, painter.transform.localScale);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void WaterCleanToolWashesSpotsOffAndCompletes()
    {
        var canvas = MakeToolCanvas();
        var shower = MakeTool<WaterCleanTool>("Shower", canvas, new Vector3(-3, 0));
        // Two spots sit half a unit either side of the origin, so each washed spot is worth half
        // of Progress.
        shower.WaterItems = new[] { Make("Spot1").transform, Make("Spot2").transform };
        shower.WaterItems[0].position = new Vector3(-0.5f, 0);
        shower.WaterItems[1].position = new Vector3(0.5f, 0);
        shower.onUsing = new UnityEvent();
        shower.onRemoveComplete = new UnityEvent();
        int completed = 0;
        shower.onRemoveComplete.AddListener(() => completed++);
        shower.removeWaterSoundPath = "Sounds/Water";
        RegisterSound("Sounds/Water", 1);
        Player.Step();

        // Staying on a spot while it shrinks hits it once.
        DragUI(shower.gameObject, new Vector3(-0.5f, 0), new Vector3(-0.5f, 0), new Vector3(-0.5f, 0));
        Assert.Single(Sounds("Sounds/Water"));
        Player.Run(0.5f);
        // After the first spot has had time to go, Progress stands at one spot of two.
        DragUI(shower.gameObject, new Vector3(-1f, 0));
        Assert.Equal(0.5f, shower.Progress);
        DragUI(shower.gameObject, new Vector3(0.5f, 0));
        Player.Run(0.5f);
        // The second spot completes the set: Progress reaches 1 and the event fires exactly once.
        DragUI(shower.gameObject, new Vector3(-1f, 0), new Vector3(0, 0));
        Assert.Equal(1f, shower.Progress);
        Assert.Equal(1, completed);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ScribbleCleanToolScrubsThePaintAndCompletesAtItsRatio()
    {
        var canvas = MakeToolCanvas();
        // The dirt is a solid grey texture in copy mode without erase; the brush must leave
        // isErase off while it lowers the painted rate.
        var dirt = MakePainter("Dirt", Vector3.zero, 200, RenderTexturePainter.PaintType.Copy, Solid(50, 50, new Color(0.5f, 0.5f, 0.5f, 1)));
        var brush = MakeTool<ScribbleCleanTool>("Brush", canvas, new Vector3(-3, 0));
        brush.painterCanvas = new[] { dirt };
        brush.checkData = Grid(0.6f, 60);
        brush.m_CompleteRatio = 0.6f;
        brush.onUsing = new UnityEvent();
        brush.onComplete = new UnityEvent();
        int completed = 0;
        brush.onComplete.AddListener(() => completed++);
        Player.Step();

        DragUI(brush.gameObject, Row(0));
        // Same arithmetic as the makeup test: three of nine points against 0.6 x 9 = 5.4.
        Assert.Equal(3 / 5.4f, brush.Progress, 3);
        Assert.InRange(dirt.GetPaintedRate(), 0.5f, 0.8f);
        Assert.False(dirt.isErase);
        Assert.Equal(0, completed);
        // The bottom and top rows cover the rest of the nine points, and completion fires once.
        DragUI(brush.gameObject, Row(-0.6f));
        DragUI(brush.gameObject, Row(0.6f));
        Assert.Equal(1, completed);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void WipeToolWipesThePainterAndCompletesAtItsPercentage()
    {
        MakeCamera();
        var window = MakePainter("Window", Vector3.zero, 100, RenderTexturePainter.PaintType.Copy, Solid(20, 20, new Color(0.5f, 0.5f, 0.5f, 1)), erase: true);
        window.gameObject.AddComponent<PaintCompleteChecker>();
        var cloth = MakeSprite("Cloth", new Vector3(-2, 0));
        cloth.gameObject.AddComponent<SpriteDrag>();
        var wipe = cloth.gameObject.AddComponent<WipeTool>();
        wipe.painters = new[] { window };
        // CompleteProgress is given as a percentage, 60, while onProgress reports a fraction that
        // is exactly 1 on completion.
        wipe.CompleteProgress = 60;
        float progress = 0;
        bool completed = false;
        wipe.onProgress = p => progress = p;
        wipe.onComplete = () => completed = true;
        Player.Step();

        // The first drag moves the cloth only part way onto the window, giving some progress but
        // no completion.
        DragTo(new Vector3(-2, 0), new Vector3(-0.5f, 0.3f));
        Assert.InRange(progress, 0.01f, 0.6f);
        Assert.False(completed);
        DragTo(new Vector3(-0.5f, 0.3f), new Vector3(0.5f, -0.3f));
        Assert.True(completed);
        Assert.Equal(1f, progress);
        // After completion the cloth's SpriteDrag is expected to be removed.
        Assert.Null(cloth.GetComponent<SpriteDrag>());
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ALockedToolStaysLockedUntilBoughtOrUnlockedByAVideoWithin24Hours()
    {
        var canvas = MakeToolCanvas();
        var face = MakePainter("Face", Vector3.zero, 200, RenderTexturePainter.PaintType.Copy, Solid(50, 50, new Color(1, 0, 0, 1)), erase: true);
        // Each call builds a fresh locked eraser with the same id, so each new one reads the
        // unlock state stored in PlayerPrefs under that id.
        EarserTool MakeEraser()
        {
            var tool = MakeTool<EarserTool>("Eraser", canvas, new Vector3(-3, 0));
            tool.painterCanvas = new[] { face };
            tool.isLocked = true;
            tool.id = "tool_eraser";
            tool.lockIcon = Make("Lock", tool.transform);
            Player.Step();
            return tool;
        }

        var eraser = MakeEraser();
        Assert.True(eraser.lockIcon.activeSelf);
        // Tapping a locked tool and dragging it must leave the face fully painted and the tool
        // still locked.
        ClickUI(eraser.gameObject);
        Player.Step(2);
        DragUI(eraser.gameObject, new Vector3(0, 0));
        Assert.Equal(1f, face.GetPaintedRate());
        Assert.True(eraser.IsLocked());

        // The stored value is a tick count: 25 hours old still counts as locked, while 23 hours
        // old unlocks on the next tap, consistent with a 24-hour window.
        PlayerPrefs.SetString("tool_eraser", DateTime.Now.AddHours(-25).Ticks.ToString());
        Assert.True(eraser.IsLocked());
        PlayerPrefs.SetString("tool_eraser", DateTime.Now.AddHours(-23).Ticks.ToString());
        ClickUI(eraser.gameObject);
        Assert.False(eraser.lockIcon.activeSelf);
        DragUI(eraser.gameObject, new Vector3(0, 0));
        Assert.True(face.GetPaintedRate() < 1f);

        // With the key removed a new eraser is locked again; setting the full-version flag makes
        // the next new one unlocked.
        PlayerPrefs.DeleteKey("tool_eraser");
        Assert.True(MakeEraser().lockIcon.activeSelf);
        PlayerPrefs.SetInt(UnlockManager.full_version, 1);
        Assert.False(MakeEraser().lockIcon.activeSelf);
        Assert.Empty(Player.Exceptions);
    }
}
