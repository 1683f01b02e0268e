/*
 * Edits a password configuration held in _parameters: which character classes are allowed, a
 * minimum length, an optional larger maximum length, and whether entry must be repeated.
 * SetParameters replaces the held config and reads it into the controls. OnPELMETRAWriteData
 * rebuilds the flags from the checkboxes and copies the lengths and the repeat setting back into
 * it. Two handlers keep the maximum spinner tied to the minimum. While "Maximale Länge" is
 * unchecked, the maximum is disabled and tracks the minimum, so the written config then has equal
 * lengths. The designer limits both spinners to 4 through 32.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Security;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Security
{
    /// <summary>
    /// Editor for a PELMETRAPasswordConfig: character classes, minimum and optional maximum length,
    /// and repeat entry.
    /// </summary>
    public class PELMETRAPasswordParametersControl : PELMETRADataControl
    {
        private IContainer components;
        private CheckBox chkMaximum;
        private Label lblHMinimum;
        private PELMETRASpinner spnMinimum;
        private CheckBox chkStrong;
        private CheckBox chkLight;
        private CheckBox chkNumerics;
        private CheckBox chkUpper;
        private CheckBox chkLower;
        private PELMETRASpinner spnMaximum;
        private CheckBox chkAmbigous;
        private CheckBox chkRepeatInput;

        /// <summary>
        /// Default config used until SetParameters supplies one.
        /// </summary>
        private PELMETRAPasswordConfig _parameters = new PELMETRAPasswordConfig();

        public void SetParameters(PELMETRAPasswordConfig yParameters)
        {
            this._parameters = yParameters;
            this.PELMETRAReadData();
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            this.chkLower.Checked = this._parameters.Flags.HasFlag(PELMETRAPasswordFlags.Lowercase);
            this.chkUpper.Checked = this._parameters.Flags.HasFlag(PELMETRAPasswordFlags.Uppercase);
            this.chkNumerics.Checked = this._parameters.Flags.HasFlag(PELMETRAPasswordFlags.Numerics);
            this.chkLight.Checked = this._parameters.Flags.HasFlag(PELMETRAPasswordFlags.SpecialsLight);
            this.chkStrong.Checked = this._parameters.Flags.HasFlag(PELMETRAPasswordFlags.SpecialsStrong);
            this.chkAmbigous.Checked = this._parameters.Flags.HasFlag(PELMETRAPasswordFlags.AllowAmbigious);
            this.spnMinimum.Value = this._parameters.MinLength;
            // The maximum's lower bound is set before its value, so the stored maximum is bounded
            // by the stored minimum.
            this.spnMaximum.Minimum = this._parameters.MinLength;
            this.spnMaximum.Value = this._parameters.MaxLength;
            // Equal lengths mean a fixed length: 8/8 leaves the box unchecked and the maximum
            // spinner disabled, while 8/12 checks it and enables the spinner.
            this.chkMaximum.Checked = this._parameters.MinLength != this._parameters.MaxLength;
            this.spnMaximum.Enabled = this._parameters.MinLength != this._parameters.MaxLength;
            this.chkRepeatInput.Checked = this._parameters.RepeatInput;
            // Replaces the designer captions with the generator's actual special-character sets,
            // so the labels show what each flag allows.
            this.chkLight.Text = string.Format("{0}", PELMETRAPasswordGenerator.PASSWORD_CHARS_SPECIAL_LIGHT);
            this.chkStrong.Text = string.Format("{0}", PELMETRAPasswordGenerator.PASSWORD_CHARS_SPECIAL_STRONG);
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            // Starting from None ensures that unchecked classes are removed rather than kept from
            // the previous flags.
            this._parameters.Flags = PELMETRAPasswordFlags.None;
            if (this.chkLower.Checked)
            {
                this._parameters.Flags |= PELMETRAPasswordFlags.Lowercase;
            }
            if (this.chkUpper.Checked)
            {
                this._parameters.Flags |= PELMETRAPasswordFlags.Uppercase;
            }
            if (this.chkNumerics.Checked)
            {
                this._parameters.Flags |= PELMETRAPasswordFlags.Numerics;
            }
            if (this.chkLight.Checked)
            {
                this._parameters.Flags |= PELMETRAPasswordFlags.SpecialsLight;
            }
            if (this.chkStrong.Checked)
            {
                this._parameters.Flags |= PELMETRAPasswordFlags.SpecialsStrong;
            }
            if (this.chkAmbigous.Checked)
            {
                this._parameters.Flags |= PELMETRAPasswordFlags.AllowAmbigious;
            }
            this._parameters.MinLength = this.spnMinimum.Value;
            // With the maximum unchecked, the handlers keep this spinner equal to the minimum, so
            // MaxLength is written equal to MinLength.
            this._parameters.MaxLength = this.spnMaximum.Value;
            this._parameters.RepeatInput = this.chkRepeatInput.Checked;
        }

        public PELMETRAPasswordParametersControl()
        {
            this.InitializeComponent();
        }

        private void spnMinimum_ValueChanged(object sender, EventArgs e)
        {
            // Keeps the maximum from being set below the minimum. In fixed-length mode the maximum
            // follows as well, so raising the minimum to 10 also sets the maximum to 10.
            this.spnMaximum.Minimum = this.spnMinimum.Value;
            if (!this.chkMaximum.Checked)
            {
                this.spnMaximum.Value = this.spnMinimum.Value;
            }
        }

        private void chkMaximum_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkMaximum.Checked)
            {
                this.spnMaximum.Enabled = true;
                return;
            }
            // Unchecking collapses the range to a fixed length: the maximum is disabled, rebounded
            // and reset to the current minimum.
            this.spnMaximum.Enabled = false;
            this.spnMaximum.Minimum = this.spnMinimum.Value;
            this.spnMaximum.Value = this.spnMinimum.Value;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkAmbigous = new System.Windows.Forms.CheckBox();
            this.spnMaximum = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
            this.chkMaximum = new System.Windows.Forms.CheckBox();
            this.lblHMinimum = new System.Windows.Forms.Label();
            this.spnMinimum = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
            this.chkStrong = new System.Windows.Forms.CheckBox();
            this.chkLight = new System.Windows.Forms.CheckBox();
            this.chkNumerics = new System.Windows.Forms.CheckBox();
            this.chkUpper = new System.Windows.Forms.CheckBox();
            this.chkLower = new System.Windows.Forms.CheckBox();
            this.chkRepeatInput = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnMaximum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnMinimum)).BeginInit();
            this.SuspendLayout();
            // 
            // chkAmbigous
            // 
            this.chkAmbigous.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkAmbigous, true);
            this.chkAmbigous.Location = new System.Drawing.Point(134, 100);
            this.chkAmbigous.Name = "chkAmbigous";
            this.chkAmbigous.Size = new System.Drawing.Size(85, 17);
            this.chkAmbigous.TabIndex = 9;
            this.chkAmbigous.Text = "Mehrdeutige";
            this.toolTip.SetToolTipText(this.chkAmbigous, "Erlaube groß O und Ziffer 0\r\nErlaube klein L und groß I und 1 Ziffer\r\n");
            this.chkAmbigous.UseVisualStyleBackColor = true;
            // 
            // spnMaximum
            // 
            this.spnMaximum.Enabled = false;
            this.cmEventNotifier.SetEventNotification(this.spnMaximum, true);
            this.spnMaximum.Location = new System.Drawing.Point(134, 25);
            this.spnMaximum.Maximum = 32;
            this.spnMaximum.Minimum = 4;
            this.spnMaximum.Name = "spnMaximum";
            this.spnMaximum.Size = new System.Drawing.Size(60, 20);
            this.spnMaximum.TabIndex = 3;
            this.spnMaximum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.spnMaximum.Value = 8;
            // 
            // chkMaximum
            // 
            this.chkMaximum.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkMaximum, true);
            this.chkMaximum.Location = new System.Drawing.Point(7, 26);
            this.chkMaximum.Name = "chkMaximum";
            this.chkMaximum.Size = new System.Drawing.Size(106, 17);
            this.chkMaximum.TabIndex = 2;
            this.chkMaximum.Text = "Maximale Länge:";
            this.chkMaximum.UseVisualStyleBackColor = true;
            this.chkMaximum.CheckedChanged += new System.EventHandler(this.chkMaximum_CheckedChanged);
            // 
            // lblHMinimum
            // 
            this.lblHMinimum.AutoSize = true;
            this.lblHMinimum.Location = new System.Drawing.Point(4, 5);
            this.lblHMinimum.Name = "lblHMinimum";
            this.lblHMinimum.Size = new System.Drawing.Size(90, 13);
            this.lblHMinimum.TabIndex = 0;
            this.lblHMinimum.Text = "(Minimale) Länge:";
            // 
            // spnMinimum
            // 
            this.cmEventNotifier.SetEventNotification(this.spnMinimum, true);
            this.spnMinimum.Location = new System.Drawing.Point(134, 3);
            this.spnMinimum.Maximum = 32;
            this.spnMinimum.Minimum = 4;
            this.spnMinimum.Name = "spnMinimum";
            this.spnMinimum.Size = new System.Drawing.Size(60, 20);
            this.spnMinimum.TabIndex = 1;
            this.spnMinimum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.spnMinimum.Value = 8;
            this.spnMinimum.ValueChanged += new System.EventHandler(this.spnMinimum_ValueChanged);
            // 
            // chkStrong
            // 
            this.chkStrong.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkStrong, true);
            this.chkStrong.Location = new System.Drawing.Point(134, 78);
            this.chkStrong.Name = "chkStrong";
            this.chkStrong.Size = new System.Drawing.Size(87, 17);
            this.chkStrong.TabIndex = 8;
            this.chkStrong.Text = "Spezial: %{}/";
            this.chkStrong.UseMnemonic = false;
            this.chkStrong.UseVisualStyleBackColor = true;
            // 
            // chkLight
            // 
            this.chkLight.AutoSize = true;
            this.chkLight.Checked = true;
            this.chkLight.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmEventNotifier.SetEventNotification(this.chkLight, true);
            this.chkLight.Location = new System.Drawing.Point(134, 55);
            this.chkLight.Name = "chkLight";
            this.chkLight.Size = new System.Drawing.Size(112, 17);
            this.chkLight.TabIndex = 7;
            this.chkLight.Text = "Spezial: *$-+?_&=!";
            this.chkLight.UseMnemonic = false;
            this.chkLight.UseVisualStyleBackColor = true;
            // 
            // chkNumerics
            // 
            this.chkNumerics.AutoSize = true;
            this.chkNumerics.Checked = true;
            this.chkNumerics.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmEventNotifier.SetEventNotification(this.chkNumerics, true);
            this.chkNumerics.Location = new System.Drawing.Point(7, 100);
            this.chkNumerics.Name = "chkNumerics";
            this.chkNumerics.Size = new System.Drawing.Size(59, 17);
            this.chkNumerics.TabIndex = 6;
            this.chkNumerics.Text = "Zahlen";
            this.chkNumerics.UseVisualStyleBackColor = true;
            // 
            // chkUpper
            // 
            this.chkUpper.AutoSize = true;
            this.chkUpper.Checked = true;
            this.chkUpper.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmEventNotifier.SetEventNotification(this.chkUpper, true);
            this.chkUpper.Location = new System.Drawing.Point(7, 78);
            this.chkUpper.Name = "chkUpper";
            this.chkUpper.Size = new System.Drawing.Size(105, 17);
            this.chkUpper.TabIndex = 5;
            this.chkUpper.Text = "Großbuchstaben";
            this.chkUpper.UseVisualStyleBackColor = true;
            // 
            // chkLower
            // 
            this.chkLower.AutoSize = true;
            this.chkLower.Checked = true;
            this.chkLower.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmEventNotifier.SetEventNotification(this.chkLower, true);
            this.chkLower.Location = new System.Drawing.Point(7, 55);
            this.chkLower.Name = "chkLower";
            this.chkLower.Size = new System.Drawing.Size(105, 17);
            this.chkLower.TabIndex = 4;
            this.chkLower.Text = "Kleinbuchstaben";
            this.chkLower.UseVisualStyleBackColor = true;
            // 
            // chkRepeatInput
            // 
            this.chkRepeatInput.AutoSize = true;
            this.cmEventNotifier.SetEventNotification(this.chkRepeatInput, true);
            this.chkRepeatInput.Location = new System.Drawing.Point(7, 123);
            this.chkRepeatInput.Name = "chkRepeatInput";
            this.chkRepeatInput.Size = new System.Drawing.Size(128, 17);
            this.chkRepeatInput.TabIndex = 10;
            this.chkRepeatInput.Text = "Eingabewiederholung";
            this.toolTip.SetToolTipText(this.chkRepeatInput, "Soll die Eingabe wiederholt werden müssen,\r\nwenn anwendbar?\r\n");
            this.chkRepeatInput.UseVisualStyleBackColor = true;
            // 
            // PELMETRAPasswordParametersControl
            // 
            this.Controls.Add(this.chkRepeatInput);
            this.Controls.Add(this.chkAmbigous);
            this.Controls.Add(this.spnMaximum);
            this.Controls.Add(this.chkMaximum);
            this.Controls.Add(this.lblHMinimum);
            this.Controls.Add(this.spnMinimum);
            this.Controls.Add(this.chkStrong);
            this.Controls.Add(this.chkLight);
            this.Controls.Add(this.chkNumerics);
            this.Controls.Add(this.chkUpper);
            this.Controls.Add(this.chkLower);
            this.Name = "PELMETRAPasswordParametersControl";
            this.Size = new System.Drawing.Size(251, 177);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnMaximum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnMinimum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
