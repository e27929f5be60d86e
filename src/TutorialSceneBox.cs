/// <summary>
/// A chest that, when opened, spawns one fixed item at world position (8, -3).
/// </summary>
public class TutorialSceneBox : ChestBehaviour
{
    protected override void SpawnObjects()
    {
        Singleton<ItemsController>.Instance.SpawnFreeItem("46b7b90f-2356-42e9-9ed7-d8c3db24cc5e", new UnityEngine.Vector2(8,-3), 1);
    }
}
