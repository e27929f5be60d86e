using UnityEngine;

/// <summary>
/// The key of a coloured door, lying in the world. DoorsController pairs it with its door and
/// gives it the door's colour.
/// </summary>
public class DoorKeyBehaviour : ItemBehaviour
{
    public void Init(Color32 color)
    {
        SpriteRenderer.color = color;
    }
}
