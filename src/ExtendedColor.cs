using System;
using System.Drawing;

namespace UIComponents
{
	/// <summary>
	/// A colour with the hue, brightness and alpha of a given colour and a saturation of its own.
	/// Saturation 0 gives the grey of that brightness, which mutes a colour for a disabled look.
	/// </summary>
	public class ExtendedColor
	{
		private readonly Color color;

		/// <summary>
		/// Takes the hue and brightness of color with the given saturation (0 to 1).
		/// </summary>
		public ExtendedColor(Color color, double saturation)
		{
			double hue = color.GetHue() / 360.0;
			double brightness = color.GetBrightness();
			// The standard HSL to RGB conversion, as GetHue and GetBrightness measure it.
			double q = (brightness < 0.5) ? brightness * (1.0 + saturation) : brightness + saturation - (brightness * saturation);
			double p = (2.0 * brightness) - q;
			this.color = Color.FromArgb(color.A,
				ToByte(HueToChannel(p, q, hue + (1.0 / 3.0))),
				ToByte(HueToChannel(p, q, hue)),
				ToByte(HueToChannel(p, q, hue - (1.0 / 3.0))));
		}

		/// <summary>
		/// The colour as a System.Drawing.Color.
		/// </summary>
		public static implicit operator Color(ExtendedColor extendedColor)
		{
			return extendedColor.color;
		}

		private static double HueToChannel(double p, double q, double t)
		{
			if (t < 0.0) t += 1.0;
			if (t > 1.0) t -= 1.0;
			if (t < 1.0 / 6.0) return p + ((q - p) * 6.0 * t);
			if (t < 0.5) return q;
			if (t < 2.0 / 3.0) return p + ((q - p) * ((2.0 / 3.0) - t) * 6.0);
			return p;
		}

		private static int ToByte(double channel)
		{
			return (int)Math.Round(Math.Max(0.0, Math.Min(channel, 1.0)) * 255.0);
		}
	}
}
