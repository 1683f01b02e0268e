/*
 * Provides a header strip for a diagnose log list: a topmost toggle, an auto-refresh state label,
 * and refresh, clear and filter-reset labels whose clicks go to an optional list control. The
 * auto-refresh timer is created on first use. While active, each tick stops the timer, raises
 * PELMETRARefreshTimerTick and starts it again, so the next tick is timed from the end of the
 * handlers. Which labels show depends on whether a list control was passed in and on the parent
 * form, and this is worked out again when the strip gets a parent. Timer start, timer stop and the
 * state label update are all moved onto the UI thread first.
 */
#pragma warning disable IDE1006 // Benennungsstile

using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.ListControls
{
	public class PELMETRADiagnoseLogHeaderLabelStrip : PELMETRALabelStrip
	{
		#region Variables

		private PELMETRAStateLabel slblTimerAutoRefresh;
		private System.Windows.Forms.Timer timerRefresh;
		#region Events
		/// <summary>
		/// Key for this instance's entry in the control's Events list; add, remove, the hook check
		/// and the raise all use this same object.
		/// </summary>
		object _eventKeyPELMETRARefreshTimerTick = new object();

		/// <summary>
		/// Fires on each tick of the refresh timer while it is active
		/// </summary>
		[Category("PELMETRADiagnoseLogHeaderLabelStrip")]
		public event System.EventHandler PELMETRARefreshTimerTick
		{
			add    {this.Events.AddHandler(_eventKeyPELMETRARefreshTimerTick, value);}
			remove {this.Events.RemoveHandler(_eventKeyPELMETRARefreshTimerTick, value);}
		}
		/// <summary>
		/// True once at least one handler is attached under the key, so derived strips can skip
		/// work nobody listens to.
		/// </summary>
		protected bool IsHookedPELMETRARefreshTimerTick()
		{
			return (this.Events[_eventKeyPELMETRARefreshTimerTick] != null);
		}
		void RaisePELMETRARefreshTimerTick(object ySender, System.EventArgs yArgs)
		{
			System.EventHandler eventHandler = this.Events[_eventKeyPELMETRARefreshTimerTick] as System.EventHandler;
			if (eventHandler != null)
			{
				eventHandler(ySender, yArgs);
			}
		}
		#endregion
		#endregion

		#region Statics
		#region Labels
		public const string NAME_TIMER_AUTO_REFRESH = "TIMER_AUTO_REFRESH";
		public const string NAME_REFRESH_LIST = "REFRESH_LIST";
		public const string NAME_CLEAR_LIST = "CLEAR_LIST";
		public const string NAME_CLEAR_FILTER = "CLEAR_FILTER";
		#endregion
		#endregion

		#region Properties
		#region RefreshTimerActive

		/// <summary>
		/// Starts as true, yet no timer runs until SetRefreshTimer is called, because only it and
		/// the tick handler start the timer.
		/// </summary>
		bool _timerRefreshActive = true;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RefreshTimerActive
		{
			get {return _timerRefreshActive;}
		}
		/// <summary>
		/// A zero or negative interval keeps the current one: SetRefreshTimer(true) after
		/// construction keeps 100 ms, while SetRefreshTimer(true, 500) switches to 500. Turning the
		/// flag off does not stop a running timer here; the next tick stops it and, seeing the flag
		/// false, neither raises the event nor restarts.
		/// </summary>
		public void SetRefreshTimer(bool yActive, int yInterval = 0)
		{
			_timerRefreshActive = yActive;
			if (yInterval > 0)
			{
				_timerRefreshInterval = yInterval;
			}

			XRefreshTimerActive();
			StartRefreshTimer();
		}

		int _timerRefreshInterval = 100;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RefreshTimerInterval
		{
			get {return _timerRefreshInterval;}
			set {_timerRefreshInterval = value;}
		}
		private void XRefreshTimerActive()
		{
			// Invoke blocks until this same method has run on the UI thread, and then this call
			// returns without touching the label itself.
			if (this.InvokeRequired)
			{
				// Control aus Sicht des Userinterface-Threads aktualisieren
				this.Invoke(new MethodInvoker(XRefreshTimerActive));
				return;
			}
			#region Process
			slblTimerAutoRefresh.Checked = _timerRefreshActive;
			#endregion Process
		}
		/// <summary>
		/// Creates the timer on first access and attaches the tick handler once; Dispose later
		/// detaches that same handler.
		/// </summary>
		private System.Windows.Forms.Timer TimerRefreshJIT
		{
			get
			{
				if (timerRefresh == null)
				{
					timerRefresh = new Timer();
					timerRefresh.Tick += new EventHandler(timerRefresh_Tick);
				}
				return timerRefresh;
			}
		}
		private void StartRefreshTimer()
		{
			if (this.InvokeRequired)
			{
				// Control aus Sicht des Userinterface-Threads aktualisieren
				this.Invoke(new MethodInvoker(StartRefreshTimer));
				return;
			}
			#region Process
			// The interval is set again on every start, so a changed RefreshTimerInterval takes
			// effect at the next restart.
			TimerRefreshJIT.Interval = RefreshTimerInterval;
			if (_timerRefreshActive)
			{
				TimerRefreshJIT.Start();
			}
			#endregion Process
		}
		private void StopRefreshTimer()
		{
			if (this.InvokeRequired)
			{
				// Control aus Sicht des Userinterface-Threads aktualisieren
				this.Invoke(new MethodInvoker(StopRefreshTimer));
				return;
			}
			#region Process
			TimerRefreshJIT.Stop();
			#endregion Process
		}
		private void timerRefresh_Tick(object sender, EventArgs e)
		{
			// Stopping first and restarting only after the handlers return means ticks don't queue
			// up: with 100 ms and a 300 ms handler, raises come about 400 ms apart.
			StopRefreshTimer();
			if (_timerRefreshActive)
			{
				RaisePELMETRARefreshTimerTick(this, EventArgs.Empty);
				StartRefreshTimer();
			}
		}

		#endregion

		public Labels.PELMETRAStateLabel LBL_TimerAutoRefresh
		{
			get {return slblTimerAutoRefresh;}
		}

		private Labels.PELMETRALabel lblRefreshList;
		public Labels.PELMETRALabel LBL_RefreshList
		{
			get {return lblRefreshList;}
		}

		private Labels.PELMETRALabel lblClearList;
		public Labels.PELMETRALabel LBL_ClearList
		{
			get {return lblClearList;}
		}

		private Labels.PELMETRALabel lblResetFilter;
		public Labels.PELMETRALabel LBL_ResetFilter
		{
			get {return lblResetFilter;}
		}

		private Labels.PELMETRAStateLabelTopMost lblTopMost;
		#endregion

		#region CTOR
		PELMETRAListControl _listControl;
		public PELMETRADiagnoseLogHeaderLabelStrip(PELMETRAListControl yListControl, string yName) : this()
		{
			this.Name = yName;
			_listControl = yListControl;
			XShowLabelsVisible();
		}
		public PELMETRADiagnoseLogHeaderLabelStrip(string yName) : this()
		{
			this.Name = yName;
			XShowLabelsVisible();
		}
		void XShowLabelsVisible()
		{
			// The topmost toggle shows only on a strip hosted in a form and without a list
			// control; in the constructors the strip has no parent yet, so OnParentChanged repeats
			// this check.
			lblTopMost.Visible = (ParentForm != null && _listControl == null);
			slblTimerAutoRefresh.Visible = false;
			// Refresh and clear are shown only with a list control, since the click handler can
			// forward them only to one.
			lblRefreshList.Visible = (_listControl != null);
			lblClearList.Visible = (_listControl != null);
			lblResetFilter.Visible = false;
		}

		/// <summary>
		/// Builds every label; the switch in OnPELMETRALabelClicked matches clicks against these
		/// same name constants.
		/// </summary>
		public PELMETRADiagnoseLogHeaderLabelStrip() : base()
		{
			lblTopMost = PELMETRAAddLabelTopMost(true, NAME_TOPMOST);

			slblTimerAutoRefresh = PELMETRAAddStateLabel(NAME_TIMER_AUTO_REFRESH,
					"Pausiert!",	"Aktiv...",	true, PELMETRAImageNames.TIMER.StopWatchPause, PELMETRAImageNames.TIMER.StopWatchRefresh, 
					"Automatisch aktualisieren", "", true, PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText); 
			lblRefreshList = PELMETRAAddLabel(NAME_REFRESH_LIST, 
								"Aktualisieren", PELMETRAImageNames.VIEW.Refresh, 
										"Jetzt aktualisieren", "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
			lblClearList = PELMETRAAddLabel(NAME_CLEAR_LIST, 
								"Alles löschen", PELMETRAImageNames.LISTVIEW.ClearList,
									"Alles löschen ", "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
			lblResetFilter = PELMETRAAddLabel(NAME_CLEAR_FILTER, 
								"Zurücksetzen", PELMETRAImageNames.FILTER.FilterDelete,
									"Filter zurücksetzen", "", true, PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
		}
		#endregion

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			if (this.Parent != null)
			{
				XShowLabelsVisible();
			}

		}

		protected override void Dispose(bool disposing)
		{
			// Drops the list control reference, and tears down the timer only if TimerRefreshJIT
			// ever created it.
			_listControl = null;

			if (timerRefresh != null)
			{
				timerRefresh.Tick -= new EventHandler(timerRefresh_Tick);
				timerRefresh.Dispose();
				timerRefresh = null;
			}


			base.Dispose(disposing);
		}

		protected override void OnPELMETRALabelClicked(PELMETRALabelStripEventArgs e)
		{
			base.OnPELMETRALabelClicked (e);

			// The auto-refresh label flips the timer flag; refresh and clear go to the list
			// control when one is present; CLEAR_FILTER and any other name fall to default and do
			// nothing here.
			switch (e.Name)
			{
				case NAME_TIMER_AUTO_REFRESH:
					SetRefreshTimer(!RefreshTimerActive); 
					break;
				case NAME_REFRESH_LIST:
					if (_listControl != null)
					{
						_listControl.PELMETRARefreshList(NAME_REFRESH_LIST);
					}
					break;
				case NAME_CLEAR_LIST:
					if (_listControl != null)
					{
						_listControl.PELMETRAClearList();
					}
					break; 
				default:
					break;
			}
		}
	}

#pragma warning restore IDE1006 // Benennungsstile
}
