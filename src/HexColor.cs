using System;
using UnityEngine;

/// <summary>
/// Colour to and from "#RRGGBB" text, for the profile theme.
/// </summary>
public static class HexColor
{
	public static string ColorToHex (Color c)
	{
		return "#" + ToByte (c.r).ToString ("X2") + ToByte (c.g).ToString ("X2") + ToByte (c.b).ToString ("X2");
	}

	/// <summary>
	/// Reads "#RRGGBB" or "RRGGBB"; text that is not a colour gives white.
	/// </summary>
	public static Color HexToColor (string hex)
	{
		hex = hex.TrimStart ('#');
		int rgb;
		if (hex.Length != 6 || !int.TryParse (hex, System.Globalization.NumberStyles.HexNumber, null, out rgb)) {
			return Color.white;
		}
		return new Color (((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
	}

	static int ToByte (float f)
	{
		return Math.Max (0, Math.Min (255, (int)Math.Round (f * 255f)));
	}
}
