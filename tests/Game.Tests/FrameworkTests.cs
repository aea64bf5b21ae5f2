/*
 * Tests for StepBase's Next button and for drag tools. A step shows Next and queues an action; one
 * click runs the action once and hides the button. A drag onto a target raises hover-enter and
 * drop-in with the target and leaves the tool on it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests : StepTest
{
    class ProbeStep : StepBase
    {
        /// <summary>
        /// Shows Next, then subscribes the action to the queued click event.
        /// </summary>
        public void Finish(Action next) { showNextButton(); _nextButtonClick += next; }
    }

    [Fact]
    public void StepShowsNextButtonAndPressingItRunsTheQueuedAction()
    {
        var ui = MakeNextButtonUI<MakeHurgerUIControner>();
        var step = Make<ProbeStep>("Step");
        int ran = 0;
        Player.Step();
        Assert.False(ui.nextBtn.gameObject.activeSelf);

        step.Finish(() => ran++);
        Assert.True(ui.nextBtn.gameObject.activeSelf);
        ui.nextBtn.onClick.Invoke();
        // The second click finds nothing queued, so the count stays at 1.
        ui.nextBtn.onClick.Invoke();

        Assert.Equal(1, ran);
        Assert.False(ui.nextBtn.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void DraggingAToolOntoItsTargetReachesTheDropInHandler()
    {
        MakeCamera();
        var target = MakeSprite("mould", new Vector3(1.5f, -1f, 0));
        var tool = MakeDragTool("hezi", new Vector3(-1.5f, 1f, 0), target);
        GameObject dropped = null, entered = null;
        tool.callBack.OnHoverEnterEvent.AddListener((t, g) => entered = g);
        tool.callBack.OnDropInEvent.AddListener((t, g) => dropped = g);

        DragTo(tool.transform.position, target.transform.position);

        Assert.Same(target.gameObject, entered);
        Assert.Same(target.gameObject, dropped);
        // The dropped tool ends up at the target's x.
        Assert.Equal(target.transform.position.x, tool.transform.position.x, 3);
        Assert.Empty(Player.Exceptions);
    }
}
