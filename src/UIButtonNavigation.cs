using UnityEngine;

/// <summary>
/// A button that the controller can focus: its neighbours in each direction and the name of the
/// method that selecting it calls.
/// </summary>
public class UIButtonNavigation
{
    public GameObject owner;
    public string callBack;
    /// <summary>
    /// Indexed by RRInput.eInputNavigation; each entry may be null.
    /// </summary>
    public GameObject[][] neighbours;

    public UIButtonNavigation(GameObject owner, GameObject[][] neighbours, string callBack)
    {
        this.owner = owner;
        this.neighbours = neighbours;
        this.callBack = callBack;
    }
}
