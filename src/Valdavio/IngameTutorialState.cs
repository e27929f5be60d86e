namespace Valdavio
{
    /// <summary>
    /// The state of one in-game lesson; only FINISHED is kept between runs.
    /// </summary>
    public enum IngameTutorialState
    {
        NOT_STARTED,
        STARTED,
        SECOND_STAGE,
        FINISHED
    }
}
