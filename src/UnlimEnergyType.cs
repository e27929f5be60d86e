/// <summary>
/// How long bought unlimited energy lasts: a week, or for good.
/// </summary>
public enum UnlimEnergyType
{
    WEEK,
    MAX
}
