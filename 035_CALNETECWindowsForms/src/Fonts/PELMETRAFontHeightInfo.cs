using System;
using CALNETEC.Windows.Forms.Fonts;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// The range of font sizes (in points) a text control may use: the smallest and the largest of
	/// the standard font sizes.
	/// </summary>
	public class PELMETRAFontHeightInfo
	{
		public static int MinimumFontSize
		{
			get
			{
				int[] sizes = PELMETRAFontSizeInfo.GetListFontSizes();
				return sizes[0];
			}
		}

		public static int MaximumFontSize
		{
			get
			{
				int[] sizes = PELMETRAFontSizeInfo.GetListFontSizes();
				return sizes[sizes.Length - 1];
			}
		}

		/// <summary>
		/// Clamps ySize into the range, e.g. 4 gives 8 and 100 gives 72.
		/// </summary>
		public static int CheckMinMaxFontSize(int ySize)
		{
			return Math.Min(Math.Max(ySize, MinimumFontSize), MaximumFontSize);
		}
	}
}
