/// <summary>
/// The UI's sounds. Each plays the clip of its name under Resources/Sounds.
/// </summary>
public enum UISound
{
    BACK_SOUND,
    OVERLAY_CLOSE
}
