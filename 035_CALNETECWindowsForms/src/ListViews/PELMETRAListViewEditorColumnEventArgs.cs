/*
 * Carries the column name, editor kind and newly created edit control to CustomizeControl
 * handlers. The control itself is held by the ControlEventArgs base, and the properties below only
 * cast it.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.ListViews
{
	[Serializable]
	public class PELMETRAListViewEditorColumnEventArgs : ControlEventArgs
	{
		private string _columName = "";
		private PELMETRAListViewEditorColumnType _columnType;

		public PELMETRAListViewEditorColumnEventArgs(string yColumnName, PELMETRAListViewEditorColumnType yColumnType, Control yControl) : base ( yControl )
		{
			_columName = yColumnName;
			_columnType = yColumnType;
		}

		/// <summary>
		/// Each typed view returns null when the control is not of that type. A handler therefore
		/// checks the view that matches ColumnType; for example, a ComboBox column yields a value
		/// only from ComboBox.
		/// </summary>
		public PELMETRATextBox TextBox
		{
			get { return Control as PELMETRATextBox; }
		}

		public PELMETRAComboBox ComboBox
		{
			get { return Control as PELMETRAComboBox; }
		}

		public PELMETRADateDropDown DateDropDown
		{
			get { return Control as PELMETRADateDropDown; }
		}

		public PELMETRACurrencyTextBox CurrencyTextBox
		{
			get { return Control as PELMETRACurrencyTextBox; }
		}

		public PELMETRAIntegerTextBox IntegerTextBox
		{
			get { return Control as PELMETRAIntegerTextBox; }
		}

		public string ColumName
		{
			get { return _columName; }
		}

		public PELMETRAListViewEditorColumnType ColumnType
		{
			get { return _columnType; }
		}

	}
}
