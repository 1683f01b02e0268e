/*
 * Stores a dock side and a size percentage for each child of this panel, and shows them in the
 * designer as the extender properties DockStyle and Percent. SetDockStyle and SetPercent create,
 * update or remove an entry in _htControls and then call ApplyPercentage. ApplyPercentage sets the
 * child's Dock and, for side docks, sizes the child as a share of the panel. OnSizeChanged runs
 * ApplyPercentage again for every child that has an entry, so the shares follow the panel as it
 * resizes.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Splitters
{
	[ProvideProperty("DockStyle", typeof(Control))]
	[ProvideProperty("Percent", typeof(Control))]
	[Category("PELMETRASplitPanel")]
	public class PELMETRASplitPanelXXX : PELMETRAPanel, IExtenderProvider
	{
		#region child class
		[Serializable]
		public class PELMETRASplitSize
		{
			private DockStyle _dockStyle;
			private int _percentage;

			
			public PELMETRASplitSize()
			{
			}

			public static PELMETRASplitSize Empty
			{
				get { return new PELMETRASplitSize(); }
			}

			public int Percentage
			{
				get { return _percentage; }
				set { _percentage = value; }
			}
			
			public DockStyle DockStyle
			{
				get { return _dockStyle; }
				set { _dockStyle = value; }
			}
		}
		#endregion child class

		protected override void OnControlAdded(ControlEventArgs e)
		{ 
			base.OnControlAdded (e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// A child with no entry reads null here and keeps whatever size it already has.
			foreach (Control yControl in this.Controls )
			{
				PELMETRASplitSize yInfo = _htControls[yControl];
				if (yInfo != null)
				{
					ApplyPercentage(yControl, yInfo);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _htControls != null)
			{
				_htControls.Clear();
			}
			base.Dispose(disposing);
		}

		[Category("PELMETRASplitPanel")]
		[DefaultValue(DockStyle.None)]
		public DockStyle GetDockStyle(Control yControl)
		{
			// The fresh Empty entry passed as the second index argument holds DockStyle.None and
			// Percentage 0, the same values as the DefaultValue attributes.
			return _htControls[yControl, PELMETRASplitSize.Empty].DockStyle;
		}

		[Category("PELMETRASplitPanel")]
		[DefaultValue(DockStyle.None)]
		public void SetDockStyle(Control yControl, DockStyle yDockStyle)
		{
			bool exists = _htControls.ContainsKey(yControl);
			// Any side or Fill creates the entry when it is missing and overwrites only the dock
			// side, so a stored percentage survives a change of side; Fill resets the percentage
			// to 0.
			if (yDockStyle != DockStyle.None) //set or overwrite
			{
				if (!exists)
				{
					_htControls[yControl] = PELMETRASplitSize.Empty;
				}
				_htControls[yControl].DockStyle = yDockStyle;
				if (yDockStyle == DockStyle.None || yDockStyle == DockStyle.Fill)
				{
					_htControls[yControl].Percentage = 0;
				}
				ApplyPercentage(yControl, _htControls[yControl]);
				return;
			}
			// None removes the entry and applies Empty, which sets the child's Dock back to None;
			// None for a control with no entry changes nothing.
			if (yDockStyle == DockStyle.None && exists)
			{
				if (_htControls.ContainsKey(yControl))
				{
					_htControls.Remove(yControl);
				}
				ApplyPercentage(yControl, PELMETRASplitSize.Empty);
				return;
			}
		}

		[Category("PELMETRASplitPanel")]
		[DefaultValue(0)]
		public int GetPercent(Control yControl)
		{
			return _htControls[yControl, PELMETRASplitSize.Empty].Percentage;
		}

		[Category("PELMETRASplitPanel")]
		[DefaultValue(0)]
		public void SetPercent(Control yControl, int yPercentage)
		{
			bool exists = _htControls.ContainsKey(yControl);
			if (yPercentage > 0) //set or overwrite
			{
				if (!exists)
				{
					_htControls[yControl] = PELMETRASplitSize.Empty;
				}
				_htControls[yControl].Percentage = yPercentage;
				this.ApplyPercentage(yControl, _htControls[yControl]);
				return;
			}
			// Zero or negative values only clear a stored percentage and do not apply it, so the
			// child keeps its current size until the next resize or SetDockStyle.
			if (exists)
			{
				_htControls[yControl].Percentage = 0;
			}
		}

		/// <summary>
		/// Side docks are resized only for percentages 1 to 99; 100 or more leaves both Dock and
		/// size untouched, and 0 docks without resizing. Example: a panel Width of 400 with Left at
		/// 25 gives the child 400 * 25 / 100 = 100, and integer division truncates any remainder.
		/// </summary>
		private void ApplyPercentage(Control yControl, PELMETRASplitSize ySplit)
		{
			switch (ySplit.DockStyle)
			{
				case DockStyle.Left:
				case DockStyle.Right:
					if (ySplit.Percentage < 100)
					{
						yControl.Dock = ySplit.DockStyle;
						if (ySplit.Percentage > 0)
						{
							yControl.Width = (this.Width * ySplit.Percentage) / 100;
						}
					}
					break;
				case DockStyle.Top:
				case DockStyle.Bottom:
					if (ySplit.Percentage < 100)
					{
						yControl.Dock = ySplit.DockStyle;
						if (ySplit.Percentage > 0)
						{
							yControl.Height = (this.Height * ySplit.Percentage) / 100;
						}
					}
					break;
				case DockStyle.Fill:
					yControl.Dock = ySplit.DockStyle;
					// Bringing Fill to the front of the z-order makes it dock last, so it takes
					// the space the side-docked children leave.
					yControl.BringToFront();
					break;
				case DockStyle.None:
					yControl.Dock = ySplit.DockStyle;
					break;
				default:
					break;
			}
		}
		#region IExtenderProvider Members

		public bool CanExtend(object extendee)
		{
			// Only direct children of this panel get the extender properties; any exception during
			// the check yields false.
			bool can = false;
			try
			{
				if (extendee is Control)
				{
					can = this.Controls.Contains(((Control) extendee));
				}
			}
			catch 
			{
				can = false;
			}
			return can;
		}

		#endregion

		private HashtableEx<Control, PELMETRASplitSize> _htControls = 
			new HashtableEx<Control, PELMETRASplitSize>();
	}
}
