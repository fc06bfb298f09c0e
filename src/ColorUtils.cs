/*
 * Turns an integer into a full-brightness, fully saturated color, stepping hue by 27/255 per unit.
 */
using UnityEngine;

public class ColorUtils 
{
	public static Color IntToColor(int i)
	{
		var h = (i * 27 / 255f) % 1f;
		var v = 1f;
		var s = 1f;

		return Color.HSVToRGB(h, s, v);
	}
}
