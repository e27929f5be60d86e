/// <summary>
/// The UI stickers that show a hint arrow until first tapped (StickersManager); saved by name.
/// </summary>
public enum StickerType
{
    NONE,
    DAILY_BONUS,
    HEALTH,
    UPGRADE,
    WEAR,
    SLEEP,
    EAT
}
