/*
 * Edits the value of one E2KUDVDefinitionBase inside a list view item editor. SetDefinition stores
 * the definition, loads its value into the one input control matching DataType, and validates;
 * PELMETRAWriteData copies that control's content back through the typed SetValueTypeSafe setters.
 * All input controls share the same KeyDown and PreviewKeyDown handlers, so Tab stays inside the
 * editor while Up and Down commit the value and move the selection to the neighbouring row.
 * Leaving the control writes the value and asks the item editor to write it into the list item,
 * whose WriteListViewItemData event then refreshes that row. The handlers are attached only when
 * CALNETECRunMode.Active is set, otherwise _itemEditor stays null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public partial class E2KUDVEditValueControl : Windows.Forms.PELMETRADataControl, ListViews.IE2KListViewEditorControl
    {
        #region Events

        /// <summary>
        /// Handlers are kept in the control's Events list under _eventKeyE2KLVEValueControlChanged
        /// rather than in a delegate field.
        /// </summary>
        public event EventHandler E2KLVEValueControlChanged
        {
            add
            {
                Events.AddHandler(_eventKeyE2KLVEValueControlChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyE2KLVEValueControlChanged, value);
            }
        }

        /// <summary>
        /// Prüft, ob sich ein Event-Handler am Event <see cref="E2KLVEValueControlChanged"/> angemeldet hat.
        /// </summary>
        protected bool IsHookedE2KLVEValueControlChanged()
        {
            return Events[_eventKeyE2KLVEValueControlChanged] != null;
        }

        /// <summary>
        /// Raist das Event <see cref="E2KLVEValueControlChanged"/>.
        /// </summary>
        private void RaiseE2KLVEValueControlChanged(object ySender, EventArgs yArgs)
        {
            // With no subscriber the lookup returns null, the pattern fails and nothing is
            // invoked.
            if (Events[_eventKeyE2KLVEValueControlChanged] is EventHandler handler)
            {
                handler(ySender, yArgs);
            }
        }
        #endregion

        #region Static
        #endregion

        #region Fields
        /// <summary>
        /// Only the identity of this object matters: it is the key of this event's entry in Events.
        /// </summary>
        private object _eventKeyE2KLVEValueControlChanged = new object();
        #endregion

        #region Construction
        #endregion

        #region Interface Implementation
        /// <summary>
        /// Order matters: the definition must be set before reading, and reading must come before
        /// validating, because OnPELMETRAValidateData first writes the controls back into the
        /// definition and would otherwise overwrite the new value with what the controls held
        /// before.
        /// </summary>
        public void SetDefinition(E2KUDVDefinitionBase yDefinition)
        {
            _definition = yDefinition;
            PELMETRAReadData();
            PELMETRAValidateData();
        }

        /// <summary>
        /// Starts with a plain base definition so LVEReadOnly, LVEText and the read and write
        /// overrides have an object to work on before SetDefinition is called.
        /// </summary>
        private E2KUDVDefinitionBase _definition = new E2KUDVDefinitionBase();

        private Windows.Forms.ListViews.PELMETRAListViewItemEditor _itemEditor;
        /// <summary>
        /// Set by OnPELMETRAReadData to the input for the current data type; OnGotFocus passes
        /// focus on to it.
        /// </summary>
        private Control _editControlToFocus;

        public E2KUDVEditValueControl(Windows.Forms.ListViews.PELMETRAListViewItemEditor yItemEditor)
        {
            InitializeComponent();
            // At design time none of these handlers is attached and _itemEditor stays null, while
            // OnLeave and the Up and Down keys use it.
            if (Common.CALNETECRunMode.Active)
            {
                errorProvider.Errors.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                errorProvider.ContainerControl = this;

                txtText.KeyDown += editControl_KeyDown;
                txtText.PreviewKeyDown += txtText_PreviewKeyDown;

                cmbComboBox.KeyDown += editControl_KeyDown;
                cmbComboBox.PreviewKeyDown += txtText_PreviewKeyDown;

                itbInteger.KeyDown += editControl_KeyDown;
                itbInteger.PreviewKeyDown += txtText_PreviewKeyDown;

                ctbCurrency.KeyDown += editControl_KeyDown;
                ctbCurrency.PreviewKeyDown += txtText_PreviewKeyDown;

                dtbDouble.KeyDown += editControl_KeyDown;
                dtbDouble.PreviewKeyDown += txtText_PreviewKeyDown;

                // The drop-down controls deliver keys through ComboKeyDown and their
                // NativeComboBox instead of their own KeyDown.
                dddDate.ComboKeyDown += editControl_KeyDown;
                dddDate.NativeComboBox.PreviewKeyDown += txtText_PreviewKeyDown;

                txtGroup.KeyDown += editControl_KeyDown;
                txtGroup.PreviewKeyDown += txtText_PreviewKeyDown;

                lddDropDown.ComboKeyDown += editControl_KeyDown;
                lddDropDown.NativeComboBox.PreviewKeyDown += txtText_PreviewKeyDown;

                cmbBoolean.KeyDown += editControl_KeyDown;
                cmbBoolean.PreviewKeyDown += txtText_PreviewKeyDown;

                mtxtText.ComboKeyDown += editControl_KeyDown;
                mtxtText.NativeComboBox.PreviewKeyDown += txtText_PreviewKeyDown;

                _itemEditor = yItemEditor;
                _itemEditor.WriteListViewItemData += _itemEditor_WriteListViewItemData;
            }
        }

        /// <summary>
        /// Runs after the item editor has written its data, so the list view redraws the edited row
        /// with the new value.
        /// </summary>
        private void _itemEditor_WriteListViewItemData(object sender, Windows.Forms.ListViews.PELMETRAListViewEditorItemEventArgs e)
        {
            E2KUDVEditValueListViewItem itemt = e.SelectedItem as E2KUDVEditValueListViewItem;
            _itemEditor.ListView.PELMETRARefreshItem(itemt);
        }

        /// <summary>
        /// The value is copied into the definition first, so the item editor's write into the list
        /// item sees the user's latest input.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            PELMETRAWriteData();
            _itemEditor.PELMETRAWriteListViewItemData();
        }

        /// <summary>
        /// Before the first read _editControlToFocus is null and focus stays on this container.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_editControlToFocus != null)
            {
                _editControlToFocus.Focus();
            }
        }

        /// <summary>
        /// Revalidates after every change a child control reports, so the error mark follows the
        /// input as it is typed.
        /// </summary>
        protected override void OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs e)
        {
            base.OnPELMETRADataChangedNotification(e);
            PELMETRAValidateData();
        }

        /// <summary>
        /// The setters ignore their values; the editor is always available, and it is read-only
        /// only when the definition is a group.
        /// </summary>
        bool Windows.Forms.ListViews.IE2KListViewEditorControl.LVEAvailable { get => true; set { } }

        Color Windows.Forms.ListViews.IE2KListViewEditorControl.LVEBackColor { get => BackColor; set { } }

        bool Windows.Forms.ListViews.IE2KListViewEditorControl.LVEReadOnly { get => _definition.IsGroup; set { } }

        string Windows.Forms.ListViews.IE2KListViewEditorControl.LVEText { get => _definition.GetFormattedValue(); set { } }

        /// <summary>
        /// Does nothing while _uiEvents is disabled.
        /// </summary>
        private void editControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                // PreviewKeyDown made Tab an input key; swallowing it here keeps it from doing
                // anything else.
                if (e.KeyData == Keys.Tab)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }

                // With a combo list open, Up and Down move within that list instead of changing
                // rows; the Tab handling above has already run.
                if (sender is Control control && control is ComboBox cmb && cmb.DroppedDown == true)
                {
                    //// -> if combobox is dropped down, do nothing but return
                    return;
                }

                if (e.KeyData == Keys.Up)
                {
                    // Commits before moving: validate, write the control into the definition and
                    // the definition into the current row, then select the previous row; after the
                    // move SelectedItem would name a different row, so the write has to come
                    // first.
                    Validate();
                    PELMETRAWriteData();
                    _itemEditor.PELMETRAWriteListViewItemData(_itemEditor.SelectedItem);
                    _itemEditor.ListView.PELMETRASelectSingleItem(_itemEditor.SelectedItem.Index, Windows.Forms.ListViews.PELMETRAListViewSelectionMove.PreviousIndex, false);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }

                // Same commit sequence as for Up, then moves to the next row.
                if (e.KeyData == Keys.Down)
                {
                    Validate();
                    PELMETRAWriteData();
                    _itemEditor.PELMETRAWriteListViewItemData(_itemEditor.SelectedItem);
                    _itemEditor.ListView.PELMETRASelectSingleItem(_itemEditor.SelectedItem.Index, Windows.Forms.ListViews.PELMETRAListViewSelectionMove.NextIndex, false);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
        }

        /// <summary>
        /// Tritt beim Drücken einer Taste im Control ein, bevor das KeyDown oder KeyPress-Event ausgelöst wird.
        /// </summary>
        private void txtText_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marking Tab as an input key lets it reach KeyDown instead of being used by WinForms
            // to move focus to the next control.
            if (e.KeyCode == Keys.Tab)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// Writes the controls into the definition first so the current input is checked, then
        /// shows the listener's text as the error on the whole control.
        /// </summary>
        protected override bool OnPELMETRAValidateData(Common.Exceptions.CheckErrorListener yListener)
        {
            PELMETRAWriteData();
            _definition.ValidateValue(yListener);
            errorProvider.SetError(this, yListener.ToString());
            return base.OnPELMETRAValidateData(yListener);
        }
        #endregion

        #region OnPELMETRAEventHandling

        /// <summary>
        /// Loads the value into the input matching the data type and remembers that input for
        /// focusing; Group and Message only get the read-only txtGroup, and any other data type
        /// leaves the previous choice in place.
        /// </summary>
        protected override void OnPELMETRAReadData()
        {
            base.OnPELMETRAReadData();

            switch (_definition.DataType)
            {
                case E2KUDVDataType.Group:
                case E2KUDVDataType.Message:
                    _editControlToFocus = txtGroup;
                    break;

                case E2KUDVDataType.Text:
                    txtText.Text = _definition.AsText.GetValueTypeSafe();
                    _editControlToFocus = txtText;
                    break;

                case E2KUDVDataType.MultiLineText:
                    mtxtText.MultiLineText = _definition.AsMultiLineText.GetValueTypeSafe();
                    _editControlToFocus = mtxtText;
                    break;

                case E2KUDVDataType.SingleSelection:
                    // The list gets an empty entry when AllowEmpty is set; AllowFreeText makes the
                    // box editable, otherwise only listed names can be picked.
                    cmbComboBox.SetItemsCollection(_definition.AsSingleSelection.GetElementNames(_definition.AsSingleSelection.AllowEmpty));
                    cmbComboBox.Text = _definition.AsSingleSelection.GetValueTypeSafe();
                    if (_definition.AsSingleSelection.AllowFreeText)
                    {
                        cmbComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                    }
                    else
                    {
                        cmbComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    }
                    _editControlToFocus = cmbComboBox;
                    break;

                case E2KUDVDataType.MultiSelection:
                    lddDropDown.DataSource = _definition.AsMultiSelection.GetDataSource();
                    lddDropDown.SetCheckedTags(_definition.AsMultiSelection.GetValueTypeSafe());
                    _editControlToFocus = lddDropDown;
                    break;

                case E2KUDVDataType.Integer:
                    itbInteger.IntegerValue = _definition.AsInteger.GetValueTypeSafe();
                    _editControlToFocus = itbInteger;
                    break;

                case E2KUDVDataType.Currency:
                    ctbCurrency.DecimalValue = _definition.AsCurrency.GetValueTypeSafe();
                    _editControlToFocus = ctbCurrency;
                    break;

                case E2KUDVDataType.Double:
                    // DecimalPlaces is set before the value so the value is shown with the
                    // definition's precision.
                    dtbDouble.DecimalPlaces = _definition.AsDouble.Decimals;
                    dtbDouble.DoubleValue = _definition.AsDouble.GetValueTypeSafe();
                    _editControlToFocus = dtbDouble;
                    break;

                case E2KUDVDataType.Date:
                    dddDate.DateValue = _definition.AsDate.GetValueTypeSafe();
                    dddDate.ShowDayOfWeek = false;
                    _editControlToFocus = dddDate;
                    break;

                case E2KUDVDataType.Boolean:
                    // Index 0 is false and 1 is true; the write below maps only index 1 to true,
                    // any other index to false.
                    cmbBoolean.SetItemsCollection(new string[] { _definition.AsBoolean.FalseValue, _definition.AsBoolean.TrueValue });
                    cmbBoolean.SelectedIndex = _definition.AsBoolean.GetValueTypeSafe() ? 1 : 0;
                    _editControlToFocus = cmbBoolean;
                    break;

                case E2KUDVDataType.ThreeState:
                    // Index 0 is Indeterminate, 1 Unchecked and 2 Checked; the write below turns
                    // any other index, such as -1, into Indeterminate.
                    cmbBoolean.SetItemsCollection(new string[] { _definition.AsThreeState.NotSetValue, _definition.AsThreeState.FalseValue, _definition.AsThreeState.TrueValue });
                    CheckState setState = _definition.AsThreeState.GetValueTypeSafe();
                    switch (setState)
                    {
                        case CheckState.Indeterminate:
                            cmbBoolean.SelectedIndex = 0;
                            break;

                        case CheckState.Unchecked:
                            cmbBoolean.SelectedIndex = 1;
                            break;

                        case CheckState.Checked:
                            cmbBoolean.SelectedIndex = 2;
                            break;
                    }
                    _editControlToFocus = cmbBoolean;
                    break;
            }

            // All inputs dock to the top, and WinForms docks the control at the back of the
            // z-order first, so sending the chosen input to the back puts it at the top edge; text
            // boxes then get their content selected so typing replaces it.
            if (_editControlToFocus != null)
            {
                _editControlToFocus.SendToBack();
                _editControlToFocus.Focus();
                if (_editControlToFocus is TextBoxBase x)
                {
                    x.SelectAll();
                }
            }
        }

        /// <summary>
        /// Copies the active input back into the definition; Group and Message write nothing.
        /// </summary>
        protected override void OnPELMETRAWriteData()
        {
            base.OnPELMETRAWriteData();

            switch (_definition.DataType)
            {
                case E2KUDVDataType.Text:
                    // Text and single-selection input is trimmed, so "  abc " is stored as "abc";
                    // multi-line text is stored untrimmed.
                    _definition.AsText.SetValueTypeSafe(txtText.Text.Trim());
                    break;

                case E2KUDVDataType.MultiLineText:
                    _definition.AsMultiLineText.SetValueTypeSafe(mtxtText.MultiLineText);
                    break;

                case E2KUDVDataType.SingleSelection:
                    _definition.AsSingleSelection.SetValueTypeSafe(cmbComboBox.Text.Trim());
                    break;

                case E2KUDVDataType.MultiSelection:
                    _definition.AsMultiSelection.SetValueTypeSafe(lddDropDown.GetCheckedTags<string>());
                    break;

                case E2KUDVDataType.Integer:
                    _definition.AsInteger.SetValueTypeSafe(itbInteger.IntegerValue);
                    break;

                case E2KUDVDataType.Currency:
                    _definition.AsCurrency.SetValueTypeSafe(ctbCurrency.DecimalValue);
                    break;

                case E2KUDVDataType.Double:
                    _definition.AsDouble.SetValueTypeSafe(dtbDouble.DoubleValue);
                    break;

                case E2KUDVDataType.Date:
                    _definition.AsDate.SetValueTypeSafe(dddDate.DateValue);
                    break;

                case E2KUDVDataType.Boolean:
                    _definition.AsBoolean.SetValueTypeSafe(cmbBoolean.SelectedIndex == 1);
                    break;

                case E2KUDVDataType.ThreeState:
                    CheckState state = CheckState.Indeterminate;
                    switch (cmbBoolean.SelectedIndex)
                    {
                        case 1:
                            state = CheckState.Unchecked;
                            break;

                        case 2:
                            state = CheckState.Checked;
                            break;
                    }
                    _definition.AsThreeState.SetValueTypeSafe(state);
                    break;

                case E2KUDVDataType.Group:
                case E2KUDVDataType.Message:
                    break;
            }
        }
        #endregion
    }
}
