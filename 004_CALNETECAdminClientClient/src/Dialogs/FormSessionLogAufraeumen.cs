/*
 * Deletes CoreAdmin session log entries up to a chosen date by calling the client's
 * CoreAdminConfigurationService off the UI thread while the dialog shows progress. Each date
 * change starts timerCheck, whose tick validates the date, sets _datumOK, shows a warning and
 * enables the start button. A click runs PerformAufraeumen asynchronously; the service call gets a
 * MyOwnProgressSink through which an IProgress object can be handed back, and timerProgress polls
 * that object every 500 ms. The _running flag switches the panels, blocks a second start and keeps
 * the form open until the call ends, after which a message box reports the outcome and the dialog
 * closes.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.AdminClient.Remoting;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Dialog zum Aufräumen des zetrales-CoreAdmin-SessionLog.
	/// </summary>
	public class FormSessionLogAufraeumen : Form
	{
		#region Member
		/// <summary>
		/// Set on the UI thread by the click and cleared by the worker in its finally block; read
		/// by both timers and by OnClosing.
		/// </summary>
		private bool _running = false;
		/// <summary>
		/// True only after timerCheck_Tick accepted a date; it alone decides whether the start
		/// button is enabled.
		/// </summary>
		private bool _datumOK = false;
		private AdministrationClient _client;
		/// <summary>
		/// Starts as a local Progress so timerProgress has an object to read before SetProgress
		/// replaces it.
		/// </summary>
		private IProgress _progress = new Progress();
		#endregion

		#region Designer
		private System.ComponentModel.IContainer components = null;

		private CALNETEC.Windows.Forms.AutoSizeLabel aslInfo;
		private System.Windows.Forms.Panel panDatum;
		private CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown dddDatum;
		private System.Windows.Forms.Label lbDatum;
		private System.Windows.Forms.Label aslWarning;
        private System.Windows.Forms.Button btAufraeumen;
        private System.Windows.Forms.Panel panButton;
        private System.Windows.Forms.Panel panProgress;
        private System.Windows.Forms.Timer timerCheck;
        private System.Windows.Forms.Timer timerProgress;
        private System.Windows.Forms.Label lbProgressStatus;
        private System.Windows.Forms.ProgressBar progressBar;
		#endregion

		#region Initialisierung
		/// <summary>
		/// Konstruktor.
		/// </summary>
		public FormSessionLogAufraeumen(AdministrationClient yClient)
		{
			_client = yClient;

			InitializeComponent();
		}

		/// <summary>
		/// Controls aktivieren/deaktivieren
		/// </summary>
		private void XAbleControls()
		{
			// Called from both the UI thread and the worker; from the worker Invoke marshals the
			// call synchronously, so the worker waits until the controls are updated.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(XAbleControls));
				return;
            }

            panButton.Visible = !_running;
            panProgress.Visible = _running;
            btAufraeumen.Enabled = _datumOK;
		}

		/// <summary>
		/// Keeps the last accepted date even after a later entry is rejected; the button is
		/// disabled then, so the stale value is not used.
		/// </summary>
		private DateTime _parsedDatum = DateTime.MinValue;
		/// <summary>
		/// Prüft, ob ein gültiges Datum angegeben wurde
		/// </summary>
		private void timerCheck_Tick(object sender, EventArgs e)
		{
			// wird nach Eingebe eines Datums aufgerufen
			timerCheck.Stop();

			string warning = "Geben Sie bitte ein gültiges Datum ein!";
			_datumOK = false;

			DateTime _date = dddDatum.DateValue;
			if (DataHelpers.IsNonNeutralBisDatum(_date))
			{
				_parsedDatum = _date;

				// A date three years back is accepted but warned about, one ten years back passes
				// with no warning.
				if (DateTime.Now.AddYears(-7) < _date)
					warning = "Es wird empfohlen, zumindest die SessionLog-Einträge der letzten 7 Jahre aufzuheben!";
				else
					warning = "";

				_datumOK = true;
			}
			this.aslWarning.Text = warning;

			XAbleControls();	
		}
		#endregion

		#region Aufräumen
		/// <summary>
		/// Button anklicken: Löschvorgang an Thread übergeben
		/// </summary>
		private void btAufraeumen_Click(object sender, EventArgs e)
		{
			// Guards against a second click; setting _running first switches the panels before the
			// worker starts.
			if (_running)
				return;
			_running = true;
			XAbleControls();

			// Delegate BeginInvoke runs the cleanup on a pool thread; EndInvoke is never called,
			// so the method must report its own result and errors.
			new MethodInvoker(this.PerformAufraeumen).BeginInvoke(null, null);
		}

		/// <summary>
		/// Diese Funktion wird während des Aufräumens laufend aufgerufen
		/// und aktualisiert den Fortschrittsbalken.
		/// </summary>
		private void timerProgress_Tick(object sender, EventArgs e)
		{
			if (_running)
			{
				this.lbProgressStatus.Text = _progress.Status;
                // The progress bar's Maximum is 1000, so a PercentDouble of 42.5 becomes 425.
                this.progressBar.Value = Convert.ToInt32(_progress.PercentDouble * 10.0);
			}
		}

		/// <summary>
		/// Aufruf des Aufräumens
		/// </summary>
		private void PerformAufraeumen()
		{
			_running = true;
			bool result = false;

			_progress.Status = "Aufräumen wird gestartet...";
			XAbleControls();
            
			// Collects exceptions both from the service, which receives it, and from the local
			// catch below.
			ExceptionListener listener = new ExceptionListener("PerformAufraeumen");
			try
			{
				// Disposing the sink when the call returns drops its reference to this form.
				using (MyOwnProgressSink yProgressSink = new MyOwnProgressSink(this))
					result = this._client.CoreAdminConfigurationService.CleanupSessionLogEntries(_parsedDatum, yProgressSink, listener);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				// Cleared before any message is queued, so OnClosing lets the later Close calls
				// through.
				_running = false;
				this.XAbleControls();
			}

			if (listener.HasCatchedExceptions)
			{
                // Posted to MainForm so the box runs on the UI thread and is owned by the main
                // window while the worker finishes without waiting.
                MethodInvoker proKomotMitHohenAbstraktionskosten = new MethodInvoker(delegate()
                {
                    MessageBox.Show(_client.MainForm, "Fehler beim Aufräumen:\r\n" +
                        listener.GetMessagesLinesOfCatchedExceptions(true), "Es ist ein Fehler aufgetreten",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    this.Close();
                } );
                _client.MainForm.BeginInvoke(proKomotMitHohenAbstraktionskosten);
			}
			else
            {
				if (result)
                {
                    MethodInvoker invOderWasSonst = new MethodInvoker(delegate()
                    {
                        MessageBox.Show(_client.MainForm, "Aufräumen erfolgreich durchgeführt!", "Erfolgreich",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.Close();
                    }   );
                    _client.MainForm.BeginInvoke(invOderWasSonst);
				}
				else
					this.BeginInvoke(new MethodInvoker(this.Close));
			}
		}
		#endregion

        /// <summary>
        /// Schließen des Dialogs: während Ablauf des Aufräumvorganges muss
        /// das Schließen verhindert werden.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            
            // Checked after base.OnClosing, so this refusal overrides whatever other handlers set.
            if (_running)
            {
                MessageBox.Show(this, "Der Vorgang läuft noch und kann nicht abgebrochen werden!", "Vorgang läuft",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        #region Progress-Sink
        /// <summary>
        /// Eine IProgressSink-Implementierung zur Zuweisung
        /// des IProgress-Objektes: IProgress wird verwendet, um den
        /// Fortschritt anzuzeigen.
        /// </summary>
        private class MyOwnProgressSink : MarshalByRefWithLifetimeManagement, IProgressSink
        {
            private FormSessionLogAufraeumen _parent;

            public MyOwnProgressSink(FormSessionLogAufraeumen yParent)
            {
                this._parent = yParent;
            }

            protected override void Dispose(bool yInDispose)
            {
                base.Dispose(yInDispose);
                this._parent = null;
            }

            public void SetProgress(IProgress yProgress)
            {
                // Replaces the object timerProgress reads, so later ticks show the service's
                // status and percentage.
                this._parent._progress = yProgress;
            }
        }
        #endregion

        #region Ereignisse
        /// <summary>
        /// Ereignis: Datum wurde geändert: Wert prüfen über Timer.
        /// </summary>
        private void dddDatum_DateValueChanged(object sender, CALNETEC.Windows.Forms.DropDowns.DateValueEventArgs e)
        {
            // The tick stops the timer again, so one validation runs after each change instead of
            // inside the event.
            this.timerCheck.Start();
        }
        #endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSessionLogAufraeumen));
			this.aslInfo = new CALNETEC.Windows.Forms.AutoSizeLabel();
			this.panDatum = new System.Windows.Forms.Panel();
			this.dddDatum = new CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown();
			this.lbDatum = new System.Windows.Forms.Label();
			this.aslWarning = new System.Windows.Forms.Label();
			this.btAufraeumen = new System.Windows.Forms.Button();
			this.panButton = new System.Windows.Forms.Panel();
			this.panProgress = new System.Windows.Forms.Panel();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lbProgressStatus = new System.Windows.Forms.Label();
			this.timerCheck = new System.Windows.Forms.Timer(this.components);
			this.timerProgress = new System.Windows.Forms.Timer(this.components);
			this.panDatum.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dddDatum)).BeginInit();
			this.panButton.SuspendLayout();
			this.panProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// aslInfo
			// 
			this.aslInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.aslInfo.Lines = new string[] {
        "Diese Funktion löscht sämtliche CoreAdmin-SessionLog Einträge von Beginn an bis" +
        " zum angegebenen Datum."};
			this.aslInfo.Location = new System.Drawing.Point(8, 8);
			this.aslInfo.Name = "aslInfo";
			this.aslInfo.Size = new System.Drawing.Size(599, 14);
			this.aslInfo.TabIndex = 0;
			this.aslInfo.Text = "Diese Funktion löscht sämtliche CoreAdmin-SessionLog Einträge von Beginn an bis " +
    "zum angegebenen Datum.";
			// 
			// panDatum
			// 
			this.panDatum.AutoSize = true;
			this.panDatum.Controls.Add(this.dddDatum);
			this.panDatum.Controls.Add(this.lbDatum);
			this.panDatum.Dock = System.Windows.Forms.DockStyle.Top;
			this.panDatum.Location = new System.Drawing.Point(8, 22);
			this.panDatum.Name = "panDatum";
			this.panDatum.Size = new System.Drawing.Size(599, 30);
			this.panDatum.TabIndex = 1;
			// 
			// dddDatum
			// 
			this.dddDatum.Location = new System.Drawing.Point(47, 6);
			this.dddDatum.Name = "dddDatum";
			this.dddDatum.Size = new System.Drawing.Size(100, 21);
			this.dddDatum.TabIndex = 1;
			this.dddDatum.DateValueChanged += new CALNETEC.Windows.Forms.DropDowns.DateValueEventHandler(this.dddDatum_DateValueChanged);
			// 
			// lbDatum
			// 
			this.lbDatum.AutoSize = true;
			this.lbDatum.Location = new System.Drawing.Point(0, 9);
			this.lbDatum.Name = "lbDatum";
			this.lbDatum.Size = new System.Drawing.Size(41, 13);
			this.lbDatum.TabIndex = 0;
			this.lbDatum.Text = "Datum:";
			// 
			// aslWarning
			// 
			this.aslWarning.Dock = System.Windows.Forms.DockStyle.Top;
			this.aslWarning.ForeColor = System.Drawing.Color.DarkRed;
			this.aslWarning.Location = new System.Drawing.Point(8, 52);
			this.aslWarning.Name = "aslWarning";
			this.aslWarning.Size = new System.Drawing.Size(599, 13);
			this.aslWarning.TabIndex = 2;
			// 
			// btAufraeumen
			// 
			this.btAufraeumen.Enabled = false;
			this.btAufraeumen.Location = new System.Drawing.Point(3, 3);
			this.btAufraeumen.Name = "btAufraeumen";
			this.btAufraeumen.Size = new System.Drawing.Size(230, 23);
			this.btAufraeumen.TabIndex = 3;
			this.btAufraeumen.Text = "Aufräumen starten";
			this.btAufraeumen.UseVisualStyleBackColor = true;
			this.btAufraeumen.Click += new System.EventHandler(this.btAufraeumen_Click);
			// 
			// panButton
			// 
			this.panButton.AutoSize = true;
			this.panButton.Controls.Add(this.btAufraeumen);
			this.panButton.Dock = System.Windows.Forms.DockStyle.Top;
			this.panButton.Location = new System.Drawing.Point(8, 65);
			this.panButton.Name = "panButton";
			this.panButton.Size = new System.Drawing.Size(599, 29);
			this.panButton.TabIndex = 4;
			// 
			// panProgress
			// 
			this.panProgress.AutoSize = true;
			this.panProgress.Controls.Add(this.progressBar);
			this.panProgress.Controls.Add(this.lbProgressStatus);
			this.panProgress.Dock = System.Windows.Forms.DockStyle.Top;
			this.panProgress.Location = new System.Drawing.Point(8, 94);
			this.panProgress.Name = "panProgress";
			this.panProgress.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			this.panProgress.Size = new System.Drawing.Size(599, 46);
			this.panProgress.TabIndex = 5;
			// 
			// progressBar
			// 
			this.progressBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.progressBar.Location = new System.Drawing.Point(0, 23);
			this.progressBar.Maximum = 1000;
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(599, 23);
			this.progressBar.TabIndex = 1;
			// 
			// lbProgressStatus
			// 
			this.lbProgressStatus.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbProgressStatus.Location = new System.Drawing.Point(0, 10);
			this.lbProgressStatus.Name = "lbProgressStatus";
			this.lbProgressStatus.Size = new System.Drawing.Size(599, 13);
			this.lbProgressStatus.TabIndex = 0;
			this.lbProgressStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// timerCheck
			// 
			this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);
			// 
			// timerProgress
			// 
			this.timerProgress.Enabled = true;
			this.timerProgress.Interval = 500;
			this.timerProgress.Tick += new System.EventHandler(this.timerProgress_Tick);
			// 
			// FormSessionLogAufraeumen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(615, 145);
			this.Controls.Add(this.panProgress);
			this.Controls.Add(this.panButton);
			this.Controls.Add(this.aslWarning);
			this.Controls.Add(this.panDatum);
			this.Controls.Add(this.aslInfo);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormSessionLogAufraeumen";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Text = "CoreAdmin-SessionLog aufräumen";
			this.panDatum.ResumeLayout(false);
			this.panDatum.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dddDatum)).EndInit();
			this.panButton.ResumeLayout(false);
			this.panProgress.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
