/*
 * Wraps a WinForms PrintDialog and, once the user confirms it, can offer to store changed printer
 * settings as the user's Windows defaults for that printer. Most properties pass straight through
 * to the inner dialog. Events are kept in a private EventHandlerList, with one key object per
 * event. ShowDialog shows the inner dialog and compares its settings with the selected printer's
 * stored defaults. It then lets a SaveSettingsDecisionRequested handler decide the outcome, or
 * walks the user through message boxes before saving.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Printing;
using CALNETEC.Common.Win32API;

namespace CALNETEC.Common.Printing
{
	public sealed class PELMETRAPrintDialog : MarshalByRefWithLifetimeManagement
	{
		/// <summary>
		/// Created in the constructor and released in Dispose; every pass-through property
		/// dereferences it, so none of them can be used after disposal.
		/// </summary>
		private PrintDialog _printDialog;

		public PELMETRAPrintDialog()
		{
			_printDialog = new PrintDialog();
			// Forwarded so that HelpRequest subscribers see this wrapper as the sender rather than
			// the inner dialog.
			_printDialog.HelpRequest += _printDialog_HelpRequest;
		}

		/// <summary>
		/// Releases the inner dialog and the handler list after the base cleanup and nulls both
		/// fields, so a second call skips them.
		/// </summary>
		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
			if (_printDialog != null) _printDialog.Dispose();
			_printDialog = null;
			if (_events != null) _events.Dispose();
			_events = null;

		}

		/// <summary>
		/// When false, ShowDialog returns the inner dialog's result without comparing or saving any
		/// settings.
		/// </summary>
		private bool _allowSavePrinterDefaultSettings = true;

		[DefaultValue(true)]
		public bool AllowSavePrinterDefaultSettings
		{
			get { return _allowSavePrinterDefaultSettings; }
			set { _allowSavePrinterDefaultSettings = value; }
		}

		/// <summary>
		/// Each event has its own key object, and the same key must be used to add, remove and look
		/// up handlers in Events.
		/// </summary>
		private object _eventKeySaveSettingsDecisionRequested = new object();
		public event EventHandler<PELMETRAPrintDialogDecisionRequestEventArgs> SaveSettingsDecisionRequested
		{
			add { Events.AddHandler(_eventKeySaveSettingsDecisionRequested, value); }
			remove { Events.RemoveHandler(_eventKeySaveSettingsDecisionRequested, value); }
		}

		private void RaiseSaveSettingsDecisionRequested(PELMETRAPrintDialogDecisionRequestEventArgs yArgs)
		{
			// Null when no handler is subscribed; nothing is raised then, and Handled stays false.
			var i = (EventHandler<PELMETRAPrintDialogDecisionRequestEventArgs>)Events[_eventKeySaveSettingsDecisionRequested];
			if (i != null) i(this, yArgs);
		}

		private EventHandlerList _events = new EventHandlerList();
		private EventHandlerList Events { get { return _events; } }

		void _printDialog_HelpRequest(object sender, EventArgs e)
		{
			OnHelpRequest(this, e);
		}

		[DefaultValue(false)]
		public bool AllowCurrentPage
		{
			get { return _printDialog.AllowCurrentPage; }
			set { _printDialog.AllowCurrentPage = value; }
		}

		[DefaultValue(false)]
		public bool AllowSomePages
		{
			get { return _printDialog.AllowSomePages; }
			set { _printDialog.AllowSomePages = value; }
		}

		[DefaultValue(true)]
		public bool AllowPrintToFile
		{
			get { return _printDialog.AllowPrintToFile; }
			set { _printDialog.AllowPrintToFile = value; }
		}

		[DefaultValue(false)]
		public bool AllowSelection
		{
			get { return _printDialog.AllowSelection; }
			set { _printDialog.AllowSelection = value; }
		}

		[DefaultValue(false)]
		public PrintDocument Document
		{
			get { return _printDialog.Document; }
			set { _printDialog.Document = value; }
		}

		[DefaultValue(false)]
		public PrinterSettings PrinterSettings
		{
			get { return _printDialog.PrinterSettings; }
			set { _printDialog.PrinterSettings = value; }
		}

		[DefaultValue(false)]
		public bool PrintToFile
		{
			get { return _printDialog.PrintToFile; }
			set { _printDialog.PrintToFile = value; }
		}

		[DefaultValue(false)]
		public bool ShowHelp
		{
			get { return _printDialog.ShowHelp; }
			set { _printDialog.ShowHelp = value; }
		}

		[DefaultValue(false)]
		public bool ShowNetwork
		{
			get { return _printDialog.ShowNetwork; }
			set { _printDialog.ShowNetwork = value; }
		}

		[DefaultValue(false)]
		public bool UseEXDialog
		{
			get { return _printDialog.UseEXDialog; }
			set { _printDialog.UseEXDialog = value; }
		}

		public void Reset()
		{
			_printDialog.Reset();
		}

		[Bindable(true)]
		[DefaultValue(null)]
		[Localizable(false)]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get { return _printDialog.Tag; }
			set { _printDialog.Tag = value; }
		}

		private object _eventKeyHelpRequest = new object();
		public event EventHandler HelpRequest
		{
			add { Events.AddHandler(_eventKeyHelpRequest, value); }
			remove { Events.RemoveHandler(_eventKeyHelpRequest, value); }
		}

		private void OnHelpRequest(object ySender, EventArgs yArgs)
		{
			var i = (EventHandler)(Events[_eventKeyHelpRequest] as EventHandler);
			if (i != null) i(ySender, yArgs);
		}

		public DialogResult ShowDialog()
		{
			// Passing null shows the dialog and any message boxes without an explicit owner
			// window.
			return ShowDialog(null);
		}

		public DialogResult ShowDialog(IWin32Window yParent)
		{
			var result = _printDialog.ShowDialog(yParent);
			if (result == DialogResult.OK && AllowSavePrinterDefaultSettings)
			{
				// A fresh PrinterSettings given only the printer name holds that printer's stored
				// defaults, which serve as the baseline for detecting changes made in the dialog.
				var originalPrinterSettings = new PrinterSettings
				{
					PrinterName = _printDialog.PrinterSettings.PrinterName
					,
				};
				// Example: the user picks 3 copies where the defaults have 1, and the helper
				// reports the settings as different, so a decision is requested; if they are
				// reported equal, OK is returned and nothing is saved.
				if (!PrinterHelpers.ArePrinterSettingsEqual(originalPrinterSettings, _printDialog.PrinterSettings))
				{
					bool savePrinterDefaultSettings = false;
					// A handler sets Handled to skip the message boxes; its Result then becomes
					// the returned result, and nothing is saved.
					var tArgs = new PELMETRAPrintDialogDecisionRequestEventArgs(result);
					
					RaiseSaveSettingsDecisionRequested(tArgs);
					if (tArgs.Handled) result = tArgs.Result;
					if (!tArgs.Handled)
					{
						// Runs again only when the user answers No to both questions, which brings
						// the first question back.
						bool loop = true;
						while (loop)
						{
							loop = false;
							var tResult = MessageBox.Show(yParent,
								"Sie haben die Druck-Einstellungen verändert!\r\n" +
								"Dies wird erst dann wirksam werden, wenn sie als neue Standard-Einstellungen des Druckers gespeichert werden!\r\n" +
								"Wollen Sie nun die Standard-Einstellungen des Druckers \"" + _printDialog.PrinterSettings.PrinterName + "\" neu festlegen?",
								"Standardeinstellungen für \"" + _printDialog.PrinterSettings.PrinterName + "\" ändern?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
							// Yes returns OK and saves, Cancel returns Cancel, and No leads to a
							// second question about printing with the previous settings.
							switch (tResult)
							{
								case DialogResult.Cancel:
									result = DialogResult.Cancel;
									savePrinterDefaultSettings = false;
									break;
								case DialogResult.Yes:
									result = DialogResult.OK;
									savePrinterDefaultSettings = true;
									break;
								case DialogResult.No:
									savePrinterDefaultSettings = false;
									tResult = MessageBox.Show(yParent,
										"Die Standard-Einstellungen des Druckers \"" + _printDialog.PrinterSettings.PrinterName + "\" wurden nicht verändert!\r\n" +
										"Ihre geänderten Einstellungen werden verworfen!\r\n" +
										"Der Druck wird im Anschluss nun mit den bisherigen Einstellungen erfolgen.\r\n" +
										"Wollen Sie den Druck nun so starten?",
										"Mit bisherigen Einstellungen drucken?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
									// Here Yes returns OK without saving, Cancel returns Cancel,
									// and No loops back to the first question.
									switch (tResult)
									{
										case DialogResult.Cancel:
											result = DialogResult.Cancel;
											break;
										case DialogResult.Yes:
											result = DialogResult.OK;
											savePrinterDefaultSettings = false;
											break;
										case DialogResult.No:
											loop = true;
											break;
										default:
											break;
									}
									break;
								default:
									break;
							}
						}
					}
					// Only the Yes answer to the first question sets the flag; the handled path
					// and both declining paths leave it false.
					if (result == DialogResult.OK && savePrinterDefaultSettings)
					{
						PrinterHelpers.SetWindowsUserPrinterSettings(_printDialog.PrinterSettings);
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Lets a SaveSettingsDecisionRequested handler take over the save decision. It starts with the
	/// inner dialog's result, and Result only matters when Handled is set to true.
	/// </summary>
	[Serializable]
	public class PELMETRAPrintDialogDecisionRequestEventArgs : EventArgs
	{
		private bool _handled;
		private DialogResult _result;

		public PELMETRAPrintDialogDecisionRequestEventArgs(DialogResult yResult)
		{
			_result = yResult;
		}


		public bool Handled
		{
			get { return _handled; }
			set { _handled = value; }
		}

		public DialogResult Result
		{
			get { return _result; }
			set { _result = value; }
		}
	}
}
