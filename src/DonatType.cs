/// <summary>
/// The page that DonatPopup opens on.
/// </summary>
public enum DonatType
{
    FULL_GAME,
    SHARING
}
