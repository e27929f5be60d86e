/// <summary>
/// The state of an achievement stage; saved as its int.
/// </summary>
public enum AchievementStageStatus
{
    IN_PROGRESS,
    COMPLETED,
    AWARDED
}
