/// <summary>
/// The kinds of world buttons; each picks its text and icon and what a click does.
/// </summary>
public enum WorldButtonsTypes
{
    ACHIEVEMENTS,
    COLLECTIONS,
    COMICSES,
    DAILY,
    FRIENDS_INVITE,
    FULLGAME,
    GATE,
    LOCATION_AWARD,
    LOCATION_START,
    LOCATION_TASK_HOLE,
    LOCATION_TIMER,
    PORTAL_SETPART,
    PORTAL_VIEW,
    RETURN_TO_PREVIOUS_LOCATION,
    ROLL,
    SELL,
    SHOP,
    STONE_TNT,
    TOP_CHEST,
    TUNNEL,
    UNDERGROUND_CHEST
}
