/// <summary>
/// The popup kinds. NoPopUp has the value 0, so a field of this type holds it by default.
/// </summary>
public enum PopupType
{
    NoPopUp,
    InfoPopup,
    QueryPopUp,
    RewardPopup
}
