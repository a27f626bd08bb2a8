/// <summary>
/// The preview image shown for a level.
/// </summary>
public enum PreviewImageName
{
    None
}
