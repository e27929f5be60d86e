/// <summary>
/// The roulette window, opened by the ROLL world button.
/// </summary>
public class RollWindowController : PlainWindow<RollWindowController>
{
    public RollWindowController()
    {
        Instance = this;
    }
}
