/*
 * Keeps sprite options as bits, with static helpers that are called as SpriteFlagsExt.HasFlag(v,
 * f) and so on.
 */
using System;

[Flags]
public enum SpriteFlags
{
	NoFlag = 0,
	CanBeMoved = 1 << 0,
	OnLeftSide = 1 << 1,
	IsEditable = 1 << 2,
	Left = 1 << 3, Top = 1 << 4, Right = 1 << 5, Bottom = 1 << 6,
	Angle1 = 1 << 7, Angle2 = 1 << 8, Angle3 = 1 << 9, Angle4 = 1 << 10,
	Rev1 = 1 << 11, Rev2 = 1 << 12, Rev3 = 1 << 13, Rev4 = 1 << 14,
}

public static class SpriteFlagsExt
{
	/// <summary>
	/// Needs all bits: HasFlag(Left | Top, Left) is true and HasFlag(Left, Left | Top) is false.
	/// NoFlag wants none of the bits set.
	/// </summary>
	public static bool HasFlag(SpriteFlags value, SpriteFlags flag)
	{
		return (value & flag) == flag;
	}

	public static bool NoFlag(SpriteFlags value, SpriteFlags flag)
	{
		return (value & flag) == 0;
	}

	public static SpriteFlags SetFlag(SpriteFlags value, SpriteFlags flag)
	{
		return value | flag;
	}
}
