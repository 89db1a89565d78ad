/// <summary>
/// The logical inputs that InputManager maps to keys.
/// </summary>
public enum InputType
{
    Up,
    Left,
    Right,
    Down,
    Clap,
    Grab
}
