/*
 * Exercises each popup kind, covering the texts written into the prefab's labels, which callbacks
 * the buttons run, and the open and done events around them. The expectations show titles and
 * button labels upper-cased, _EN labels used in place of the plain ones when a flag is set, and
 * prices formatted in the current culture's currency. Other tests cover rebuilding the prefab with
 * each resource loader, the queue of info popups, and the input lock right after a popup opens.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupTests : Scene
{
    [Theory]
    [InlineData(eUIResourceLoader.ResourcesDirectory)]
    [InlineData(eUIResourceLoader.LocalAssetBundleDirectory)]
    [InlineData(eUIResourceLoader.StreamingDirectory)]
    public void EachLoaderBuildsThePrefabAnew(eUIResourceLoader loader)
    {
        // The old prefab is kept so the test can check it is destroyed one frame after
        // RemakePrefab.
        GameObject old = popups.bu;
        CONST.UI_LOADER_TYPE = loader;
        popups.RemakePrefab();
        Host.RunFrames(1);
        Assert.True(old == null);
        // The rebuilt prefab's UIRoot starts inactive until a popup is shown.
        Assert.False(popups.bu.transform.FindChild("UIRoot").gameObject.activeSelf);
        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        Assert.Equal("Body", Text("UITextLayer/UITextBody").Text);
    }

    [Fact]
    public void InfoPopupShowsItsTextsAndClosesThroughItsButton()
    {
        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        Assert.True(popups.IsPopupActive());
        Assert.Equal("Title", Text("UITextLayer/UITextTitle").Text);
        // Without the English flag the body goes to UITextBody and the _EN label stays empty.
        Assert.Equal("", Text("UITextLayer/UITextBody_EN").Text);
        popups.UpdateInfoText("more");
        // UpdateInfoText writes the body upper-cased, unlike the body given when showing, which
        // appears as passed.
        Assert.Equal("MORE", Text("UITextLayer/UITextBody").Text);
        Tap("UIButtonLayer/UICloseBtn");
        Assert.False(popups.IsPopupActive());
        Assert.Equal(new[] { "open", "Finished", "done" }, calls);

        // The sixth argument sends the title to UITextTitle_EN and leaves UITextTitle empty.
        popups.ShowInfoPopup("Title", "Body", script, "Finished", false, true);
        Assert.Equal("Title", Text("UITextLayer/UITextTitle_EN").Text);
        Assert.Equal("", Text("UITextLayer/UITextTitle").Text);
        popups.HidePopup();
        // After HidePopup, UpdateInfoText changes nothing, and hiding by code records no done, so
        // the count stays at four.
        popups.UpdateInfoText("late");
        Assert.False(popups.IsPopupActive());
        Assert.Equal("", Text("UITextLayer/UITextBody").Text);
        Assert.Equal(4, calls.Count);
    }

    [Fact]
    public void YesNoPopupShowsThePriceAndRunsYes()
    {
        // The price follows the current culture, so fixing it gives a dollar sign, comma grouping
        // and a leading space.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        popups.ShowYesNoPopup("Title", "Body", script, "Yes", "No", 12500, true);
        Assert.Equal(" $12,500", Text("UITextLayer/UITextPrice").Text);
        Assert.False(Text("UITextLayer/UITextPrice").IsHidden());
        Assert.Equal("Cost:", Text("UITextLayer/UITextCost").Text);
        Assert.Equal("No", Text("UIButtonLayer/UILeftBtn/UILabel").Text);
        Assert.Equal("Yes", Text("UIButtonLayer/UIRightBtn/UILabel").Text);
        // A yes-no popup hides the close button and puts No on the left, Yes on the right.
        Assert.False(Button("UIButtonLayer/UICloseBtn").gameObject.activeInHierarchy);
        Tap("UIButtonLayer/UIRightBtn");
        Assert.Equal(new[] { "open", "Yes", "done" }, calls);
    }

    [Fact]
    public void PurchasePopupShowsItsOwnPriceAndRunsNo()
    {
        // The purchase popup writes its price into the UITextTrack group and uses fixed SHOP and
        // CANCEL labels.
        popups.ShowPurchasePopup(script, "Yes", "No", 300);
        Assert.Equal(" $300", Text("UITextTrack/UITextPrice").Text);
        Assert.Equal("Cost:", Text("UITextTrack/UITextCost").Text);
        Assert.Equal("SHOP", Text("UIButtonLayer/UIRightBtn/UILabel").Text);
        Assert.Equal("CANCEL", Text("UIButtonLayer/UILeftBtn/UILabel").Text);
        Tap("UIButtonLayer/UILeftBtn");
        Assert.Equal(new[] { "open", "No", "done" }, calls);
    }

    [Fact]
    public void ConfirmPopupLabelsItsRightButton()
    {
        popups.ShowConfirmPopup("Title", "Body", script, "Yes", "No");
        Assert.Equal("TITLE", Text("UITextLayer/UITextTitle").Text);
        Assert.Equal("CONFIRM", Text("UIButtonLayer/UIRightBtn/UILabel").Text);
        // The optional last argument replaces CONFIRM, upper-cased; showing over an open popup
        // records a second open with no done between them.
        popups.ShowConfirmPopup("Title", "Body", script, "Yes", "No", "Buy");
        Assert.Equal("BUY", Text("UIButtonLayer/UIRightBtn/UILabel").Text);
        Tap("UIButtonLayer/UIRightBtn");
        Assert.Equal(new[] { "open", "open", "Yes", "done" }, calls);
    }

    [Fact]
    public void RewardPopupRunsEachOfItsButtons()
    {
        popups.ShowRewardPopup(script, "Yes", "No");
        // Its offer-wall buttons are tapped straight after showing, with no frames run: video runs
        // Yes, wall runs No, close gives only done.
        Assert.False(Button("UIButtonLayer/UILeftBtn").gameObject.activeInHierarchy);
        Button("UIOfferWall/UIVideoBtn").Tap();
        popups.ShowRewardPopup(script, "Yes", "No");
        Button("UIOfferWall/UIWallBtn").Tap();
        popups.ShowRewardPopup(script, "Yes", "No");
        Button("UIOfferWall/UICloseBtn").Tap();
        Assert.Equal(new[] { "open", "Yes", "done", "open", "No", "done", "open", "done" }, calls);
    }

    [Fact]
    public void UpgradePopupShowsItsOwnTexts()
    {
        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        Tap("UIButtonLayer/UICloseBtn");
        // The upgrade popup fills UIUpgradeLayer with fixed texts and hides the shared body label;
        // its close runs no callback.
        popups.ShowUpgradePopup();
        Assert.Equal("FULL GAME", Text("UIUpgradeLayer/UITextTitle").Text);
        Assert.Equal("GET THE FULL GAME FOR EVERY CAR AND TRACK", Text("UIUpgradeLayer/UITextBody").Text);
        Assert.False(Text("UITextLayer/UITextBody").gameObject.activeInHierarchy);
        Tap("UIButtonLayer/UICloseBtn");
        Assert.Equal(new[] { "open", "Finished", "done", "open", "done" }, calls);
    }

    [Fact]
    public void QueuedPopupsShowOldestFirstAndCallBackAfterTheLast()
    {
        popups.AddQueuedInfoPopup("First", "One");
        popups.AddQueuedInfoPopup("Second", "Two");
        // Queued popups show in the order added; closing the first only opens the next, and the
        // callback runs after the last closes.
        popups.ShowQueuedPopup(script, "Finished");
        Assert.Equal("FIRST", Text("UITextLayer/UITextTitle").Text);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Host.RunFrames(15);
        Assert.Equal("SECOND", Text("UITextLayer/UITextTitle").Text);
        Tap("UIButtonLayer/UICloseBtn");
        Assert.Equal(new[] { "open", "open", "Finished", "done" }, calls);
    }

    [Fact]
    public void AnEmptyQueueCallsBackAtOnce()
    {
        // With nothing queued no popup opens, and the callback runs at once without open or done.
        popups.ShowQueuedPopup(script, "Finished");
        Assert.False(popups.IsPopupActive());
        Assert.Equal(new[] { "Finished" }, calls);
    }

    [Fact]
    public void ATapRightAfterOpeningIsIgnoredUntilTheLockClears()
    {
        UIButton close = Button("UIButtonLayer/UICloseBtn");
        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        // The tap comes with no frames run after showing, so the input lock is expected to ignore
        // it.
        close.Tap();
        Assert.True(popups.IsPopupActive());
        Tap("UIButtonLayer/UICloseBtn");
        Assert.False(popups.IsPopupActive());

        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        // A resume notification is expected to clear the lock at once, so the next tap closes the
        // popup without waiting.
        popups.gameObject.SendMessage("OnApplicationPause", false, SendMessageOptions.RequireReceiver);
        close.Tap();
        Assert.False(popups.IsPopupActive());

        // Under time scale zero, a tap after fifteen frames is still ignored, yet a tap one frame
        // after that closes the popup.
        Time.timeScale = 0f;
        popups.ShowInfoPopup("Title", "Body", script, "Finished");
        Host.RunFrames(15);
        close.Tap();
        Assert.True(popups.IsPopupActive());
        Host.RunFrames(1);
        close.Tap();
        Assert.Equal(3, calls.Count(c => c == "Finished"));
    }

    [Fact]
    public void HideCloseHidesTheCloseButton()
    {
        // The true argument hides the close button, and tapping it leaves the popup open.
        popups.ShowInfoPopup("Title", "Body", script, "Finished", true);
        Assert.True(Button("UIButtonLayer/UICloseBtn").IsHidden());
        Tap("UIButtonLayer/UICloseBtn");
        Assert.True(popups.IsPopupActive());
    }
}
