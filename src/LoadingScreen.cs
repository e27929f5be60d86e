/// <summary>
/// The loading screen's state: IS_LOADING_NOW while a location loads.
/// </summary>
public class LoadingScreen
{
    public static bool IS_LOADING_NOW;
    public static bool SHOWED;
}
