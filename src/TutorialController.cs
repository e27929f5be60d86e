/// <summary>
/// Names the scene tutorial's stages by their role in the game.
/// </summary>
public static class TutorialController
{
    public static class TutorialType
    {
        /// <summary>
        /// The first stage of the game: the man on the surface talks to the dog and throws it the
        /// ball.
        /// </summary>
        public const TutorialSceneTypes FirstInGame = TutorialSceneTypes.DIALOG_MAN;
    }
}
