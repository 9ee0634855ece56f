/*
 * Polls input once per frame and passes it on through multicast delegates that other scripts join
 * with the Bind and Unbind pairs. Update reads a touch first, then the four arrows, then OK,
 * cancel and back, and last raises the update event. KeyDown is the one place that puts the
 * controller into use, so the activity listeners run before the handlers of the key that caused
 * it.
 */
using UnityEngine;

/// <summary>
/// Reads the controller's keys each frame and raises them as events: the arrows navigate, Return is
/// OK, Backspace is cancel and Escape is the device's back key. Each event is passed by ref to the
/// bound handlers in turn. A key press puts the controller in use, and a touch (mouse button 0)
/// takes it out of use.
/// </summary>
public class RRInput : MonoBehaviour
{
    public enum eInputNavigation
    {
        Left,
        Right,
        Up,
        Down
    }

    public delegate void ListenerHandler();
    public delegate void InputEventHandler(ref eInputEvent evt);
    public delegate void NavigateEventHandler(eInputNavigation direction, ref eInputEvent evt);

    /// <summary>
    /// Holds the most recently awakened RRInput. It is null until one exists, which is why
    /// AnyActiveController checks for null.
    /// </summary>
    public static RRInput Instance;

    /// <summary>
    /// Starts false, so the first key press of the run fires the activity listeners.
    /// </summary>
    bool controllerActive = false;
    ListenerHandler activityListeners;
    ListenerHandler touchListeners;
    NavigateEventHandler navigateEvent;
    InputEventHandler okEvent;
    InputEventHandler updateEvent;
    InputEventHandler cancelEvent;
    InputEventHandler deviceBackEvent;

    public static bool AnyActiveController()
    {
        return Instance != null && Instance.controllerActive;
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // The touch is read before the keys. In a frame with both a click and a key, the touch
        // listeners run first, then the key puts the controller back in use and fires the activity
        // listeners.
        if (Input.GetMouseButtonDown(0))
        {
            controllerActive = false;
            if (touchListeners != null)
            {
                touchListeners();
            }
        }
        Navigate(KeyCode.LeftArrow, eInputNavigation.Left);
        Navigate(KeyCode.RightArrow, eInputNavigation.Right);
        Navigate(KeyCode.UpArrow, eInputNavigation.Up);
        Navigate(KeyCode.DownArrow, eInputNavigation.Down);
        Raise(KeyDown(KeyCode.Return), okEvent);
        Raise(KeyDown(KeyCode.Backspace), cancelEvent);
        Raise(KeyDown(KeyCode.Escape), deviceBackEvent);
        // Raised every frame, whether or not there was any input.
        Raise(true, updateEvent);
    }

    void Navigate(KeyCode key, eInputNavigation direction)
    {
        // KeyDown is evaluated before the handler check, so a press marks the controller in use
        // even when no handler is bound. Raise gets the same effect because its argument is
        // computed first.
        if (KeyDown(key) && navigateEvent != null)
        {
            // Each key gets a fresh event, so isDirty set by one key's handlers never reaches
            // another key or another frame.
            eInputEvent evt = new eInputEvent();
            navigateEvent(direction, ref evt);
        }
    }

    void Raise(bool raised, InputEventHandler handlers)
    {
        if (raised && handlers != null)
        {
            eInputEvent evt = new eInputEvent();
            handlers(ref evt);
        }
    }

    bool KeyDown(KeyCode key)
    {
        if (!Input.GetKeyDown(key))
        {
            return false;
        }
        if (!controllerActive)
        {
            controllerActive = true;
            if (activityListeners != null)
            {
                activityListeners();
            }
        }
        return true;
    }

    /// <summary>
    /// Binding the same handler twice makes it run twice per event, and each Unbind removes only
    /// one copy.
    /// </summary>
    public void BindListenToActivity(ListenerHandler handler)
    {
        activityListeners += handler;
    }

    public void UnbindListenToActivity(ListenerHandler handler)
    {
        activityListeners -= handler;
    }

    public void BindListenToTouch(ListenerHandler handler)
    {
        touchListeners += handler;
    }

    public void UnbindListenToTouch(ListenerHandler handler)
    {
        touchListeners -= handler;
    }

    public void BindNavigateEvent(NavigateEventHandler handler)
    {
        navigateEvent += handler;
    }

    public void UnbindNavigateEvent(NavigateEventHandler handler)
    {
        navigateEvent -= handler;
    }

    public void BindOkEvent(InputEventHandler handler)
    {
        okEvent += handler;
    }

    public void UnbindOkEvent(InputEventHandler handler)
    {
        okEvent -= handler;
    }

    public void BindUpdateEvent(InputEventHandler handler)
    {
        updateEvent += handler;
    }

    public void UnbindUpdateEvent(InputEventHandler handler)
    {
        updateEvent -= handler;
    }

    public void BindCancelEvent(InputEventHandler handler)
    {
        cancelEvent += handler;
    }

    public void UnbindCancelEvent(InputEventHandler handler)
    {
        cancelEvent -= handler;
    }

    public void BindDeviceBackEvent(InputEventHandler handler)
    {
        deviceBackEvent += handler;
    }

    public void UnbindDeviceBackEvent(InputEventHandler handler)
    {
        deviceBackEvent -= handler;
    }
}
