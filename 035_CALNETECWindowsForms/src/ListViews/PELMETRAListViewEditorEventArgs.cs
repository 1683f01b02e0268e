/*
 * Event data for editing one cell: the selected item, its column header and the edit control, plus
 * the column descriptor when the first constructor is used. The typed accessors cast the stored
 * control and yield null on a mismatch. The generic helpers return the item, or its Tag, as a
 * requested type.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.ListViews
{
	[Serializable]
	public class PELMETRAListViewEditorEventArgs : EventArgs
	{
		PELMETRAListViewColumnHeader _header;
		PELMETRAListViewEditorColumnDescriptor _descriptor;
		Control  _editControl;
		PELMETRAListViewItem _selectedItem;

		public PELMETRAListViewEditorEventArgs(PELMETRAListViewItem ySelectedItem, PELMETRAListViewColumnHeader yHeader, PELMETRAListViewEditorColumnDescriptor yDescriptor, Control yEditControl)
		{
			_selectedItem = ySelectedItem;
			_header = yHeader;
			_descriptor = yDescriptor;
			_editControl = yEditControl;
		}

		/// <summary>
		/// This constructor and the text-box one leave the descriptor null. ColumnType then reports
		/// TextBox, even for a label.
		/// </summary>
		public PELMETRAListViewEditorEventArgs(PELMETRAListViewItem ySelectedItem, PELMETRAListViewColumnHeader yHeader, PELMETRALabel yLabel)
		{
			_selectedItem = ySelectedItem;
			_header = yHeader;
			_editControl = yLabel;
		}

		public PELMETRAListViewEditorEventArgs(PELMETRAListViewItem ySelectedItem, PELMETRAListViewColumnHeader yHeader, PELMETRATextBox yTextBox)
		{
			_selectedItem = ySelectedItem;
			_header = yHeader;
			_editControl = yTextBox;
		}

		public PELMETRAListViewItem SelectedItem
		{
			get { return _selectedItem; }
		}

		/// <summary>
		/// Returns default(T) when there is no item or it is not a T. The cast goes through object
		/// because an unconstrained T cannot be converted from the item type directly.
		/// </summary>
		public T SelectedItemAs<T>()
		{
			T tResult = default(T);
			if (SelectedItem != null)
			{
				if (SelectedItem is T)
				{
					tResult = (T)(object)SelectedItem;
				}
			}
			return tResult;
		}

    /// <summary>
    /// A null Tag fails the is test, so a missing Tag and a Tag of another type both give
    /// default(T). For a value type such as int that is 0, which cannot be told apart from a stored
    /// 0.
    /// </summary>
    public T SelectedTagAs<T>()
    {
      T tResult = default(T);
      if (SelectedItem != null)
      {
        if (SelectedItem.Tag is T)
        {
          tResult = (T)SelectedItem.Tag;
        }
      }
      return tResult;
    }

    public PELMETRAListViewColumnHeader Header
		{
			get { return _header; }
		}

		public PELMETRAListViewEditorColumnDescriptor Descriptor
		{
			get { return _descriptor; }
		}

		public Control EditControl
		{
			get { return _editControl; }
		}

		public PELMETRALabel Label
		{
			get { return _editControl as PELMETRALabel; }
		}

		public PELMETRACheckedLabel CheckedLabel
		{
			get { return _editControl as PELMETRACheckedLabel; }
		}

		public PELMETRAStateLabel StateLabel
		{
			get { return _editControl as PELMETRAStateLabel; }
		}

		public PELMETRATextBox TextBox
		{
			get { return _editControl as PELMETRATextBox; }
		}

		public CheckBox CheckBox
		{
			get { return _editControl as CheckBox; }
		}

		public PELMETRAComboBox ComboBox
		{
			get { return _editControl as PELMETRAComboBox; }
		}

		public PELMETRADateDropDown DateDropDown
		{
			get { return _editControl as PELMETRADateDropDown; }
		}

		public PELMETRAListDropDown ListDropDown
		{
			get { return _editControl as PELMETRAListDropDown; }
		}

		public PELMETRACurrencyTextBox CurrencyTextBox
		{
			get { return _editControl as PELMETRACurrencyTextBox; }
		}

		public PELMETRADecimalTextBox DecimalTextBox
		{
			get { return _editControl as PELMETRADecimalTextBox; }
		}

		public PELMETRAPercentTextBox PercentTextBox
		{
			get { return _editControl as PELMETRAPercentTextBox; }
		}

		public PELMETRAIntegerTextBox IntegerTextBox
		{
			get { return _editControl as PELMETRAIntegerTextBox; }
		}
		/// <summary>
		/// Reads the header's Name, so a null header throws a NullReferenceException here.
		/// </summary>
		public string ColumnName
		{
			get { return _header.Name; }
		}

		/// <summary>
		/// Falls back to TextBox whenever no descriptor was supplied.
		/// </summary>
		public PELMETRAListViewEditorColumnType ColumnType
		{
			get
			{
			  if (_descriptor != null)
          return _descriptor.ColumnType;
			  else
          return PELMETRAListViewEditorColumnType.TextBox;
			}
		}
	}
}
