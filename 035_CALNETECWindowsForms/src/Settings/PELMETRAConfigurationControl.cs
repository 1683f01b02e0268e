/*
 * A settings page that shows six boolean options of the shared GUI configuration as checkboxes,
 * grouped under three collapsible groups: list controls, settings manager and web browser control.
 * It overrides the read and write hooks of its base control: the read hook copies values from
 * E2KGUIManager.Configuration into the checkboxes, and the write hook copies the checkbox states
 * back. The base control is given the configuration's PersisterJIT as its settings holder object.
 * The class is marked obsolete in favour of the switches list control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Settings
{
#pragma warning disable 1591 // EventArgs.Empty etc.
#pragma warning disable 0067
#pragma warning disable 0169
#pragma warning disable 0414

    /// <summary>
    /// Any code that still uses this class gets a compiler warning that points to
    /// PELMETRAConfigurationSettingsListControl.
    /// </summary>
    [Obsolete("Bitte durch PELMETRAConfigurationSettingsListControl ersetzen")]
    // ######################################################################
    public class PELMETRAConfigurationControl
    // ######################################################################
        : PELMETRASettingsBaseControl
    {
        private IContainer components = null;
        private CALNETEC.Windows.Forms.GroupControls.PELMETRACollapsibleGroupControl grpListControls;
        private GroupBox grpListControls1;
        private CheckBox chkCheckMinMaxAfterColumnChange;
        private CALNETEC.Windows.Forms.GroupControls.PELMETRACollapsibleGroupControl grpSettingsManager;
        private GroupBox grpSettingsManager1;
        private CheckBox chkLockReadWriteSettingsHolder;
        private CALNETEC.Windows.Forms.GroupControls.PELMETRACollapsibleGroupControl grpWebBrowser;
        private GroupBox grpWebBrowser1;
        private CheckBox chkSkipInitialAboutBlank;
        private CheckBox chkSkipApplicationDoEvents;
        private CheckBox chkEnterKeyHandlingInKeyUp;
        private CheckBox chkEnterKeyUseTimer;

        /// <summary>
        /// The base control gets the configuration's own PersisterJIT instead of a holder owned by
        /// this page, so this page works on the same object that the rest of the GUI configuration
        /// uses.
        /// </summary>
        protected override PELMETRASettingsHolderObject OnPELMETRAGetSettingsHolderObject()
        {
            return E2KGUIManager.Configuration.PersisterJIT;
        }

        /// <summary>
        /// Each access reads E2KGUIManager.Configuration again. Read and write therefore act on
        /// whatever object that property returns at the moment of the call.
        /// </summary>
        private PELMETRAConfigurationSettings Settings
        {
            get
            {
                return E2KGUIManager.Configuration;
            }
        }

        public PELMETRAConfigurationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The checkbox-to-property pairs here must mirror those in OnPELMETRAWriteData, or a value
        /// shown would not be the value saved.
        /// </summary>
        protected override void OnPELMETRAReadData()
        {
            // The base read runs first. The six assignments after it then overwrite only this
            // page's checkboxes.
            base.OnPELMETRAReadData();
            chkLockReadWriteSettingsHolder.Checked            = Settings.SettingsManager.LockReadWriteHolder;
            chkCheckMinMaxAfterColumnChange.Checked           = Settings.ListControls.CheckMinMaxAfterColumnChange;
            chkSkipApplicationDoEvents.Checked                = Settings.WebBrowserControl.SkipApplicationDoEvents;
            chkSkipInitialAboutBlank.Checked                  = Settings.WebBrowserControl.SkipInitialAboutBlank;
            chkEnterKeyHandlingInKeyUp.Checked                = Settings.ListControls.EnterKeyHandlingInKeyUp;
            chkEnterKeyUseTimer.Checked                       = Settings.ListControls.EnterKeyUseTimer;
        }

        protected override void OnPELMETRAWriteData()
        {
            // The base write runs before the six copies. Anything the base does during its write
            // therefore sees the configuration values from before this page's changes.
            base.OnPELMETRAWriteData();
            Settings.SettingsManager.LockReadWriteHolder      = chkLockReadWriteSettingsHolder.Checked;
            Settings.ListControls.CheckMinMaxAfterColumnChange= chkCheckMinMaxAfterColumnChange.Checked;
            Settings.WebBrowserControl.SkipApplicationDoEvents= chkSkipApplicationDoEvents.Checked;
            Settings.WebBrowserControl.SkipInitialAboutBlank  = chkSkipInitialAboutBlank.Checked;
            Settings.ListControls.EnterKeyHandlingInKeyUp     = chkEnterKeyHandlingInKeyUp.Checked;
            Settings.ListControls.EnterKeyUseTimer            = chkEnterKeyUseTimer.Checked;
        }

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, the call comes from finalization, so managed components are
            // left alone and only the base cleanup runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpListControls = new CALNETEC.Windows.Forms.GroupControls.PELMETRACollapsibleGroupControl();
            this.grpListControls1 = new System.Windows.Forms.GroupBox();
            this.chkEnterKeyUseTimer = new System.Windows.Forms.CheckBox();
            this.chkEnterKeyHandlingInKeyUp = new System.Windows.Forms.CheckBox();
            this.chkCheckMinMaxAfterColumnChange = new System.Windows.Forms.CheckBox();
            this.grpSettingsManager = new CALNETEC.Windows.Forms.GroupControls.PELMETRACollapsibleGroupControl();
            this.grpSettingsManager1 = new System.Windows.Forms.GroupBox();
            this.chkLockReadWriteSettingsHolder = new System.Windows.Forms.CheckBox();
            this.grpWebBrowser = new CALNETEC.Windows.Forms.GroupControls.PELMETRACollapsibleGroupControl();
            this.grpWebBrowser1 = new System.Windows.Forms.GroupBox();
            this.chkSkipInitialAboutBlank = new System.Windows.Forms.CheckBox();
            this.chkSkipApplicationDoEvents = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpListControls)).BeginInit();
            this.grpListControls.SuspendLayout();
            this.grpListControls1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpSettingsManager)).BeginInit();
            this.grpSettingsManager.SuspendLayout();
            this.grpSettingsManager1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpWebBrowser)).BeginInit();
            this.grpWebBrowser.SuspendLayout();
            this.grpWebBrowser1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpListControls
            // 
            this.grpListControls.Caption = "ListControls";
            this.grpListControls.Controls.Add(this.grpListControls1);
            this.grpListControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpListControls.ExpandedSize = new System.Drawing.Size(638, 89);
            this.grpListControls.ExpandMethodStyle = CALNETEC.Windows.Forms.GroupControls.PELMETRAExpandMethodStyle.UseAutoSizeContent;
            this.grpListControls.Location = new System.Drawing.Point(0, 121);
            this.grpListControls.Name = "grpListControls";
            this.grpListControls.Padding = new System.Windows.Forms.Padding(4, 1, 4, 1);
            this.grpListControls.Size = new System.Drawing.Size(638, 23);
            this.grpListControls.State = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Collapsed;
            this.grpListControls.TabIndex = 1;
            this.grpListControls.WakeUpState = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Collapsed;
            // 
            // grpListControls1
            // 
            this.grpListControls1.Controls.Add(this.chkEnterKeyUseTimer);
            this.grpListControls1.Controls.Add(this.chkEnterKeyHandlingInKeyUp);
            this.grpListControls1.Controls.Add(this.chkCheckMinMaxAfterColumnChange);
            this.grpListControls1.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpListControls1.Location = new System.Drawing.Point(4, 22);
            this.grpListControls1.Name = "grpListControls1";
            this.grpListControls1.Size = new System.Drawing.Size(630, 66);
            this.grpListControls1.TabIndex = 0;
            this.grpListControls1.TabStop = false;
            // 
            // chkEnterKeyUseTimer
            // 
            this.chkEnterKeyUseTimer.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkEnterKeyUseTimer, true);
            this.chkEnterKeyUseTimer.Location = new System.Drawing.Point(311, 42);
            this.chkEnterKeyUseTimer.Name = "chkEnterKeyUseTimer";
            this.chkEnterKeyUseTimer.Size = new System.Drawing.Size(193, 17);
            this.chkEnterKeyUseTimer.TabIndex = 2;
            this.chkEnterKeyUseTimer.Text = "Timer für die Behandlung benutzen";
            this.chkEnterKeyUseTimer.UseVisualStyleBackColor = true;
            // 
            // chkEnterKeyHandlingInKeyUp
            // 
            this.chkEnterKeyHandlingInKeyUp.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkEnterKeyHandlingInKeyUp, true);
            this.chkEnterKeyHandlingInKeyUp.Location = new System.Drawing.Point(6, 42);
            this.chkEnterKeyHandlingInKeyUp.Name = "chkEnterKeyHandlingInKeyUp";
            this.chkEnterKeyHandlingInKeyUp.Size = new System.Drawing.Size(300, 17);
            this.chkEnterKeyHandlingInKeyUp.TabIndex = 1;
            this.chkEnterKeyHandlingInKeyUp.Text = "Tastendruck \'Enter\' im KeyUp(sonst KeyDown) behandeln";
            this.chkEnterKeyHandlingInKeyUp.UseVisualStyleBackColor = true;
            // 
            // chkCheckMinMaxAfterColumnChange
            // 
            this.chkCheckMinMaxAfterColumnChange.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkCheckMinMaxAfterColumnChange, true);
            this.chkCheckMinMaxAfterColumnChange.Location = new System.Drawing.Point(6, 19);
            this.chkCheckMinMaxAfterColumnChange.Name = "chkCheckMinMaxAfterColumnChange";
            this.chkCheckMinMaxAfterColumnChange.Size = new System.Drawing.Size(258, 17);
            this.chkCheckMinMaxAfterColumnChange.TabIndex = 0;
            this.chkCheckMinMaxAfterColumnChange.Text = "Nach Spaltenänderung Min/Max-Size überprüfen";
            this.chkCheckMinMaxAfterColumnChange.UseVisualStyleBackColor = true;
            // 
            // grpSettingsManager
            // 
            this.grpSettingsManager.Caption = "SettingsManager";
            this.grpSettingsManager.Controls.Add(this.grpSettingsManager1);
            this.grpSettingsManager.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSettingsManager.ExpandedSize = new System.Drawing.Size(638, 74);
            this.grpSettingsManager.ExpandMethodStyle = CALNETEC.Windows.Forms.GroupControls.PELMETRAExpandMethodStyle.UseAutoSizeContent;
            this.grpSettingsManager.Location = new System.Drawing.Point(0, 45);
            this.grpSettingsManager.Name = "grpSettingsManager";
            this.grpSettingsManager.Size = new System.Drawing.Size(638, 76);
            this.grpSettingsManager.TabIndex = 0;
            this.grpSettingsManager.WakeUpState = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Collapsed;
            // 
            // grpSettingsManager1
            // 
            this.grpSettingsManager1.Controls.Add(this.chkLockReadWriteSettingsHolder);
            this.grpSettingsManager1.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSettingsManager1.Location = new System.Drawing.Point(0, 21);
            this.grpSettingsManager1.Name = "grpSettingsManager1";
            this.grpSettingsManager1.Size = new System.Drawing.Size(638, 51);
            this.grpSettingsManager1.TabIndex = 0;
            this.grpSettingsManager1.TabStop = false;
            // 
            // chkLockReadWriteSettingsHolder
            // 
            this.chkLockReadWriteSettingsHolder.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkLockReadWriteSettingsHolder, true);
            this.chkLockReadWriteSettingsHolder.Location = new System.Drawing.Point(6, 19);
            this.chkLockReadWriteSettingsHolder.Name = "chkLockReadWriteSettingsHolder";
            this.chkLockReadWriteSettingsHolder.Size = new System.Drawing.Size(201, 17);
            this.chkLockReadWriteSettingsHolder.TabIndex = 0;
            this.chkLockReadWriteSettingsHolder.Text = "Lock Read/Write vom SettingsHolder";
            this.chkLockReadWriteSettingsHolder.UseVisualStyleBackColor = true;
            // 
            // grpWebBrowser
            // 
            this.grpWebBrowser.Caption = "WebBrowser-Control";
            this.grpWebBrowser.Controls.Add(this.grpWebBrowser1);
            this.grpWebBrowser.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpWebBrowser.ExpandedSize = new System.Drawing.Size(638, 89);
            this.grpWebBrowser.ExpandMethodStyle = CALNETEC.Windows.Forms.GroupControls.PELMETRAExpandMethodStyle.UseAutoSizeContent;
            this.grpWebBrowser.Location = new System.Drawing.Point(0, 144);
            this.grpWebBrowser.Name = "grpWebBrowser";
            this.grpWebBrowser.Padding = new System.Windows.Forms.Padding(4, 1, 4, 1);
            this.grpWebBrowser.Size = new System.Drawing.Size(638, 23);
            this.grpWebBrowser.State = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Collapsed;
            this.grpWebBrowser.TabIndex = 2;
            this.grpWebBrowser.WakeUpState = CALNETEC.Windows.Forms.Collapsibles.PELMETRACollapsibleState.Collapsed;
            // 
            // grpWebBrowser1
            // 
            this.grpWebBrowser1.Controls.Add(this.chkSkipInitialAboutBlank);
            this.grpWebBrowser1.Controls.Add(this.chkSkipApplicationDoEvents);
            this.grpWebBrowser1.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpWebBrowser1.Location = new System.Drawing.Point(4, 22);
            this.grpWebBrowser1.Name = "grpWebBrowser1";
            this.grpWebBrowser1.Size = new System.Drawing.Size(630, 66);
            this.grpWebBrowser1.TabIndex = 0;
            this.grpWebBrowser1.TabStop = false;
            // 
            // chkSkipInitialAboutBlank
            // 
            this.chkSkipInitialAboutBlank.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkSkipInitialAboutBlank, true);
            this.chkSkipInitialAboutBlank.Location = new System.Drawing.Point(6, 40);
            this.chkSkipInitialAboutBlank.Name = "chkSkipInitialAboutBlank";
            this.chkSkipInitialAboutBlank.Size = new System.Drawing.Size(199, 17);
            this.chkSkipInitialAboutBlank.TabIndex = 1;
            this.chkSkipInitialAboutBlank.Text = "Skip Initial Navigate To \'about.blank\'";
            this.chkSkipInitialAboutBlank.UseVisualStyleBackColor = true;
            // 
            // chkSkipApplicationDoEvents
            // 
            this.chkSkipApplicationDoEvents.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkSkipApplicationDoEvents, true);
            this.chkSkipApplicationDoEvents.Location = new System.Drawing.Point(6, 19);
            this.chkSkipApplicationDoEvents.Name = "chkSkipApplicationDoEvents";
            this.chkSkipApplicationDoEvents.Size = new System.Drawing.Size(150, 17);
            this.chkSkipApplicationDoEvents.TabIndex = 0;
            this.chkSkipApplicationDoEvents.Text = "Skip Application.DoEvents";
            this.chkSkipApplicationDoEvents.UseVisualStyleBackColor = true;
            // 
            // E2KGUIConfigurationControl
            // 
            this.Caption = "CALNETEC.net Basiseinstellungen der Oberfläche";
            this.Controls.Add(this.grpWebBrowser);
            this.Controls.Add(this.grpListControls);
            this.Controls.Add(this.grpSettingsManager);
            this.ImageKeyName = "COMMON.Designer";
            this.Name = "E2KGUIConfigurationControl";
            this.Size = new System.Drawing.Size(638, 356);
            this.Controls.SetChildIndex(this.grpSettingsManager, 0);
            this.Controls.SetChildIndex(this.grpListControls, 0);
            this.Controls.SetChildIndex(this.grpWebBrowser, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpListControls)).EndInit();
            this.grpListControls.ResumeLayout(false);
            this.grpListControls1.ResumeLayout(false);
            this.grpListControls1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpSettingsManager)).EndInit();
            this.grpSettingsManager.ResumeLayout(false);
            this.grpSettingsManager1.ResumeLayout(false);
            this.grpSettingsManager1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpWebBrowser)).EndInit();
            this.grpWebBrowser.ResumeLayout(false);
            this.grpWebBrowser1.ResumeLayout(false);
            this.grpWebBrowser1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
