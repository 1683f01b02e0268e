/*
 * Shows the result of gendering an RTF text. When the form is shown, it loads the possible role
 * changes from the data store's local instance dictionary into the role-change list control. Start
 * passes the stored RTF template, the data store, that same change list and the options from the
 * check boxes to the gendering engine, then displays the returned RTF. Every change to the rich
 * text is mirrored as raw RTF markup into the lower text box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Gendering
{
    public partial class PELMETRAFormGenderingResult : PELMETRADialogWithCloseBox
    {
        #region Variablen

        private PELMETRAGenderingDataStore _dataStore;
        private string _rtfTemplate = "";
        private List<PELMETRARoleChange> _changes = new List<PELMETRARoleChange>();
        #endregion

        #region Konstruktor und Form-Ereignisse
        public PELMETRAFormGenderingResult(string yRTFText, PELMETRAGenderingDataStore yDataStore)
            : this()
        {
            _rtfTemplate = yRTFText;
            _dataStore = yDataStore;
        }

        public PELMETRAFormGenderingResult()
        {
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The list is built on each showing, from the data store handed to the two-argument
            // constructor. The same list instance is later passed to the engine by Start.
            _changes = new List<PELMETRARoleChange>(this._dataStore.InstanceDictionary.Local.GetPossibleRoleChanges());
            this.ctlRoleChangeList.SetRoleChangeList(this._changes);
        }

        #endregion

        #region Events
        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            this.textBox1.Text = this.richTextBox1.Rtf;
        }
        #endregion

        public void GenderText()
        {
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            PELMETRAGenderingOptions GenderingOptions = PELMETRAGenderingOptions.None;
            // Each checked box ORs in its flag. With the designer defaults (Final off, both Leave
            // boxes on) the result is LeaveColorChanged | LeaveColorUnChanged.
            GenderingOptions |= this.chkFinal.Checked ? PELMETRAGenderingOptions.Final : PELMETRAGenderingOptions.None;
            GenderingOptions |= this.chkLeaveChanged.Checked ? PELMETRAGenderingOptions.LeaveColorChanged : PELMETRAGenderingOptions.None;
            GenderingOptions |= this.chkLeaveUnChanged.Checked ? PELMETRAGenderingOptions.LeaveColorUnChanged : PELMETRAGenderingOptions.None;

            // The engine always starts from the untouched template, so pressing Start again
            // re-genders the original text rather than the previous result.
            string txt = PELMETRAGenderingEngine.GenderRTFText(_rtfTemplate, _dataStore, _changes, GenderingOptions);
            this.richTextBox1.Rtf = txt;
        }

    }
}
