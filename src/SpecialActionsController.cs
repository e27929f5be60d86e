/// <summary>
/// Special offers: the wear that the CRYSTAL_WEAR offer gives, and whether the full game is owned.
/// </summary>
public class SpecialActionsController : Singleton<SpecialActionsController>
{
    /// <summary>
    /// The DB parameter that TrialGameManager sets when the full game is bought.
    /// </summary>
    private const int FULL_GAME_PARAM = 5403;

    public WearBehaviour actionWear;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public WearBehaviour GetWearForAction()
    {
        return actionWear;
    }

    /// <summary>
    /// True only once the full-game purchase is recorded in the database.
    /// </summary>
    public static bool IsFullGameActive()
    {
        if (DBController.Instance == null || !DBController.Instance.IsInit())
        {
            return false;
        }
        DBParametrData param = DBController.Instance.GetParamData(FULL_GAME_PARAM, 0);
        return param != null && param.BoolValue;
    }
}
