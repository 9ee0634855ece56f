/*
 * Drives popups through keyboard input in a fresh scene, checking how arrow keys move focus
 * between the yes-no buttons, how select and back keys run or cancel a popup, and how pausing and
 * the hide-close flag change that. Each test reads the ordered names that the base scene collects
 * in calls, so every expected array also fixes the order of open, callback and done.
 */
using UnityEngine;
using Xunit;

public class ControllerTests : Scene
{
    [Fact]
    public void NavigateAndSelectRunTheFocusedButton()
    {
        popups.ShowYesNoPopup("Title", "Body", script, "Yes", "No");
        UIButton no = Button("UIButtonLayer/UILeftBtn");
        UIButton yes = Button("UIButtonLayer/UIRightBtn");
        // The first right arrow only puts the left (No) button in the OVER state, and a left press
        // after it is expected to keep focus there.
        Press(KeyCode.RightArrow);
        Assert.Equal(UIButton.CONTROL_STATE.OVER, no.controlState);
        Press(KeyCode.LeftArrow);
        Assert.Equal(UIButton.CONTROL_STATE.OVER, no.controlState);
        // A second right arrow moves focus to Yes and leaves No ACTIVE, so here ACTIVE marks the
        // unfocused button.
        Press(KeyCode.RightArrow);
        Assert.Equal(UIButton.CONTROL_STATE.ACTIVE, no.controlState);
        Assert.Equal(UIButton.CONTROL_STATE.OVER, yes.controlState);
        // Mouse0 is expected to drop Yes back to ACTIVE, and Return to restore OVER before the
        // chosen callback runs.
        Press(KeyCode.Mouse0);
        Assert.Equal(UIButton.CONTROL_STATE.ACTIVE, yes.controlState);
        Press(KeyCode.Return);
        Assert.Equal(UIButton.CONTROL_STATE.OVER, yes.controlState);
        // The callback is delayed: ten frames after Return only open is recorded, and five more
        // bring Yes and done.
        Host.RunFrames(10);
        Assert.Equal(new[] { "open" }, calls);
        Host.RunFrames(5);
        Assert.Equal(new[] { "open", "Yes", "done" }, calls);

        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        // Down arrow then Return selects the info popup's one button; fifteen frames later it has
        // closed, and Finished is the fifth call after open, Yes, done and open.
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Host.RunFrames(15);
        Assert.False(popups.IsPopupActive());
        Assert.Equal("Finished", calls[4]);
    }

    [Fact]
    public void BackCancelsAQueryAndClosesAnInfoOrRewardPopup()
    {
        popups.ShowYesNoPopup("Title", "Body", script, "Yes", "No");
        // Escape runs No on a yes-no popup and the callback on an info popup, while Backspace
        // closes a reward popup with only open and done.
        Press(KeyCode.Escape);
        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        Press(KeyCode.Escape);
        popups.ShowRewardPopup(script, "Yes", "No");
        Press(KeyCode.Backspace);
        Assert.False(popups.IsPopupActive());
        Assert.Equal(new[] { "open", "No", "done", "open", "Finished", "done", "open", "done" }, calls);
    }

    [Fact]
    public void SelectRunsAtOnceWhilePaused()
    {
        // With time scale zero, Return is expected to run Yes and done within Press's single
        // frame.
        Time.timeScale = 0f;
        Press(KeyCode.DownArrow);
        popups.ShowYesNoPopup("Title", "Body", script, "Yes", "No");
        Press(KeyCode.RightArrow);
        Press(KeyCode.Return);
        Assert.Equal(new[] { "open", "Yes", "done" }, calls);
    }

    [Fact]
    public void HideCloseConsumesBackAndIgnoresSelect()
    {
        bool dirty = false;
        // The handler records whether the back event arrives already marked dirty, which shows the
        // popup took the Escape press.
        RRInput.Instance.BindDeviceBackEvent(delegate(ref eInputEvent evt) { dirty = evt.isDirty; });
        Press(KeyCode.DownArrow);
        // The true argument is the hide-close flag; with it Escape and Return leave the popup open
        // and only open is recorded.
        popups.ShowInfoPopup("Title", "Body", script, "Finished", true);
        Press(KeyCode.Escape);
        Assert.True(dirty);
        Press(KeyCode.Return);
        Host.RunFrames(15);
        Assert.True(popups.IsPopupActive());
        Assert.Equal(new[] { "open" }, calls);
    }
}
