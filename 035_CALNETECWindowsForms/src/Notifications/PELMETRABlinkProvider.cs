/*
 * Overlays a small blinking label on a control to flag it, keeps one label per control in a
 * dictionary, and reports clicks on those labels through an event. StartBlink creates, positions
 * and attaches a label the first time a control is flagged, and on later calls only restarts
 * blinking. ClearBlink stops the label, detaches it, disposes it and drops the dictionary entry. A
 * click on a tracked label can clear it first, then raises BlinkLabelClicked with the host
 * control. Dispose clears every label before the dictionary is released.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Notifications
{
	public class PELMETRABlinkProvider : Component
	{
		#region EVENTS

		/// <summary>
		/// Handlers are stored in the component's Events list under this object instance, so add,
		/// remove and raise match only while the key stays the same object.
		/// </summary>
		private object _eventKeyBlinkLabelClicked = new object();
		public event ControlEventHandler BlinkLabelClicked
		{
			add
			{
				Events.AddHandler(_eventKeyBlinkLabelClicked, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyBlinkLabelClicked, value);
			}
		}

		/// <summary>
		/// True when at least one handler is subscribed.
		/// </summary>
		protected bool IsHookedBlinkLabelClicked()
		{
			return (Events[_eventKeyBlinkLabelClicked] != null);
		}

		private void RaiseBlinkLabelClicked(object ySender, ControlEventArgs yArgs)
		{
			ControlEventHandler handler = Events[_eventKeyBlinkLabelClicked] as ControlEventHandler;
			if (handler != null)
				handler(ySender, yArgs);
		}

		#endregion

		/// <summary>
		/// Maps each flagged control to its blink label. IsActive and StartBlink both treat a null
		/// from the indexer as "not flagged".
		/// </summary>
		private HashtableEx<Control, PELMETRABlinkLabel> _controls = new HashtableEx<Control, PELMETRABlinkLabel>();

		private string _defaultImageKeyName = PELMETRAImageNames.DIALOG.SmallInfoRed;
		private ContentAlignment _defaultAlignment = ContentAlignment.MiddleCenter;
		private Point _defaultPadding = Point.Empty;

		/// <summary>
		/// When true, clicking a label clears its blink before BlinkLabelClicked is raised.
		/// </summary>
		private bool _autoConfirmOnClick = true;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DefaultImageKeyName
		{
			get { return _defaultImageKeyName; }
			set { _defaultImageKeyName = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContentAlignment DefaultAlignment
		{
			get { return _defaultAlignment; }
			set { _defaultAlignment = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point DefaultPadding
		{
			get { return _defaultPadding; }
			set { _defaultPadding = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoConfirmOnClick
		{
			get { return _autoConfirmOnClick; }
			set { _autoConfirmOnClick = value; }
		}

		public PELMETRABlinkProvider(IContainer container) : this()
		{
			container.Add(this);
		}

		public PELMETRABlinkProvider()
		{
		}

		/// <summary>
		/// ClearAll runs before the dictionary is set to null, and the null check makes a second
		/// Dispose skip the clearing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_controls != null)
			{
				ClearAll();
				_controls = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// False for a control without a label, and also for a label that exists but reports Active
		/// as false.
		/// </summary>
		public bool IsActive(Control yControl)
		{
			var item = _controls[yControl];
			return (item != null && item.Active);
		}
		public void ClearAll()
		{
			// KeysToArray takes a snapshot, so ClearBlink can remove entries while the loop runs.
			foreach (Control key in _controls.KeysToArray())
			{
				ClearBlink(key);
			}
		}
		/// <summary>
		/// The click handler is detached and the label removed from the control's Controls before
		/// disposal. The dictionary entry is removed even when the stored label is null.
		/// </summary>
		public void ClearBlink(Control yControl)
		{
			if(_controls.ContainsKey(yControl))
			{
				var lbl = _controls[yControl];
				if(lbl != null)
				{
					lbl.StopBlink();

					lbl.Click -= blnk_Click;

					yControl.Controls.Remove(lbl);
					// Guards against disposing a label that is already going through disposal.
					if (!lbl.Disposing && !lbl.IsDisposed)
					{
						lbl.Dispose();
					}
				}
				_controls.Remove(yControl);
			}
		}
		public void StartBlink(Control yControl, string yToolTip)
		{
			StartBlink(yControl, yToolTip, _defaultImageKeyName, _defaultAlignment, _defaultPadding);
		}

		public void StartBlink(Control yControl, string yToolTip, string yImageKeyName)
		{
			StartBlink(yControl, yToolTip, yImageKeyName, _defaultAlignment, _defaultPadding);
		}

		public void StartBlink(Control yControl, string yToolTip, string yImageKeyName, ContentAlignment yAlignment, Point yPadding)
		{
			// A disposed or disposing control gets no label.
			if(yControl.Disposing || yControl.IsDisposed)
			{
				return;
			}

			// Only the empty string falls back to the default image key; a null key is passed on
			// unchanged.
			if (yImageKeyName == "")
				yImageKeyName = _defaultImageKeyName;

			var lbl = _controls[yControl];
			// For a control that is already flagged, the new image, alignment and padding are not
			// applied; the existing label only restarts blinking.
			if (lbl == null)
			{
				_controls.Add(yControl, CreateBlinkLabel(yImageKeyName));

				lbl = _controls[yControl];

				// The position is computed from the control's size at this moment and is not
				// recomputed later in this class.
				PositionBlinkLabel(lbl, yControl, yAlignment, yPadding);

				yControl.Controls.Add(lbl);

				lbl.Click += blnk_Click;
			}
			if(lbl != null)
			{
				lbl.StartBlink();
			}
		}

		private void blnk_Click(object sender, EventArgs e)
		{
			// Searches a snapshot of the tracked labels by reference, so a sender that is not
			// tracked raises nothing.
			foreach (PELMETRABlinkLabel lbl in _controls.ValuesToArray())
			{
				if(lbl == sender)
				{
					// The parent is captured before ClearBlink, because removing the label from
					// the control's Controls clears its Parent, and the event must still carry the
					// host control.
					var yControl = lbl.Parent;

					// AUTO CONFIRM
					if (_autoConfirmOnClick)
					{
						ClearBlink(lbl.Parent);
					}

					RaiseBlinkLabelClicked(yControl, new ControlEventArgs(yControl));

					break;
				}
			}
		}

		/// <summary>
		/// Builds a transparent 16 by 16 label and gives it two image keys: the chosen one, then
		/// the common empty image.
		/// </summary>
		private PELMETRABlinkLabel CreateBlinkLabel(string yImageKeyName)
		{
			var br = new PELMETRABlinkLabel();
			br.BackColor = Color.Transparent;
			br.BlinkBackColor = Color.Empty;
			br.BlinkForeColor = Color.Empty;
			br.Location = new Point(0, 0);
			br.Name = "lblBlink";
			br.Size = new Size(16, 16);
			br.PELMETRAFillImages(new string[] { yImageKeyName, PELMETRAImageNames.COMMON.EmptyImage });

			return br;
		}

		/// <summary>
		/// Places the label inside the control by alignment. Padding X is the inset from the left
		/// or right edge and padding Y the inset from the top or bottom; centered axes ignore
		/// padding. Example: a 100 by 40 control with a 16 by 16 label, TopRight and padding (4, 2)
		/// gives (100 - 16 - 4, 2) = (80, 2), while MiddleCenter gives (42, 12). An alignment not
		/// in the switch leaves the label where it is.
		/// </summary>
		private void PositionBlinkLabel(PELMETRABlinkLabel yBlinkLabel, Control yControl, ContentAlignment yAlignment, Point yPadding)
		{
			switch (yAlignment)
			{
				case ContentAlignment.TopCenter:
					yBlinkLabel.Location = new Point((yControl.Width - yBlinkLabel.Width) / 2, yPadding.Y);
					break;
				case ContentAlignment.TopLeft:
					yBlinkLabel.Location = new Point(yPadding.X, yPadding.Y);
					break;
				case ContentAlignment.TopRight:
					yBlinkLabel.Location = new Point(yControl.Width - yBlinkLabel.Width - yPadding.X, yPadding.Y);
					break;
				case ContentAlignment.MiddleCenter:
					yBlinkLabel.Location = new Point((yControl.Width - yBlinkLabel.Width) / 2, (yControl.Height - yBlinkLabel.Height) / 2);
					break;
				case ContentAlignment.MiddleLeft:
					yBlinkLabel.Location = new Point(yPadding.X, (yControl.Height - yBlinkLabel.Height) / 2);
					break;
				case ContentAlignment.MiddleRight:
					yBlinkLabel.Location = new Point(yControl.Width - yBlinkLabel.Width - yPadding.X, (yControl.Height - yBlinkLabel.Height) / 2);
					break;
				case ContentAlignment.BottomCenter:
					yBlinkLabel.Location = new Point((yControl.Width - yBlinkLabel.Width) / 2, yControl.Height - yBlinkLabel.Height - yPadding.Y);
					break;
				case ContentAlignment.BottomLeft:
					yBlinkLabel.Location = new Point(yPadding.X, yControl.Height - yBlinkLabel.Height - yPadding.Y);
					break;
				case ContentAlignment.BottomRight:
					yBlinkLabel.Location = new Point(yControl.Width - yBlinkLabel.Width - yPadding.X, yControl.Height - yBlinkLabel.Height - yPadding.Y);
					break;
			}
		}
	}
}
