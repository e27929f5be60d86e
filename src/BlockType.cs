/// <summary>
/// The kind of a ground block; saved as its int.
/// </summary>
public enum BlockType
{
}
