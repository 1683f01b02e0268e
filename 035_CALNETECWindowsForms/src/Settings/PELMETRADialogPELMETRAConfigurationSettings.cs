/*
 * A dialog that hosts a PELMETRAConfigurationSettingsListControl for the shared GUI configuration,
 * filling the whole client area. On load it binds the control to E2KGUIManager.Configuration. On
 * save it writes the control's edits into that configuration and then stores the configuration
 * through its PersisterJIT. Caption and icon are set only in run mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;

using CALNETEC.Windows.Forms.Images;

#pragma warning disable 1591

namespace CALNETEC.Windows.Forms.Settings
{
// ######################################################################
public class PELMETRADialogPELMETRAConfigurationSettings
// ######################################################################
    : CALNETEC.Windows.Forms.Dialogs.PELMETRADialogWithValidation
{
    private System.ComponentModel.IContainer components = null;
    private Panel panelBase;
    private PELMETRAConfigurationSettingsListControl ctlConfig;

    protected override void OnPELMETRASaveData()
    {
        // The order matters: base save, then the control writes its switches into the
        // configuration, then the store is written. If the last two steps were swapped, the store
        // would receive the values from before the edit.
        base.OnPELMETRASaveData();

        ctlConfig.PELMETRAWriteData();
        E2KGUIManager.Configuration.PersisterJIT.WriteToSettingsStore();
    }

    // ######################################################################
    public PELMETRADialogPELMETRAConfigurationSettings()
    // ######################################################################
    {
        InitializeComponent();
        if (CALNETECRunMode.Active)
        {
            // Outside run mode, the caption and icon from InitializeComponent stay in place.
            PELMETRASetCaptionAndIcon("CALNETEC.net Konfiguration Settings", PELMETRAImageNames.COMMON.Properties);
        }
    }

    // ######################################################################
    protected override void OnLoad(EventArgs e)
    // ######################################################################
    {
        base.OnLoad(e);
        // The switch collection is exported from the configuration's state at load time. Changes
        // made elsewhere after that point are not shown until the dialog is loaded again.
        ctlConfig.PELMETRASetConfigHolderCollection(E2KGUIManager.Configuration);
    }

    // ######################################################################
    protected override void Dispose(bool disposing)
    // ######################################################################
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    // ######################################################################
    private void InitializeComponent()
    // ######################################################################
    {
            this.panelBase = new System.Windows.Forms.Panel();
            this.ctlConfig = new PELMETRAConfigurationSettingsListControl();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ctlConfig);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(4);
            this.panelBase.Size = new System.Drawing.Size(487, 322);
            this.panelBase.TabIndex = 1;
            // 
            // ctlConfig
            // 
            this.ctlConfig.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ctlConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlConfig.Location = new System.Drawing.Point(4, 4);
            this.ctlConfig.Name = "ctlConfig";
            this.ctlConfig.Size = new System.Drawing.Size(479, 314);
            this.ctlConfig.TabIndex = 2;
            // 
            // PELMETRAFormSettingsConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(487, 354);
            this.Controls.Add(this.panelBase);
            this.Name = "PELMETRAFormSettingsConfig";
            this.Text = "CALNETEC - Debugging-Schalter";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.ResumeLayout(false);

    }
}
}
