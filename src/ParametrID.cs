/// <summary>
/// Ids of the game's saved parameters (DBParametrData).
/// </summary>
public enum ParametrID
{
    GAME_VERSION = 1,
    LAUNCH_COUNTER = 2,
    IDTASKLOCATION = 5700,
    /// <summary>Set, with the level as sub id, once the level's map has been generated.</summary>
    MAP_GENERATED = 6000
}
