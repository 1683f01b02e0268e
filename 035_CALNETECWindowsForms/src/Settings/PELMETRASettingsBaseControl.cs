using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Settings
{
    /// <summary>
    /// Base of the settings controls: a header with caption and image, and the settings holder
    /// object the control reads from and writes to the settings store. Without an assigned holder
    /// the holder comes from OnPELMETRAGetSettingsHolderObject; the header tooltip tells where the
    /// displayed settings are stored (OnPELMETRAGetSettingsHolderObjectForDisplay).
    /// </summary>
    public class PELMETRASettingsBaseControl : PELMETRADataControl, IE2KSettingsBaseControl
    {
        private PELMETRASettingsHolderObject _settingsHolder;
        protected PELMETRALabel lblCaption;

        public PELMETRASettingsBaseControl()
        {
            InitializeComponent();
        }

        #region Properties

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRASettingsBaseControl")]
        public string Caption
        {
            get { return lblCaption.Text.Trim(); }
            set { lblCaption.PELMETRASetText(value); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRASettingsBaseControl")]
        public string ImageKeyName
        {
            get { return lblCaption.ImageKeyName; }
            set { lblCaption.ImageKeyName = value; }
        }

        /// <summary>
        /// The holder read from and written to the settings store; taken from
        /// OnPELMETRAGetSettingsHolderObject while none is assigned.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRASettingsHolderObject SettingsHolder
        {
            get
            {
                if (_settingsHolder == null)
                {
                    _settingsHolder = OnPELMETRAGetSettingsHolderObject();
                }
                return _settingsHolder;
            }
            set { _settingsHolder = value; }
        }

        #endregion

        #region Hooks

        /// <summary>
        /// Supplies the holder of this control; the base control has none of its own.
        /// </summary>
        protected virtual PELMETRASettingsHolderObject OnPELMETRAGetSettingsHolderObject()
        {
            return null;
        }

        PELMETRASettingsHolderObject IE2KSettingsBaseControl.OnPELMETRAGetSettingsHolderObject()
        {
            return OnPELMETRAGetSettingsHolderObject();
        }

        /// <summary>
        /// The holder whose settings are shown; by default the SettingsHolder.
        /// </summary>
        protected virtual PELMETRASettingsHolderObject OnPELMETRAGetSettingsHolderObjectForDisplay()
        {
            return SettingsHolder;
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();

            PELMETRASettingsHolderObject yDisplay = OnPELMETRAGetSettingsHolderObjectForDisplay();
            if (yDisplay != null && yDisplay.PELMETRASettings != null)
            {
                lblCaption.E2KJITToolTipSetHeaderAndText(yDisplay.DisplayNameHRI, yDisplay.GetInfoNodeScopeAndPath());
            }
            else
            {
                lblCaption.E2KJITToolTipClearHeaderAndText();
            }
        }

        #endregion

        #region Settings store

        /// <summary>
        /// Reads the holder from the settings store (if there is one) and shows its data.
        /// </summary>
        public void ReadFromSettingsStore()
        {
            PELMETRASettingsHolderObject yHolder = SettingsHolder;
            if (yHolder != null)
            {
                yHolder.ReadFromSettingsStore();
            }
            PELMETRAReadData();
        }

        /// <summary>
        /// Takes the shown data into the holder and writes it to the settings store (if there is
        /// one); afterwards the data counts as unchanged.
        /// </summary>
        public void WriteToSettingsStore()
        {
            PELMETRAWriteData();
            PELMETRASettingsHolderObject yHolder = SettingsHolder;
            if (yHolder != null)
            {
                yHolder.WriteToSettingsStore();
            }
            PELMETRAResetDataChanged();
        }

        #endregion

        private void InitializeComponent()
        {
            this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblCaption.Font = new System.Drawing.Font(this.Font.FontFamily, 10F, System.Drawing.FontStyle.Bold);
            this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.lblCaption.PreferLargeImage = true;
            this.lblCaption.Size = new System.Drawing.Size(400, 45);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PELMETRASettingsBaseControl
            // 
            this.Controls.Add(this.lblCaption);
            this.Name = "PELMETRASettingsBaseControl";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
