/// <summary>
/// What a special offer (ActionBehaviour) grants besides its crystals.
/// </summary>
public enum SPECIAL_ACTION_TYPES
{
    CRYSTAL_WEAR,
    ENERGY,
    UNLIM_ENERGY_CRYSTALS
}
