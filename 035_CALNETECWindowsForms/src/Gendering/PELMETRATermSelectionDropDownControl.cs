/*
 * Combo-style drop-down that holds one selected term definition, shows it as text and lets the
 * user pick another term from a popup form. The selection lives in _selectedTerm, and every setter
 * goes through SetSelectedTerm, which refreshes the combo text through BuildText and, on a real
 * change, raises SelectedPELMETRATermDefinitionChanged plus a data-changed notification. Before
 * the popup is created, the current term is pushed into the predefined list. The popup form can
 * read that list back with its name, help text and image key, and also the search text stored by
 * StartSearch. Keyboard handlers open the popup on Space or on typing and clear the selection on
 * Delete.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DragDrop;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;

#endregion

namespace CALNETEC.Windows.Forms.Gendering
{
    #region PELMETRATermSelectionDropDownControl

    public partial class PELMETRATermSelectionDropDownControl : PELMETRADropDownBase, IE2KTermSelectionDropDownControl
    {
        #region Events

        /// <summary>
        /// Key object for the component's Events list; handlers are stored and found by this
        /// instance, so the same key must be used for adding, removing and raising.
        /// </summary>
        private Object _eventKeySelectedPELMETRATermDefinitionChanged = new Object();
        [Category("PELMETRADropDown")]
        public event PELMETRATermDefinitionEventHandler SelectedPELMETRATermDefinitionChanged
        {
            add { Events.AddHandler(_eventKeySelectedPELMETRATermDefinitionChanged, value); }
            remove { Events.RemoveHandler(_eventKeySelectedPELMETRATermDefinitionChanged, value); }
        }
        /// <summary>
        /// True when at least one handler is attached to SelectedPELMETRATermDefinitionChanged.
        /// </summary>
        protected bool IsHookedSelectedPELMETRATermDefinitionChanged()
        {
            return (Events[_eventKeySelectedPELMETRATermDefinitionChanged] != null);
        }
        /// <summary>
        /// Fetches the combined delegate from Events at call time, so it reflects every handler
        /// added or removed so far; with no handler attached nothing is called.
        /// </summary>
        private void RaiseSelectedPELMETRATermDefinitionChanged(Object ySender, PELMETRATermDefinitionEventArgs yArgs)
        {
            PELMETRATermDefinitionEventHandler xEventHandler = (PELMETRATermDefinitionEventHandler)Events[_eventKeySelectedPELMETRATermDefinitionChanged];
            if (xEventHandler != null) xEventHandler(ySender, yArgs);
        }

        #endregion

        #region Member Variables

        private PELMETRAGenderingDataStore _dataStore = null;
        private PELMETRATermDefinition _selectedTerm = null;

        #endregion

        #region Constructor
        public PELMETRATermSelectionDropDownControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs on each handle creation. Only while CALNETECRunMode.Active is set does it build a
        /// popup menu bound to this control, import its items into the context menu strip and
        /// attach that strip to the inner combo box.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (CALNETECRunMode.Active)
            {
                PELMETRATermSelectionDropDownPopupMenu xPopupMenu = new PELMETRATermSelectionDropDownPopupMenu(this);
                ctxPELMETRATermSelection.PELMETRAImportFromMenuItem(xPopupMenu, false, false);
                NativeComboBox.ContextMenuStrip = ctxPELMETRATermSelection;
            }
        }

        #endregion

        #region IE2KTermSelectionDropDownControl Members

        /// <summary>
        /// The explicit interface versions always pass SuppressNotification as the notification
        /// type, so callers going through IE2KTermSelectionDropDownControl, such as the popup menu,
        /// cannot choose another type.
        /// </summary>
        void IE2KTermSelectionDropDownControl.SetSelectedTermByID(Guid yTermID)
        {
            this.SetSelectedTermByID(yTermID, PELMETRANotificationEventType.SuppressNotification);
        }
        void IE2KTermSelectionDropDownControl.SetSelectedTerm(PELMETRATermDefinition yTermDefinition)
        {
            this.SetSelectedTerm(yTermDefinition, PELMETRANotificationEventType.SuppressNotification);
        }
        void IE2KTermSelectionDropDownControl.ClearSelectedTerm()
        {
            this.ClearSelectedTerm(PELMETRANotificationEventType.SuppressNotification);
        }

        /// <summary>
        /// Must be assigned before SetSelectedTermByID receives a non-empty ID, because that lookup
        /// goes through its TermsDictionary.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAGenderingDataStore DataStore
        {
            get { return _dataStore; }
            set { _dataStore = value; }
        }

        [Category("PELMETRADropDown")]
        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool OpenDropDownOnKeyPress { get { return _openDropDownOnKeyPress; } set { _openDropDownOnKeyPress = value;} }
        /// <summary>
        /// When false, OnComboKeyDown suppresses the key press of ordinary keys and OnComboKeyPress
        /// ignores printable characters, so typing does not open the popup.
        /// </summary>
        private bool _openDropDownOnKeyPress = true;

        #endregion

        #region PELMETRADropDownBase Abstract members implementation

        /// <summary>
        /// Called when the popup is about to be built. If a term is selected, the predefined list
        /// is replaced by that single term under the caption Aktuell, discarding any list set
        /// earlier. The popup width is set to the control's width before the form is created around
        /// this control.
        /// </summary>
        protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
        {
            if (this.SelectedTerm != null)
            {
                this.SetTermsPredefined(new PELMETRATermDefinition[]{this.SelectedTerm}, "Aktuell", "Aktuell ausgewählt Term", PELMETRATermDefinition.GetImageKeyPath(this.SelectedTerm));
            }

            DropDownWidth = this.Width;
            return new PELMETRATermSelectionDropDownPopupForm(this);
        }
        protected override string GetDefaultNothingSelectedText()
        {
            return "<kein Term ausgewählt>";
        }
        protected override bool GetDefaultOpenDropDownOnTextboxClick()
        {
            return true;
        }
        #endregion

        #region Events connected to KeyInput

        PELMETRADragDropConfig _ddConfig = new PELMETRADragDropConfig();

        /// <summary>
        /// Space opens the popup and Delete clears the selection with a SelectedValueChange
        /// notification. Control+Enter always has its key press suppressed, and when
        /// OpenDropDownOnKeyPress is false every other key's press is suppressed too. The base
        /// handler still runs in every case.
        /// </summary>
        protected override void OnComboKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                this.DropDownShowForm();
                e.Handled = true;
            }
            if (e.KeyCode == Keys.Delete)
            {
                this.ClearSelectedTerm(PELMETRANotificationEventType.SelectedValueChange);
                e.SuppressKeyPress = true;
            }
            if (e.KeyData == (Keys.Control | Keys.Enter))
            {
                e.SuppressKeyPress = true;
            }
            else
            if (!_openDropDownOnKeyPress)
            {
                e.SuppressKeyPress = true;
            }
            base.OnComboKeyDown(e);
        }
        /// <summary>
        /// A printable character with OpenDropDownOnKeyPress on opens the popup and consumes the
        /// original press. The same character is then sent again with SendKeys, so it reaches
        /// whatever has focus once the popup is shown, and the base handler is skipped. A printable
        /// character with the flag off gets no action and no base call. Control characters are
        /// marked handled and then passed to the base.
        /// </summary>
        protected override void OnComboKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar))
            {
                if (_openDropDownOnKeyPress)
                {
                    DropDownShowForm();
                    e.Handled = true;
                    SendKeys.Send(e.KeyChar.ToString());
                    return;
                }
            }
            else
            {
                e.Handled = true;
                base.OnComboKeyPress(e);
            }
        }

        /// <summary>
        /// Runs after designer initialization, so the combo shows NothingSelectedText or the
        /// selected term once InitializeComponent has set the properties.
        /// </summary>
        protected override void OnEndInit()
        {
            base.OnEndInit();
            this.SetComboTextAccordingToSelection();
        }
        
        #endregion

        #region Display accordingly to selection
        public void SetComboTextAccordingToSelection()
        {
            this.SetComboBoxText(this.BuildText());
        }
        /// <summary>
        /// Falls back to NothingSelectedText when nothing is selected; otherwise it shows the name
        /// followed by the class name in parentheses, e.g. Name Lehrer and ClassName Beruf give
        /// "Lehrer (Beruf)".
        /// </summary>
        protected virtual string BuildText()
        {
            string xText = "";
            xText = this.NothingSelectedText;
            if (_selectedTerm != null)
            {
                xText = string.Format("{0} ({1})", _selectedTerm.Name, _selectedTerm.ClassName);
            }
            return xText;
        }
        #endregion  
        
        #region Predefine possible choices (IDTaintedList)

        /// <summary>
        /// Terms the popup can offer as one predefined group; the caption, help text and image key
        /// below describe the group as a whole.
        /// </summary>
        private IDTaintedList<PELMETRATermDefinition> _idtlTermPredefined = new IDTaintedList<PELMETRATermDefinition>();
        private string _predefinedName = "";
        private string _predefinedHilfeText = "";
        private string _predefinedImageKeyPath = "";
        /// <summary>
        /// Only StartSearch writes this; SetTermsPredefined and ClearTemsPredefined leave it
        /// untouched.
        /// </summary>
        private string _predefinedSearchText = "";

        /// <summary>
        /// Replaces the whole list rather than appending to it, and overwrites the group's caption,
        /// help text and image key in the same call.
        /// </summary>
        public void SetTermsPredefined(IEnumerable<PELMETRATermDefinition> yTermDefinitions, string yName, string yHilfeText, string yImageKeyPath)
        {
            _idtlTermPredefined.Clear();
            _idtlTermPredefined.AddRange(yTermDefinitions);
            _predefinedName = yName;
            _predefinedHilfeText = yHilfeText;
            _predefinedImageKeyPath = yImageKeyPath;
        }
        /// <summary>
        /// Empties only the list; the name, help text and image key keep their last values.
        /// </summary>
        public void ClearTemsPredefined()
        {
            _idtlTermPredefined.Clear();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<PELMETRATermDefinition> TermsPredefined
        {
            get { return _idtlTermPredefined.ToArray(); }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TermsPredefinedCount
        {
            get { return _idtlTermPredefined.Count; }
        }
        public string TermsPredefinedSearchText
        {
            get { return _predefinedSearchText; }
        }
        public string TermsPredefinedName
        {
            get { return _predefinedName; }
        }
        public string TermsPredefinedHilfeText
        {
            get { return _predefinedHilfeText; }
        }
        public string TermsPredefinedImageKeyPath
        {
            get { return _predefinedImageKeyPath; }
        }

        #endregion

        #region Selection

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid SelectedTermID
        {
            // Guid.Empty stands for no selection.
            get 
            {
                if (_selectedTerm != null)
                {
                   return _selectedTerm.ID;
                }
                return Guid.Empty;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATermDefinition SelectedTerm
        {
            get { return _selectedTerm; }
        }
        /// <summary>
        /// Takes the same path as selecting null, so the text falls back to NothingSelectedText and
        /// the change event fires if a term was selected.
        /// </summary>
        public void ClearSelectedTerm(PELMETRANotificationEventType yNotification = PELMETRANotificationEventType.SuppressNotification)
        {
            SetSelectedTerm(null, yNotification);
        }
        /// <summary>
        /// Guid.Empty skips the lookup and clears the selection; any other ID is resolved through
        /// DataStore, which must be set beforehand.
        /// </summary>
        public void SetSelectedTermByID(Guid yTermID, PELMETRANotificationEventType yNotification = PELMETRANotificationEventType.SuppressNotification)
        {
            PELMETRATermDefinition xTermDefinition = null;
            if (yTermID != Guid.Empty)
            {
               xTermDefinition = this.DataStore.TermsDictionary.LookupByID(yTermID);
            }
            SetSelectedTerm(xTermDefinition, yNotification);
        }
        /// <summary>
        /// Change detection depends on the values. When both old and new terms exist, their IDs are
        /// compared, so another instance with the same ID is no change. Otherwise references are
        /// compared, so null to null is no change, while null to a term or back is. Example:
        /// selected ID A, new term with ID A gives no event; selected A, passing null gives an
        /// event carrying null.
        /// </summary>
        public void SetSelectedTerm(PELMETRATermDefinition yTermDefinition, PELMETRANotificationEventType yNotification = PELMETRANotificationEventType.SuppressNotification)
        {
            bool xSelChanged = false;
            if ((_selectedTerm != null) && (yTermDefinition != null))
            {
                xSelChanged = (_selectedTerm.ID != yTermDefinition.ID);
            }
            else
            {
                xSelChanged = (_selectedTerm != yTermDefinition);
            }
            // The field and the combo text are updated even when nothing changed, so passing the
            // same term again still refreshes the display.
            _selectedTerm = yTermDefinition;
            this.SetComboTextAccordingToSelection();
            // The event and the notification fire only on an actual change and only while
            // _uiEvents is enabled; the new term, possibly null, goes into the event args.
            if(xSelChanged)
            if (   _uiEvents.Enabled)
            {
                this.RaiseSelectedPELMETRATermDefinitionChanged(this, new PELMETRATermDefinitionEventArgs(yTermDefinition));
                this.OnPELMETRADataChangedNotification(yNotification);
            }
        }

        #endregion

        #region Show

        /// <summary>
        /// Stores the text where the popup can read it through TermsPredefinedSearchText, then
        /// opens the drop-down; the text has to be stored first for the popup to see it.
        /// </summary>
        public void StartSearch(string yText)
        {
            _predefinedSearchText = yText;
            this.ShowDropDown();
        }

        #endregion
    }

    #endregion
}
