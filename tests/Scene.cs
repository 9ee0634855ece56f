/*
 * Builds the fixture each test class inherits, resetting the frame host and creating the manager,
 * input, sound and popup controller objects, then hooking the popup open and done events. Tests
 * run one at a time because these static events, the loader setting and the host are shared across
 * classes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new scene for each test, as the example builds it, with a script that records the callbacks
/// and the popup events in calls.
/// </summary>
public class Scene : IDisposable
{
    protected PopUpController popups;
    protected Callbacks script;
    protected List<string> calls;

    public Scene()
    {
        // The loader is forced back to the resources directory because a loader test changes that
        // static setting.
        Host.Reset();
        CONST.UI_LOADER_TYPE = eUIResourceLoader.ResourcesDirectory;
        new GameObject("UIManager").AddComponent<UIManager>();
        new GameObject("RRInput").AddComponent<RRInput>();
        new GameObject("UISoundController").AddComponent<UISoundController>();
        popups = new GameObject("PopUpController").AddComponent<PopUpController>();
        popups.Initialize();
        script = new GameObject("Callbacks").AddComponent<Callbacks>();
        // calls is the callback script's own list, so button callbacks and popup events land in
        // one ordered record.
        calls = script.calls;
        PopUpController.onPopupOpen += Opened;
        PopUpController.onPopupDone += Done;
        Host.RunFrames(1);
    }

    public void Dispose()
    {
        // The events are static, so without unsubscribing each earlier scene's handlers would keep
        // adding to their old lists.
        PopUpController.onPopupOpen -= Opened;
        PopUpController.onPopupDone -= Done;
    }

    void Opened()
    {
        calls.Add("open");
    }

    void Done()
    {
        calls.Add("done");
    }

    protected SpriteText Text(string path)
    {
        // Paths are looked up under UIRoot of the current prefab instance, so they still work
        // after RemakePrefab.
        return popups.bu.transform.FindChild("UIRoot/" + path).GetComponent<SpriteText>();
    }

    protected UIButton Button(string path)
    {
        return popups.bu.transform.FindChild("UIRoot/" + path).GetComponent<UIButton>();
    }

    /// <summary>
    /// Taps the button once the popup's input lock is cleared.
    /// </summary>
    protected void Tap(string path)
    {
        // The tests rely on three frames being enough for the lock to clear after a popup opens.
        Host.RunFrames(3);
        Button(path).Tap();
    }

    protected void Press(KeyCode key)
    {
        // One frame after the key lets the controller read it.
        Host.PressKey(key);
        Host.RunFrames(1);
    }
}

public class Callbacks : MonoBehaviour
{
    /// <summary>
    /// The Show calls name Yes, No and Finished by string; each appends its own name here.
    /// </summary>
    public List<string> calls = new List<string>();

    void Yes()
    {
        calls.Add("Yes");
    }

    void No()
    {
        calls.Add("No");
    }

    void Finished()
    {
        calls.Add("Finished");
    }
}
