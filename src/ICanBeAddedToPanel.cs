using UnityEngine;

/// <summary>
/// An item that the inventory panel can show and use: its object, its icon and its click.
/// </summary>
public interface ICanBeAddedToPanel
{
    GameObject Object { get; }
    Sprite IconForPanel { get; }
    bool ClickFromPanel();
}
