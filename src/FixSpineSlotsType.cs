/// <summary>
/// The kind of slot fix FixSpineSlots holds; no value is named by the scripts.
/// </summary>
public enum FixSpineSlotsType
{
}
