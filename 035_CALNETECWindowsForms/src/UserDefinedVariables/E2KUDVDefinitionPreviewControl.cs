/*
 * Fills a tiled preview with labelled rows that describe the user-defined variable definition
 * behind the selected list item. Items from the definition tree get definition-level rows: scope,
 * visibility, default value and a definition validation error. Edit-value items get the current
 * value and a value validation error, but only when the definition is a variable. Both kinds then
 * get help text, ID and the definition written out as XML. Docking the parent to the bottom or
 * right sets a single auto-sized column.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Previews;
using CALNETEC.Windows.Forms.Images;
using System.Drawing;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	public class E2KUDVDefinitionPreviewControl : PELMETRAPreviewTiledListControl
	{
		public E2KUDVDefinitionPreviewControl()
		{
			InitializeComponent();
		}

		protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
		{
			// Rows from the previously shown item are removed first, so each call starts from an
			// empty preview.
			PELMETRAClearPreview();

			// Stays true unless an edit-value item is matched; the flag picks between the
			// definition rows and the value rows.
			bool xShowsVariable = true;
			E2KUDVDefinitionBase xDefinition = null;
			if (yItem is E2KUDVDefinitionTreeListViewItem)
			{
				xShowsVariable = true;
				xDefinition = (yItem as E2KUDVDefinitionTreeListViewItem).Definition;
			}
			else
				if (yItem is E2KUDVDefinitionTreeListViewItem)
				{
					xShowsVariable = true;
					xDefinition = (yItem as E2KUDVDefinitionTreeListViewItem).Definition;
				}
				else
					if (yItem is E2KUDVEditValueListViewItem)
					{
						xShowsVariable = false;
						xDefinition = (yItem as E2KUDVEditValueListViewItem).Definition;
					}

			// Any other item type leaves the definition null, so no rows are added and the method
			// returns false.
			if (xDefinition != null)
			{
				string xImageKey = E2KUDVDefinitionTreeListControl.PELMETRAGetImageKeyPath(xDefinition.DataType);
				AddItem("Typ:", xDefinition.DataTypeText, xImageKey, PELMETRAPreviewRowStyle.None);
				AddItem("", xDefinition.DataTypeDescription);
				// A path of "." is not shown at all; any other path gets a row, which is
				// suppressed when empty.
				if (xDefinition.GetPath() != ".")
				{
					AddItem("Pfad:", xDefinition.GetPath(), PELMETRAPreviewRowStyle.SuppressEmpty);
				}
				AddItem("Tagname:", xDefinition.Name);
				AddItem("Beschriftung:", xDefinition.Caption);
				if (xShowsVariable)
				{
					AddItem("Gültigkeit:", xDefinition.ScopeTyp.ToString());
					AddIf("Abfragen:", xDefinition.Invisible, "Unsichtbar", "Sichtbar", PELMETRAPreviewRowStyle.None);
					AddItem("Defaultwert:", xDefinition.GetFormattedValue(), PELMETRAPreviewRowStyle.SplitToLines);
					AddItem("Im Dokument:", xDefinition.GetDocumentValue(), PELMETRAPreviewRowStyle.SplitToLines);
					string xValidationError = xDefinition.GetValidationErrorDefinition();
					// An empty string means the definition passed validation, so the error row
					// with its icon and maroon text is skipped.
					if (xValidationError != "")
					{
						AddItem("Fehler:", xValidationError,
							PELMETRAImageNames.RESULTS.SmallError, "", FontStyle.Regular, Color.Maroon, PELMETRAPreviewRowStyle.SplitToLines);
					}
				}
				else
				{
					// For non-variable definitions in edit-value mode, no value or error rows are
					// added, so the preview goes straight from caption to help text.
					if (xDefinition.IsVariable)
					{
						AddItem("Wert:", xDefinition.GetFormattedValue(), PELMETRAPreviewRowStyle.SplitToLines);
						AddItem("Im Dokument:", xDefinition.GetDocumentValue(), PELMETRAPreviewRowStyle.SplitToLines);
						string xValidationError = xDefinition.GetValidationErrorValue();
						if (xValidationError != "")
						{
							AddItem("Fehler:", xValidationError,
								PELMETRAImageNames.RESULTS.SmallError, "", FontStyle.Regular, Color.Maroon, PELMETRAPreviewRowStyle.SplitToLines);
						}
					}
				}
				AddItem("HilfeText:", xDefinition.HelpText, PELMETRAPreviewRowStyle.SuppressEmpty | PELMETRAPreviewRowStyle.SplitToLines);
				AddItem("ID:", xDefinition.ID.ToString());
				// The whole definition is serialised so its raw XML can be shown as the last row.
				string xXmlSource = XmlHelper.WriteToStringAsXmlDocument(xDefinition);
				AddItem("Xml:", xXmlSource, PELMETRAPreviewRowStyle.SuppressEmpty | PELMETRAPreviewRowStyle.SplitToLines);
			}

			return (xDefinition != null);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// m_lvwInfos
			//
			this.lvwInfos.Alignment = ListViewAlignment.Top;
			//
			// CaptionIconAligned
			//
			this.CaptionIconAligned = true;
			//
			// CaptionIconAlignment
			//
			this.CaptionIconAlignment = ContentAlignment.TopCenter;
			//
			// CaptionWidth
			//
			this.CaptionWidth = 100;
			//
			// GridLines
			//
			this.GridLines = true;
			//
			// ItemAlignment
			//
			this.ItemAlignment = ListViewAlignment.Top;
			//
			// Name
			//
			this.Name = "E2KUDVDefinitionPreviewControl";
			this.ResumeLayout(false);

		}

		protected override void OnPELMETRAParentDockChanged(DockStyle yNewDock)
		{
			// Both bottom and right docking collapse the preview to one auto-sized column; other
			// dock styles leave the current setting unchanged before the base handler runs.
			switch (yNewDock)
			{
				case DockStyle.Bottom:
					AutoSizeColumns = 1;
					break;
				case DockStyle.Right:
					AutoSizeColumns = 1;
					break;
			}
			base.OnPELMETRAParentDockChanged(yNewDock);
		}

	}
}
