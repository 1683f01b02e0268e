/*
 * Builds a choice dialog at run time. A caller sets the title and question, adds one radio button
 * per choice and, optionally, further options, then shows the dialog and reads the checked choice
 * through GetSelectedTag. Each control's Tag links it back to its data: a choice value for the
 * choices, a PELMETRADialogOption for the options. Validation runs when the dialog is shown and
 * whenever a choice changes. Option check boxes write ResultChecked straight back, while option
 * radio buttons go through the collection so that it can set their checked state itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Dialogs {
    /// <summary>
    /// Dialog that asks which action to take: a question, one radio button per choice (each with
    /// a Tag that GetSelectedTag returns after OK) and optional further options below.
    /// </summary>
    public class PELMETRADialogQueryAction : PELMETRADialogWithValidation {
        #region Felder
        private System.ComponentModel.IContainer components;
        private Panel panelBase;
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoHeightLabel lblQuery;
        private Panel panelChoices;
        private Panel panelOptions;

        /// <summary>
        /// Starts as an empty collection, and a null argument is replaced by a new one, so the
        /// option handlers always have a collection to work with.
        /// </summary>
        private PELMETRADialogOptionCollection _options = new PELMETRADialogOptionCollection();
        /// <summary>
        /// False by default, so OK stays valid even if no choice is checked.
        /// </summary>
        private bool _selectionRequired;
        #endregion Felder

        #region Konstruktoren
        public PELMETRADialogQueryAction() {
            InitializeComponent();
        }
        #endregion Konstruktoren

        #region Setup
        public void SetupWindow(string yTitle, Icon yIcon) {
            this.Text = yTitle;
            // A null icon keeps the form's current icon.
            if(yIcon != null) {
                this.Icon = yIcon;
            }
        }

        /// <summary>
        /// With ySelectionRequired, OK is only valid once one of the choices is selected.
        /// </summary>
        public void SetupQuery(string yQuery, bool ySelectionRequired) {
            lblQuery.Text = yQuery;
            _selectionRequired = ySelectionRequired;
        }

        /// <summary>
        /// Adds a choice; the choices are shown in the order they are added.
        /// </summary>
        public void AddRadioButton(string yText, object yTag, string yDescription = "", bool yChecked = false) {
            RadioButton rb = new RadioButton();
            rb.CheckAlign = ContentAlignment.MiddleLeft;
            rb.TextAlign = ContentAlignment.MiddleLeft;
            rb.Dock = DockStyle.Top;
            rb.AutoSize = true;
            rb.Padding = new Padding(0, 4, 0, 4);
            rb.Text = yText;
            rb.Tag = yTag;
            // The initial state is set before CheckedChanged is attached, so adding a choice does
            // not trigger validation; OnShown validates once the dialog is shown.
            rb.Checked = yChecked;
            if(yDescription != "") {
                toolTip.SetToolTip(rb, yDescription);
            }
            rb.CheckedChanged += new EventHandler(rb_CheckedChanged);

            panelChoices.Controls.Add(rb);
            // Docked-Top controls stack in reverse child order, so each new choice goes to index 0.
            panelChoices.Controls.SetChildIndex(rb, 0);
        }

        /// <summary>
        /// Further options (check boxes / radio buttons); the user's choice is written to their
        /// ResultChecked.
        /// </summary>
        public void SetPELMETRADialogOptions(PELMETRADialogOptionCollection yOptions) {
            _options = yOptions ?? new PELMETRADialogOptionCollection();
            // Calling this again replaces the earlier option controls instead of adding to them.
            panelOptions.Controls.Clear();
            foreach(PELMETRADialogOption opt in _options.InnerList) {
                // Only PELMETRADialogOptionRadioButton options become radio buttons; every other
                // option type is shown as a check box.
                ButtonBase b = opt is PELMETRADialogOptionRadioButton ? new RadioButton() : new CheckBox();
                b.Dock = DockStyle.Top;
                b.AutoSize = true;
                b.Padding = new Padding(0, 4, 0, 4);
                b.Text = opt.Question;
                b.Tag = opt;
                if(b is CheckBox cb) {
                    cb.Checked = opt.ResultChecked;
                    cb.Click += new EventHandler(cb_Click);
                } else {
                    ((RadioButton)b).Checked = opt.ResultChecked;
                    b.Click += new EventHandler(rbOption_Click);
                }
                panelOptions.Controls.Add(b);
                // Same reverse stacking as the choices, so the options appear in the order of the
                // collection.
                panelOptions.Controls.SetChildIndex(b, 0);
            }
        }
        #endregion Setup

        #region Result
        /// <summary>
        /// Tag of the selected choice, or default(T) when none is selected.
        /// </summary>
        public T GetSelectedTag<T>() {
            foreach(Control c in panelChoices.Controls) {
                RadioButton rb = c as RadioButton;
                // A checked choice whose Tag is not a T is skipped; for example,
                // GetSelectedTag<int> on a string tag returns 0.
                if(rb != null && rb.Checked && rb.Tag is T) {
                    return (T)rb.Tag;
                }
            }
            return default(T);
        }
        #endregion Result

        #region benutzerdefinierte Ereignisbehandlungsroutinen
        protected override bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e) {
            // A checked choice with a null Tag also yields null here, so it counts as no
            // selection.
            if(_selectionRequired && GetSelectedTag<object>() == null) {
                yListener.AddError("Bitte eine Auswahl treffen");
            }
            // The base check still runs, so its own errors are added alongside this one.
            return base.OnPELMETRAValidateData(yListener, e);
        }

        private void rb_CheckedChanged(object sender, EventArgs e) {
            // Runs again on each change, so the error state follows the current selection.
            PELMETRAValidateData();
        }

        private void cb_Click(object sender, EventArgs e) {
            CheckBox cb = (CheckBox)sender;
            ((PELMETRADialogOption)cb.Tag).ResultChecked = cb.Checked;
        }

        private void rbOption_Click(object sender, EventArgs e) {
            // The collection receives the clicked option and sets the checked state of its radio
            // options.
            _options.PELMETRACheckSingleRadioButton((sender as RadioButton).Tag as PELMETRADialogOptionRadioButton);
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            // Runs after the dialog is shown, so an empty required selection is flagged before the
            // user clicks anything.
            PELMETRAValidateData();
        }
        #endregion benutzerdefinierte Ereignisbehandlungsroutinen

        #region Vom Windows Form-Designer generierter Code
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.panelBase = new System.Windows.Forms.Panel();
            this.lblQuery = new CALNETEC.Windows.Forms.Labels.PELMETRAAutoHeightLabel();
            this.panelChoices = new System.Windows.Forms.Panel();
            this.panelOptions = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.panelOptions);
            this.panelBase.Controls.Add(this.panelChoices);
            this.panelBase.Controls.Add(this.lblQuery);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(8);
            this.panelBase.Size = new System.Drawing.Size(330, 160);
            this.panelBase.TabIndex = 0;
            // 
            // lblQuery
            // 
            this.lblQuery.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblQuery.Location = new System.Drawing.Point(8, 8);
            this.lblQuery.Name = "lblQuery";
            this.lblQuery.Size = new System.Drawing.Size(314, 14);
            this.lblQuery.TabIndex = 0;
            // 
            // panelChoices
            // 
            this.panelChoices.AutoSize = true;
            this.panelChoices.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelChoices.Location = new System.Drawing.Point(8, 22);
            this.panelChoices.Name = "panelChoices";
            this.panelChoices.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.panelChoices.Size = new System.Drawing.Size(314, 0);
            this.panelChoices.TabIndex = 1;
            // 
            // panelOptions
            // 
            this.panelOptions.AutoSize = true;
            this.panelOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelOptions.Location = new System.Drawing.Point(8, 22);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.Padding = new System.Windows.Forms.Padding(16, 8, 0, 0);
            this.panelOptions.Size = new System.Drawing.Size(314, 0);
            this.panelOptions.TabIndex = 2;
            // 
            // PELMETRADialogQueryAction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(330, 192);
            this.Controls.Add(this.panelBase);
            this.MinimumSize = new System.Drawing.Size(346, 231);
            this.Name = "PELMETRADialogQueryAction";
            this.Text = "PELMETRADialogQueryAction";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.panelBase.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
