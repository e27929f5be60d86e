/// <summary>
/// The scene objects a tutorial arrow can be attached to (TutorialArrowMagnet.dict).
/// </summary>
public enum TutorialArrowMagnetTypes
{
    MAN
}
