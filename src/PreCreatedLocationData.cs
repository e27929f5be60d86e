using System;

/// <summary>
/// A location drawn from one template, with the given items spread over its ground.
/// </summary>
[Serializable]
public class PreCreatedLocationData : AbstractLocationData
{
    public GenerateTemplate template;
    public ItemCountEntry[] items;
}
