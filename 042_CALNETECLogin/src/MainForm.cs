/*
 * Acts as an invisible host for the login application. The borderless form is hidden from the
 * taskbar, and its white label becomes transparent through the white TransparencyKey, so only the
 * tray icon and its context menu are visible. The first activation starts the login and client
 * launch through StartProgramm, and the form closes itself when no client was started. Closing
 * asks StartProgramm._MainLogin to exit all clients and is cancelled if that refuses. The tray
 * menu can show clipboard text as a QR code, and HandleMainFormTitleChanged mirrors titles into
 * the tray tooltip from any thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Barcodes.QRCodes;

namespace CALNETEC.Login
{
    /// <summary>
    /// Anmeldefenster
    /// </summary>
    public class MainForm : FormWithIcon
    {
        #region Fields

        /// <summary>
        /// True from the start of a close attempt until that attempt is cancelled; it stays true
        /// once closing goes ahead.
        /// </summary>
        public bool _closingInProgress = false;

        /// <summary>
        /// Guards DoStartLogin so that every activation after the first does nothing.
        /// </summary>
        private bool _alreadyDone = false;

        #endregion


        #region Designer

        private System.ComponentModel.IContainer components;
        private NotifyIcon notifyIcon;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem tsmiQRCode;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem tsmiCloseApplication;
        private Label mainLabel;

        #endregion


        #region Constructor

        public MainForm()
        {
            InitializeComponent();
            this.Activated += new EventHandler(MainForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
        }

        #endregion


        #region Designer

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Mono's NotifyIcon joins no container, so it is disposed here itself.
                notifyIcon.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiQRCode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCloseApplication = new System.Windows.Forms.ToolStripMenuItem();
            this.mainLabel = new System.Windows.Forms.Label();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.notifyIcon, "notifyIcon");
            this.notifyIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseUp);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiQRCode,
            this.toolStripSeparator1,
            this.tsmiCloseApplication});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // tsmiQRCode
            // 
            this.tsmiQRCode.Image = CALNETEC.Login.Properties.Resources.QRCode;
            this.tsmiQRCode.Name = "tsmiQRCode";
            resources.ApplyResources(this.tsmiQRCode, "tsmiQRCode");
            this.tsmiQRCode.Click += new System.EventHandler(this.tsmiQRCode_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsmiCloseApplication
            // 
            this.tsmiCloseApplication.Image = CALNETEC.Login.Properties.Resources.schliessensmall;
            this.tsmiCloseApplication.Name = "tsmiCloseApplication";
            resources.ApplyResources(this.tsmiCloseApplication, "tsmiCloseApplication");
            this.tsmiCloseApplication.Click += new System.EventHandler(this.tsmiCloseApplication_Click);
            // 
            // mainLabel
            // 
            this.mainLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.mainLabel, "mainLabel");
            this.mainLabel.Name = "mainLabel";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mainLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.ShowInTaskbar = false;
            this.TransparencyKey = System.Drawing.Color.White;
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion


        #region Private Methoden


        private void DoStartLogin()
        {
            // The flag is set before the login runs, so any activation raised during or after it
            // returns at once.
            if (!_alreadyDone)
            {
                _alreadyDone = true;
                StartProgramm.TryReplaceCALNETECIcon();
                int clientCount = 0;
                try
                {
                    clientCount = StartProgramm.ShowLoginAndStartClients(this);
                }
                catch (Exception ex)
                {
                    DebugLog.WriteLine("Fehler bei Login/ClientStart:\r\n" +
                        new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
                }
                // An exception leaves clientCount at 0, so a failed login also closes the form,
                // which in turn runs MainForm_Closing.
                if (clientCount <= 0)
                {
                    DebugLog.WriteLine("Es wurden keine Clients gestartet, daher wird nun beendet.");
                    this.Close();
                }
                else
                {
                    DebugLog.WriteLine("Es wurden {0} Clients gestartet, daher wird nicht beendet.", clientCount);
                }
            }
        }

        #endregion


        #region Event handlers

        /// <summary>
        /// Wird aufgerufen, wenn das Fenster aktiviert wird; die Anmeldung startet nur beim ersten Mal.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            DoStartLogin();
        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _closingInProgress = true;
            DebugLog.WriteLine("Die Anwendung Login soll nun beendet werden.");
            try
            {
                // A false result keeps the application running. An exception is only logged and
                // leaves e.Cancel unchanged, so closing goes on.
                if (StartProgramm._MainLogin.DoExitAllClients() == false)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("Fehler beim Schließen aller Clients:\r\n" +
                    new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
            if (e.Cancel)
                _closingInProgress = false;
        }

        private void miExitApplication_Click(object sender, System.EventArgs e)
        {
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // This only warns; loading continues whether or not the service pack is reported as
            // installed.
            if (!(CALNETEC.Common.Infos.WorkstationInfo.NetFrameworkSP1Installed))
            {
                MessageBox.Show(this, "Bitte stellen Sie sicher, dass auf diesem Gerät\r\n'Service Pack 1 für Microsoft .NET Framework 1.1'\r\ninstalliert wird !!",
                "Unzureichende Systemvorraussetzungen", MessageBoxButtons.OK);
            }
        }

        private void tsmiQRCode_Click(object sender, EventArgs e)
        {
            try
            {
                // For example, 5000 clipboard characters give the description "Erste 2048 von 5000
                // Zeichen" and pass through PELMETRALeft(2048). Text of 2048 characters or fewer
                // is passed unchanged.
                int maxLength = 2048;
                string clipBoardText = Clipboard.GetText();
                // Blank clipboard text shows nothing.
                if (!clipBoardText.IsNullOrEmptyTrimmed())
                {
                    string inputDescription = string.Format("Text aus Zwischenablage ({0} Zeichen)", clipBoardText.Length);
                    if (clipBoardText.Length > maxLength)
                    {
                        inputDescription = string.Format("Text aus Zwischenablage (Erste {0} von {1} Zeichen)", maxLength, clipBoardText.Length);
                        clipBoardText = clipBoardText.PELMETRALeft(maxLength);
                    }
                    ShowQRCode.ShowQRCodeFor(inputDescription, clipBoardText);
                }
            }
            catch (Exception ex)
            {
                // Errors from the clipboard or the QR display are logged, not shown to the user.
                DebugLogE.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        private void tsmiCloseApplication_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // The QR item is enabled only while the clipboard holds text. A clipboard error is
                // logged, and the menu opens with the item's previous state.
                tsmiQRCode.Enabled = Clipboard.ContainsText();
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        private void notifyIcon_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a left click brings the login window forward; the right click is left to the
            // context menu.
            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    StartProgramm._MainLogin.BringToFront();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Holds the current tooltip so that a repeated title causes no update.
        /// </summary>
        private string _lastToolTip = "CALNETEC Anwendung";

        public void HandleMainFormTitleChanged(string yMFT)
        {
            // Calls from other threads are queued onto the UI thread; if the handle does not exist
            // yet, the title is dropped.
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    this.BeginInvoke(new HandleMainFormTitleChangedDelegate(HandleMainFormTitleChanged), new object[] { yMFT });
                return;
            }
            try
            {
                // Blank titles and repeats of the current tooltip are ignored.
                if (!yMFT.IsNullOrEmptyTrimmed() && yMFT != _lastToolTip)
                {
                    _lastToolTip = yMFT;
                    notifyIcon.Text = _lastToolTip;
                }
            }
            catch
            {
            }
        }

        delegate void HandleMainFormTitleChangedDelegate(string yMFT);
    }
}
