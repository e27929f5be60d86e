/// <summary>
/// The kinds of scene objects that BackgroundController keeps registered by type.
/// </summary>
public enum GameObjectTypes
{
}
