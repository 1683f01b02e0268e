/*
 * Dialog that hosts the assignments control. The constructor with parameters hands that object to
 * the control, OnShown makes the control read from it, and WriteData has the control write its
 * state back into the same object.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.DataTables;
using CALNETEC.Windows.Forms.Dialogs;


namespace CALNETEC.Windows.Forms.DataImport
{
    public partial class PELMETRADialogDataImportFieldDefAssignments : PELMETRADialogWithValidation
    {

        PELMETRADataImportParameters _params = new PELMETRADataImportParameters();
        public PELMETRADataImportParameters Params
        {
            get { return _params; }
        }

        public PELMETRADialogDataImportFieldDefAssignments()
        {
            InitializeComponent();
        }

        public PELMETRADialogDataImportFieldDefAssignments(PELMETRADataImportParameters yParams)
            : this()
        {
            _params = yParams;
            ctlDefinitions.SetParameters(_params);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Reading after the form is shown means the raw data loads once the window is visible.
            ctlDefinitions.PELMETRAReadData();
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            ctlDefinitions.PELMETRAWriteData();
        }
    }
}
