/// <summary>
/// The state of the social sign-in windows: IS_FB_OPENED is set while a Facebook login window is
/// over the game, which pauses the application without closing the game's windows.
/// </summary>
public static class SocialWindowsController
{
    public static bool IS_FB_OPENED;
}
