using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.Fonts {
	/// <summary>
	/// A set of font sizes in points (the standard sizes unless set otherwise), for stepping a
	/// size up or down to the next size of the set.
	/// </summary>
	[Serializable]
	public class PELMETRAFontSizeInfo {
		private List<int> _fontSizes;

		/// <summary>
		/// The standard font sizes in points, in ascending order.
		/// </summary>
		public static int[] GetListFontSizes() {
			return PELMETRAFontSizeToolStripComboBox.GetDefaultFontSizes();
		} // GetListFontSizes()

		public PELMETRAFontSizeInfo() {
			_fontSizes = new List<int>(GetListFontSizes());
		} // PELMETRAFontSizeInfo()

		public void SetFontSizes(IEnumerable<int> yFontSizes) {
			_fontSizes = new List<int>(yFontSizes);
		} // SetFontSizes()

		/// <summary>
		/// The smallest size of the set above ySize; ySize itself when none is above it.
		/// </summary>
		public int GetNextSizeTo(float ySize) {
			int next = -1;
			foreach (int v in _fontSizes) {
				if (v > ySize && (next < 0 || v < next)) {
					next = v;
				}
			}
			return (next < 0) ? PELMETRAFontInfo.GetIntSize(ySize) : next;
		} // GetNextSizeTo()

		public int GetNextSizeTo(int ySize) {
			return GetNextSizeTo((float)ySize);
		} // GetNextSizeTo()

		/// <summary>
		/// The largest size of the set below ySize; ySize itself when none is below it.
		/// </summary>
		public int GetPreviousSizeTo(float ySize) {
			int previous = -1;
			foreach (int v in _fontSizes) {
				if (v < ySize && v > previous) {
					previous = v;
				}
			}
			return (previous < 0) ? PELMETRAFontInfo.GetIntSize(ySize) : previous;
		} // GetPreviousSizeTo()

		public int GetPreviousSizeTo(int ySize) {
			return GetPreviousSizeTo((float)ySize);
		} // GetPreviousSizeTo()
	} // class PELMETRAFontSizeInfo
} // namespace CALNETEC.Windows.Forms.Fonts
