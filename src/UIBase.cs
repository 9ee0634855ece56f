using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the game's UI scripts: the built prefab in bu, and the controller navigation between the
/// buttons that a subclass registers with AddNavButton. The focused button is highlighted while a
/// controller is in use.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
    public GameObject bu;

    protected UIButtonNavigation currentNav;

    List<UIButtonNavigation> navButtons = new List<UIButtonNavigation>();

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    protected abstract void OnControllerBack(ref eInputEvent evt);

    protected abstract void OnItemSelect(ref eInputEvent evt);

    protected abstract void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt);

    protected abstract bool CanBeActiveNav();

    protected bool CanUseCurrentNav { get { return currentNav != null && currentNav.owner.activeInHierarchy; } }

    protected void AddNavButton(GameObject owner, GameObject[] left, GameObject[] right, GameObject[] up, GameObject[] down, string callBack)
    {
        navButtons.Add(new UIButtonNavigation(owner, new GameObject[][] { left, right, up, down }, callBack));
    }

    protected void ChangeNavCallBack(GameObject owner, string callBack)
    {
        navButtons.Find(n => n.owner == owner).callBack = callBack;
    }

    /// <summary>
    /// The first active neighbour of owner in that direction, or null.
    /// </summary>
    protected UIButtonNavigation GetNavigationObject(GameObject owner, RRInput.eInputNavigation direction)
    {
        GameObject[] targets = navButtons.Find(n => n.owner == owner).neighbours[(int)direction];
        if (targets != null)
        {
            foreach (GameObject target in targets)
            {
                if (target.activeInHierarchy)
                {
                    return navButtons.Find(n => n.owner == target);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Focuses the first registered button that is active.
    /// </summary>
    protected void FindNextNav()
    {
        if (currentNav != null)
        {
            SetUIControlState(currentNav.owner, false);
        }
        currentNav = navButtons.Find(n => n.owner.activeInHierarchy);
        if (currentNav != null)
        {
            SetUIControlState(currentNav.owner, true);
        }
    }

    protected void SetUIControlState(GameObject owner, bool selected)
    {
        owner.SendMessage("SetControlState", selected ? UIButton.CONTROL_STATE.OVER : UIButton.CONTROL_STATE.ACTIVE, SendMessageOptions.DontRequireReceiver);
    }

    protected void PlaySoundById(UISound id)
    {
        UISoundController.GetInstance().PlaySoundById(id);
    }

    /// <summary>
    /// A controller came into use: the focus shows again.
    /// </summary>
    protected void OnActivity()
    {
        if (CanUseCurrentNav)
        {
            SetUIControlState(currentNav.owner, true);
        }
    }

    /// <summary>
    /// The screen was touched: the focus is kept but no longer shown.
    /// </summary>
    protected void OnTouch()
    {
        if (CanUseCurrentNav)
        {
            SetUIControlState(currentNav.owner, false);
        }
    }

    /// <summary>
    /// Drops a focus whose button was switched off, so that the next direction picks a new one.
    /// </summary>
    protected void OnControllerUpdate(ref eInputEvent evt)
    {
        if (currentNav != null && !CanUseCurrentNav)
        {
            currentNav = null;
        }
    }
}
