/*
 * Gradient panel that can draw a horizontal line at half its height through the empty stretches
 * between its child controls. Children are first ordered by their Left coordinate, then a line is
 * drawn in each gap from the end of one control to the start of the next, and finally to the right
 * edge. Changing either property repaints the panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels
{

	public class PELMETRAGradientWithSpacerLinePanel : CALNETEC.Windows.Forms.Panels.PELMETRAGradientPanel
	{
		#region Usercode

		#region General

		// Attributes
		private bool _showSpacerLine;

		// Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("PELMETRAGradientPanel")]
		[DefaultValue(false)]
		public bool ShowSpacerLine
		{
			get { return this._showSpacerLine; }
			// Setting the flag repaints at once so the line appears or disappears without waiting
			// for another paint.
			set { this._showSpacerLine = value; this.Invalidate(); }
		}


		#endregion

		#region SpacerLine

		private Color _spacerLineColor = SystemColors.ControlDark;

		/// <summary>
		/// Gets or sets the spacer line color used in control. 
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("E2KVCollapsiblePanel")]
		[DefaultValue(typeof(Color), "ControlDark")]
		public Color SpacerLineColor
		{
			get {
				return this._spacerLineColor; 
			}
			set {
				this._spacerLineColor = value; 
				this.Invalidate();
			}
		}

		#endregion

		/// <summary>
		/// Draws only after the base background so the line lies on top of the gradient.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
			if(this._showSpacerLine) {
				using(Pen SpacerPen = new Pen(this._spacerLineColor)) {
					int SpacerWidth = this.ClientRectangle.X;
					// The line runs at half the client height, for example y = 12 in a 25 pixel
					// tall panel.
					int HeightMiddle = this.ClientRectangle.Height / 2;
					int ControlWidth = 0;
					try {
						foreach(Control YControl in this.GetControlsSortedByXCoordinate()) {
							ControlWidth = YControl.Left;
							// Gaps only: a control that starts at or before the previous control's
							// right edge draws nothing. For example, with controls at 10..30 and
							// 50..60 in a 100 pixel panel, lines go 0..10, 30..50 and 60..100.
							if(ControlWidth > SpacerWidth) {
								e.Graphics.DrawLine(SpacerPen, SpacerWidth, HeightMiddle, ControlWidth, HeightMiddle);
							}
							// Next offset
							SpacerWidth = YControl.Left + YControl.Width;
						}
						// Space left after the last control?
						if(SpacerWidth < this.ClientRectangle.Width) {
							ControlWidth = this.ClientRectangle.Width - SpacerWidth;
							e.Graphics.DrawLine(SpacerPen, SpacerWidth, HeightMiddle, SpacerWidth + ControlWidth, HeightMiddle);
						}
					}		
					catch(Exception ex) {
						Common.DebugLog.WriteLine(new Common.Exceptions.ExceptionInfo(ex));
					}
				}
			}
		}

	
		// Sorts controls by x-coordinate and returns array.
		private Control[] GetControlsSortedByXCoordinate() {
			List<Control> SortedControls = new List<Control> ();
			foreach(Control YControl in this.Controls) {
				// Check whether array is empty or YControl.Left is lowest:
				bool ControlAdded = false;
				foreach(Control YArrayControl in SortedControls.ToArray()) {
					if(YControl.Left < YArrayControl.Left) {
						// Then insert YControl:
						SortedControls.Insert(SortedControls.IndexOf(YArrayControl), YControl);
						ControlAdded = true;
						break;
					}
				}
				if(!ControlAdded) {
					SortedControls.Add(YControl);
				}
			}
			return SortedControls.ToArray();
		}

		#endregion
	}
}
