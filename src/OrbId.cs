/// <summary>
/// The orbs a level can hold. Saved by name, so a name, once used, stays.
/// </summary>
public enum OrbId
{
    Red,
    Green,
    Blue,
    Yellow
}
