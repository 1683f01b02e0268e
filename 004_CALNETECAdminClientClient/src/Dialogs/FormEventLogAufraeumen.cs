/*
 * Lets the user delete CoreAdmin event log entries up to a chosen date, optionally filtered by
 * source and category, by calling _client.CoreAdminConfigurationService, and lets them count those
 * entries first. Edits to the date and filters start timerCheck, whose tick runs SaveParameters to
 * copy control values into private fields and check the date. XAbleControls then shows, enables
 * and resizes controls from those fields. Starting the cleanup runs PerformAufraeumen on a
 * background thread while timerProgress polls _progress, which the service call replaces through a
 * MyOwnProgressSink. _running is shared by both threads and blocks a second start and closing the
 * form until the call returns.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.AdminClient.Client.Dialogs
{
    public partial class FormEventLogAufraeumen : Form
    {
        #region private fields
        //Allgemeines
        private AdministrationClient _client; //Elter

        //Allgemeines für UI/Events
        private readonly StatusStack _uiEvents = new StatusStack();

        //Variablen
        private bool _running;
        /// <summary>
        /// Read by timerProgress_Tick on the UI thread and replaced by
        /// MyOwnProgressSink.SetProgress during the cleanup call.
        /// </summary>
        private IProgress _progress = new Progress();
        /// <summary>
        /// Holds the last date that passed the check in SaveParameters; an invalid entry leaves the
        /// previous value here.
        /// </summary>
        private DateTime _parsedDatum = DateTime.MinValue;
        /// <summary>
        /// Only SaveParameters sets this; it enables btAufraeumen and gates the start in
        /// btAufraeumen_Click.
        /// </summary>
        private bool _datumOK;

        //Erweitert
        private bool _advanced;
        private string _advancedSource;
        private string _advancedCategory;
        private CAEventSourceType _advancedSourceTyp;
        #endregion
        #region construction and initializing
        /// <summary>
        /// _datumOK is still false after XAbleControls here, so the start button stays disabled
        /// until SaveParameters has checked a date.
        /// </summary>
        public FormEventLogAufraeumen(AdministrationClient yClient)
        {
            _client = yClient;

            //InitComponents
            InitializeComponent();

            XAbleControls();

            //Starten wir normal, also mit zumindest 7 Jahren Umfang
            dddDatum.DateValue = DateTime.Today.AddYears(-7);
        }
        #endregion

        #region private methods
        private void XAbleControls()
        {
            // PerformAufraeumen calls this from a worker thread, so the call is marshalled to the
            // UI thread before any control is touched.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(XAbleControls));
                return;
            }

            //Disabled/Enabled
            panButton.Visible = !_running;
            panProgress.Visible = _running;

            btAufraeumen.Enabled = _datumOK;
            panAdvanced.Visible = chkAdvanced.Checked;

            cbFilterCategory.Enabled = chkFilterCategory.Checked;
            cbFilterSource.Enabled = chkFilterSource.Checked;

            //Fenstergröße
            RecalcSize();
        }

        /// <summary>
        /// Resizes the window so that the space below panDummy equals the bottom padding. For
        /// example, with a client height of 188, a padding of 8 and panDummy.Bottom at 150, the
        /// margin is 188 - 150 - 8 = 30 and the window shrinks by 30. If panAdvanced becomes
        /// visible and pushes panDummy.Bottom to 203, the margin is -23 and the window grows by 23.
        /// </summary>
        private void RecalcSize()
        {
            // The Size assignment happens inside a section of _uiEvents, the same object whose
            // Enabled flag OnSizeChanged and the event handlers check.
            using (_uiEvents.PushPopSection())
            {
                var MarginDummyToBottom = ClientRectangle.Bottom -
                    panDummy.Bottom - Padding.Bottom;

                var neueGröße = new System.Drawing.Size(Width,
                    Height - MarginDummyToBottom);
                if (Size != neueGröße)
                {
                    Size = neueGröße;
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (_uiEvents.Enabled)
            {
                RecalcSize();
            }
        }

        private void timerCheck_Tick(object sender, System.EventArgs e)
        {
            // Stopping first makes this a single tick, so several edits made within one interval
            // lead to only one SaveParameters call.
            timerCheck.Stop();

            SaveParameters();
        }

        /// <summary>
        /// Copies the filter controls into the _advanced fields and checks the date, which sets
        /// _datumOK, _parsedDatum and the warning text, then refreshes the controls. Only _advanced
        /// and the fields filled here reach the service calls, so both PerformAufraeumen and
        /// OnHandleCountEntries depend on this having run.
        /// </summary>
        private void SaveParameters()
        {
            //Controls werden geändert, kann sonst zum InvalidThreadException führen
            if (this.InvokeOnlyIfRequired(() =>
                {
                    this.SaveParameters();
                }))
            {
                // When InvokeOnlyIfRequired reports true, the lambda has re-run this method on the
                // UI thread, so this call stops here.
                return;
            }

            //Im erweiterten Modus?
            if (chkAdvanced.Checked)
            {
                _advanced = true;

                //Filter auf Kategorie?
                if (chkFilterCategory.Checked)
                {
                    _advancedCategory = cbFilterCategory.Text;
                }
                else
                {
                    _advancedCategory = null;
                }

                //Filter auf Source?
                if (chkFilterSource.Checked)
                {
                    _advancedSource = cbFilterSource.Text;
                }
                else
                {
                    _advancedSource = null;
                }
            }
            else
            {
                //Niemals erweitert ==> Daten leeren
                _advanced = false;

                // In advanced mode this field is left as it is; only this branch assigns it.
                _advancedSourceTyp = CAEventSourceType.Undefined;
                _advancedSource = null;
                _advancedCategory = null;
            }

            //Datum
            var warnung = "Geben Sie bitte ein gültiges Datum ein!";
            _datumOK = false;

            var tmp = dddDatum.DateValue;
            // A date that fails IsNonNeutralBisDatum keeps _datumOK false and shows the request
            // for a valid date.
            if (tmp.IsNonNeutralBisDatum())
            {
                _parsedDatum = tmp;

                // Dates newer than two years ago still set _datumOK; they only add a warning. For
                // example, today minus one year shows the warning, while today minus three years
                // clears it.
                if (DateTime.Now.AddYears(-2) < tmp)
                {
                    warnung = "Es wird empfohlen, zumindest die EventLog-Einträge der letzten " +
                              "2 Jahre aufzuheben!";
                }
                else
                {
                    warnung = "";
                }

                _datumOK = true;
            }

            aslWarning.Text = warnung;

            XAbleControls();
        }

        private void btAufraeumen_Click(object sender, System.EventArgs e)
        {
            //Bevor wir starten, parametermäßig noch aufräumen
            SaveParameters();
            // The _running check stops a double click from starting a second cleanup.
            if (!_datumOK || _running)
            {
                return;
            }
            _running = true;
            XAbleControls();

            //Starten wir einen anderen Thread, damit die Form beim progress reporten nicht
            //hängt...
            var tmpMethod = new MethodInvoker(PerformAufraeumen);
            // Calling BeginInvoke on the delegate runs PerformAufraeumen on a thread-pool thread,
            // which leaves the UI thread free for timerProgress.
            tmpMethod.BeginInvoke(null, null);
        }

        private void timerProgress_Tick(object sender, EventArgs e)
        {
            if (_running)
            {
                lbProgressStatus.Text = _progress.Status;
                // progressBar.Maximum is 1000, so the factor 10 maps percent to tenths. For
                // example, 42.7 becomes 427.
                progressBar.Value = Convert.ToInt32(_progress.PercentDouble * 10);
            }
        }

        private void PerformAufraeumen()
        {
            _running = true;

            var somethingHappened = false;

            _progress.Status = "Aufräumen wird gestartet...";

            XAbleControls();

            // Errors from the service are collected in this listener, along with any exception
            // caught below, and reported only after the UI has been reset.
            var listener = new ExceptionListener(nameof(PerformAufraeumen));
            try
            {
                // Disposing the sink clears its reference to this form once the service call
                // returns.
                using (var mos = new MyOwnProgressSink(this))
                {
                    //So oder anders, der Server erledigt das, kann auch einen Moment dauern
                    if (_advanced)
                    {
                        somethingHappened = _client.CoreAdminConfigurationService.CleanupEventLogEntries(
                                                _parsedDatum,
                                                _advancedSourceTyp,
                                                _advancedSource,
                                                _advancedCategory,
                                                mos,
                                                listener);
                    }
                    else
                    {
                        somethingHappened = _client.CoreAdminConfigurationService.CleanupEventLogEntries(
                                                _parsedDatum,
                                                mos,
                                                listener);
                    }
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                // This is reset before any Close call below, so OnClosing no longer cancels the
                // close.
                _running = false;

                XAbleControls(); //Controls grob an die Variablenzustände anpassen
            }

            if (listener.HasCatchedExceptions)
            {
                // Runs on the main form's UI thread, so the message box has the main form as
                // owner, and this dialog closes only after the user confirms.
                MethodInvoker mi = () =>
                {
                    MessageBox.Show(
                        _client.MainForm,
                        "Fehler beim Aufräumen:\r\n" + listener.GetMessagesLinesOfCatchedExceptions(true),
                        "Es ist ein Fehler aufgetreten",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    Close();
                };
                _client.MainForm.BeginInvoke(mi);
            }
            else if (somethingHappened)
            {
                MethodInvoker mi = () =>
                {
                    MessageBox.Show(
                        _client.MainForm,
                        "Aufräumen erfolgreich durchgeführt!",
                        "Erfolgreich",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                    Close();
                };

                _client.MainForm.BeginInvoke(mi);
            }
            else
            {
                // When the call reports that nothing happened and no error was caught, the form
                // closes without a message.
                BeginInvoke(new MethodInvoker(Close));
            }
        }

        /// <summary>
        /// Runs on the UI thread, so SaveParameters applies directly and the service call blocks
        /// the UI. Filters apply only in advanced mode; otherwise the source type is Undefined and
        /// source and category are null.
        /// </summary>
        private void OnHandleCountEntries(ExceptionListener yListener = null)
        {
            var mySubListener = new ExceptionListener(nameof(OnHandleCountEntries));
            try
            {
                //Neueste Infos laden
                SaveParameters();

                CAEventLogStats stats;
                using (var bp = new BusyFormProgressSink())
                {
                    var pProgress = new Progress
                    {
                        Status = "Lade Eventlog-Informationen..."
                    };
                    bp.SetProgress(pProgress);

                    stats = _client.CoreAdminConfigurationService.CountEventLogEntries(
                        _parsedDatum,
                        _advanced ? _advancedSourceTyp : CAEventSourceType.Undefined,
                        _advanced ? _advancedSource : null,
                        _advanced ? _advancedCategory : null,
                        mySubListener);
                }

                // The count uses the current culture's group separator, so 1234567 appears as
                // 1,234,567 or 1.234.567.
                var text =
                    $"  Anzahl: {stats.Count:#,##0}\r\n" +
                    $"  Größe: {DataHelpers.FormatByteSize(stats.DataLength)}\r\n" +
                    $"  Ältester: {stats.OldestEntry:dd.MM.yyyy HH:mm:ss}";
                MessageBox.Show(
                    this,
                    text,
                    "EventLog-Einträge",
                    MessageBoxButtons.OK);
            }
            catch (Exception ec)
            {
                mySubListener.AddExceptionInfo(new ExceptionInfo(ec));
            }
            finally
            {
                //Bei Erfolg bleibt er gleich offen...
                mySubListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }

        /// <summary>
        /// Clearing before AddRange keeps both lists free of duplicates when advanced mode is
        /// turned on again.
        /// </summary>
        private void LoadSources(ExceptionListener yListener = null)
        {
            var mySubListener = new ExceptionListener(nameof(LoadSources));
            try
            {
                // Undefined is passed here, and an empty source name for the categories, so both
                // lists are filled without narrowing by type or source.
                string[] sources = _client.CoreAdminConfigurationService.GetEventLogSourceNames(
                    CAEventSourceType.Undefined);

                cbFilterSource.Items.Clear();
                cbFilterSource.Items.AddRange(sources);

                string[] categories = _client.CoreAdminConfigurationService.GetEventLogCategories(
                    CAEventSourceType.Undefined,
                    "");
                cbFilterCategory.Items.Clear();
                cbFilterCategory.Items.AddRange(categories);

            }
            catch (Exception ec)
            {
                mySubListener.AddExceptionInfo(new ExceptionInfo(ec));
            }
            finally
            {
                //Bei Erfolg bleibt er gleich offen...
                mySubListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }
        #endregion

        #region overrides
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            //Wenn der Prozess läuft, können wir uns nicht schließen!
            if (_running)
            {
                MessageBox.Show(
                    this,
                    "Der Vorgang läuft noch und kann nicht abgebrochen werden!",
                    "Vorgang läuft",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                // Cancelling keeps the form open, because PerformAufraeumen and its callbacks
                // still use it.
                e.Cancel = true;
            }
        }
        #endregion

        #region Auslagerungsklassen
        /// <summary>
        /// Handed to the service call as the progress target. Deriving from
        /// MarshalByRefWithLifetimeManagement lets the callee reach the form through this object.
        /// </summary>
        private class MyOwnProgressSink : MarshalByRefWithLifetimeManagement, IProgressSink
        {
            private FormEventLogAufraeumen _parent;

            public MyOwnProgressSink(FormEventLogAufraeumen yParent)
            {
                _parent = yParent;
            }

            protected override void Dispose(bool yInDispose)
            {
                base.Dispose(yInDispose);

                _parent = null;
            }

            public void SetProgress(IProgress yProgress)
            {
                // Replaces the whole progress object rather than copying values, so
                // timerProgress_Tick reads whatever the service last handed in.
                _parent._progress = yProgress;
            }
        }
        #endregion

        #region Event handlers
        private void dddDatum_DateValueChanged(object sender, DateValueEventArgs e)
        {
            //Datum geändert?
            timerCheck.Start();
        }

        private void chkAdvanced_CheckedChanged(object sender, EventArgs e)
        {
            // Handlers do nothing while _uiEvents is disabled.
            if (_uiEvents.Enabled)
            {
                //Anzeigen? Dann Liste füllen
                if (chkAdvanced.Checked)
                {
                    // The source and category lists are reloaded each time advanced mode is turned
                    // on.
                    using (var bp = new BusyFormProgressSink())
                    {
                        var pProgress = new Progress
                        {
                            Status = "Lade Eventlog-Informationen..."
                        };
                        bp.SetProgress(pProgress);

                        LoadSources();
                    }
                }

                XAbleControls();

                //Werte merken
                timerCheck.Start();
            }
        }

        private void chkFilterSource_CheckedChanged(object sender, EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                //Ändert Anzeige
                XAbleControls();

                //Werte merken
                timerCheck.Start();
            }
        }

        private void chkFilterCategory_CheckedChanged(object sender, EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                //Ändert Anzeige
                XAbleControls();

                //Werte merken
                timerCheck.Start();
            }
        }

        private void cbFilterSource_TextUpdate(object sender, System.EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                //Ändert Anzeige
                XAbleControls();

                //Werte merken
                timerCheck.Start();
            }
        }

        private void cbFilterCategory_TextUpdate(object sender, System.EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                //Ändert Anzeige
                XAbleControls();

                //Werte merken
                timerCheck.Start();
            }
        }

        private void btCount_Click(object sender, System.EventArgs e)
        {
            // No listener is passed, so errors stay with the method's own sub-listener.
            OnHandleCountEntries();
        }
        #endregion
    }
}
