/// <summary>
/// The kinds of input a GameObject can take.
/// </summary>
public enum InputType
{
    Touch,
    Mouse,
    Keyboard
}
