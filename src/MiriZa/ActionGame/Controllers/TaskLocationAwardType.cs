namespace MiriZa.ActionGame.Controllers
{
    /// <summary>
    /// The kind of award of a location task; saved as its int (0 to 2).
    /// </summary>
    public enum TaskLocationAwardType
    {
        CRYSTALS = 0,
        GOLD = 1,
        ROLL = 2
    }
}
