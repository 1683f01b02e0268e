/*
 * Shows a busy window, with an optional progress bar, from any thread by running it on its own STA
 * thread, so the window stays painted while the caller blocks. The static methods talk to that
 * thread through manual reset events: InitForm starts it and waits for _formCreatedEvent,
 * InternShowForm sets the text and then _formShowEvent, and HideForm sets _formHideEvent and waits
 * for _formCreationThreadEndedEvent. The thread pumps messages until the form is shown, then until
 * it is hidden, then disposes it and clears _form and _formCreationThread so a later call starts a
 * new thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using CALNETEC.Common;

namespace CALNETEC.Common.Busy
{
    /// <summary>
    /// Bildet ein Form ab, was man auf den Schirm holen kann und wenn man mag sogar mit einer Fortschrittsanzeige erweitern kann
    /// </summary>
    public class BusyForm
    {
        /// <summary>
        /// Zeigt eine Busyform - wenn es noch nicht gezeigt wird
        /// </summary>
        /// <param name="yStatusText"></param>
        public static void ShowForm(string yStatusText)
        {
            _formHideEvent.Reset();
            InternShowForm(yStatusText);
        }

        private static void InternShowForm(string yStatusText)
        {
            // If a hide event from an earlier HideForm were still set, the thread would close the
            // new form right after showing it.
            _formHideEvent.Reset();
            // InitForm returns when the form object exists or its wait runs out, so _form can
            // still be null here.
            InitForm();
            if (_form != null)
            {
                _form._hidden = false;
            }
            /// Fortschritt ausblenden
            HideProgress();
            if (_form != null)
            { // Text einstellen
                _form.StatusText = yStatusText;
            } // Text einstellen
            /// und anzeigen
            _formShowEvent.Set(); // formular anzeigen
        }

        public static string StatusText
        {
            // An empty string here means no form exists, not that the text is empty.
            get { if (_form != null) { return _form.StatusText; } return string.Empty; }
            set
            {
                // Assigning a text with no form present goes through ShowForm, so it also brings
                // the window up.
                if (_form == null)
                { // Keine Form vorhanden, also erstmal zeigen
                    ShowForm(value);
                }
                else
                { // Form vorhanden, einfach nur Text ändern
                    _form.StatusText = value;
                }
            }
        }

        public static bool Visible
        {
            // Reads _hidden, which this class clears in InternShowForm and sets in HideForm.
            get { return _form != null && _form._hidden == false; }
        }

        /// <summary>
        /// blendet die Busyform aus - wenn es gezeigt wird.
        /// </summary>
        public static void HideForm()
        {
            lock (_lockObject)
            { // Thread locken
                _formShowEvent.Reset();
                if (_formCreationThread == null)
                {
                    return;
                }
                _formHideEvent.Set();
                if (_form != null)
                {
                    _form._hidden = true;
                }
            } // Thread locken
            // Waits at most 100 rounds of a 50 ms wait plus a 25 ms sleep, about 7.5 seconds, and
            // then returns even if the form is still open.
            for (int i = 0; (_formCreationThreadEndedEvent.WaitOne(50, true) == false) && (i < 100); i++)
            {
                _formHideEvent.Set(); // manchmal kommt das Signal bevor die Form geladen war, das kann durch das Setzen wiederholt werden.
                EngineThread.Sleep(25);
            }
        }
        /// <summary>
        /// Neuer Fortschrittwert wird angezeigt
        /// </summary>
        /// <param name="yProgressPercent"></param>
        public static void SetProgress(double yProgressPercent)
        {
            InternSetProgress(yProgressPercent);
        }

        private static void InternSetProgress(double yProgressPercent)
        {
            // This may create the form thread without setting the show event, so a progress call
            // on its own leaves the form created but not shown.
            InitForm();
            if (_form != null)
            {
                _form.SetProgressAsync(yProgressPercent);
            }
        }

        /// <summary>
        /// Verbirgt den Statusbalken
        /// </summary>
        public static void HideProgress()
        {
            if (_form != null)
            {
                _form.HideProgress();
            }
        }


        /// <summary>
        /// Set once the ApplicationExit handler is registered, so the handler is added only once.
        /// </summary>
        private static bool _initApp = false;
        private static FrmBusy _form = null;
        private static EngineThread _formCreationThread = null;
        /// <summary>
        /// All four events are manual reset and stay set until reset. The form thread reads the
        /// show and hide events and sets the other two.
        /// </summary>
        private static ManualResetEvent _formCreatedEvent = new ManualResetEvent(false);
        private static ManualResetEvent _formCreationThreadEndedEvent = new ManualResetEvent(false);
        private static ManualResetEvent _formShowEvent = new ManualResetEvent(false);
        private static ManualResetEvent _formHideEvent = new ManualResetEvent(false); 
        private static object _lockObject = new object();

        private static void InitForm()
        {
            lock (_lockObject)
            { // locked
                // A caller that finds a thread already running returns without waiting for
                // _formCreatedEvent, so _form may still be null for it.
                if (_formCreationThread != null)
                {
                    return;
                }
                InitApp();
                _formCreatedEvent.Reset();
                _formShowEvent.Reset();
                try
                {
                    _formCreationThread = new EngineThread(new ThreadStart(InternInitForm));
                    _formCreationThread.Name = "CreateBusyForm";
                    // Windows Forms windows need a single-threaded apartment, and the apartment
                    // must be set before Start.
                    _formCreationThread.SetApartmentState(ApartmentState.STA);
                    _formCreationThread.Start();
                }
                catch (Exception e)
                {
                    DebugLogE.WriteLine("Fehler beim Erstellen des Threads für das Busyform:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(e));
                }
            } // locked
            // The wait runs outside the lock, so HideForm and other callers are not blocked while
            // the form is created.
            for (int i = 0; (_formCreatedEvent.WaitOne(50, true) == false) && (i < 100); i++)
            {
                EngineThread.Sleep(25);
            }
        }

        private static void InternInitForm()
        {
            try
            {
                // Resetting first makes HideForm wait for this thread's end, not for the signal
                // left by a previous thread.
                _formCreationThreadEndedEvent.Reset();
                _form = new FrmBusy();
                _form.CreateControl();
                Application.DoEvents();
                _formCreatedEvent.Set();
                // If the hide event arrives first, the form is still shown below and then closed
                // at once by the next loop.
                while ((_formShowEvent.WaitOne(100, false) == false) && (_formHideEvent.WaitOne(100, false) == false))
                { // wenn noch neu anzugeigen ist, warte darauf (wenn _formHideEvent was kommt ist es in InternHideForm abgearbeitet.
                    Application.DoEvents();
                    EngineThread.Sleep(100);
                } // wenn noch neu anzugeigen ist, warte darauf
                _form.Show();
                // This polling loop pumps the messages that keep the shown window painted.
                while (_formHideEvent.WaitOne(5, false) == false)
                {/// warten, bis Dialog beendet werden kann (per Aufruf von InternHideForm)
                    Application.DoEvents();
                    EngineThread.Sleep(5);
                }
                _form.Close();
                _form.Dispose();
                _form = null;
                Application.DoEvents();
                // Clearing the thread reference lets the next InitForm start a fresh thread.
                _formCreationThread = null;
                _formCreationThreadEndedEvent.Set();
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(e));
                // The failure path tears down what it can and signals the end, so HideForm does
                // not wait in vain.
                if (_form != null)
                {
                    try
                    {
                        _form.Close();
                    }
                    catch
                    {
                    }
                    try
                    {
                        _form.Dispose();
                    }
                    catch
                    {
                    }
                }
                _form = null;
                _formCreationThread = null;
                _formCreationThreadEndedEvent.Set();
            }
        }


        private static void InitApp()
        {
            lock (_lockObject)
            {
                if (_initApp == true)
                {
                    return;
                }
                // Closes a form that is still open when the application exits.
                Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                _initApp = true;
            }
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            HideForm();
            // If the first call's wait runs out, this one waits again for the same bound. Once the
            // thread has ended, it returns at once.
            HideForm();
        }
    }
}
