/// <summary>
/// Marks the player's dog: triggers and enemies know the player by this component. IsForceDie
/// holds while the dog is dead by force rather than by damage.
/// </summary>
public class PlayerController : Singleton<PlayerController>
{
    public static bool IsForceDie;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
}
