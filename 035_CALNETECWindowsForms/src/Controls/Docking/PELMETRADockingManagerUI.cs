/*
 * Tracks the floating docking windows, rebuilds them from stored settings and writes their layout
 * back after a short delay. Windows enter and leave the list through PELMETRAAddDockingForm and
 * PELMETRARemoveDockingForm under the list's SyncRoot, and readers get an array copy. A change
 * signal restarts a 500 ms Windows Forms timer; when it fires, PELMETRASaveSettings captures every
 * window into the settings object, writes it to the store and raises SettingsSaved, but only while
 * _uiEvents.Enabled is true. Restoring closes the existing windows, builds and shows new ones from
 * the stored tree, then raises SettingsRestored. Dispose stops the timer, disposes the handler
 * list and closes all windows for good.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.ToolWindows;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
    public class PELMETRADockingManagerUI : IDisposable
    {
        /// <summary>
        /// Handlers are kept in an EventHandlerList, keyed by private objects, instead of in
        /// delegate fields.
        /// </summary>
        public event System.EventHandler SettingsRestored
        {
            add { Events.AddHandler(_eventKeySettingsRestored, value); }
            remove { Events.RemoveHandler(_eventKeySettingsRestored, value); }
        }
        protected bool IsHookedSettingsRestored()
        {
            return Events[_eventKeySettingsRestored] != null;
        }
        private void RaiseSettingsRestored(object ySender, EventArgs yArgs)
        {
            // The handler is read into a local before the null check, so the check and the call
            // use the same delegate.
            EventHandler o = Events[_eventKeySettingsRestored] as EventHandler;
            if (o != null)
            {
                o(ySender, yArgs);
            }
        }

        public event System.EventHandler SettingsSaved
        {
            add { Events.AddHandler(_eventKeySettingsSaved, value); }
            remove { Events.RemoveHandler(_eventKeySettingsSaved, value); }
        }
        protected bool IsHookedSettingsSaved()
        {
            return Events[_eventKeySettingsSaved] != null;
        }
        private void RaiseSettingsSaved(object ySender, EventArgs yArgs)
        {
            EventHandler o = Events[_eventKeySettingsSaved] as EventHandler;
            if (o != null)
            {
                o(ySender, yArgs);
            }
        }

        /// <summary>
        /// Keys are matched by reference, which is why each event has its own object instance.
        /// </summary>
        private EventHandlerList Events = new EventHandlerList();
        private Object _eventKeySettingsSaved = new Object();
        private Object _eventKeySettingsRestored = new Object();

        /// <summary>
        /// Only CleanUpDockingForms(true), called from Dispose, sets this to null. Every accessor
        /// checks for null, so after disposal they return 0, an empty array, or do nothing.
        /// </summary>
        private IDTaintedList<PELMETRADockingHostForm> _dockingForms = new IDTaintedList<PELMETRADockingHostForm>();
        /// <summary>
        /// Anzahl aller existierenden Andockfenster
        /// </summary>
        public int DockingFormsCount
        {
            get
            {
                if (_dockingForms != null)
                {
                    lock (_dockingForms.SyncRoot)
                    {
                        return _dockingForms.Count;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Liefert die Liste aller existierenen Andockfenstern
        /// </summary>
        public IEnumerable<PELMETRADockingHostForm> DockingForms
        {
            get
            {
                if (_dockingForms != null)
                {
                    lock (_dockingForms.SyncRoot)
                    {
                        // Returns a copy taken under the lock, so callers can loop over it while
                        // windows are being added or removed.
                        return _dockingForms.ToArray();
                    }
                }
                else
                {
                    return new PELMETRADockingHostForm[] { };
                }
            }
        }

        /// <summary>
        /// Fügt ein Andockfenster zur Liste aller existierenden Andockfenstern hinzu
        /// !!ausnahmslos benutzen und NICHT LIST.ADD!!
        /// </summary>
        /// <param name="yHostForm"></param>
        public void PELMETRAAddDockingForm(PELMETRADockingHostForm yHostForm)
        {
            if (_dockingForms != null)
            {
                lock (_dockingForms.SyncRoot)
                {
                    _dockingForms.Add(yHostForm);
                }
            }
        }

        /// <summary>
        /// Entfernt ein Andockfenster aus der Liste aller existierenden Andockfenstern
        /// !!ausnahmslos benutzen und NICHT LIST.REMOVE!!
        /// </summary>
        /// <param name="yHostForm"></param>
        public void PELMETRARemoveDockingForm(PELMETRADockingHostForm yHostForm)
        {
            if (_dockingForms != null)
            {
                lock (_dockingForms.SyncRoot)
                {
                    // Removal goes by the form's PELMETRAFormID rather than by the instance
                    // itself.
                    _dockingForms.RemoveByID(yHostForm.PELMETRAFormID);
                }
            }
        }

        /// <summary>
        /// Prüft, ob das Control mit dem yClassName in einem der Andockfenster enthalten ist
        /// </summary>
        /// <param name="yClassName"></param>
        /// <returns></returns>
        public bool IsControlDocked(string yClassName)
        {
            // Searches the copy of all windows, then each window's containers, then each
            // container's content controls, and returns at the first class name match. With no
            // windows, the result is false.
            foreach (PELMETRADockingHostForm dHostForm in DockingForms)
            {
                foreach (PELMETRADockingHostContainer container in dHostForm.Containers)
                {
                    foreach (PELMETRAToolWindowBaseControl ctl in container.ContentControls)
                    {
                        if (ctl.ClassName == yClassName)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Erzeugt ein neues Control anhand der mitgegebenen Klasse
        /// </summary>
        /// <param name="yClassName"></param>
        /// <returns></returns>
        public PELMETRAToolWindowBaseControl PELMETRAGetDockingControlByClassName(string yClassName)
        {
            // Delegates to the tool window manager. The callers in this class check the result for
            // null before using it.
            return E2KGUIManager.ToolWindows.PELMETRAGetToolWindowControlByClassName(yClassName);
        }

        /// <summary>
        /// Zeigt ein DockingHostForm an, das eine einzelne Instanz des Controls mit der mitgegebenen Klasse beinhaltet
        /// </summary>
        /// <param name="yClassName"></param>
        public void PELMETRAAddAndShowNewDockingForm(string yClassName, Point? yLocation = null)
        {
            PELMETRAToolWindowBaseControl control = PELMETRAGetDockingControlByClassName(yClassName);
            if (control != null)
            {
                PELMETRAAddAndShowNewDockingForm(control, yLocation);
            }
        }

        /// <summary>
        /// Zeigt ein DockingHostForm an, das eine einzlene Instanz des mitgegebenen Controls beinhaltet
        /// </summary>
        /// <param name="yControl"></param>
        public void PELMETRAAddAndShowNewDockingForm(PELMETRAToolWindowBaseControl yControl, Point? yLocation = null)
        {
            // The control is wrapped in a new container, and that container in a new form. Without
            // yLocation, the window opens at the current mouse position.
            PELMETRADockingHostForm hostForm =
                new PELMETRADockingHostForm(new PELMETRADockingHostContainer(yControl));
            if (yLocation != null)
            {
                hostForm.Location = yLocation.Value;
            }
            else
            {
                hostForm.Location = Cursor.Position;
            }
            hostForm.Show();
        }

        /// <summary>
        /// Zeigt ein Andockfenster an
        /// </summary>
        /// <param name="yDockingForm"></param>
        public void PELMETRAAddAndShowNewDockingForm(PELMETRADockingHostForm yDockingForm)
        {
            yDockingForm.Show();
        }

        /// <summary>
        /// Schließt und löscht die DockingForms
        /// </summary>
        internal void CleanUpDockingForms(bool yForDisposing)
        {
            try
            {
                if (_dockingForms != null)
                {
                    // Loops over a copy, so the list can change while forms are being closed
                    // without breaking the enumeration.
                    foreach (PELMETRADockingHostForm form in _dockingForms.ToArray())
                    {
                        form.PELMETRACloseThreadSafe();
                        form.Dispose();
                    }
                    // The list is cleared only after all forms are closed. Only the disposing path
                    // drops the list itself, so a restore can keep using it.
                    _dockingForms.Clear();

                    if (yForDisposing)
                    {
                        _dockingForms = null;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed. A failure partway through leaves the remaining
                // forms open and the list not cleared.
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// Aufräumen
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped first, so no pending save can fire while the windows are being
            // torn down.
            if (_timerSaveSettings != null)
            {
                _timerSaveSettings.Stop();
                _timerSaveSettings.Dispose();
                _timerSaveSettings = null;
            }

            Events.Dispose();

            CleanUpDockingForms(true);
        }
        #region Datacontrol
        /// <summary>
        /// The save delay, in milliseconds.
        /// </summary>
        public const int TIMER_SAVE_SETTINGS_DELAY = 500;

        private PELMETRADockingManagerSettingsHolder _settingsHolder;
        internal PELMETRADockingManagerSettingsHolder SettingsHolder
        {
            get
            {
                // Created and loaded from the settings store on first access, so the first read of
                // Settings, which includes the first save or restore, triggers the load.
                if (_settingsHolder == null)
                {
                    _settingsHolder = new PELMETRADockingManagerSettingsHolder();
                    _settingsHolder.ReadFromSettingsStore();
                }
                return _settingsHolder;
            }
        }

        public PELMETRADockingManagerSettings Settings
        {
            get
            {
                return this.SettingsHolder.Settings;
            }
        }

        private Timer _timerSaveSettings;
        /// <summary>
        /// Created on first use, and StopTimerSaveSettings also goes through this property, so even
        /// a stop creates the timer. Being a Windows Forms timer, it raises Tick on the UI thread.
        /// </summary>
        private Timer TimerSaveSettings
        {
            get
            {
                if (_timerSaveSettings == null)
                {
                    _timerSaveSettings = new Timer();
                    _timerSaveSettings.Tick += new EventHandler(_timerSaveSettings_Tick);
                }
                return _timerSaveSettings;
            }
        }

        private StatusStack _uiEvents = new StatusStack();

        /// <summary>
        /// Teilt mit, dass sich die Einstellungen geändert haben. Startet einen Timer, der die Einstellungen speichert.
        /// </summary>
        public void PELMETRASignalSettingsChanged()
        {
            // Every signal restarts the countdown, so a burst of changes less than 500 ms apart
            // leads to one save, 500 ms after the last signal.
            using (_uiEvents.PushPopSection())
            {
                StartTimerSaveSettings();
            }
        }

        private string _dockingFormCaption = "CALNETEC Werkzeuge";
        /// <summary>
        /// Caption des Dockingfensters
        /// </summary>
        public string DockingFormCaption
        {
            get
            {
                return _dockingFormCaption;
            }
            set
            {
                _dockingFormCaption = value;
            }
        }

        private string _dockingFormImageKeyPath = PELMETRAImageNames.TOOLS.Tools;
        /// <summary>
        /// Tray-ImageKey des Dockingfensters. Der Zugriff liefert den Key-Pfad bestehend aus Namespace.ImageName
        /// </summary>
        public string DockingFormImageKeyPath
        {
            get
            {
                return _dockingFormImageKeyPath;
            }
            set
            {
                _dockingFormImageKeyPath = value;
            }
        }

        /// <summary>
        /// Liest die gespeicherten Einstellungen und legt die Andockfenster, Container und alle Controls an.
        /// </summary>
        public void PELMETRARestoreSettings()
        {
            try
            {
                using (_uiEvents.PushPopSection())
                {
                    // Any pending save is cancelled before the old windows are closed, so that a
                    // partly dismantled layout is not written to the store.
                    StopTimerSaveSettings();

                    // false keeps the list object, because the windows about to be created are
                    // added to it again.
                    CleanUpDockingForms(false);

                    // For each stored form, a blank window receives the stored geometry and
                    // containers and is shown. EnsureIsFixedTopAfterFormShow is called only after
                    // Show.
                    foreach (PELMETRADockingHostFormSettings fs in this.Settings.DockingForms)
                    {
                        PELMETRADockingHostForm dhForm = new PELMETRADockingHostForm();

                        fs.ApplyDockingHostFormSettings(dhForm);

                        PELMETRAAddAndShowNewDockingForm(dhForm);
                        dhForm.EnsureIsFixedTopAfterFormShow();
                    }
                }
                // Raised after the section ends, and only when nothing threw. If something throws,
                // it is logged and SettingsRestored is skipped.
                RaiseSettingsRestored(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// Speichert die aktuellen Einstellungen.
        /// </summary>
        public void PELMETRASaveSettings()
        {
            // While _uiEvents.Enabled is false, the call does nothing at all: no write and no
            // SettingsSaved event.
            if (_uiEvents.Enabled)
            {
                // The stored list is rebuilt from scratch from the live windows, so windows that
                // have been closed drop out of the saved layout.
                this.Settings.DockingForms.Clear();

                foreach (PELMETRADockingHostForm form in DockingForms)
                {
                    this.Settings.DockingForms.Add(new PELMETRADockingHostFormSettings(form));
                }

                // The write goes through the holder, and SettingsSaved fires only after it.
                SettingsHolder.WriteToSettingsStore();

                RaiseSettingsSaved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Aktiviert alle Dockingfenster
        /// </summary>
        public void ActivateDockingForms()
        {
            // Each window is brought to the front through PELMETRABringToFrontThreadSafe. The
            // count check skips taking the copy when there are no windows.
            if (DockingFormsCount > 0)
            {
                foreach (PELMETRADockingHostForm form in DockingForms)
                {
                    form.PELMETRABringToFrontThreadSafe();
                }
            }
        }

        /// <summary>
        /// Startet den Timer, der die Einstellungen speichert.
        /// </summary>
        private void StartTimerSaveSettings()
        {
            // Stopping before starting resets the countdown; this reset is what merges rapid
            // signals into one save.
            StopTimerSaveSettings();
            TimerSaveSettings.Interval = TIMER_SAVE_SETTINGS_DELAY;
            TimerSaveSettings.Start();
        }

        /// <summary>
        /// Stoppt den Timer, der die Einstellungen speichert.
        /// </summary>
        private void StopTimerSaveSettings()
        {
            TimerSaveSettings.Stop();
        }
        #endregion

        private void _timerSaveSettings_Tick(object sender, EventArgs e)
        {
            // Stopped first, so one burst of changes leads to one save instead of a save every 500
            // ms.
            StopTimerSaveSettings();

            // Einstellungen abspeichern
            PELMETRASaveSettings();
        }
    }
}
