/*
 * Edits an E2KUDVMessageDefinition on a form. The constructor, in run mode only, attaches a
 * context menu to the initial-value popup box and fills the type drop-down with Info, Warning and
 * Error tags. OnPELMETRAReadData copies type, icon, text, visibility, pre-merge flag and initial
 * tag name from the definition into the controls, and OnPELMETRAWriteData copies them back. Both
 * do this only when the definition's data type is Message. Committing a new type runs a write and
 * then a read, so the icon follows the selection.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
// ################################################################################################


    public partial class E2KUDVMessageDefinitionControl : CALNETEC.Windows.Forms.UserDefinedVariables.E2KUDVDefinitionBaseControl
	{
        public E2KUDVMessageDefinitionControl()
        {
            InitializeComponent();

			// Outside run mode, the controls keep only their designer settings and the drop-down
			// stays without a data source.
			if (CALNETECRunMode.Active)
			{
				// Kontextmenue bauen:
                ctxUDVEditText.PELMETRASetContextMenuStripAndTrapEvents(mtxtInitialVisible, true);
                mtxtInitialVisible.MTXEditorFormContextMenuStrip = ctxUDVEditText;

				// DropDownlist mit Werten belegen:
                lddMessageTyp.DataSource = new AnnotatedList(
                    new object[,] { 
                        { "Info", "Information", E2KUDVMessageDefinitionType.Info },
                        { "Warnung", "Warnung", E2KUDVMessageDefinitionType.Warning },
                        { "Fehler", "Fehler", E2KUDVMessageDefinitionType.Error }
                    });
			}
        }

        protected override void OnPELMETRAReadData()
        {
            // Base fields are read first, and the message fields below are filled only for Message
            // definitions.
            base.OnPELMETRAReadData();

			// Meldungs-spezifische Daten:
            if (_definition.DataType == E2KUDVDataType.Message)
            {
                // Meldungstyp:
                lddMessageTyp.SetSelectedTag(_definition.AsMessage.MessageTyp);

                // Meldungstext:
                this.lblIcon.PELMETRASetImage(_definition.AsMessage.GetImageKeyName());
                txtMessageText.Text = _definition.AsMessage.MessageText;

                // Sichtbares Wert festlegen
                chkVisible.Checked = _definition.AsMessage.Visible;
                // PreMerge lives on the base definition, not on AsMessage.
                chkPreMerge.Checked = _definition.PreMerge;

				// Sichtbarkeits-Variable:
				mtxtInitialVisible.MultiLineText = _definition.InitialTagName;
            }
        }

        /// <summary>
        /// The base write runs first, then the message fields. A drop-down with no selected tag
        /// writes Info, and the text is stored trimmed.
        /// </summary>
        protected override void OnPELMETRAWriteData()
        {

            base.OnPELMETRAWriteData();

			// Meldungs-spezifische Daten:
            if (_definition.DataType == E2KUDVDataType.Message)
            {
                // Meldungstyp:
                _definition.AsMessage.MessageTyp = lddMessageTyp.GetSelectedItemTag<E2KUDVMessageDefinitionType>(E2KUDVMessageDefinitionType.Info);
                // Meldungstext:
                _definition.AsMessage.MessageText = txtMessageText.Text.Trim();

                // Sichtbares Wert festlegen
                _definition.AsMessage.Visible = chkVisible.Checked;
				// PreMerge is stored on the base definition, like it is read in OnPELMETRAReadData.
				_definition.PreMerge = chkPreMerge.Checked;

				// Sichtbarkeits-Variable:
				_definition.InitialTagName = mtxtInitialVisible.MultiLineText;
            }
        }

// ------------------------------------------------------------------------------------------------


        private void lddMessageTyp_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The handler only acts while _uiEvents.Enabled is true.
            if (_uiEvents.Enabled)
            {
                // The write stores the newly chosen type in the definition. The read that follows
                // sets lblIcon from GetImageKeyName, so the write must come first for the icon to
                // change.
                this.PELMETRAWriteData();
                this.PELMETRAReadData();
            }
        }



// ################################################################################################

    }

// ################################################################################################

}
