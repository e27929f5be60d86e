namespace MiriZa.ActionGame.Controllers
{
    /// <summary>
    /// Sub ids of saved parameters (DBParametrData); None for a parameter kept once.
    /// </summary>
    public enum ParamSubType
    {
        None = 0
    }
}
