/// <summary>
/// The store platforms a location version is listed for.
/// </summary>
public enum Platforms
{
    GOOGLE_PLAY
}
