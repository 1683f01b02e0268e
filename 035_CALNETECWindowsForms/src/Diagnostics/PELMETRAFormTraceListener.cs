/*
 * Shows a top-most window that collects System.Diagnostics Debug output and formatted lines from
 * PELMETRATraceLog in a read-only multi-line text box. A nested TraceListener forwards each Write
 * or WriteLine to AppendTextToBuffer, which may run on any thread and only adds text to a
 * lock-guarded list. A WinForms timer on the UI thread drains that list into the text box and
 * trims old text to stay within the box's MaxLength. The listener is added to Debug.Listeners on
 * load and removed on close. Static members track one instance opened through the
 * ShowFormTraceListener overloads and expose the open state and two option flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.ToolStrips;

using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.TextBoxes;


namespace CALNETEC.Windows.Forms.Diagnostics
{
	public class PELMETRAFormTraceListener : PELMETRAFormWithManagedState
	{
		/// <summary>
		/// Bridges Debug output into the form's buffer; it holds the form only until it is
		/// disposed, after which Write does nothing.
		/// </summary>
		private class MyOwnTraceListener :TraceListener
		{
			private PELMETRAFormTraceListener _form;

			public MyOwnTraceListener (PELMETRAFormTraceListener yForm)
			{
				_form = yForm;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose (disposing);
				_form = null;
			}
		
			/// <summary>
			/// Exceptions are swallowed so that a failure in the window never propagates back into
			/// the code that wrote the trace.
			/// </summary>
			public override void Write(string message)
			{
				try
				{
					if (_form != null)
					{
						_form.AppendTextToBuffer (message);
					}
				}
				catch 
				{
				}
			}

			/// <summary>
			/// Adds the CR-LF line end that Write leaves to the caller; as in Write, any exception
			/// is swallowed.
			/// </summary>
			public override void WriteLine(string message)
			{
				try
				{
					_form.AppendTextToBuffer (message + "\r\n");
				}
				catch 
				{
				}
			}
		}


		/// <summary>
		/// Set true when the listener is hooked up or a ShowFormTraceListener call leaves a tracked
		/// instance, and set false when any instance of this form closes.
		/// </summary>
		private static bool _isOpen;
		[Browsable(false)]
		public static bool IsOpen { get { return _isOpen; } }

		/// <summary>
		/// Toggled only by the options menu in this file; being static, the value survives closing
		/// and reopening, and a new form's menu item copies it into its check mark.
		/// </summary>
		private static bool _displayWMInWndProc;
		[Browsable(false)]
		public static bool DisplayWMInWndProc { get { return _displayWMInWndProc; } }

		private static bool _displayDefinedStackTraces;
		[Browsable(false)]
		public static bool DisplayDefinedStackTraces { get { return _displayDefinedStackTraces; } }

		/// <summary>
		/// The instance tracked by the ShowFormTraceListener overloads; the FormClosed handler
		/// clears it so the next call creates a new form.
		/// </summary>
		private  static PELMETRAFormTraceListener _formTraceListener;

		/// <summary>
		/// Creates and shows the form through FormBase when none is tracked; an existing hidden
		/// form is brought to front without activation, and a visible one is left as it is.
		/// </summary>
		public static void  ShowFormTraceListener() 
		{
			if (_formTraceListener == null) 
			{
				_formTraceListener = FormBase.CreateAndShowFormForRunAsNewApplicationWithSimpleCreateDelegate (delegate() {return new PELMETRAFormTraceListener();}) as PELMETRAFormTraceListener;
				_formTraceListener.FormClosed += new FormClosedEventHandler (_formTraceListener_FormClosed);
			}
			else
			{
				if (_formTraceListener.Visible == false) 
				{
					// do not activate since this is a background-form
					_formTraceListener.PELMETRABringToFrontThreadSafe(false);
				}
			}
			_isOpen = _formTraceListener != null;
		}

		/// <summary>
		/// Removing with a new delegate instance works because delegate equality compares target
		/// and method, so the handler added at creation is the one removed.
		/// </summary>
		private static void _formTraceListener_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (_formTraceListener != null)
			{
				_formTraceListener.FormClosed -= new FormClosedEventHandler (_formTraceListener_FormClosed);
				_formTraceListener = null;
			}
			_isOpen = false;
		}


		/// <summary>
		/// Like the parameterless overload, but Configure sets title and window state before the
		/// first Show; an already tracked form keeps its current title and state.
		/// </summary>
		public static void ShowFormTraceListener (string yTitle, FormWindowState yWindowState)
		{
			if (_formTraceListener == null)
			{
				_formTraceListener = FormBase.CreateFormForRunAsNewApplicationWithSimpleCreateDelegate (delegate() {return new PELMETRAFormTraceListener();}) as PELMETRAFormTraceListener;
				_formTraceListener.Configure (yTitle, yWindowState);
				_formTraceListener.FormClosed += new FormClosedEventHandler (_formTraceListener_FormClosed);
				_formTraceListener.Show();
			}
			else
			{
				if (_formTraceListener.Visible == false)
				{
					// do not activate since this is a background-form
					_formTraceListener.PELMETRABringToFrontThreadSafe(false);
				}
			}
			_isOpen = _formTraceListener != null;
		}

		/// <summary>
		/// Closes through the thread-safe helper; the static reference is only cleared later by the
		/// FormClosed handler.
		/// </summary>
		public static void CloseFormTraceListener ()
		{
			if (_formTraceListener != null)
			{
				_formTraceListener.PELMETRACloseThreadSafe();
			}
		}

		private delegate void ConfigureDelegate(string yText, FormWindowState yWindowState);
		/// <summary>
		/// Re-enters itself on the UI thread through Invoke when called from another thread, since
		/// Text and WindowState must be set on the thread that owns the window.
		/// </summary>
		public	void Configure(string yText, FormWindowState yWindowState)
		{
			if (InvokeRequired) 
			{ 
				Invoke (new ConfigureDelegate(Configure), yText, yWindowState); 
				return; 
			}
			Text = yText;
			WindowState = yWindowState;
		}

		/// <summary>
		/// Lines waiting for the next timer tick; added from any thread and drained on the UI
		/// thread, both under _syncRoot.
		/// </summary>
		private	List<string> _listMessages = new List<string>();
		private	object _syncRoot = new object();
		/// <summary>
		/// While false, AppendTextToBuffer drops incoming text instead of queuing it, so output
		/// written during a pause is lost rather than shown later.
		/// </summary>
		private	bool _autoRefresh = true;

		private PELMETRAToolStrip tsMain;
		private System.ComponentModel.IContainer components;
		private PELMETRAToolStripButton		tsbAutoRefresh;
		private PELMETRAToolStripButton		tsbClearList;
		private PELMETRAToolStripButton		tsbCopyClipboard;
		private PELMETRAToolStripTopMostButton tsbTopMost;
		private PELMETRAMenuItem				miOptions;

		public PELMETRAFormTraceListener()
		{
			InitializeComponent();
			// Toolbar, icon, context menu and trace listener are built only in run mode; otherwise
			// only the designer-created text box and timer exist.
			if (CALNETECRunMode.Active)
			{
				Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.DIAGNOSTICS.DebugLog);
				tsMain	= new PELMETRAToolStrip();
				tsMain.AutoFocusOnMouseEnter = E2KGUIManager.GUISettings.EditForms.ActivateFormOnFirstTSBClick;
				tsMain.GripStyle = ToolStripGripStyle.Hidden;
				tsMain.MinimumSize = new Size(24, 24);
				tsMain.Dock	= DockStyle.Top;
				//
				tsbAutoRefresh	= tsMain.PELMETRAAddButton("TIMER", "Aktiv...", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.TIMER.StopWatchRefresh, "Hier klicken, um zu pausieren");
				tsbAutoRefresh.Checked = _autoRefresh;
				tsbClearList	= tsMain.PELMETRAAddButton("CLEARLIST", "Alles löschen", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.LISTVIEW.ClearList, "Ausgabe löschen.");
				tsbCopyClipboard	= tsMain.PELMETRAAddButton("COPYCLIPBOARD", "Kopieren", ToolStripItemDisplayStyle.ImageAndText, PELMETRAImageNames.EDIT.Copy, "Text ins Clipboard kopieren");
				//
				miOptions = new PELMETRAMenuItem ("OPTIONS", "Options", Shortcut.None, PELMETRAImageNames.COMMON.Options, PELMETRASeparator.No, "");
				// Window-Messages in WndProc aktivieren
				miOptions.PELMETRAAddItem ("DISPLAYWMINWNDPROC", "Window-Messages in WndProc aktivieren(MAINFORM)", Shortcut.None, "", PELMETRASeparator.No, "").Checked = _displayWMInWndProc;
				// Displays trace of stackbuilder for manually defined traces
				miOptions.PELMETRAAddItem ("DISPLAYSTACKTRACES", "Alle definierten StackTraces ausgeben", Shortcut.None, "", PELMETRASeparator.No, "").Checked = _displayDefinedStackTraces;
				miOptions.PELMETRAMenuItemClicked += new PELMETRAMenuItemClickedEventHandler(miOptions_PELMETRAMenuItemClicked);
				tsMain.PELMETRAAddItem(miOptions.PELMETRACreateToolStripButton (ToolStripItemDisplayStyle.ImageAndText, PELMETRASeparator.No));
				//
				tsbTopMost = new PELMETRAToolStripTopMostButton (this, true);
				tsbTopMost.Alignment = ToolStripItemAlignment.Right;
				tsMain.PELMETRAAddItem (tsbTopMost);
				//
				tsMain.PELMETRAItemClicked += new ToolStripItemClickedEventHandler (tsMain_PELMETRAItemClicked);
				Controls.Add(tsMain);
				if (CALNETECRunMode.Active)
				{
					PELMETRAEditTextContextMenu = new PELMETRAContextMenuEditText(PELMETRAComponents);
					PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents (txtDebugTrace, true);
					// The text box's MaxLength caps the shown text; a third of it is trimmed extra
					// on overflow, leaving headroom before the next trim is needed.
					_maxLength = txtDebugTrace.MaxLength;
					_clipOvershoot = _maxLength / 3;
					// Created here but only added to Debug.Listeners in OnLoad.
					_traceListener = new MyOwnTraceListener (this);
				}
			}
		}

		/// <summary>
		/// Flips the static option named by the clicked item and mirrors it in the check mark;
		/// other item names are ignored.
		/// </summary>
		private void miOptions_PELMETRAMenuItemClicked (object sender, PELMETRAMenuItemClickedEventArgs e)
		{
			switch (e.ClickedItem.Name)
			{
				case "DISPLAYWMINWNDPROC":
					_displayWMInWndProc = !_displayWMInWndProc;
					e.ClickedItem.Checked = _displayWMInWndProc;
					break;
				case "DISPLAYSTACKTRACES":
					_displayDefinedStackTraces = !_displayDefinedStackTraces;
					e.ClickedItem.Checked = _displayDefinedStackTraces;
					break;
			}
		}

		#region Dispose

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			// Disposing the listener nulls its form reference, so late Debug writes no longer
			// reach this form.
			if (_traceListener != null)
				_traceListener.Dispose ();
			_traceListener = null;
			base.Dispose( disposing );
		}

		#endregion

		#region Code zur Unterstützung des Designers

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timerAppendMessageLines = new System.Windows.Forms.Timer(this.components);
			this.txtDebugTrace = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAMultiLineTextBox ();
			this.SuspendLayout();
			// 
			// timerAppendMessageLines
			// 
			this.timerAppendMessageLines.Enabled = true;
			this.timerAppendMessageLines.Tick += new System.EventHandler(this.timerAppendMessageLines_Tick);
			// 
			// txtDebugTrace
			// 
			this.txtDebugTrace.BackColor = System.Drawing.Color.White;
			this.txtDebugTrace.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtDebugTrace.HideSelection = false;
			this.txtDebugTrace.Location = new System.Drawing.Point(0, 0);
			this.txtDebugTrace.Name = "txtDebugTrace";
			this.txtDebugTrace.ReadOnly = true;
			this.txtDebugTrace.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtDebugTrace.Size = new System.Drawing.Size(714, 572);
			this.txtDebugTrace.TabIndex = 1;
			// 
			// PELMETRAFormTraceListener
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(714, 572);
			this.Controls.Add(this.txtDebugTrace);
			this.Name = "PELMETRAFormTraceListener";
			this.Text = "CALNETEC - Debug-TraceListener";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private MyOwnTraceListener _traceListener;

		/// <summary>
		/// Lets OnFormClosed remove the listener only when OnLoad has added it.
		/// </summary>
		private bool _traceListenerHookedUp;

		#region Actual overrides
	
		/// <summary>
		/// 	We hook up the listener that we created in the constructor.
		/// </summary>
		private void HookUpListener ()
		{
			// Debug.Listeners is shared by the whole process, so from here on Debug writes from
			// any thread reach AppendTextToBuffer.
			Debug.Listeners.Add (_traceListener);
			_traceListenerHookedUp = true;
			_isOpen = true;
		}

		private void UnhookListener ()
		{
			Debug.Listeners.Remove (_traceListener);
			_traceListenerHookedUp = false;
		}

		/// <summary>
		/// 	Called when the form has finished loading.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			HookUpListener ();
		}

		/// <summary>
		/// 	Called when the form is closed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (_traceListenerHookedUp)
			{
				UnhookListener ();
			}
			_isOpen = false;
		}

		#endregion
		/// <summary>
		/// CLEARLIST empties only the text box; lines already queued still appear on the next tick,
		/// unlike PELMETRAClearMessages, which drops them too.
		/// </summary>
		private void tsMain_PELMETRAItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			switch (e.ClickedItem.Name)
			{
				case "COPYCLIPBOARD":
					CALNETEC.Windows.Forms.ClipBoard.PELMETRAClipBoard.SetText(txtDebugTrace.Text);
					break;
				case "CLEARLIST":
					txtDebugTrace.Clear();
					break;
				case "TIMER":
					_autoRefresh = !_autoRefresh;
					tsbAutoRefresh.Checked = _autoRefresh;
					tsbAutoRefresh.Text = _autoRefresh ? "Aktiv..." : "Pausiert!";
					tsbAutoRefresh.ImageKeyName = _autoRefresh ? PELMETRAImageNames.TIMER.StopWatchRefresh : PELMETRAImageNames.TIMER.StopWatchStop;
					break;
			}
		}

		//
		// public - Methods
		//
		public	void AppendTextToBuffer(string yText)
		{
			// When paused, text is discarded here, not queued.
			if(_autoRefresh) 
			{
				lock (_syncRoot)
				{
					_listMessages.Add(yText);
				}
			}
		}
		/// <summary>
		/// Queues one formatted line, as written by <see cref="PELMETRATraceLog"/>.
		/// </summary>
		public void PELMETRAAddMessage(string yFormat, params object[] args)
		{
			// Formats with the caller's arguments and ends with CR-LF, so each call shows as its
			// own line.
			AppendTextToBuffer(PELMETRAStringHelpers.Format(yFormat, args) + "\r\n");
		}

		/// <summary>
		/// Drops the queued lines and clears the text shown; may be called from any thread.
		/// </summary>
		public void PELMETRAClearMessages()
		{
			lock (_syncRoot)
			{
				_listMessages.Clear();
			}
			if (InvokeRequired)
				Invoke(new MethodInvoker(txtDebugTrace.Clear));
			else
				txtDebugTrace.Clear();
		}

		/// <summary>
		/// Runs on the UI thread from the timer that InitializeComponent enables, moving all queued
		/// lines into the text box in one update.
		/// </summary>
		private void timerAppendMessageLines_Tick( object sender, EventArgs e)
		{
			// While the edit context menu is open the text is left unchanged; queued lines wait
			// for a later tick.
			if (PELMETRAEditTextContextMenu != null && PELMETRAEditTextContextMenu.Visible)
			{
				// we do not refresh if a context is open
				return;
			}
			try
			{
				string[] lines = null;
				// The unlocked Count check only skips taking the lock when nothing seems queued;
				// the check is repeated under the lock before copying.
				if(_listMessages.Count > 0) 
				{
					lock (_syncRoot)
					{
						if(_listMessages.Count > 0) 
						{
							lines = _listMessages.ToArray();
						}
						// Copying and clearing under one lock keeps a line added by another thread
						// between the two steps from being lost.
						_listMessages.Clear();
					}
				}
				if (lines != null)
				{
					System.Text.StringBuilder	sb = new System.Text.StringBuilder();
					foreach(string line in lines)
					{
						sb.Append(line);
					}
					// With MaxLength 30000 the overshoot is 10000: if the box holds 25000 chars
					// and 8000 arrive, the 33000 combined chars are cut from index 13000, keeping
					// the newest 20000.
					if(txtDebugTrace.TextLength + sb.Length > _maxLength) 
					{
						// When the new text alone exceeds MaxLength, all old text is dropped: with
						// 40000 new chars the first 20000 are removed and the last 20000 shown.
						if(sb.Length > _maxLength) 
						{
							txtDebugTrace.SetTextProgrammatically(sb.Remove(0, (sb.Length - _maxLength + _clipOvershoot)).ToString() );
						}
						else 
						{
							string that = txtDebugTrace.Text + sb.ToString();
							txtDebugTrace.SetTextProgrammatically(that.Substring( that.Length - _maxLength + _clipOvershoot ) );
						}
					}
					else 
					{
						// Under the limit, the text is appended without rewriting the box.
						txtDebugTrace.AppendTextProgrammatically(sb.ToString() );
					}
				}
			}
			catch {}
		}
		private PELMETRAMultiLineTextBox txtDebugTrace;
		#region private members
	
		/// <summary>
		/// Edit context menu on the text box; the timer checks its Visible state to hold back
		/// refreshing.
		/// </summary>
		[Browsable(false)]
		public PELMETRAContextMenuEditText	PELMETRAEditTextContextMenu;
		private int		_clipOvershoot;
		private int		_maxLength;
		private System.Windows.Forms.Timer timerAppendMessageLines;

		#endregion
	}
}
