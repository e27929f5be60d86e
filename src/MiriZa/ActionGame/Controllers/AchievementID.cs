namespace MiriZa.ActionGame.Controllers
{
    /// <summary>
    /// Numbers (AchievementData.numberInGameCenter) of the achievements that grandma never gives
    /// as a location task.
    /// </summary>
    public enum AchievementID
    {
        FIRSTROADONPINETKA = 11,
        MEGASTARTGETFIRSTTIME = 19,
        CARGO_RECEIVED = 20,
        MASSTEP = 21
    }
}
