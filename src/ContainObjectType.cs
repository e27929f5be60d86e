/// <summary>
/// What a ground block holds besides its ground: nothing, a drop stone, or an admin stone (rock
/// that cannot be dug).
/// </summary>
public enum ContainObjectType
{
    None,
    Stone,
    AdminStone
}
