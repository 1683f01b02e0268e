/*
 * A flow layout panel that, on each resize in run mode, sizes its children from a table of width
 * and height percentages of the client area. The client area is what remains after padding and
 * child margins. With left or right docking, only widths follow the shares and children take the
 * full height; top or bottom docking does the reverse. Other dock styles leave the children
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.Panels
{
	/// <summary>
	/// Sizes children by percentage shares along the layout dock direction; a child without a
	/// share makes all shares automatic, and layout is skipped unless the shares total exactly
	/// 100 in both dimensions.
	/// </summary>
	public class PELMETRADockLayoutPanel : FlowLayoutPanel
	{
		/// <summary>
		/// The direction read by ArrangeControls; it is overwritten from Dock on every arrange
		/// while UseDockStyleForLayout is true.
		/// </summary>
		private DockStyle _layoutDockStyle;
		private bool _useDockStyleForLayout = true;
        /// <summary>
        /// Share per control, with Width and Height each given in percent.
        /// </summary>
        private HashtableEx<Control, Size> _htPercentages = new HashtableEx<Control, Size>();


		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRADockLayoutPanel")]
		public DockStyle LayoutDockStyle
		{
			get { return _layoutDockStyle; }
			set { _layoutDockStyle = value; }
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("PELMETRADockLayoutPanel")]
		[DefaultValue(true)]
		public bool UseDockStyleForLayout
		{
			get { return _useDockStyleForLayout; }
			set { _useDockStyleForLayout = value; }
		}
		
		
		/// <summary>
		/// Layout otherwise runs only on resize, so this lets callers apply new shares at once.
		/// </summary>
		public void PELMETRAArrangeControls()
		{
			ArrangeControls();
		}

		/// <summary>
		/// The last control takes the remainder so both totals reach exactly 100. With 3 controls
		/// this gives 33, 33 and 34; with one control, 100; with none, an empty table.
		/// </summary>
		public void PELMETRASetAllControlsAutomaticSize()
		{
			_htPercentages.Clear();
			Size sum = new Size();
			for (int i = 0; i < Controls.Count; i++)
			{
				Control ctrl = Controls[i];
				if (i < Controls.Count - 1)
				{
					int percent = 100 / Controls.Count;
					_htPercentages[ctrl] = new Size(percent, percent);
					sum = sum + _htPercentages[ctrl];
				}
				else
				{
					_htPercentages[ctrl] = new Size(100, 100) - sum;
				}

			}
		}

		/// <summary>
		/// Values are clamped, so 120 becomes 100 and -5 becomes 0. The total is not checked here
		/// but at layout time in CheckPercentages.
		/// </summary>
		public void PELMETRASetPercentage(Control yControl, int yPercentWidth, int yPercentHeight)
		{
			yPercentWidth = Math.Max(0, Math.Min(yPercentWidth, 100));
			yPercentHeight = Math.Max(0, Math.Min(yPercentHeight, 100));

			_htPercentages[yControl] = new Size(yPercentWidth, yPercentHeight);
		}

		
		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			if (CALNETECRunMode.Active)
			{
				ArrangeControls();
			}
		}

		/// <summary>
		/// This fails on the first control without a share, or when the totals differ from
		/// (100,100). Both dimensions must reach 100 even though each direction uses only one of
		/// them.
		/// </summary>
		private bool CheckPercentages()
		{
			Size sum = new Size();
			foreach (Control control in Controls)
			{
				if (!_htPercentages.ContainsKey(control))
				{
					DebugLogE.WriteLine("Control: {0} hat keine Percentage!", control.Name);
					return false;
				}
				sum = sum + _htPercentages[control];
			}
			if (sum != new Size(100, 100))
			{
				DebugLogE.WriteLine("Summe Percentage ist != 100,100%!");
				return false;
			}
			return true;
		}

		private void ArrangeControls()
		{
			if (_useDockStyleForLayout)
			{
				_layoutDockStyle = Dock;
			}
			// Automatic shares are made when the table is empty or a control has no share, so
			// removed controls leave stale entries until then.
			if (Controls.Count > 0 && (_htPercentages.Count == 0 || HasControlWithoutPercentage()))
			{ PELMETRASetAllControlsAutomaticSize(); }
			if (CheckPercentages())
			{
				Size clientRegionSize = GetClientRegionSize();
				DebugLog.WriteLine("{0} {1},{2}", Dock, clientRegionSize.Width, clientRegionSize.Height);
				switch (_layoutDockStyle)
				{
					case DockStyle.Left:
					case DockStyle.Right:
						foreach (Control control in Controls)
						{
							if (_htPercentages.ContainsKey(control))
							{
								// Multiplying before the integer division keeps precision; a
								// 300-wide area with a share of 33 gives 99.
								control.Width = clientRegionSize.Width * _htPercentages[control].Width / 100;
								control.Height = clientRegionSize.Height;
								DebugLog.WriteLine("{0} {1},{2}", control.Name, control.Width, control.Height);
							}
						}
						break;
					case DockStyle.Top:
					case DockStyle.Bottom:
						foreach (Control control in Controls)
						{
							if (_htPercentages.ContainsKey(control))
							{
								control.Width = (clientRegionSize.Width);
								// The same integer rounding applies to heights as to widths.
								control.Height = clientRegionSize.Height* _htPercentages[control].Height / 100; ;
								DebugLog.WriteLine("{0} {1},{2}", control.Name, control.Width, control.Height);
							}
						}
						break;
					// Fill and None leave the children's sizes untouched.
					default:
						break;
				}
			}
		}

		private bool HasControlWithoutPercentage()
		{
			foreach (Control control in Controls)
			{
				if (!_htPercentages.ContainsKey(control))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Subtracts 2 pixels, the panel padding and every child's margins in both dimensions,
		/// regardless of direction. Example: a panel of 400x100 with no padding and two children
		/// with a margin of 3 on every side gives 386x86.
		/// </summary>
		private Size GetClientRegionSize()
		{
			Size sum =new Size(2,2);
			sum.Width+= Padding.Left + Padding.Right;
			sum.Height += Padding.Top + Padding.Bottom;
			foreach (Control control in Controls)
			{
				sum.Width += control.Margin.Left + control.Margin.Right;
				sum.Height += control.Margin.Top + control.Margin.Bottom;
			}
			return Size - sum;
		}
	}
}
