/// <summary>
/// One input event, passed by ref from handler to handler. A handler that uses it sets isDirty, and
/// the later handlers leave it alone.
/// </summary>
public struct eInputEvent
{
    public bool isDirty;
}
