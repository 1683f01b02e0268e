/*
 * Shows a tool window that follows a FormDialogBase. It displays the dialog's IsDataChanged flag
 * and IsDataChangedCount, and adds a timestamped log line for each change event. The constructor
 * subscribes to both dialog events. Each handler re-posts itself to the form's thread before it
 * touches controls, and OnFormClosed removes both handlers again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Small window beside a FormDialogBase that follows its change state: whether it has unsaved
	/// changes, how many changes were counted, and a log line for every change notification.
	/// </summary>
	public class FormDataChangedMonitor : Form
	{
		private FormDialogBase _dialog;
		private Label lblState;
		private ListBox lstLog;

		public FormDataChangedMonitor(FormDialogBase yDialog)
		{
			_dialog = yDialog;
			InitializeComponent();
			this.Text = "Änderungsüberwachung: " + _dialog.Text;
			_dialog.IsDataChangedCountChanged += new EventHandler(_dialog_IsDataChangedCountChanged);
			_dialog.IsDataChangedChanged += new BooleanChangedEventHandler(_dialog_IsDataChangedChanged);
			ShowState();
		}

		private void InitializeComponent()
		{
			this.lblState = new Label();
			this.lstLog = new ListBox();
			this.SuspendLayout();
			// 
			// lblState
			// 
			this.lblState.Dock = DockStyle.Top;
			this.lblState.Size = new Size(300, 20);
			this.lblState.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lstLog
			// 
			this.lstLog.Dock = DockStyle.Fill;
			this.lstLog.IntegralHeight = false;
			// 
			// FormDataChangedMonitor
			// 
			this.ClientSize = new Size(300, 200);
			this.Controls.Add(this.lstLog);
			this.Controls.Add(this.lblState);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.ResumeLayout(false);
		}

		private void ShowState()
		{
			lblState.Text = string.Format("Geändert: {0}, Anzahl Änderungen: {1}", _dialog.IsDataChanged ? "ja" : "nein", _dialog.IsDataChangedCount);
		}

		private void AddLogLine(string yText)
		{
			lstLog.Items.Add(DateTime.Now.ToLongTimeString() + "  " + yText);
			// Scrolling to the last item keeps the newest log line in view.
			lstLog.TopIndex = lstLog.Items.Count - 1;
		}

		private void _dialog_IsDataChangedCountChanged(object sender, EventArgs e)
		{
			if (InvokeRequired)
			{
				// When raised on another thread, the same handler is posted asynchronously to the
				// form's thread with the same arguments and runs there.
				BeginInvoke(new EventHandler(_dialog_IsDataChangedCountChanged), sender, e);
				return;
			}
			AddLogLine("Änderung Nr. " + _dialog.IsDataChangedCount);
			ShowState();
		}

		private void _dialog_IsDataChangedChanged(object sender, BooleanChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new BooleanChangedEventHandler(_dialog_IsDataChangedChanged), sender, e);
				return;
			}
			AddLogLine(e.NewValue ? "Daten geändert" : "Änderungen zurückgesetzt");
			ShowState();
		}

		/// <summary>
		/// Placed at the right edge of the dialog when first shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.Location = new Point(_dialog.Right, _dialog.Top);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// A new delegate for the same method and target compares equal to the one added, so
			// this removes the subscription made in the constructor.
			_dialog.IsDataChangedCountChanged -= new EventHandler(_dialog_IsDataChangedCountChanged);
			_dialog.IsDataChangedChanged -= new BooleanChangedEventHandler(_dialog_IsDataChangedChanged);
			base.OnFormClosed(e);
		}
	}
}
