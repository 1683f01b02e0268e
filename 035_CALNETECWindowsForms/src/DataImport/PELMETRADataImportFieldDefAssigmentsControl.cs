/*
 * Lets the user assign import field definitions to columns of raw data shown in a table. ReadData
 * fills the field mover with the definitions supplied by the parameters and restores the
 * first-line checkbox. It then loads the raw table from a database table, a file or clipboard
 * text. WriteData copies the selected definitions, the checkbox state and the loaded table back
 * into the same parameters object. The button and checkbox handlers write first and then reload,
 * so a changed setting reaches the text descriptor before the raw data is read again.
 * SetParameters has to be called before any read or write, because both use Params without a
 * check.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.DataTables;
using CALNETEC.Windows.Forms.Dialogs;

namespace CALNETEC.Windows.Forms.DataImport
{
    public partial class PELMETRADataImportFieldDefAssigmentsControl : PELMETRADataControl
    {
        PELMETRADataImportParameters _params;
        public PELMETRADataImportParameters Params
        {
            get { return _params; }
        }
        public void SetParameters(PELMETRADataImportParameters yParams)
        {
            _params = yParams;
        }

        public PELMETRADataImportFieldDefAssigmentsControl()
            : base()
        {
            InitializeComponent();

            // These events are wired only when this flag is set; the checkbox click handler is
            // wired by InitializeComponent in either case.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                ctlRawDataTable.DefinitionRemoved += ctlRawDataTable_DefinitionRemoved;
                ctlFieldMover.DefinitionSelected += ctlFieldMover_DefinitionSelected;
                ctlFieldMover.DefinitionRemoved += ctlFieldMover_DefinitionRemoved;

                lblResetLayout.Click += lblResetLayout_Click;
                lblRefresh.Click += lblRefresh_Click;
            }
        }

        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();
            // SetRange fills the existing collection, so the parameters keep the same
            // ImportDefinitions instance.
            this.Params.ImportDefinitions.SetRange(ctlFieldMover.SelectedDefinitions);
            this.Params.TextDataSource.FirstLineColumnNames = chkFirstLineColumnNames.Checked;
            // Assigning RawDataTable also resets MaxCountSource and MaxCountToImport to the
            // table's row count.
            this.Params.RawDataTable = ctlRawDataTable.DataTable;
        }

        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();
            PELMETRADataImportFieldDefinitionCollection _defs = this.Params.GetFieldDefinitions();
            // Loads the full list of available definitions; which of them are selected is applied
            // later from ImportDefinitions.
            ctlFieldMover.SetupListLiewItemSource(_defs);
            chkFirstLineColumnNames.Checked = this.Params.TextDataSource.FirstLineColumnNames;
            RefreshRawDataTableValuesFromParams(true, true);
        }

        private void lblResetLayout_Click(object sender, EventArgs e)
        {
            // Reloads all available definitions into the mover, dropping the user's choices; the
            // write that follows stores this reset selection in ImportDefinitions before the table
            // is refreshed.
            PELMETRADataImportFieldDefinitionCollection _defs = this.Params.GetFieldDefinitions();
            ctlFieldMover.SetupListLiewItemSource(_defs);
            PELMETRAWriteData();
            RefreshRawDataTableValuesFromParams(true, true);
        }

        private void lblRefresh_Click(object sender, EventArgs e)
        {
            PELMETRAWriteData();
            RefreshRawDataTableValuesFromParams(true, true);
        }

        private void chkFirstLineColumnNames_Click(object sender, EventArgs e)
        {
            PELMETRAWriteData();
            RefreshRawDataTableValuesFromParams(true, true);
        }

        private void RefreshRawDataTableValuesFromParams(bool yReReadRawDataTable, bool yApplySelectedDefinitions)
        {
            // The non-short-circuit OR evaluates both sides; when yReReadRawDataTable is true the
            // data is always reloaded from its source.
            if ((this.Params.RawDataTable == null) | yReReadRawDataTable)
            {
                if (this.Params.RawDataSourceType == PELMETRADataImportSourceType.DBDataSource)
                {
                    // A database source is not read here; the table already held in the parameters
                    // is shown.
                    this.ctlRawDataTable.PELMETRASetDataTable(this.Params.RawDataTable, true);
                }
                else
                {
                    switch (this.Params.TextDataSource.RawDataType)
                    {
                        case PELMETRADataImportRawTextDataType.FilePath:
                            {

                                Action _actionAfterUpdateDataTable = null;
                                // The callback runs after the table is filled, including the
                                // first file load.
                                if (yApplySelectedDefinitions)
                                {
                                    _actionAfterUpdateDataTable = () =>
                                    {
                                        // Params is read when the callback runs, so it applies the
                                        // definitions current at that moment.
                                        ctlFieldMover.SetSelectedDefinitions(Params.ImportDefinitions.Definitions);
                                    };
                                }

                                this.ctlRawDataTable.PELMETRASetDataTableFromCSVFileDescriptorASync(this.Params.TextDataSource, _actionAfterUpdateDataTable);
                                // Returns early so the synchronous selection step below is skipped
                                // while the file is still loading.
                                return;
                            }

                        case PELMETRADataImportRawTextDataType.Clipboard:
                            {
                                // Clipboard text is parsed with the same text descriptor settings
                                // that a file would use.
                                this.ctlRawDataTable.PELMETRASetDataTableFromPlainText(this.Params.TextDataSource.RawDataText, this.Params.TextDataSource, true);
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }
            }
            else
            {
                this.ctlRawDataTable.PELMETRASetDataTable(this.Params.RawDataTable, true);
            }

            // A null table means nothing was loaded, so no definitions are marked.
            if (yApplySelectedDefinitions && this.ctlRawDataTable.DataTable != null)
            {
                ctlFieldMover.SetSelectedDefinitions(this.Params.ImportDefinitions.Definitions);
            }
        }


        void ctlFieldMover_DefinitionSelected(object sender, PELMETRADataImportFieldDefinitionEventArgs e)
        {
            // Marks the table column at the definition's ColumnIndex with that definition, keeping
            // the table in step with the mover.
            ctlRawDataTable.SetColumnDefinition(e.Definition.ColumnIndex, e.Definition);
        }
        void ctlFieldMover_DefinitionRemoved(object sender, PELMETRADataImportFieldDefinitionEventArgs e)
        {
            ctlRawDataTable.ResetColumnDefinition(e.Definition.ColumnIndex);
        }
        void ctlRawDataTable_DefinitionRemoved(object sender, PELMETRADataImportFieldDefinitionEventArgs e)
        {
            // A removal made in the table is mirrored in the mover's selection.
            ctlFieldMover.RemoveItemFromSelection(e.Definition);
        }


    }




}
