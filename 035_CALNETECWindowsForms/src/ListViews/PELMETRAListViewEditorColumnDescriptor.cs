/*
 * Describes one editable column of a list-view editor and builds the control used to edit its
 * cells. Instances come only from the static factory methods, which fix the column name and editor
 * kind and, for the two list-based kinds, the data source and drop-down style. GetEditControl then
 * creates a control of that kind, applies defaults, lets CustomizeControl subscribers adjust it,
 * stores it as the current edit control and returns it. Dispose releases the subscriber list and
 * whichever control is stored at that moment.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using CALNETEC.Common;
using System.Drawing;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.ListViews
{
	/// <summary>
	/// Column name, kind, data source and drop-down style are fixed at creation. Afterwards only
	/// TrapEditEvents and the stored edit control change, and GetEditControl replaces the stored
	/// control.
	/// </summary>
	[Serializable]
	public class PELMETRAListViewEditorColumnDescriptor : IDisposable
	{
		/// <summary>
		/// Subscribers live in a per-instance EventHandlerList under a private key object, so each
		/// descriptor keeps its own CustomizeControl handlers.
		/// </summary>
		EventHandlerList Events = new EventHandlerList();
		object _eventKeyCustomizeControl = new object();
		/// <summary>
		/// Raised by GetEditControl after the defaults are set and before the control is stored, so
		/// changes a handler makes to the control win over those defaults.
		/// </summary>
		public event PELMETRAListViewEditorColumnEventHandler CustomizeControl
		{
			add { Events.AddHandler(_eventKeyCustomizeControl, value); }
			remove { Events.RemoveHandler(_eventKeyCustomizeControl, value); }
		}
		/// <summary>
		/// True when at least one CustomizeControl handler is attached.
		/// </summary>
		protected bool IsHookedCustomizeControl()
		{
			return Events[_eventKeyCustomizeControl] != null;
		}
		/// <summary>
		/// Looks up the combined delegate for the key and invokes it. With no subscribers the
		/// lookup yields null and nothing is called.
		/// </summary>
		private void RaiseCustomizeControl(object ySender, PELMETRAListViewEditorColumnEventArgs yArgs)
		{
			PELMETRAListViewEditorColumnEventHandler eh = Events[_eventKeyCustomizeControl] as PELMETRAListViewEditorColumnEventHandler;
			if (eh != null)
				eh(ySender, yArgs);
		}
 
		//
		// Konstruktoren
		//
		public static PELMETRAListViewEditorColumnDescriptor PELMETRATextBox(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.TextBox);
		}
		/// <summary>
		/// ComboBox and ListDropDown are the only kinds given a data source and drop-down style.
		/// Every other factory leaves the source null and the style at DropDown.
		/// </summary>
		public static PELMETRAListViewEditorColumnDescriptor PELMETRAComboBox(string yColumnName, AnnotatedList yDataSource, ComboBoxStyle yDropDownStyle)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.ComboBox)
			{
				_dataSource = yDataSource,
				_dropDownStyle = yDropDownStyle
			};
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRACurrencyTextBox(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.CurrencyTextBox);
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRADecimalTextBox(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.DecimalTextBox);
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRAPercentageTextBox(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.PercentTextBox);
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRAIntegerTextBox(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.IntegerTextBox);
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRADateDropDown(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.DateDropDown);
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRAListDropDown(string yColumnName, AnnotatedList yDataSource, ComboBoxStyle yDropDownStyle)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.ListDropDown)
			{
				_dataSource = yDataSource,
				_dropDownStyle = yDropDownStyle
			};
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRAMultiLineTextDropDown(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.MultiLineTextDropDown);
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRAMultiLineTextPopupControl(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.MultiLineTextPopupControl);
		}
		public static PELMETRAListViewEditorColumnDescriptor PELMETRACheckBox(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.CheckBox);
		}
    public static PELMETRAListViewEditorColumnDescriptor PELMETRALabel(string yColumnName)
    {
      return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.Label);
    }
    public static PELMETRAListViewEditorColumnDescriptor PELMETRACheckedLabel(string yColumnName)
    {
      return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.CheckedLabel);
    }
    public static PELMETRAListViewEditorColumnDescriptor PELMETRAStateLabel(string yColumnName)
    {
      return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.StateLabel);
    }
    /// <summary>
    /// Creates a LabelWithMenu column. GetEditControl has no case for that kind, so it takes the
    /// default branch and gets a plain text box.
    /// </summary>
    [Obsolete("V2.48 25.11.2023/XYZ noch nicht implementiert...")]
		public static PELMETRAListViewEditorColumnDescriptor PELMETRALabelWith(string yColumnName)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.LabelWithMenu);
		}
		/// <summary>
		/// Wraps a control built by the caller. The argument is cast with as, so a value that is
		/// not a Control leaves the edit control null. GetEditControl then returns null without
		/// raising CustomizeControl. TrapEditEvents comes from the caller instead of the default
		/// true.
		/// </summary>
		public static PELMETRAListViewEditorColumnDescriptor CustomControl(string yColumnName, IE2KListViewEditorControl yCustomControl, bool yTrapEditEvents)
		{
			return new PELMETRAListViewEditorColumnDescriptor(yColumnName, PELMETRAListViewEditorColumnType.Custom)
			{
				_editControl = yCustomControl as Control,
				TrapEditEvents = yTrapEditEvents
			};
		}

		/// <summary>
		/// Only the factories call this. Chaining to the empty parameterless constructor adds
		/// nothing, because field initializers run either way.
		/// </summary>
		private PELMETRAListViewEditorColumnDescriptor(string yColumnName, PELMETRAListViewEditorColumnType yColumnType)
			: this()
		{
			_columnName = yColumnName;
			_columnType = yColumnType;
		}


		/// <summary>
		/// Starts empty, but every factory overwrites it with the given name, which may be null.
		/// </summary>
		private string _columnName = "";
		private PELMETRAListViewEditorColumnType _columnType;
    private AnnotatedList _dataSource;

		/// <summary>
		/// Default style kept for every kind except ComboBox and ListDropDown, which set it
		/// explicitly. Only those two branches of GetEditControl read it.
		/// </summary>
		private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;

		/// <summary>
		/// Current edit control: preset by CustomControl, otherwise null until GetEditControl
		/// stores the control it builds.
		/// </summary>
		private Control _editControl;
		/// <summary>
		/// Default true. Only CustomControl overrides it at creation; the public setter can change
		/// it later.
		/// </summary>
		private bool _trapEditEvents = true;

		private PELMETRAListViewEditorColumnDescriptor()
		{ }

		/// <summary>
		/// Disposes the subscriber list first, then the stored control, and clears the reference so
		/// a second call does not dispose the control again. Controls that earlier GetEditControl
		/// calls built and later replaced are not reached here.
		/// </summary>
		public void Dispose()
		{
			Events.Dispose();
			if (_editControl != null)
			{
				_editControl.Dispose();
			}
			_editControl = null;
		}

    /// <summary>
    /// Each call builds a fresh control for every built-in kind and overwrites the stored
    /// reference. Only Custom returns the same preset instance every time. Every branch follows the
    /// same order: create, set defaults, raise CustomizeControl, store. While handlers run,
    /// EditControl therefore still returns the previous control, and handlers must use the control
    /// passed in the event args.
    /// </summary>
    public Control GetEditControl()
    {
      switch (_columnType)
      {
        // Any kind without its own case, LabelWithMenu included, lands here and gets a text box.
        case PELMETRAListViewEditorColumnType.TextBox:
        default:
          {
            E2KLVETextBox tbxEdit = new E2KLVETextBox();
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, tbxEdit));
            _editControl = tbxEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.ComboBox:
          {
            E2KLVEComboBox cbxEdit = new E2KLVEComboBox();
            // The data source and style come from the factory. A null source is passed to the
            // control as is.
            cbxEdit.DataSource = _dataSource;
            cbxEdit.DropDownStyle = _dropDownStyle;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, cbxEdit));
            _editControl = cbxEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.ListDropDown:
          {
            E2KLVEListDropDown ddlEdit = new E2KLVEListDropDown();
            ddlEdit.DataSource = _dataSource;
            ddlEdit.DropDownStyle = _dropDownStyle;
            // Always single selection, whatever the descriptor holds; a CustomizeControl handler
            // can still change it.
            ddlEdit.ListSelectionStyle = PELMETRADropDownSelectionStyle.SingleSelection;

            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, ddlEdit));
            _editControl = ddlEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.Label:
          {
            E2KLVELabel labEdit = new E2KLVELabel();
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, labEdit));
            _editControl = labEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.CheckedLabel:
          {
            E2KLVECheckedLabel labEdit = new E2KLVECheckedLabel();
            // Centered, bordered in dim gray and left out of the tab order, the same as the
            // StateLabel and CheckBox branches. The check-box style is set only for CheckedLabel.
            labEdit.ImageAlign   = ContentAlignment.MiddleCenter;
            labEdit.Borders      = PELMETRABorderStyle.All;
            labEdit.BorderColor  = Color.DimGray;
            labEdit.TabStop      = false;
            labEdit.CheckBoxStyle = PELMETRACheckedLabelCheckBoxStyle.ListView;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, labEdit));
            _editControl = labEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.StateLabel:
          {
            E2KLVEStateLabel labEdit = new E2KLVEStateLabel();
            labEdit.ImageAlign   = ContentAlignment.MiddleCenter;
            labEdit.Borders      = PELMETRABorderStyle.All;
            labEdit.BorderColor  = Color.DimGray;
            labEdit.TabStop      = false;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, labEdit));
            _editControl = labEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.CheckBox:
          {
            E2KLVECheckBox chbEdit = new E2KLVECheckBox();
            chbEdit.CheckAlign   = ContentAlignment.MiddleCenter;
            chbEdit.Borders      = PELMETRABorderStyle.All;
            chbEdit.BorderColor  = Color.DimGray;
            chbEdit.TabStop      = false;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, chbEdit));
            _editControl = chbEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.DateDropDown:
          {
            E2KLVEDateDropDown ddlEdit = new E2KLVEDateDropDown();
            // The day of week is hidden by default; a handler can switch it back on.
            ddlEdit.ShowDayOfWeek = false;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, ddlEdit));
            _editControl = ddlEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.CurrencyTextBox:
          {
            E2KLVECurrencyTextBox tbxEdit = new E2KLVECurrencyTextBox();
            // All four numeric kinds (currency, decimal, percent, integer) right-align their text
            // by default.
            tbxEdit.TextAlign = HorizontalAlignment.Right;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, tbxEdit));
            _editControl = tbxEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.DecimalTextBox:
          {
            E2KLVEDecimalTextBox tbxEdit = new E2KLVEDecimalTextBox();
            tbxEdit.TextAlign = HorizontalAlignment.Right;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, tbxEdit));
            _editControl = tbxEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.PercentTextBox:
          {
            E2KLVEPercentTextBox tbxEdit = new E2KLVEPercentTextBox();
            tbxEdit.TextAlign = HorizontalAlignment.Right;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, tbxEdit));
            _editControl = tbxEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.IntegerTextBox:
          {
            E2KLVEIntegerTextBox tbxEdit = new E2KLVEIntegerTextBox();
            tbxEdit.TextAlign = HorizontalAlignment.Right;
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, tbxEdit));
            _editControl = tbxEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.MultiLineTextDropDown:
          {
            E2KLVEMultiLineTextDropDown mltEdit = new E2KLVEMultiLineTextDropDown();
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, mltEdit));
            _editControl = mltEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.MultiLineTextPopupControl:
          {
            E2KLVEMultiLineTextPopupControl mltEdit = new E2KLVEMultiLineTextPopupControl();
            RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, mltEdit));
            _editControl = mltEdit;
            break;
          }
        case PELMETRAListViewEditorColumnType.Custom:
          {
            // Bei Custom muß bereits im Konstruktor die _editControl-Eigenschaft gesetzt worden sein!
            if ( _editControl != null )
            {
              // The preset instance is raised on every call, so handlers see and may adjust the
              // same control again each time.
              RaiseCustomizeControl(this, new PELMETRAListViewEditorColumnEventArgs(_columnName, _columnType, _editControl));
            }
            break;
          }
      }
    
      // Null only for Custom when no Control was supplied; every other branch returns a newly
      // created control.
      return _editControl;
    }

    public string ColumnName
		{
			get { return _columnName; }
		}

		public PELMETRAListViewEditorColumnType ColumnType
		{
			get { return _columnType; }
		}
    public AnnotatedList DataSource
    {
      get { return _dataSource; }
    }
    public ComboBoxStyle DropDownStyle
		{
			get { return _dropDownStyle; }
		}
		/// <summary>
		/// Returns whatever was stored last: the preset custom control, the control from the latest
		/// GetEditControl call, or null before the first call and after Dispose.
		/// </summary>
		public Control EditControl
		{
			get { return _editControl; }
		}
 
  	/// <summary>
		/// Soll der PELMETRAValuesEditor versuchen, die Keyboard-Events des Editiersteuerelementes abzufangen?
		/// Wenn nein, wertet der PELMETRAValuesEditor keine Tastatur-Eingaben im Editiersteuerelement aus und Du bist selbst dafür verantwortlich, den Wert zu ändern
		/// Wenn ja, reagiert der PELMETRAValuesEditor bei einigen Eingaben
		///		F5					->	Nächsten Wert wählen
		///		F6					->	Vorigen Wert wählen
		///		ESC					->	Editiersteuerelement verlassen, ohne Änderungen zu übernehmen
		///		RETURN			->	Editiersteuerelement verlassen, Änderungen übernehmen
		///		NACH-UNTEN	->	Zeile verlassen, Änderung übernehmen und zeilenaufwärts gehen
		///		NACH-OBEN		->	Zeile verlassen, Änderung übernehmen und zeilenabwärts gehen
		/// Voreinstellung ist true.
		/// </summary>
		public bool TrapEditEvents
		{
			get { return _trapEditEvents; }
			set { _trapEditEvents = value; }
		}
	}
}
