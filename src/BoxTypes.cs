/// <summary>
/// The kind of a box in the ground; saved as its int.
/// </summary>
public enum BoxTypes
{
}
