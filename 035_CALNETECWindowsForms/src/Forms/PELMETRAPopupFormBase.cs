using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;

#pragma warning disable 1591
namespace CALNETEC.Windows.Forms.Forms
{
	/// <summary>
	/// Borderless popup that closes itself when it loses activation with the mouse outside, on
	/// Escape, or after a timed close that can fade out. OnPELMETRACloseAllowed can veto a
	/// non-forced close, and SuspendClosing can hold one off.
	/// </summary>
	public class PELMETRAPopupFormBase : PELMETRABaseForm
	{
		private System.ComponentModel.IContainer components;

		// Fenster immer schliessen
		bool _forceClose;  
		// Last active Form
		Form _lastActiveForm;
		PELMETRABorderStyle _borders = PELMETRABorderStyle.None;
		System.Windows.Forms.Timer timerClose;
		System.Windows.Forms.Timer timerClosing;
		bool _blurOnClosing = false;
		Color _borderColor = System.Drawing.SystemColors.ControlDark;
		bool _useDropDownShadow = false;
		protected CALNETEC.Windows.Forms.PELMETRAToolTip toolTip;
		readonly StatusStack _suspendClosing = new StatusStack();


		/// <summary>
		/// Status, um das SchlieÃŸen des Formulars temporÃ¤r zu beeinflussen (SuspendClose für eine Methode)
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StatusStack SuspendClosing
		{
			get 
			{
				return _suspendClosing;
			}
		}


		/// <summary>
		/// Non-null only when the form that was active before PELMETRAShowOnTop was itself a popup.
		/// </summary>
		private PELMETRAPopupFormBase LastActiveWasPopupForm
		{
			get 
			{ 
				return _lastActiveForm as PELMETRAPopupFormBase; 
			}
		}


		[System.ComponentModel.Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue(PELMETRABorderStyle.None)]
		[Category("PELMETRAPopupForm")]
		[Editor(typeof(CALNETEC.Windows.Forms.UIEditors.PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public PELMETRABorderStyle Borders
		{
			get { return _borders; }
			set
			{
				_borders = value;
				Invalidate();
			}
		}


		[System.ComponentModel.Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue(typeof(Color), "ControlDark")]
		[Category("PELMETRAPopupForm")]
		public Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				Invalidate();
			}
		}


		[System.ComponentModel.Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue(false)]
		[Category("PELMETRAPopupForm")]
		public bool BlurOnClosing
		{
			get { return _blurOnClosing; }
			set
			{
				_blurOnClosing = value;
			}
		}


		[System.ComponentModel.Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue(false)]
		[Category("PELMETRAPopupForm")]
		public bool UseDropDownShadow
		{
			get { return _useDropDownShadow; }
			set
			{
				_useDropDownShadow = value;
			}
		}


		protected override bool OnPELMETRASettingsUseInfoStorage()
		{
			// niemals benutzen
			return false;
		}


		// Event bereits beim SchlieÃŸen abfangen
		protected virtual bool OnPELMETRACloseAllowed()
		{
			// SchlieÃŸen generell erlaubt
			return true;
		}


		/// <summary>
		/// The location is kept because StartPosition is Manual in InitializeComponent.
		/// </summary>
		public void PELMETRAShowAt(IWin32Window yParent, Point yScreenLocation)
		{
			// an Position anzeigen
			Location = yScreenLocation;
			if (AutoCorrectLocationFlags.HasFlag(PELMETRAFormAutoCorrectLocationFlags.AutoCorrectScreenSpreadForms))
			{
				Rectangle area = Screen.FromRectangle(Bounds).WorkingArea;
				Location = new Point(Math.Max(area.Left, Math.Min(Left, area.Right - Width)), Math.Max(area.Top, Math.Min(Top, area.Bottom - Height)));
			}

			if (yParent != null)
			{
				Show(yParent);
			}
			else
			{
				Show();
			}
		}
		public void PELMETRAShowAt(IWin32Window yParent, int yLeft, int yTop)
		{
			PELMETRAShowAt(yParent, new Point(yLeft, yTop));
		}
		public void PELMETRAShowAtMousePosition(IWin32Window yParent, Point yOffset)
		{
			Point offsetedPosition = System.Windows.Forms.Control.MousePosition;
			offsetedPosition.Offset(yOffset);
			PELMETRAShowAt(yParent, offsetedPosition);
		}
		public void PELMETRAShowAtMousePosition(IWin32Window yParent, int dx, int dy)
		{
			PELMETRAShowAtMousePosition(yParent, new Point(dx, dy));
		}
		public void PELMETRAShowOnTop(IWin32Window yParent)
		{
			_lastActiveForm = Form.ActiveForm;

			// The popup that was active loses activation as this one opens. PushDisable keeps its
			// OnDeactivate close from going through, and OnFormClosed here pops it again. In this
			// case this form is shown without an owner.
			if (LastActiveWasPopupForm!=null)
			{
				// um SchlieÃŸen bei OnDeactivated zu unterdrÃ¼cken
				LastActiveWasPopupForm.SuspendClosing.PushDisable();
				Show();
			}
			else
			{
				// auf Parent-Form anzeigen
				Show(yParent);
			}
			BringToFront();
			Activate();
		}


		/// <summary>Close Form with Forced-Flag</summary>
		public void PELMETRACloseForm(bool yForceClose)
		{
			// The flag is set before the close is queued so OnFormClosing sees it. BeginInvoke
			// defers Close until the current handler returns. It throws when no handle exists, and
			// the empty catch swallows that.
			_forceClose = yForceClose; 
			if (!Disposing && !IsDisposed)
			{
				try
				{
					base.BeginInvoke(new MethodInvoker(Close));
				}
				catch { }
			}
		}


		public Form PELMETRAGetLowestOwnerForm()
		{
			return PELMETRAControlHelpers.GetLowestOwnerForm(this);
		}


		/// <summary>
		/// Corrections of the location applied by PELMETRAShowAt.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAFormAutoCorrectLocationFlags AutoCorrectLocationFlags { get; set; }

		public PELMETRAPopupFormBase()
		{
			InitializeComponent();

			if (CALNETECRunMode.Active)
			{
				AutoCorrectLocationFlags |= PELMETRAFormAutoCorrectLocationFlags.AutoCorrectScreenSpreadForms;
			}
		}


		#region DropDownShadow


		protected override CreateParams CreateParams
		{
			get
			{
				if (_useDropDownShadow)
				{
					CreateParams cparams = base.CreateParams;
					// 0x00020000 is the Win32 CS_DROPSHADOW class style. CreateParams is read when
					// the handle is created, so UseDropDownShadow must be set before that.
					cparams.ClassStyle |= 0x00020000;
					return cparams;
				}
				else
				{
					return base.CreateParams;
				}
			}
		}


		#endregion


		#region Windows Form-Designer generated code


		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerClose = new System.Windows.Forms.Timer(this.components);
			this.timerClosing = new System.Windows.Forms.Timer(this.components);
			this.toolTip = new CALNETEC.Windows.Forms.PELMETRAToolTip(this.components);
			this.SuspendLayout();
			// 
			// timerClose
			// 
			this.timerClose.Interval = 1000;
			this.timerClose.Tick += new System.EventHandler(this.timerClose_Tick);
			// 
			// timerClosing
			// 
			this.timerClosing.Interval = 30;
			this.timerClosing.Tick += new System.EventHandler(this.timerClosing_Tick);
			// 
			// PELMETRAPopupFormBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "PELMETRAPopupFormBase";
			this.Padding = new System.Windows.Forms.Padding(1);
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);

		}


		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// The border is drawn after the base background so it stays on top. The Borders and
			// BorderColor setters call Invalidate to repaint it.
			PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, ClientRectangle, _borders, _borderColor);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#endregion


		#region Events


		public bool ContainsMouse()
		{
			return DesktopBounds.Contains(System.Windows.Forms.Control.MousePosition);
		}


		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// Balances the PushDisable from PELMETRAShowOnTop. The previous popup is reactivated if
			// the mouse is over it and closed otherwise, so nested popups fold up one after
			// another.
			if (LastActiveWasPopupForm!=null)
			{
				// Rechtmachen
				LastActiveWasPopupForm.SuspendClosing.PopDisable();
				if (LastActiveWasPopupForm.ContainsMouse())
				{
					LastActiveWasPopupForm.Activate();
				}
				else
				{
					LastActiveWasPopupForm.Close();
				}
			}

			if (_lastActiveForm!=null)
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", "{0}.OnFormClosed() - Activate Form: {1}?", this.Name, _lastActiveForm.Name);
			}
			_lastActiveForm = null;
		}

		
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// In Windows Forms a programmatic Close() also reports CloseReason.UserClosing, so
			// only _forceClose lets a close skip OnPELMETRACloseAllowed and SuspendClosing.
			if (e.CloseReason == CloseReason.UserClosing && !_forceClose)  
			{
				// Event bereits beim SchlieÃŸen abfangen?
				e.Cancel = !OnPELMETRACloseAllowed() || !_suspendClosing.Enabled;
			}
			base.OnFormClosing(e);
		}


		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			
			Point clientMousePosition = this.PointToClient(System.Windows.Forms.Control.MousePosition);

			// Deactivation with the mouse still inside the client area keeps the form open.
			if (!ClientRectangle.Contains(clientMousePosition))
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", "{0}.OnDeactivate() - Close! Mouse not in Client-Rectangle!", this.Name);
				PELMETRACloseForm(false); 
			}
			else
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", "{0}.OnDeactivate() - Mouse in Client-Rectangle!", this.Name);
			}
		}


		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave (e);
			PELMETRACloseForm(false);
		}


		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyData == Keys.Escape)
			{
				// Escape forces the close, bypassing OnPELMETRACloseAllowed and SuspendClosing.
				PELMETRACloseForm(true);
			}
		}


		public void PELMETRAStartClosingTimer(int yMilliseconds)
		{
			// Replaces the 1000 ms default from InitializeComponent. The single tick either closes
			// the form or starts the fade.
			this.timerClose.Interval = yMilliseconds;
			this.timerClose.Start();
		}


		public void PELMETRAStopClosingTimer()
		{
			// stop tick
			timerClosing.Stop();

			// stop tick
			timerClose.Stop();
		}


		private int _blur;


		private void timerClose_Tick(object sender, EventArgs e)
		{
			// stop tick
			timerClose.Stop();
			if (BlurOnClosing)
			{
				_blur = 0;
				timerClosing.Start();
			}
			else
			{
				// close it
				PELMETRACloseForm(true);
			}
		}


		private void timerClosing_Tick(object sender, EventArgs e)
		{
			// Each 30 ms tick lowers Opacity by 0.2, five times: from 1.0 to 0.8, 0.6, 0.4, 0.2
			// and 0.0. The sixth tick, about 180 ms after the start, forces the close.
			if (_blur++ < 5)
			{
				this.Opacity-=0.2;
			}
			else
			{
				// close it
				PELMETRACloseForm(true);
			}
		}

		#endregion
	}
}
