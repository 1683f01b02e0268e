/*
 * Implements a search-as-you-type drop-down. Typed text that reaches MinimumCharsForSearch
 * characters starts a synchronous fetch through PELMETRAFetchDataSync handlers; the result becomes
 * DataSource and the popup from OnPELMETRADropDownCreatePopupForm is shown. While the popup is
 * open, further typing restarts a short timer whose tick fetches again. An assigned MRU collection
 * supplies the list shown before a search and again after each popup closes, and each real
 * selection is added to it. The selection is kept in _selectedItem and shown as combo text through
 * BuildText, while a label over the box serves as prompt text only while the box is unfocused and
 * empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Settings;

namespace CALNETEC.Windows.Forms.DropDowns
{
	/// <summary>
	/// Its list comes either from an MRU collection or from fetch handlers, and it reports itself
	/// to list popups as single-selection, with the check-box members of IE2KListDropDown doing
	/// nothing or returning fixed values.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PELMETRASearchListDropDown: PELMETRADropDownBase, IE2KListDropDown, IE2KSearchListDropDown, IE2KGUILayoutSetAwareControl
	{
		/// <summary>
		/// Created only in run mode with a 10 ms interval; each change while the popup is open
		/// restarts it, so several changes within that interval end in one fetch.
		/// </summary>
		private Timer timerTextChange;
		/// <summary>
		/// Laid over the combo box; its visibility is decided only in ShowPromptText.
		/// </summary>
		private Label lblPropmptText;
		/// <summary>
		/// Null means nothing is selected, which BuildText shows as NothingSelectedText.
		/// </summary>
		private AnnotatedListItem _selectedItem;
		/// <summary>
		/// Set by the first DataSource read that finds a list; after that no nothing-selected row
		/// is inserted again, whatever list is assigned later.
		/// </summary>
		private bool _initialized;

		#region Event Declaration

		/// <summary>
		/// Each event is stored in the component's Events list under its own key object, so an
		/// IsHooked check can tell whether any handler is attached.
		/// </summary>
		private object _eventKeyPELMETRAGetListViewImageKeyPath = new object();
		private object _eventKeyPELMETRAFetchDataSync = new object();
		private object _eventKeyPELMETRADataSourceChanged = new object();
		private object _eventKeyPELMETRAClearComboTextOccurred = new object();
		private object _eventKeyPELMETRAComboTextChanged = new object();

		#region PELMETRAComboTextChanged

		[Category("PELMETRADropDown")]
		public event System.EventHandler PELMETRAComboTextChanged
		{
			add
			{
				Events.AddHandler(_eventKeyPELMETRAComboTextChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyPELMETRAComboTextChanged, value);
			}
		}
		protected bool IsHookedPELMETRAComboTextChanged() 
		{
			return (Events[_eventKeyPELMETRAComboTextChanged] != null);
		}
		private void RaisePELMETRAComboTextChanged(object ySender, System.EventArgs yArgs) 
		{
			System.EventHandler handler = (System.EventHandler) Events[_eventKeyPELMETRAComboTextChanged];
			if (handler != null) 
			{
				handler(ySender, yArgs);
			}
		}

		#endregion

		#region PELMETRAClearComboTextOccurred

		[Category("PELMETRADropDown")]
		public event System.EventHandler PELMETRAClearComboTextOccurred
		{
			add
			{
				Events.AddHandler(_eventKeyPELMETRAClearComboTextOccurred, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyPELMETRAClearComboTextOccurred, value);
			}
		}
		protected bool IsHookedPELMETRAClearComboTextOccurred() 
		{
			return (Events[_eventKeyPELMETRAClearComboTextOccurred] != null);
		}
		private void RaisePELMETRAClearComboTextOccurred(object ySender, System.EventArgs yArgs) 
		{
			System.EventHandler handler = (System.EventHandler) Events[_eventKeyPELMETRAClearComboTextOccurred];
			if (handler != null) 
			{
				handler(ySender, yArgs);
			}
		}

		#endregion

		#region PELMETRAGetListViewImageKeyPath

		[Category("PELMETRADropDown")]
		public event PELMETRAGetImageKeyPathEventHandler PELMETRAGetListViewImageKeyPath
		{
			add
			{
				Events.AddHandler(_eventKeyPELMETRAGetListViewImageKeyPath, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyPELMETRAGetListViewImageKeyPath, value);
			}
		}
		protected bool IsHookedPELMETRAGetListViewImageKeyPath() 
		{
			return (Events[_eventKeyPELMETRAGetListViewImageKeyPath] != null);
		}
		/// <summary>
		/// Protected, unlike the other raisers, so subclasses and the interface forwards at the end
		/// of the class can call it.
		/// </summary>
		protected void RaisePELMETRAGetListViewImageKeyPath(object ySender, PELMETRAGetImageKeyPathEventArgs yArgs) 
		{
			PELMETRAGetImageKeyPathEventHandler handler = (PELMETRAGetImageKeyPathEventHandler) Events[_eventKeyPELMETRAGetListViewImageKeyPath];
			if (handler != null) 
			{
				handler(ySender, yArgs);
			}
		}

		#endregion

		#region PELMETRADataSourceChanged

		[Category("PELMETRADropDown")]
		public event System.EventHandler PELMETRADataSourceChanged
		{
			add
			{
				Events.AddHandler(_eventKeyPELMETRADataSourceChanged, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyPELMETRADataSourceChanged, value);
			}
		}
		protected bool IsHookedPELMETRADataSourceChanged() 
		{
			return (Events[_eventKeyPELMETRADataSourceChanged] != null);
		}
		private void RaisePELMETRADataSourceChanged(object ySender, System.EventArgs yArgs) 
		{
			System.EventHandler handler = (System.EventHandler) Events[_eventKeyPELMETRADataSourceChanged];
			if (handler != null) 
			{
				handler(ySender, yArgs);
			}
		}

		#endregion

		#region PELMETRAFetchDataSync

		[Category("PELMETRADropDown")]
		public event PELMETRASearchListDropDownFetchDataHandler PELMETRAFetchDataSync
		{
			add
			{
				Events.AddHandler(_eventKeyPELMETRAFetchDataSync, value);
			}
			remove
			{
				Events.RemoveHandler(_eventKeyPELMETRAFetchDataSync, value);
			}
		}
		protected bool IsHookedPELMETRAFetchDataSync() 
		{
			return (Events[_eventKeyPELMETRAFetchDataSync] != null);
		}
		/// <summary>
		/// All attached handlers get the same args object, so the Result left by the last handler
		/// is the one returned.
		/// </summary>
		private void RaisePELMETRAFetchDataSync(object ySender, PELMETRASearchListDropDownFetchDataArgs yArgs) 
		{
			PELMETRASearchListDropDownFetchDataHandler handler = (PELMETRASearchListDropDownFetchDataHandler) Events[_eventKeyPELMETRAFetchDataSync];
			if (handler != null) 
			{
				handler(ySender, yArgs);
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// The label takes the new color only on the next SetPromptText call, which happens when
		/// PromptText is set again.
		/// </summary>
		protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {

			base.OnPELMETRAApplyGUILayoutSet(yRefreshType);
			_textboxPromptColor = E2KGUILayout.CurrentSet.CommonColors.TextboxPromptColor.ForeColor;
		}

		/// <summary>
		/// These defaults back the ShouldSerialize and Reset pairs the designer uses; the fields
		/// keep their own initial values, so an override changes what counts as default for
		/// serialization and reset, not the starting value of the field.
		/// </summary>
		protected virtual int GetDefaultMinimumCharsForSearch() {
			return 3;
		}

		protected virtual bool GetDefaultSelectWithSingleClick() {
			return false;
		}

		protected virtual ColumnHeaderStyle GetDefaultListHeaderStyle() {
			return ColumnHeaderStyle.None;
		}

		protected virtual bool GetDefaultHoverSelection() {
			return false;
		}

		protected virtual bool GetDefaultNothingSelectedItemVisible() {
			return false;
		}

		protected virtual string GetDefaultPromptText() {
			return "";
		}

		#region Properties

		private E2KMRUNamesCollection _mruNamesCollection = null;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public E2KMRUNamesCollection MRUNamesCollection 
		{
			get 
			{
				return _mruNamesCollection;
			}
			set 
			{
				_mruNamesCollection = value;
				// Assigned to the field, not the property, so no PELMETRADataSourceChanged is
				// raised and the nothing-selected row is not added; a null value throws here.
				_dataSource = _mruNamesCollection.GetAnnotatedList();
			}
		}

		/// <summary>
		/// When both MRU collections are set, SetSelectedItem and OnPELMETRAAfterDropDownFormClosed
		/// use only the names collection.
		/// </summary>
		private E2KMRUIDTaintedCollection _mruIDsCollection = null;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public E2KMRUIDTaintedCollection MRUIDsCollection {
			get 
			{
				return _mruIDsCollection;
			}
			set 
			{
				_mruIDsCollection = value;
				_dataSource = _mruIDsCollection.GetAnnotatedList();
			}
		}

		/// <summary>
		/// True while DataSource holds an MRU list; cleared before each fetch and set again when
		/// the popup closes with an MRU collection present.
		/// </summary>
		private bool _isShowingMRUList = true;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsShowingMRUList {
			
			get {
				return _isShowingMRUList;
			}
			set 
			{
				_isShowingMRUList = value;
			}
		}

		private List<int> _userDefinedColumnWidths = new List<int>();
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<int> UserDefinedColumnWidths {
			get {
				return _userDefinedColumnWidths;
			}
		}


		/// <summary>
		/// Example: with 3, typing "ab" starts no search and "abc" does; the check uses &gt;=, so 0
		/// searches on every text change while the popup is closed, including clearing the text.
		/// </summary>
		private int _minimumCharsForSearch = 3;
		[Browsable(true), Category("PELMETRASearchListDropDown"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int MinimumCharsForSearch {
			get {
				return _minimumCharsForSearch;
			}
			set {
				_minimumCharsForSearch = value;
			}
		}
		private bool ShouldSerializeMinimumCharsForSearch() {
			return (!(MinimumCharsForSearch == GetDefaultMinimumCharsForSearch()));
		}
		private void ResetMinimumCharsForSearch() {
			MinimumCharsForSearch = GetDefaultMinimumCharsForSearch();
		}





		private bool _selectWithSingleClick = false;
		[Browsable(true), Category("PELMETRASearchListDropDown"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool SelectWithSingleClick {
			get {
				return _selectWithSingleClick;
			}
			set {
				_selectWithSingleClick = value;
			}
		}
		private bool ShouldSerializeSelectWithSingleClick() {
			return (!(SelectWithSingleClick == GetDefaultSelectWithSingleClick()));
		}
		private void ResetSelectWithSingleClick() {
			SelectWithSingleClick = GetDefaultSelectWithSingleClick();
		}


		/// <summary>
		/// Starts at the enum's zero value, ColumnHeaderStyle.None, which matches
		/// GetDefaultListHeaderStyle.
		/// </summary>
		private ColumnHeaderStyle _listHeaderStyle;
		[Browsable(true), Category("PELMETRASearchListDropDown"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public ColumnHeaderStyle ListHeaderStyle {
			get {
				return _listHeaderStyle;
			}
			set {
				_listHeaderStyle = value;
			}
		}
		private bool ShouldSerializeListHeaderStyle() {
			return (!(ListHeaderStyle == GetDefaultListHeaderStyle()));
		}
		private void ResetNothingListHeaderStyle() {
			ListHeaderStyle = GetDefaultListHeaderStyle();
		}


		private bool _hoverSelection;
		[Browsable(true), Category("PELMETRASearchListDropDown"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool HoverSelection {
			get {
				return _hoverSelection;
			}
			set {
				_hoverSelection = value;
			}
		}
		private bool ShouldSerializeHoverSelection() {
			return (!(HoverSelection == GetDefaultHoverSelection()));
		}
		private void ResetHoverSelection() {
			HoverSelection = GetDefaultHoverSelection();
		}

		
		/// <summary>
		/// When true, the first read of DataSource puts a row with NothingSelectedText and
		/// NOTHING_SELECTED_ITEM_GUID as its tag at index 0.
		/// </summary>
		private bool _nothingSelectedItemVisible;
		[Browsable(true), Category("PELMETRADropDown"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool NothingSelectedItemVisible {
			get {
				return _nothingSelectedItemVisible;
			}
			set {
				_nothingSelectedItemVisible = value;
			}
		}
		private bool ShouldSerializeNothingSelectedItemVisible() {
			return (!(NothingSelectedItemVisible == GetDefaultNothingSelectedItemVisible()));
		}
		private void ResetNothingSelectedItemVisible() {
			NothingSelectedItemVisible = GetDefaultNothingSelectedItemVisible();
		}


		/// <summary>
		/// Replaced from the current layout set each time the layout is applied.
		/// </summary>
		private Color _textboxPromptColor = SystemColors.ControlDark;

		private string _promptText = "";
		[Category("PELMETRASearchListDropDown"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string PromptText {
			get {
				return _promptText;
			}
			// Updates the label's text and color, then re-evaluates visibility; an empty value
			// keeps the label hidden.
			set {
				_promptText = value;
				SetPromptText();
				ShowPromptText();
			}
		}
		private bool ShouldSerializePromptText() {
			return (PromptText != GetDefaultPromptText());
		}
		private void ResetPromptText() {
			PromptText = GetDefaultPromptText();
		}

		private AnnotatedList _dataSource;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AnnotatedList DataSource {
			// The getter changes the list: on the first read that finds a non-null list, with
			// NothingSelectedItemVisible true, the nothing-selected row goes in at index 0, and
			// _initialized is set either way. Example: [A, B] read first becomes [nothing, A, B];
			// a list assigned afterward comes back unchanged.
			get {
				if (_dataSource != null) {
					if ((!_initialized) && NothingSelectedItemVisible) {
						_dataSource.Insert(0, new AnnotatedListItem(NothingSelectedText, "", NOTHING_SELECTED_ITEM_GUID));
					}
					_initialized = true;
				}
				return _dataSource;
			}
			set {
				_dataSource = value;
				// No notification while _uiEvents is disabled, as during StartSearch.
				if (_uiEvents.Enabled) {
					RaisePELMETRADataSourceChanged(this, EventArgs.Empty);
				}
			}
		}

		#endregion


		public PELMETRASearchListDropDown()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The timer, prompt placement and focus and text hooks exist only in run mode; in the
			// designer only the label from InitializeComponent is present.
			if (CALNETECRunMode.Active) {
				timerTextChange = new Timer(_components);
				timerTextChange.Interval = 10;
				timerTextChange.Tick += new EventHandler(this.timerTextChange_Tick);
				
				// The small offsets and the box's back color put the label inside the text area so
				// it reads as placeholder text.
				this.lblPropmptText.Top = this.NativeComboBox.Top+3;
				this.lblPropmptText.Left = this.NativeComboBox.Left+2;
				this.lblPropmptText.BackColor = this.NativeComboBox.BackColor;
				
				NativeComboBox.GotFocus += new EventHandler(NativeComboBox_GotFocus);
				NativeComboBox.LostFocus += new EventHandler(NativeComboBox_LostFocus);
				NativeComboBox.TextChanged += new EventHandler(NativeComboBox_TextChanged);
			}
		}

		private void NativeComboBox_TextChanged(object sender, EventArgs e) {
			ShowPromptText();
		}

		private void NativeComboBox_LostFocus(object sender, EventArgs e) {
			ShowPromptText();
		}

		private void NativeComboBox_GotFocus(object sender, EventArgs e) {
			ShowPromptText();
		}

		/// <summary>
		/// Moves focus to the combo box, and ShowPromptText hides the label once the box has focus.
		/// </summary>
		private void lblHelpText_Click(object sender, EventArgs e) {
			NativeComboBox.Focus();
			ShowPromptText();
		}

		/// <summary>
		/// Virtual so subclasses can treat other text as empty; the base test compares the
		/// control's Text with "".
		/// </summary>
		protected virtual bool IsEmpty() {
			return (this.Text == "");
		}

		/// <summary>
		/// Both prompt methods re-run themselves on the UI thread through Invoke when called from
		/// another thread, and the caller waits until that completes.
		/// </summary>
		private void SetPromptText() {
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(SetPromptText));
				return;
			}
			this.lblPropmptText.Text = PromptText;
			this.lblPropmptText.ForeColor = _textboxPromptColor;
		}

		private void ShowPromptText() {
			if (this.InvokeRequired) {
				this.Invoke(new MethodInvoker(ShowPromptText));
				return;
			}
			// Example: with PromptText "Search", the box unfocused and Text "", the label shows;
			// focusing the box or typing one character hides it.
			this.lblPropmptText.Visible = ((!NativeComboBox.Focused) && (PromptText != "") && IsEmpty());			
		}

		/// <summary>
		/// Reads through the DataSource getter, so this check can insert the nothing-selected row.
		/// </summary>
		protected override bool OnHasDataSource() {
			return (DataSource != null);
		}

		public AnnotatedListItem GetSelectedItem() {
			return _selectedItem;
		}

		protected virtual void OnClearSelectedItem() {}

		/// <summary>
		/// Clears the selection, shows NothingSelectedText, then calls the subclass hook.
		/// </summary>
		public void ClearSelectedItem() {
			_selectedItem = null;
			SetComboTextAccordingToSelection();
			OnClearSelectedItem();
		}

		/// <summary>
		/// Recognises the row inserted by the DataSource getter by its Guid tag; null items and
		/// items with other tags return false.
		/// </summary>
		private bool IsNothingSelectedItem(AnnotatedListItem yItem) {
			if (yItem != null) {
				if ((yItem.Tag is Guid) && ((Guid) yItem.Tag == NOTHING_SELECTED_ITEM_GUID)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A real item becomes the selection and is recorded in the names MRU collection, or in the
		/// IDs one when no names collection is set. Null or the nothing-selected row clears the
		/// selection and records nothing. The combo text is rebuilt in both cases.
		/// </summary>
		public void SetSelectedItem(AnnotatedListItem yALI) {
			if ((yALI != null) && (!(IsNothingSelectedItem(yALI)))) {
				_selectedItem = yALI;
				SetComboTextAccordingToSelection();
				if (_mruNamesCollection != null) {
					_mruNamesCollection.AddItem(yALI);
				} else if (_mruIDsCollection != null) {
					_mruIDsCollection.AddItem(yALI);
				}
			} else {
				_selectedItem = null;
				SetComboTextAccordingToSelection();
			}
		}

		/// <summary>
		/// DataSource must not be null here, and the MRU collections are not touched; a lookup
		/// result that is null or not an AnnotatedListItem becomes a null selection through the as
		/// cast.
		/// </summary>
		public void SetSelectedItemByName(string yName) {
			AnnotatedListItem yItem = DataSource.GetItemByName(yName) as AnnotatedListItem;
			_selectedItem = yItem;
			SetComboTextAccordingToSelection();
		}

		public void SetComboTextAccordingToSelection() {
			SetComboBoxText(BuildText());
		}

		/// <summary>
		/// Example: with no selection the text is NothingSelectedText; with an item named "Alpha"
		/// selected it is "Alpha".
		/// </summary>
		protected virtual string BuildText() {
			string text = "";
			text = NothingSelectedText;
			if (_selectedItem != null) {
				text = _selectedItem.Name;
			}
			return text;
		}



		protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm() {
			return new PELMETRASearchListDropDownPopupForm(this);
		}

		protected override void OnComboKeyDown(KeyEventArgs e) {


			base.OnComboKeyDown(e);
		}

		/// <summary>
		/// After the popup closes the list goes back to the MRU list, assigned to the field so no
		/// DataSourceChanged is raised; without an MRU collection the last search result stays.
		/// </summary>
		protected override void OnPELMETRAAfterDropDownFormClosed(EventArgs e) {

			base.OnPELMETRAAfterDropDownFormClosed(e);
			if (_mruNamesCollection != null) 
			{
				_isShowingMRUList = true;
				_dataSource = _mruNamesCollection.GetAnnotatedList();
			} else if (_mruIDsCollection != null) 
			{
				_isShowingMRUList = true;
				_dataSource = _mruIDsCollection.GetAnnotatedList();
			}
		}

		protected override void OnComboKeyUp(KeyEventArgs e) {


			base.OnComboKeyUp(e);
			// Runs only when KeyData equals this combined value exactly, so the same keys with any
			// further modifier do not match.
			if ((e.KeyData == (Keys.Control | Keys.Space | Keys.Back | Keys.MButton | Keys.RButton))) {
				PELMETRAClearComboTextProgrammatically();
			}
		}

		protected void OnPELMETRAClearComboTextOccurred(EventArgs e) {
			RaisePELMETRAClearComboTextOccurred(this, e);
		}


		public void PELMETRAClearComboTextProgrammatically() {
			SetComboBoxText("");
		}

		public void PELMETRASetComboTextProgrammatically(string yText) {
			SetComboBoxText(yText);
		}

		/// <summary>
		/// Each change runs base handling, then PELMETRAComboTextChanged, then
		/// PELMETRAClearComboTextOccurred if the text is empty, then a search. With the popup
		/// closed the search runs at once when UI events are enabled and the text is long enough.
		/// With it open the timer restarts, and neither the length threshold nor _uiEvents is
		/// checked on that path.
		/// </summary>
		protected override void OnComboTextChanged() {
			base.OnComboTextChanged();
			RaisePELMETRAComboTextChanged(this, EventArgs.Empty);

			if (ComboText == "") {
				RaisePELMETRAClearComboTextOccurred(this, EventArgs.Empty);
			}
			if (IsShowingDropDown == false) {
				if ((_uiEvents.Enabled) && (ComboText.Length >= _minimumCharsForSearch)) {
					StartSearch(ComboText);
				}
			} else {
				timerTextChange.Stop();
				timerTextChange.Start();
			}
		}

		/// <summary>
		/// Stopping first makes each burst of typing give one fetch; this fetch runs outside any
		/// pushed _uiEvents section.
		/// </summary>
		private void timerTextChange_Tick(object sender, EventArgs e) {
			timerTextChange.Stop();
			_isShowingMRUList = false;
			// Assigning through the property raises PELMETRADataSourceChanged when UI events are
			// enabled, and the next line raises it again, so listeners can see two notifications
			// per fetch.
			DataSource = OnPELMETRAFetchDataSync();
			RaisePELMETRADataSourceChanged(this, EventArgs.Empty);
		}

		private void StartSearch(string yInput) {
			// Events are pushed off for the whole search, so the DataSource assignment below
			// raises no PELMETRADataSourceChanged and a text change caused inside the search cannot
			// start another one.
			using (_uiEvents.PushPopSection()) {
				OnPELMETRABeforeStartSearch();
				_isShowingMRUList = false;
				// A busy cursor shows during the synchronous fetch and is reset before the popup
				// opens.
				this.Cursor = Cursors.AppStarting;
				DataSource = OnPELMETRAFetchDataSync();
				this.Cursor = Cursors.Default;
				OnPELMETRAAfterSearchEnded();
				// The popup opens after the new list is in place, still inside the pushed section.
				ShowDropDown();
			}
		}

		/// <summary>
		/// Without handlers this returns null, which makes OnHasDataSource false. With handlers the
		/// args carry the current ComboText and Result starts as an empty AnnotatedList, so a
		/// handler that leaves Result alone yields an empty list rather than null.
		/// </summary>
		public virtual AnnotatedList OnPELMETRAFetchDataSync() {
			AnnotatedList result = null;
			if (IsHookedPELMETRAFetchDataSync()) {
				PELMETRASearchListDropDownFetchDataArgs e = new PELMETRASearchListDropDownFetchDataArgs(this.ComboText);
				RaisePELMETRAFetchDataSync(this, e);
				return e.Result;
			}
			return result;
		}

		/// <summary>
		/// Both hooks run inside StartSearch's pushed section, around the fetch.
		/// </summary>
		protected virtual void OnPELMETRABeforeStartSearch() {}

		protected virtual void OnPELMETRAAfterSearchEnded() {}

		/// <summary>
		/// The label starts hidden with zero width and sizes itself once it gets text;
		/// SetChildIndex 0 places it in front of the other child controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblPropmptText = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			this.lblPropmptText.AutoSize = true;
			this.lblPropmptText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPropmptText.ForeColor = System.Drawing.SystemColors.Control;
			this.lblPropmptText.Location = new System.Drawing.Point(75, 4);
			this.lblPropmptText.Name = "lblHelpText";
			this.lblPropmptText.Size = new System.Drawing.Size(0, 13);
			this.lblPropmptText.TabIndex = 1;
			this.lblPropmptText.Visible = false;
			this.lblPropmptText.Click += new System.EventHandler(this.lblHelpText_Click);
			this.Controls.Add(this.lblPropmptText);
			this.Name = "PELMETRASearchListDropDown";
			this.Controls.SetChildIndex(this.lblPropmptText, 0);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// These explicit members forward to the public ones, so code reading the control through
		/// the interfaces sees the same values.
		/// </summary>
		int IE2KSearchListDropDown.MinimumCharsForSearch {
			get {
				return this.MinimumCharsForSearch;
			}
		}

		bool IE2KSearchListDropDown.SelectWithSingleClick {
			get {
				return this.SelectWithSingleClick;
			}
		}

		void IE2KSearchListDropDown.RaisePELMETRAGetListViewImageKeyPath(object ySender, PELMETRAGetImageKeyPathEventArgs yArgs) {
			RaisePELMETRAGetListViewImageKeyPath(ySender, yArgs);
		}

		AnnotatedList IE2KListDropDown.DataSource {
			get {
				return this.DataSource;
			}
		}

		ColumnHeaderStyle IE2KListDropDown.ListHeaderStyle {
			get {
				return this.ListHeaderStyle;
			}
		}

		bool IE2KListDropDown.HoverSelection {
			get {
				return this.HoverSelection;
			}
		}

		bool IE2KListDropDown.NothingSelectedItemVisible {
			get {
				return this.NothingSelectedItemVisible;
			}
		}

		/// <summary>
		/// Fixed single-selection style; the check-box members that follow keep no check state,
		/// with CanCheckItem always true, IsTagChecked always false and the toggles doing nothing.
		/// </summary>
		bool IE2KListDropDown.IsSingleSelectionStyle => true;

		bool IE2KListDropDown.IsCheckBoxStyle => false;

		AnnotatedListItem IE2KListDropDown.GetSelectedItem() {
			return this.GetSelectedItem(); 
		}

		void IE2KListDropDown.ClearSelectedItem() {}

		void IE2KListDropDown.SetSelectedItem(AnnotatedListItem yALI) {
			this.SetSelectedItem(yALI);
		}

		bool IE2KListDropDown.CanCheckItem(AnnotatedListItem yALI) { return true; }

		void IE2KListDropDown.ToggleItemChecked(AnnotatedListItem yALI) {}

		void IE2KListDropDown.ToggleAllItems() {}

		void IE2KListDropDown.CheckAllItems() {}

		void IE2KListDropDown.ClearCheckedItems() {}

		bool IE2KListDropDown.IsTagChecked(object yTag) { return false; }

		void IE2KListDropDown.RaisePELMETRAGetListViewImageKeyPath(object ySender, PELMETRAGetImageKeyPathEventArgs yArgs) {
			RaisePELMETRAGetListViewImageKeyPath(ySender, yArgs);
		}

	}

	/// <summary>
	/// Carries the search text to PELMETRAFetchDataSync handlers and takes their list back in
	/// Result.
	/// </summary>
	[Serializable]
	public class PELMETRASearchListDropDownFetchDataArgs : EventArgs
	{
		/// <summary>
		/// Leaves SearchText at "" and can set Result to null.
		/// </summary>
		public PELMETRASearchListDropDownFetchDataArgs(AnnotatedList yResult) {
			this._result = yResult;
		}

		/// <summary>
		/// Used by OnPELMETRAFetchDataSync; Result keeps its initial empty list until a handler
		/// replaces it.
		/// </summary>
		public PELMETRASearchListDropDownFetchDataArgs(string ySearchText) {
			this._searchText = ySearchText;
		}

		public PELMETRASearchListDropDownFetchDataArgs() {}

		private AnnotatedList _result = new AnnotatedList();
		public AnnotatedList Result {
			get {
				return this._result;
			}
			set {
				this._result = value;
			}
		}

		private string _searchText = "";
		public string SearchText {
			get {
				return this._searchText;
			}
			set {
				this._searchText = value;
			}
		}

	}
}
