/*
 * Serializable bit flags for bars, each value a single bit from 1 to 16384, where None is 0.
 * Combine values with | and test them with &.
 */
using System;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
	[Serializable]
	[Flags]
	public enum BarStyle
	{
		None = 0,
		AllowQuickCustomizing = 1,
		IsMainMenu = 2,
		MultiLine = 4,
		RotateWhenVertical = 8,
		Visible = 16,
		UseWholeRow = 32,
		DrawDragBorder = 64,
		IsStatusBar = 128,
		TextBelowImage = 256,
		IsToolBox = 512,
		Movable = 1024,
		Floatable = 2048,
		AllowHorizontalDocking = 4096,
		AllowBottomDocking = 8192,
		UseCoolbar = 16384
	}
}
