/// <summary>
/// An object known by the GUID of its prefab.
/// </summary>
public interface IGuidObject
{
    string ItemGUIDString { get; }
}
