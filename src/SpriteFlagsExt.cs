using System;

[Flags]
public enum SpriteFlags
{
	NoFlag = 0,
	CanBeMoved = 1 << 0,
	OnLeftSide = 1 << 1,
	IsEditable = 1 << 2,
}

public static class SpriteFlagsExt
{
	/// <summary>
	/// True only when every bit of flag is set; with NoFlag (0) it is always true.
	/// </summary>
	public static bool HasFlag(SpriteFlags value, SpriteFlags flag)
	{
		return (value & flag) == flag;
	}

	/// <summary>
	/// True when no bit of flag is set, not just some of them.
	/// </summary>
	public static bool NoFlag(SpriteFlags value, SpriteFlags flag)
	{
		return (value & flag) == 0;
	}

	public static SpriteFlags SetFlag(SpriteFlags value, SpriteFlags flag)
	{
		return value | flag;
	}
}
