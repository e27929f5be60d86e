/// <summary>
/// Something whose remaining time a timer world button shows.
/// </summary>
public interface ITimerSource
{
    string GetTime();
}
