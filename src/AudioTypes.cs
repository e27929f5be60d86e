/// <summary>
/// The game's sounds, by use; SoundsController holds the clips of each.
/// </summary>
public enum AudioTypes
{
    NONE,
    CLICK,
    ROULETTE_AWARD,
    OBJECT_TAKE_BAG,
    MEDAL_GET,
    ROCK_FALL,
    CURE,
    INVENTORY_OPEN,
    INVENTORY_CLOSE,
    KENNEl_STICKERS_OPEN,
    KENNEL_STICKERS_CLOSE,
    DOG_REACTION_2,
    DOG_REACTION_3,
    DOG_REACTION_4,
    GET_REWARD,
    STICKER_OPEN,
    STICKER_CLOSE
}
