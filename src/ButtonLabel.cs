/// <summary>
/// The text on a button. The popups set it by broadcasting SetTextByForce into the button.
/// </summary>
public class ButtonLabel : SpriteText
{
    void SetTextByForce(string text)
    {
        Text = text;
    }
}
