using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.DropDowns
{
	[Serializable]
	public class PELMETRADropDownBoxFormLayout
	{
		public const int MIN_DISTANCE_TO_BOTTOM_OF_SCREEN = 48;
		public const int MIN_DISTANCE_TO_RIGHT_OF_SCREEN = 16;

		private Size _dropDownSize = Size.Empty;
		private Size _minimumSize = Size.Empty;
		private Size _maximumSize = Size.Empty;
		private Point _locationOffset = Point.Empty;
		private bool _limitPopupToDropDownWidth;
		private PELMETRADropDownPosition _dropDownPosition;

		public PELMETRADropDownPosition DropDownPosition
		{
			get { return _dropDownPosition; }

			set { _dropDownPosition = value; }
		}

		public bool LimitPopupToDropDownWidth
		{
			get { return _limitPopupToDropDownWidth; }

			set { _limitPopupToDropDownWidth = value; }
		}

		public Size DropDownSize
		{
			get { return _dropDownSize; }

			set { _dropDownSize = value; }
		}

		public Size MinimumSize
		{
			get { return _minimumSize; }

			set { _minimumSize = value; }
		}

		public Size MaximumSize
		{
			get { return _maximumSize; }

			set { _maximumSize = value; }
		}

		public Point LocationOffset
		{
			get { return _locationOffset; }

			set { _locationOffset = value; }
		}
		
		public static void DropDownSetSize(PELMETRADropDownBoxPopupFormBase yForm, PELMETRADropDownBoxBaseBase ySourceDropDown)
		{
			if (ySourceDropDown != null)
			{
				ySourceDropDown.DropDownFormLayout.DoWith(layout =>
				{
					if (layout.DropDownSize.Width > 0)
					{
						yForm.Width = layout.DropDownSize.Width;
					}

					if (layout.DropDownSize.Height > 0)
					{
						yForm.Height = layout.DropDownSize.Height;
					}
				});

				DropDownCheckSize(yForm, ySourceDropDown);
			}
		}

		/// <summary>
		/// Clamps the pop-up size to layout limits and the screen, then moves it so it stays on
		/// screen. A limit of zero or less means no limit.
		/// </summary>
		public static void DropDownCheckSize(PELMETRADropDownBoxPopupFormBase yForm, PELMETRADropDownBoxBaseBase ySourceDropDown)
		{
			if (ySourceDropDown != null)
			{
				ySourceDropDown.DropDownFormLayout.DoWith(layout =>
				{
					// Figure available screen area
					Rectangle rectScreen = Screen.FromPoint(yForm.Location).WorkingArea;

					// Check for hard form limits
					if (layout.MinimumSize.Height > 0)
					{
						if (yForm.Height < layout.MinimumSize.Height)
							yForm.Height = layout.MinimumSize.Height;
					}

					if (layout.MaximumSize.Height > 0)
					{
						if (yForm.Height > layout.MaximumSize.Height)
							yForm.Height = layout.MaximumSize.Height;
					}

					// Check for limits on width
					//
					// Pop up is based on the size of the control so it looks the same as the
					// combo. If it also has to be as long as the full width of that combo it
					// just looks funny.
					//
					if (layout.LimitPopupToDropDownWidth)
					{
						// Applied before the min and max width checks, so those still override the
						// parent width.
						yForm.Width = ySourceDropDown.CurrentParentWidth();
					}

					if (layout.MinimumSize.Width > 0)
					{
						if (yForm.Width < layout.MinimumSize.Width)
							yForm.Width = layout.MinimumSize.Width;
					}

					if (layout.MaximumSize.Width > 0)
					{
						if (yForm.Width > layout.MaximumSize.Width)
							yForm.Width = layout.MaximumSize.Width;
					}

					// Check for screen limits on height, by default just make us use
					// 2/3 of the available screen real estate
					if (yForm.Height > (rectScreen.Height * 2) / 3)
					{
						yForm.Height = (rectScreen.Height * 2 / 3);
					}

					// Check if the extents of the control are beyond the confines of the users screen at all
					// setup to have at least a specific distance from the bottom of the screen so the user
					// does not have to scroll the control to see and interact with the whole thing all at once
					if ((yForm.Top + yForm.Height + MIN_DISTANCE_TO_BOTTOM_OF_SCREEN) > rectScreen.Bottom)
					{
						// Check for the more annoying case where our data is so big that at the current height
						// from bottom of screen limit the control would problem not fit on screen at all in its
						// current position, the client needs to make the drop down portion smaller and have the
						// form scroll within that
						int intSave = yForm.Height;
						// Trial height is what fits above the bottom margin, but never below the
						// minimum height or 150 when none is set. Example: bottom 1000, top 900
						// gives 52, raised to 150.
						int intTrial = System.Math.Max( 
							(layout.MinimumSize.Height <= 0 ? 150 : layout.MinimumSize.Height),
							(rectScreen.Bottom - yForm.Top - MIN_DISTANCE_TO_BOTTOM_OF_SCREEN));

						// Test for sufficient top of the screen real estate
						if ((yForm.Top + intTrial + MIN_DISTANCE_TO_BOTTOM_OF_SCREEN) <= rectScreen.Bottom)
						{
							// Top fits, just make it smaller
							yForm.Height = intTrial;
						}
						else
						{
							// Need to shift both top down below and over to the left.
							// It has to go above the control to be seen properly.
							// By default the drop down control is always positioned
							// just below the dropdown control to start

							// Compute shift distance of top down 1 'row' to be over reference control
							int intDropDownHeight;
							// A throwaway standard ComboBox gives the height of one combo row for
							// the shift.
							using (ComboBox std = new ComboBox())
								intDropDownHeight = std.Height;

							// Shift top down 1 row below the control that generated it, essentially
							// where the top of the dropdown would normally be
							yForm.Top = yForm.Top - intDropDownHeight;

							// If still not below top of control, move the control height amount
							if (yForm.Top > intSave)
							{
								yForm.Top = yForm.Top - yForm.Height;
							}
							else
							{
								// It doesn't fit either way no matter what so set height to fit
								// glued at the bottom edge of the PC screen as high as possible
								yForm.Top = yForm.Top - intTrial;
								yForm.Height = intTrial;
							}
						}
					}

					// Check if the extents of the control are beyond the confines of the users screen at all
					if ((yForm.Left + yForm.Width + MIN_DISTANCE_TO_RIGHT_OF_SCREEN) > rectScreen.Right)
					{
						// Shifting left keeps a 16 pixel margin on the right; a form wider than
						// the screen can end up with a negative left.
						yForm.Left = rectScreen.Right - yForm.Width - MIN_DISTANCE_TO_RIGHT_OF_SCREEN;
					}
				});
			}
		}
	}
}
