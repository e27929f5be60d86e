/// <summary>
/// Ids under which parts of the game keep their saves (DBParametrData).
/// </summary>
public static class SaveController
{
    /// <summary>The scene tutorial's progress, kept with sub id -1.</summary>
    public const int SCENE_TUTORIAL = 5600;
}
