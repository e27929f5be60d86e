/*
 * Converts sprite flags to sprite names and back. A name is "d", then "_" with the side letters in
 * l, t, r, b order, then "_" with the angle digits, then "_" with one reverse digit. Flags
 * Left|Top|Angle2|Rev3 become "d_lt_2_3", and parsing that name returns the same flags. The
 * boolean helpers test single flags.
 */
using System;
using System.Text;

public static class SFHelper {
    public static string SpriteFlagToString(SpriteFlags flag) {
        StringBuilder result = new StringBuilder("d");

        StringBuilder leftTop = new StringBuilder();
        StringBuilder angle = new StringBuilder();

        if ((flag & SpriteFlags.Left) == SpriteFlags.Left) leftTop.Append('l');
        if ((flag & SpriteFlags.Top) == SpriteFlags.Top) leftTop.Append('t');
        if ((flag & SpriteFlags.Right) == SpriteFlags.Right) leftTop.Append('r');
        if ((flag & SpriteFlags.Bottom) == SpriteFlags.Bottom) leftTop.Append('b');
        // Each group and its underscore appear only when at least one flag in that group is set,
        // so flags with only Rev1 become "d_1".
        if (leftTop.Length > 0) result.Append('_').Append(leftTop);

        if ((flag & SpriteFlags.Angle1) == SpriteFlags.Angle1) angle.Append('1');
        if ((flag & SpriteFlags.Angle2) == SpriteFlags.Angle2) angle.Append('2');
        if ((flag & SpriteFlags.Angle3) == SpriteFlags.Angle3) angle.Append('3');
        if ((flag & SpriteFlags.Angle4) == SpriteFlags.Angle4) angle.Append('4');
        if (angle.Length > 0) result.Append('_').Append(angle);

        // Only one reverse digit is written, with Rev1 checked first; when no Rev flag matches,
        // "_1" is used, so such flags parse back with Rev1.
        if ((flag & SpriteFlags.Rev1) == SpriteFlags.Rev1) result.Append("_1");
        else if ((flag & SpriteFlags.Rev2) == SpriteFlags.Rev2) result.Append("_2");
        else if ((flag & SpriteFlags.Rev3) == SpriteFlags.Rev3) result.Append("_3");
        else if ((flag & SpriteFlags.Rev4) == SpriteFlags.Rev4) result.Append("_4");
        else result.Append("_1");

        return result.ToString();
    }

    /// <summary>
    /// A null string counts as not containing the character.
    /// </summary>
    private static bool Contains(string str, char c) {
        if (str != null) for (int i = 0; i < str.Length; i++) if (str[i] == c) return true;
        return false;
    }

    /// <summary>
    /// Side letters are matched anywhere in the name; angle digits are read only before the last
    /// underscore, and the reverse digit only from the last character. Null or empty names give
    /// Rev1. A non-empty name with no underscore makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    public static SpriteFlags StringToSpriteFlags(string name) {
        if (string.IsNullOrEmpty(name)) return SpriteFlags.Rev1;
        SpriteFlags result = 0;
        if (Contains(name, 'l')) result |= SpriteFlags.Left;
        if (Contains(name, 't')) result |= SpriteFlags.Top;
        if (Contains(name, 'r')) result |= SpriteFlags.Right;
        if (Contains(name, 'b')) result |= SpriteFlags.Bottom;
        // Cutting off the last segment keeps the reverse digit in "d_lt_2_3" from being read as an
        // angle.
        string sub = name.Substring(0, name.LastIndexOf('_'));
        if (Contains(sub, '1')) result |= SpriteFlags.Angle1;
        if (Contains(sub, '2')) result |= SpriteFlags.Angle2;
        if (Contains(sub, '3')) result |= SpriteFlags.Angle3;
        if (Contains(sub, '4')) result |= SpriteFlags.Angle4;
        char last = name[name.Length - 1];
        if (last == '1') result |= SpriteFlags.Rev1;
        if (last == '2') result |= SpriteFlags.Rev2;
        if (last == '3') result |= SpriteFlags.Rev3;
        if (last == '4') result |= SpriteFlags.Rev4;
        return result;
    }

    /// <summary>
    /// Angle1 through Angle4 are read as the top-right, top-left, bottom-left and bottom-right
    /// corners.
    /// </summary>
    public static bool TopRightCorner(SpriteFlags flags) {
        return (flags & SpriteFlags.Angle1) == SpriteFlags.Angle1;
    }

    public static bool TopLeftCorner(SpriteFlags flags) {
        return (flags & SpriteFlags.Angle2) == SpriteFlags.Angle2;
    }

    public static bool BottomLeftCorner(SpriteFlags flags) {
        return (flags & SpriteFlags.Angle3) == SpriteFlags.Angle3;
    }

    public static bool BottomRightCorner(SpriteFlags flags) {
        return (flags & SpriteFlags.Angle4) == SpriteFlags.Angle4;
    }

    public static bool LeftBorder(SpriteFlags flags) {
        return (flags & SpriteFlags.Left) == SpriteFlags.Left;
    }

    public static bool RightBorder(SpriteFlags flags) {
        return (flags & SpriteFlags.Right) == SpriteFlags.Right;
    }

    public static bool TopBorder(SpriteFlags flags) {
        return (flags & SpriteFlags.Top) == SpriteFlags.Top;
    }

    public static bool BottomBorder(SpriteFlags flags) {
        return (flags & SpriteFlags.Bottom) == SpriteFlags.Bottom;
    }
}
