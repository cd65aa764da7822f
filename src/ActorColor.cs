/*
 * Supplies the fixed palette of actor colours, each parsed from a six-digit RRGGBB hex string and
 * then brightened.
 */
using UnityEngine;
using System.Globalization;

public class ActorColor
{
    public static Color ParseColor(string sColor)
    {
        // For example, "102030" parses to 0x102030; shifting by 16, 8 and 0 and masking gives red
        // 16, green 32, blue 48, with full alpha.
        int colorValue = int.Parse(sColor, NumberStyles.HexNumber);

        return new Color32(
            (byte)((colorValue >> 0x10) & 0xff),
            (byte)((colorValue >> 0x8) & 0xff),
            (byte)(colorValue & 0xff),
            0xff
            );
    }

    public static Color[] GetColors()
    {

        // The palette has 16 entries with Color.clear first; each parsed colour is scaled by 1.1,
        // so bright channels can exceed 1.
        float lighten = 1.1f;
        return new Color[] {
            Color.clear,
            ParseColor("37b172") * lighten,
            ParseColor("66ed96") * lighten,
            ParseColor("fdee35") * lighten,
            ParseColor("3394c2") * lighten,
            ParseColor("d6fc5a") * lighten,
            ParseColor("69f0f0") * lighten,
            ParseColor("bf60fc") * lighten,
            ParseColor("f87bb4") * lighten,
            ParseColor("fa8efe") * lighten,
            ParseColor("747474") * lighten,
            ParseColor("d3d3d3") * lighten,
            ParseColor("6fc4fe") * lighten,
            ParseColor("faa8c2") * lighten,
            ParseColor("f76762") * lighten,
            ParseColor("fab437") * lighten
            };
    }
}
