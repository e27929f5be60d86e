/// <summary>
/// Is told when the player enters and leaves a trigger, by the trigger's name.
/// </summary>
public interface ITriggerListener
{
    void Triggered(string id);
    void Detriggered(string id);
}
