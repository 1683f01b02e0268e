/*
 * Maps an edit form's data-holder edit mode to the item operation to report. Adding, inserting and
 * duplicating all become AddItem, editing becomes ChangeItem, and any other mode becomes
 * Undefined.
 */
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.DataConversions;
using CALNETEC.Windows.Forms.XmlHelpers;
using CALNETEC.Windows.Forms.EditForms;

namespace CALNETEC.Windows.Forms.GUIEvents
{
	public static class E2KGUIEventsExtensions
	{
		public static E2KGUIEventItemOperation E2XToGUIEventItemOperation(this PELMETRAEditFormDataHolderEditMode yEditMode)
		{
			switch (yEditMode)
			{
			case PELMETRAEditFormDataHolderEditMode.AddNew:
			case PELMETRAEditFormDataHolderEditMode.InsertNew:
			case PELMETRAEditFormDataHolderEditMode.DuplicateExisting:
				return E2KGUIEventItemOperation.AddItem;
			case PELMETRAEditFormDataHolderEditMode.EditExisting:
				return E2KGUIEventItemOperation.ChangeItem;
			}
			return E2KGUIEventItemOperation.Undefined;
		}
	}
}
