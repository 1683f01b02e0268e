/*
 * Converts a Color to hue, saturation and brightness and back, so that brightness can be changed
 * while hue and alpha stay the same. The constructor takes hue from Color.GetHue and derives
 * saturation and brightness from the largest and smallest RGB channel. The Color property rebuilds
 * RGB with the six-sector HSV formula, and ShiftBrighness chains the two.
 */
using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// A colour as hue (0-360), saturation and brightness (0-1 each), plus alpha.
	/// </summary>
	[Serializable]
	public struct HSBColor
	{
		private float _hue;
		private float _saturation;
		private float _brightness;
		private int _alpha;

		public HSBColor(Color yColor)
		{
			int max = Math.Max(yColor.R, Math.Max(yColor.G, yColor.B));
			int min = Math.Min(yColor.R, Math.Min(yColor.G, yColor.B));
			_hue = yColor.GetHue();
			// Black has max 0 and gets saturation 0 instead of a division by zero; for example,
			// RGB(200,100,50) gives (200-50)/200 = 0.75 and brightness 200/255.
			_saturation = max == 0 ? 0f : (max - min) / (float)max;
			_brightness = max / 255f;
			_alpha = yColor.A;
		}

		public static HSBColor FromColor(Color yColor)
		{
			return new HSBColor(yColor);
		}

		/// <summary>
		/// The colour back in RGB.
		/// </summary>
		public Color Color
		{
			get
			{
				float value = _brightness * 255f;
				if (_saturation <= 0f)
				{
					int grey = (int)Math.Round(value);
					return Color.FromArgb(_alpha, grey, grey, grey);
				}
				// Hue 150 gives sector 2.5, so index 2 and fraction 0.5; in case 2, blue is t,
				// halfway between p and value.
				float sector = (_hue % 360f) / 60f;
				int index = (int)Math.Floor(sector);
				float fraction = sector - index;
				float p = value * (1f - _saturation);
				float q = value * (1f - _saturation * fraction);
				float t = value * (1f - _saturation * (1f - fraction));
				float r, g, b;
				switch (index)
				{
					case 0: r = value; g = t; b = p; break;
					case 1: r = q; g = value; b = p; break;
					case 2: r = p; g = value; b = t; break;
					case 3: r = p; g = q; b = value; break;
					case 4: r = t; g = p; b = value; break;
					// Index 5, hues 300 up to 360, lands here.
					default: r = value; g = p; b = q; break;
				}
				return Color.FromArgb(_alpha, (int)Math.Round(r), (int)Math.Round(g), (int)Math.Round(b));
			}
		}

		/// <summary>
		/// The colour with its brightness moved by yPercent points (negative darkens), kept within 0
		/// and 100.
		/// </summary>
		public static Color ShiftBrighness(Color yColor, int yPercent)
		{
			HSBColor hsb = new HSBColor(yColor);
			// Clamps to 0..1, so +30 on brightness 0.9 gives 1, not 1.2.
			hsb._brightness = Math.Max(0f, Math.Min(1f, hsb._brightness + yPercent / 100f));
			return hsb.Color;
		}
	}
}
