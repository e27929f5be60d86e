/// <summary>
/// What an achievement stage counts (AchievementCondition.type); progress events name it.
/// </summary>
public enum AchievementConditionTypes
{
    USE_ITEM,
    FBLOGIN,
    COME_TO_HOME_WITH_LOW_ENERGY,
    LOOK_FOR_BIRD,
    DOG_FALL,
    DOG_RUN,
    PEE_ON_TREE
}
