/*
 * Shows a dialog that watches a Windows service while it is stopped and restarted, and enables a
 * restart-login button once it runs again. A one-shot 50 ms timer calls HandleServiceState, which
 * reads the status through a static ServiceController and maps it to a message and a button state.
 * The timer is then re-armed unless the form has closed. XAbleControls moves the screen update to
 * the UI thread. A second 30 s timer runs while the service is stopped or paused and then reveals
 * a link that lets the user start or continue the service by hand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Timers;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Busy;

namespace CALNETEC.CAClient.Remoting.Login
{
    public class CoreAdminWatcher : Form
    {
        /// <summary>
        /// Static, so callers can read it after the dialog closes. Only the restart button sets it
        /// to true, and nothing here resets it.
        /// </summary>
        public static bool RestartInitiated = false;

        /// <summary>
        /// A one-shot poll timer that _timer_Elapsed re-arms. Each poll therefore begins only after
        /// the previous one has finished, so polls never overlap.
        /// </summary>
        private System.Timers.Timer _timer = new System.Timers.Timer(50);
        /// <summary>
        /// The fallback countdown. It is started on Stopped and Paused, stopped on Running,
        /// StartPending and ContinuePending, and on elapse shows llStartCoreAdmin.
        /// </summary>
        private System.Timers.Timer _timerNotfall = new System.Timers.Timer(30000);

        private string _hostName = "";
        private string _serviceName = "";
        /// <summary>
        /// Becomes true once Stopped or StopPending has been seen. It tells a fresh Running or
        /// StartPending apart from the service coming back after the update.
        /// </summary>
        private bool _onceStopInitiated = false;
        private string _currentMessage = "";
        private bool _restartPossible = false;
        /// <summary>
        /// Volatile because the UI thread writes it while the timer thread pool reads it to decide
        /// whether to re-arm.
        /// </summary>
        private volatile bool _closed = false;

        /// <summary>
        /// Shared by every instance. GetController creates it once, and later calls only refresh
        /// it.
        /// </summary>
        private static ServiceController _serviceController = null;

        private IContainer components = null;
        private Label lbInfo;
        private Button btRestartLogin;
        private Button btCancel;
        private Label lbDienststatus;
        private LinkLabel llStartCoreAdmin;
        private CtrlGlowBar glowBar;

        public CoreAdminWatcher()
        {
            InitializeComponent();

            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
            
            // With AutoReset off, each Elapsed fires once. _timer_Elapsed restarts the timer
            // itself after the work is done.
            _timer.AutoReset = false;
            
            _timerNotfall.AutoReset = false;
            _timerNotfall.Elapsed += new ElapsedEventHandler(_timerNotfall_Elapsed);
        }

        void _timerNotfall_Elapsed(object sender, ElapsedEventArgs e)
        {
            ShowNotfall();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _closed = false;
            _timer.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _closed = true;
            // Stops both timers so no poll re-arms and the fallback link does not appear after
            // close.
            _timer.Stop();
            _timerNotfall.Stop();

            base.OnFormClosed(e);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                _closed = true;
                _timer.Dispose();
                _timerNotfall.Dispose();
            }
            // Runs whether or not disposing is true, and any error from Close is ignored.
            if (_serviceController != null)
            {
                try
                {
                    _serviceController.Close();
                }
                catch
                {
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// On the first call, creates the controller for the service on the named host, or on the
        /// local machine when the host is "". Later calls ignore both arguments and only refresh
        /// the cached status.
        /// </summary>
        public static ServiceController GetController(string yServiceName, 
            string yHostName)
        {
            if (_serviceController == null)
            {
                if (yHostName != "")
                {
                    _serviceController = new ServiceController(yServiceName, yHostName);
                }
                else
                {
                    _serviceController = new ServiceController(yServiceName);
                }
            }
            else
            {
                _serviceController.Refresh();
            }
            return _serviceController;
        }

        /// <summary>
        /// Returns null instead of throwing, and records the failure in the given listener.
        /// </summary>
        private ServiceController GetController(ExceptionListener yListener)
        {
            ServiceController result = null;
            try
            {
                result = CoreAdminWatcher.GetController(_serviceName, _hostName);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return result;
        }
        /// <summary>
        /// Defaults to Stopped. When the controller is null or reading Status throws, the error
        /// goes to a "WatchState" sub-listener and Stopped is returned.
        /// </summary>
        private ServiceControllerStatus GetControllerStatus(ExceptionListener yListener)
        {
            ServiceControllerStatus result = ServiceControllerStatus.Stopped;
            ExceptionListener tempSubListener = yListener.NewSubListener("WatchState");

            try
            {
                result = this.GetController(tempSubListener).Status;
            }
            catch (Exception ex)
            {
                tempSubListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return result;
        }
        /// <summary>
        /// Example: Running, then StopPending, then Stopped, then StartPending, then Running. The
        /// stop states set _onceStopInitiated, so the last Running shows the ready message and sets
        /// _restartPossible. A poll with caught errors shows the error text and disables restart.
        /// </summary>
        private void HandleServiceState()
        {
            ExceptionListener tempSubListener = new ExceptionListener("HandleServiceState");
            ServiceControllerStatus tempStatus = this.GetControllerStatus(tempSubListener);

            if (tempSubListener.HasCatchedExceptions)
            {
                _restartPossible = false;
                _currentMessage = tempSubListener.GetMessagesLinesOfCatchedExceptions(true);
            }
            else
            {
                // Status values are compared for equality, so only the matching branch sets the
                // message.
                if (tempStatus == ServiceControllerStatus.ContinuePending)
                {
                    _timerNotfall.Stop();
                    _currentMessage = "Der Dienst befindet sich gerade in einem Fortsetzungsszenario.";
                }
                if (tempStatus == ServiceControllerStatus.Paused)
                {
                    _timerNotfall.Start();
                    _currentMessage = "Der Dienst pausiert gerade.";
                }
                if (tempStatus == ServiceControllerStatus.PausePending)
                    _currentMessage = "Der Dienst wird gerade in eine Pausierung versetzt.";

                if (tempStatus == ServiceControllerStatus.Running)
                {
                    _timerNotfall.Stop();

                    if (_onceStopInitiated)
                    {
                        _currentMessage = "Der Dienst ist bereit für eine neuerliche Anmeldung.";
                        _restartPossible = true;
                    }
                    else
                        _currentMessage = "Der Dienst prüft gerade Aktualisierungsinformationen.";
                }
                if (tempStatus == ServiceControllerStatus.StartPending)
                {
                    _timerNotfall.Stop();

                    if (_onceStopInitiated)
                        _currentMessage = "Der aktualisierte Dienst wird gerade aktiviert.";
                    else
                        _currentMessage = "Der Dienst wird gerade gestartet.";
                }
                if (tempStatus == ServiceControllerStatus.Stopped)
                {
                    _onceStopInitiated = true;
                    _currentMessage = "Die Programmdateien des Dienstes werden aktualisiert.";

                    _timerNotfall.Start();
                }
                if (tempStatus == ServiceControllerStatus.StopPending)
                {
                    _onceStopInitiated = true;
                    _currentMessage = "Die Aktualisierung wird initialisiert.";
                }
            }
            // Runs on every poll, the error case included, so the label always shows the latest
            // message.
            XAbleControls();
        }
        /// <summary>
        /// Elapsed is raised off the UI thread, so the call re-enters itself through Invoke. Values
        /// are written only when they differ, to avoid needless redraws. Any exception is
        /// swallowed, so a poll never fails the timer thread.
        /// </summary>
        private void XAbleControls()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(XAbleControls));
                    return;
                }
                if (btRestartLogin.Enabled != _restartPossible)
                    btRestartLogin.Enabled = _restartPossible;

                if (lbDienststatus.Text != _currentMessage)
                    lbDienststatus.Text = _currentMessage;
            }
            catch
            {
            }
        }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            HandleServiceState();

            // Checking _closed stops a poll that was already running during close from re-arming
            // the timer.
            if (!_closed)
                _timer.Start();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void btRestartLogin_Click(object sender, EventArgs e)
        {
            // Set before Close so the flag is ready for whoever reads it once the dialog has
            // returned.
            RestartInitiated = true;
            this.Close();
        }

        public string HostName
        {
            get
            {
                return _hostName;
            }
            set
            {
                _hostName = value;
            }
        }
        public string ServiceName
        {
            get
            {
                return _serviceName;
            }
            set
            {
                _serviceName = value;
            }
        }

        #region Busy Logo Logic
        /// <summary>
        /// Marshals to the UI thread the same way XAbleControls does, then shows the link. DoEvents
        /// lets the change paint at once.
        /// </summary>
        private void ShowNotfall()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowNotfall));
                return;
            }

            llStartCoreAdmin.Visible = true;

            Application.DoEvents();
        }

        /// <summary>
        /// Acts only on Paused, which calls Continue, and Stopped, which calls Start. Other states
        /// do nothing, and failures are only written to the debug log.
        /// </summary>
        private void llStartCoreAdmin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ExceptionListener tempSubListener = new ExceptionListener("GetStatus");
            try
            {
                ServiceControllerStatus tempStatus = this.GetControllerStatus(tempSubListener);
                tempSubListener.DebugLogIfCatchedExceptions();

                if (tempStatus == ServiceControllerStatus.Paused)
                {
                    ServiceController tempController = this.GetController(tempSubListener);
                    if (tempController != null)
                        tempController.Continue();
                }
                if (tempStatus == ServiceControllerStatus.Stopped)
                {
                    ServiceController tempController = this.GetController(tempSubListener);
                    if (tempController != null)
                        tempController.Start();
                }

            }
            catch (Exception ex)
            {
                tempSubListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            tempSubListener.DebugLogIfCatchedExceptions();
        }

        #endregion       

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The restart button starts disabled and the fallback link starts hidden,
        /// and HandleServiceState and ShowNotfall change both at run time.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbInfo = new System.Windows.Forms.Label();
            this.btRestartLogin = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.lbDienststatus = new System.Windows.Forms.Label();
            this.llStartCoreAdmin = new System.Windows.Forms.LinkLabel();
            this.glowBar = new CALNETEC.Common.Busy.CtrlGlowBar();
            this.SuspendLayout();
            // 
            // lbInfo
            // 
            this.lbInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbInfo.BackColor = System.Drawing.Color.Transparent;
            this.lbInfo.Location = new System.Drawing.Point(12, 9);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(442, 30);
            this.lbInfo.TabIndex = 0;
            this.lbInfo.Text = "Der Hauptdienst wird nun aktualisiert und dabei neu gestartet. Sobald er wieder verfügbar ist, kann die Anmeldung neuerlich gestartet werden.";
            // 
            // btRestartLogin
            // 
            this.btRestartLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btRestartLogin.Enabled = false;
            this.btRestartLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btRestartLogin.Location = new System.Drawing.Point(206, 145);
            this.btRestartLogin.Name = "btRestartLogin";
            this.btRestartLogin.Size = new System.Drawing.Size(139, 24);
            this.btRestartLogin.TabIndex = 1;
            this.btRestartLogin.Text = "Anmeldung neu starten";
            this.btRestartLogin.UseVisualStyleBackColor = true;
            this.btRestartLogin.Click += new System.EventHandler(this.btRestartLogin_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(351, 145);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(103, 24);
            this.btCancel.TabIndex = 1;
            this.btCancel.Text = "Abbrechen";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // lbDienststatus
            // 
            this.lbDienststatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDienststatus.BackColor = System.Drawing.Color.Transparent;
            this.lbDienststatus.ForeColor = System.Drawing.Color.DarkRed;
            this.lbDienststatus.Location = new System.Drawing.Point(12, 41);
            this.lbDienststatus.Name = "lbDienststatus";
            this.lbDienststatus.Size = new System.Drawing.Size(442, 49);
            this.lbDienststatus.TabIndex = 0;
            this.lbDienststatus.Text = "Der Hauptdienst prüft die Aktualisierung.";
            this.lbDienststatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // llStartCoreAdmin
            // 
            this.llStartCoreAdmin.AutoSize = true;
            this.llStartCoreAdmin.BackColor = System.Drawing.Color.Transparent;
            this.llStartCoreAdmin.Location = new System.Drawing.Point(12, 120);
            this.llStartCoreAdmin.Name = "llStartCoreAdmin";
            this.llStartCoreAdmin.Size = new System.Drawing.Size(103, 13);
            this.llStartCoreAdmin.TabIndex = 2;
            this.llStartCoreAdmin.TabStop = true;
            this.llStartCoreAdmin.Text = "Hauptdienst starten";
            this.llStartCoreAdmin.Visible = false;
            this.llStartCoreAdmin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llStartCoreAdmin_LinkClicked);
            // 
            // glowBar
            // 
            this.glowBar.DarkLight = System.Drawing.Color.CornflowerBlue;
            this.glowBar.HighLight = System.Drawing.Color.DarkBlue;
            this.glowBar.Location = new System.Drawing.Point(12, 98);
            this.glowBar.Name = "glowBar";
            this.glowBar.PeriodeSeconds = 7;
            this.glowBar.Size = new System.Drawing.Size(442, 8);
            this.glowBar.TabIndex = 3;
            // 
            // CoreAdminWatcher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::CALNETEC.CAClient.Remoting.Properties.Resources.BusyformHeller;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(466, 181);
            this.Controls.Add(this.glowBar);
            this.Controls.Add(this.llStartCoreAdmin);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btRestartLogin);
            this.Controls.Add(this.lbDienststatus);
            this.Controls.Add(this.lbInfo);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CoreAdminWatcher";
            this.Text = "CALNETEC Login - Überwachung der Versionsaktualisierung";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
