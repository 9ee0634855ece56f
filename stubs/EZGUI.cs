// Stand-in for the EZ GUI widget library, which can't be had here: the buttons, texts and input lock
// that the popups use, and Tap, the host's touch on a button.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public enum CONTROL_STATE
    {
        ACTIVE,
        OVER
    }

    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke;
    public Vector3 touchScaleFactor;
    public CONTROL_STATE controlState;
    bool hidden;

    public void Hide(bool tf)
    {
        hidden = tf;
    }

    public bool IsHidden()
    {
        return hidden;
    }

    public void SetControlState(CONTROL_STATE s)
    {
        controlState = s;
    }

    // Calls methodToInvoke on scriptWithMethodToInvoke, unless input is locked or the button is
    // hidden or inactive.
    public void Tap()
    {
        if (UIManager.instance.inputLocks == 0 && !hidden && gameObject.activeInHierarchy && scriptWithMethodToInvoke != null)
        {
            scriptWithMethodToInvoke.Call(methodToInvoke, null);
        }
    }
}

public class SpriteText : MonoBehaviour
{
    public string Text = "";
    bool hidden;

    public void Hide(bool tf)
    {
        hidden = tf;
    }

    public bool IsHidden()
    {
        return hidden;
    }
}

public class UIManager : MonoBehaviour
{
    public static UIManager instance;
    internal int inputLocks;

    void Awake()
    {
        instance = this;
    }

    public void LockInput()
    {
        inputLocks++;
    }

    public void UnlockInput()
    {
        if (inputLocks > 0)
        {
            inputLocks--;
        }
    }

    public void ClearInputLock()
    {
        inputLocks = 0;
    }
}
