/// <summary>
/// An object that writes its state when the game is paused.
/// </summary>
public interface ISaveObjectOnPause
{
    void NewSave();
}
