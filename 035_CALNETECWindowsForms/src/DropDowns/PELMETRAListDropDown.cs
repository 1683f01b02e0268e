/*
 * A drop-down control that shows an AnnotatedList in a popup list and works either in
 * single-selection mode, keeping one _selectedItem, or in checkbox mode, keeping the checked items
 * in _htCheckedItems keyed by their tags. Every change to the selection or the checks ends in
 * SetComboTextAccordingToSelection, which rebuilds the combo text and tooltip through BuildText.
 * When an event is requested, the change also goes through OnPELMETRADropDownSelectionChanged,
 * which raises SelectionChangeCommitted at once or after a restartable timer, and then sends a
 * data-changed notification. The popup form comes from OnPELMETRADropDownCreatePopupForm and calls
 * back through the explicit IE2KListDropDown members, each of which passes true for the event. The
 * DataSource getter lazily inserts the nothing-selected pseudo item the first time it is read
 * after a new list is assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using BoolTellerDelegate = CALNETEC.Common.Delegates.BoolTellerDelegate;
using ExceptionInfo = CALNETEC.Common.Exceptions.ExceptionInfo;
 

namespace CALNETEC.Windows.Forms.DropDowns
{
	// ---------------------------------------------------------------
	public class PELMETRAListDropDown : PELMETRADropDownBase , IE2KListDropDown
	{
		/// <summary>
		/// Keys into the inherited Events handler list, so the two events below store their
		/// handlers there instead of in delegate fields.
		/// </summary>
		private object _eventKeyPELMETRAGetListViewImageKeyPath = new object();
		private object _eventKeySelectionChangeCommitted   = new object();

        /// <summary>
        /// Maps each checked item's tag to its AnnotatedListItem, so whether a tag is checked is a
        /// single key lookup.
        /// </summary>
        private Hashtable _htCheckedItems = new Hashtable();
		/// <summary>
		/// Set to true here; it lets the Up and Down key navigation continue from the other end of
		/// the list.
		/// </summary>
		private bool _wrapOnKeyUpOrDown = true;

        [Category("PELMETRADropDown")]
		public event PELMETRAGetImageKeyPathEventHandler PELMETRAGetListViewImageKeyPath
		{
			add    {Events.AddHandler   (_eventKeyPELMETRAGetListViewImageKeyPath,value);}
			remove {Events.RemoveHandler(_eventKeyPELMETRAGetListViewImageKeyPath,value);}
		}
		/// <summary>
		/// Lets subclasses skip building event args when no handler is attached.
		/// </summary>
		protected bool IsHookedPELMETRAGetListViewImageKeyPath()
		{return (Events[_eventKeyPELMETRAGetListViewImageKeyPath] != null);}
		/// <summary>
		/// Kept protected so the popup form can reach it through the explicit IE2KListDropDown
		/// implementation near the end of the class.
		/// </summary>
		protected void RaisePELMETRAGetListViewImageKeyPath(
			object ySender
			,PELMETRAGetImageKeyPathEventArgs yArgs)
		{
			PELMETRAGetImageKeyPathEventHandler u = Events[_eventKeyPELMETRAGetListViewImageKeyPath] as PELMETRAGetImageKeyPathEventHandler;
			if (u != null) u(ySender,yArgs);
		}


		public event EventHandler SelectionChangeCommitted
		{
			add    {Events.AddHandler   (_eventKeySelectionChangeCommitted,value);}
			remove {Events.RemoveHandler(_eventKeySelectionChangeCommitted,value);}
		}
		protected bool IsHookedSelectionChangeCommitted()
		{return (Events[_eventKeySelectionChangeCommitted] != null);}
		private void RaiseSelectionChangeCommitted(
			object ySender
			,EventArgs yArgs)
		{
			EventHandler u = Events[_eventKeySelectionChangeCommitted] as EventHandler;
			if (u != null) u(ySender,yArgs);
		}
		/// <summary>
		/// A positive SelectionChangedDelayIntervall turns this into a debounce: the timer is
		/// restarted and the event is raised from its Tick instead. A delay of zero or less raises
		/// the event immediately.
		/// </summary>
		protected virtual void OnSelectionChangeCommitted(EventArgs e)
		{
			if (_selectionChangedDelay > 0)
			{
				StartTimerDelayedSelectionChange();
				return;
			}
			RaiseSelectionChangeCommitted(this,e);
		}

		/// <summary>
		/// seet den taselected item als Tag zurück, wenn es keinen selected item gibt,
		/// wird der default-Wert des parameters zurückgegeben
		/// </summary>
		/// <param name="yDefault"></param>
		/// <returns></returns>
		public object GetSelectedTag(object yDefault)
		{
			// The nothing-selected pseudo item counts as no selection here, so callers get
			// yDefault rather than the internal Guid. GetSelectedItemTag() does not apply this
			// filter.
			if (_selectedItem == null)
				return yDefault;
			if ((_selectedItem.Tag is Guid) &&
				((Guid)_selectedItem.Tag) == NOTHING_SELECTED_ITEM_GUID)
				return yDefault;
			return _selectedItem.Tag;
		}

		/// <summary>
		/// gibt nur einen struktur-kompatiblen Array aller definitiv checkten Tags zurück. Nothingselected werden ignoriert
		/// wenn vorhanden
		/// </summary>
		/// <param name="yType"></param>
		/// <returns></returns>
		public Array GetCheckedTags(Type yType)
		{
			// Returns the tags in hashtable order, not list order. An empty array of yType is
			// returned when the control is not in checkbox mode, when there is no DataSource, or
			// when ToArray fails because a key cannot be stored in a yType array.
			Array oReturn = null;
			ArrayList oResult = new ArrayList();

			try
			{
				if ((ListSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes) &&
					(DataSource != null))
				{
					foreach (object o in _htCheckedItems.Keys)
					{
						oResult.Add(o);
					}
					oReturn = oResult.ToArray(yType);
				}
			}
			catch (Exception e)
			{
				DebugLog.WriteLine(e.ToString());
				oResult.Clear();
				oReturn = null;
			}

			if (oReturn == null)
			{
				oReturn = Array.CreateInstance(yType,0);
			}

			return oReturn;
		}
		/// <summary>
		/// setzt die checked items aus übergebenem Array
		/// und die Buildung der Anzeigetexte
		/// </summary>
		/// <returns></returns>
		public bool SetCheckedTags(Array yTags)
		{
			bool oReturn = false;
			// Only acts in checkbox mode with a data source and a non-null array, and returns
			// false otherwise. An item counts as a match when its tag and a passed tag have equal
			// GetHashCode values, and the passed tag becomes the hashtable key.
			if ((ListSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes) &&
				(DataSource != null) && 
				(yTags != null))
			{
				_htCheckedItems.Clear();
				foreach (AnnotatedListItem oALI in DataSource)
				{
					foreach(object o in yTags)
					{
						if (oALI.Tag.GetHashCode().Equals(o.GetHashCode()))
						{
							_htCheckedItems[o] = oALI;
						}
					}
				}
				SetComboTextAccordingToSelection();
				oReturn = true;
			}
			return oReturn;
		}

		// ---------------------------------------------------------------
		#region Overrides
		protected override string GetDefaultNothingSelectedText()
		{
			// Text shown when nothing is selected or checked, unless NothingSelectedText is set
			// otherwise.
			return "<Alle>";
		}
		protected override bool GetDefaultIncrementalSearch()
		{
			return true;
		}
		protected override bool GetDefaultOpenDropDownOnTextboxClick()
		{
			return true;
		}
		protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
		{
			return new PELMETRAListDropDownPopupForm(this);
		}
		protected override void OnPELMETRADropDownSelectionChanged()
		{
			// Order of work: base handling first, then the committed event (possibly delayed),
			// then the SelectedValueChange notification.
			base.OnPELMETRADropDownSelectionChanged();
			OnSelectionChangeCommitted(EventArgs.Empty);
			OnPELMETRADataChangedNotification(PELMETRANotificationEventType.SelectedValueChange);
		}
		protected override bool OnPELMETRACanSelectItemByMatchKey()
		{
			return true;
		}
		protected override bool OnPELMETRASelectFirstItemByMatchKey(string yMatchKey)
		{
			// Incremental search only applies in single-selection mode. The comparison is a
			// case-insensitive prefix match, and the current item is skipped, so with two matches
			// A and B and A selected, typing the key selects B.
			if ((DataSource != null) && (!IsCheckBoxStyle))
			{		
				foreach (AnnotatedListItem oALI in DataSource)
				{
					if (oALI.Name.StartsWith(yMatchKey,true,null) &&
						(oALI != _selectedItem))
					{
						SetSelectedItem(oALI, true);
						return true;
					}
				}
			}
			return false;
		}
		protected override void OnEndInit()
		{
			base.OnEndInit ();
			// The text is rebuilt once designer initialisation ends, because the properties that
			// feed BuildText may have been set in any order before then.
			SetComboTextAccordingToSelection();
		}
		protected override void OnComboMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnComboMouseMove (e);
			if (CALNETECRunMode.Active)
			{
				Cursor = Cursors.Default;
			}
		}
		protected override void OnComboKeyDown(KeyEventArgs e)
		{
			// Space opens the popup in both modes.
			if (e.KeyCode == Keys.Space)
			{
				DropDownShowForm();
				e.Handled=true;
			}

			if (IsSingleSelectionStyle)
			{
				// In single-selection mode Delete clears the selection with an event, and Up and
				// Down step through the list. SuppressKeyPress keeps the key out of the text box.
				if (e.KeyCode == Keys.Delete)
				{
					ClearSelectedItem(true);
					e.SuppressKeyPress=true;
				}
				else if (e.KeyCode == Keys.Down)
				{
					SelectNextItemByKey();
					e.SuppressKeyPress=true;
				}
				else if (e.KeyCode == Keys.Up)
				{
					SelectPreviousItemByKey();
					e.SuppressKeyPress=true;
				}
			}
			else if (IsCheckBoxStyle)
			{
				// In checkbox mode Delete clears all checks and every other key is suppressed, so
				// the text cannot be edited directly.
				if (e.KeyCode == Keys.Delete)
				{
					ClearCheckedItems(true);
					e.SuppressKeyPress=true;
				}
				else
				{
					e.SuppressKeyPress=true;
				}

			}
			base.OnComboKeyDown (e);
		}
		protected override void OnComboKeyPress(KeyPressEventArgs e)
		{
			// Marks every character as handled, so typed characters never reach the combo text.
			// Incremental search therefore has to be driven from the key-down path in the base
			// class.
			e.Handled=true;
		}
		protected override bool OnHasDataSource()
        {
			return (DataSource != null);
		}
        #endregion
		// ---------------------------------------------------------------
		#region DataSource
		private bool _initialized					= false;
		/// <summary>
		/// The getter has a side effect. The first read after a new list is assigned inserts the
		/// nothing-selected item at index 0 of that same list when NothingSelectedItemVisible is
		/// true, and then sets _initialized. Changing NothingSelectedItemVisible after that first
		/// read has no effect until a list is assigned again.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AnnotatedList DataSource
		{
			get
			{
				if (_dataSource != null)
				{	
					if (!_initialized && NothingSelectedItemVisible)
					{
						_dataSource.Insert(0, new AnnotatedListItem(NothingSelectedText,"",NOTHING_SELECTED_ITEM_GUID));
					}
					_initialized = true;
				}
				return _dataSource;
			}
			set
			{
				_dataSource = value;
				_initialized = false;
				_selectedItem = null;
			}
		}
		public void PELMETRASetDataSource(AnnotatedList yAnnotatedList, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
		{
			// Same reset as the DataSource setter, but PreserveSelection keeps _selectedItem. The
			// kept item is not checked against the new list.
			_dataSource = yAnnotatedList;
			_initialized = false;
			if (yFlags.HasFlag(PELMETRADropDownSetDataSourceFlags.PreserveSelection) == false)
			{
				_selectedItem = null;
			}
		}
		public void PELMETRASetListDataSource(PELMETRAListDataSource yPELMETRAListDataSource, PELMETRADropDownSetDataSourceFlags yFlags = PELMETRADropDownSetDataSourceFlags.None)
		{
			// Copies Name, Description and Tag of every item into a new AnnotatedList, so later
			// changes to the source collection are not seen by the control.
			AnnotatedList oAnnotatedList = new AnnotatedList();
			foreach(PELMETRAListDataItem oItem in yPELMETRAListDataSource)
			{
				oAnnotatedList.Add(new AnnotatedListItem(oItem.Name, oItem.Description, oItem.Tag));
			};
			_dataSource = oAnnotatedList;
			_initialized = false;
			if (yFlags.HasFlag(PELMETRADropDownSetDataSourceFlags.PreserveSelection) == false)
			{
				_selectedItem = null;
			}
		}
		#endregion
		// ---------------------------------------------------------------
		#region Private Vars
		private PELMETRADropDownSelectionStyle _listSelectionStyle = PELMETRADropDownSelectionStyle.SingleSelection;
		private AnnotatedList _dataSource;
		/// <summary>
		/// Returned as-is by UserDefinedColumnWidths, so callers change this list in place.
		/// </summary>
		private List<int> _userDefinedColumnWidths = new List<int>();
		private AnnotatedListItem _selectedItem;
        private ColumnHeaderStyle _listHeaderStyle = ColumnHeaderStyle.None;
		private bool _nothingSelectedItemVisible = false;	//für singleselection
		private bool _hoverSelection = false;				//für singleselection
		/// <summary>
		/// Delay in milliseconds before SelectionChangeCommitted is raised; any value of zero or
		/// less disables the timer.
		/// </summary>
		private int _selectionChangedDelay;
		private Timer _timerDelayedSelectionChange;
		#endregion
        // ---------------------------------------------------------------
		#region Public Vars
		public void SetComboTextAccordingToSelection()
		{
			// Marshals to the UI thread with Invoke, because the setters and checking methods may
			// be called from worker threads.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(SetComboTextAccordingToSelection));
				return;
			}
			string oText = BuildText();
			base.SetComboBoxText(oText);
			// The tooltip follows the text only when no explicit ToolTipText is set, so a fixed
			// tooltip is never overwritten.
			if ((ToolTipText == "") &&
				(NativeToolTip != null) &&
				(NativeComboBox != null))
			{
				string oToolTipString = OnCreateToolTipString(
					ToolTipHeader
					,ComboText);
				NativeToolTip.SetToolTip(NativeComboBox,oToolTipString);
			}
		}
		protected virtual string BuildText()
		{
			string oText = "";
			// Single mode shows the selected item's name with its leading formatting markers
			// removed, or NothingSelectedText when nothing is selected.
			if (IsSingleSelectionStyle)
			{
				oText = NothingSelectedText; 
				if (_selectedItem != null)
				{
					oText = StripFormattingChars(_selectedItem.Name);
				}
			}
			else if (IsCheckBoxStyle)
			{
				// Checkbox mode joins the raw names of the checked items in DataSource order, so
				// checking A and C gives "A,C". Checked tags that are not in DataSource do not
				// appear in the text.
				if (OnHasDataSource())
				{
					foreach (AnnotatedListItem oALI in DataSource)
					{
						if (IsTagChecked(oALI.Tag))
						{
							oText = oText
								+ ((oText == "")?"":",") 
								+ oALI.Name;
						}
					}
				}
				if(oText == "")
				{
					oText = NothingSelectedText;
				}
			}
			return oText;
		}
		public static string StripFormattingChars(string yString)
		{
			string sString = yString;
			while (sString.StartsWith(@"\"))
			{
				bool bKilledOne = false;
				if (sString.StartsWith(@"\b"))
				{
					sString = sString.RightFrom(@"\b");
					bKilledOne = true;
				}
				if (sString.StartsWith(@"\i"))
				{
					sString = sString.RightFrom(@"\i");
					bKilledOne = true;
				}
				if (sString.StartsWith(@"\s"))
				{
					sString = sString.RightFrom(@"\s");
					bKilledOne = true;
				}
				if (sString.StartsWith(@"\u"))
				{
					sString = sString.RightFrom(@"\u");
					bKilledOne = true;
				}
				if (sString.StartsWith(@"\d"))
				{
					sString = sString.RightFrom(@"\d");
					bKilledOne = true;
				}
				if (bKilledOne == false)
				{
					break;
				}
			}
			return sString;
		}

		[Browsable(true),DefaultValue(PELMETRADropDownSelectionStyle.SingleSelection),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADropDown")]
		public PELMETRADropDownSelectionStyle ListSelectionStyle
		{
			get {return _listSelectionStyle;}
			set
			{
				_listSelectionStyle = value;
				// Switching to checkboxes turns hover selection and the nothing-selected item off.
				// Switching back does not turn them on again.
				if (IsCheckBoxStyle)
				{
					_hoverSelection = false;
					_nothingSelectedItemVisible = false;
				}
			}
		}
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSingleSelectionStyle
		{
			get {return (_listSelectionStyle == PELMETRADropDownSelectionStyle.SingleSelection);}
		}
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsCheckBoxStyle
		{
			get {return (_listSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes);}
		}
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<int> UserDefinedColumnWidths
		{
			get {return _userDefinedColumnWidths;}
		}


		/// <summary>
		/// Identifies the pseudo item by the reserved Guid in its tag rather than by its position
		/// or its text.
		/// </summary>
		private bool IsNothingSelectedItem(AnnotatedListItem yItem)
		{
			if ((yItem != null) && (yItem.Tag is Guid) && ((Guid)yItem.Tag) == NOTHING_SELECTED_ITEM_GUID)
				return true;
			return false;
        }

		public void ClearSelection()
			//geht mit beiden ItemStyles
		{
            if (IsCheckBoxStyle)
            {
				ClearCheckedItems(false);
			}
			else
			{
				ClearSelectedItem(false);
			}
		}
		public void ClearSelection( bool yFireEvent)
			//geht mit beiden ItemStyles
		{
			if (IsCheckBoxStyle)
			{
				ClearCheckedItems(yFireEvent);
			}
			else
			{
				ClearSelectedItem(yFireEvent);
			}
		}

		protected override void OnPELMETRAAfterDropDownFormOpened(PELMETRADropDownFormEventArgs e)
		{
			base.OnPELMETRAAfterDropDownFormOpened (e);
		}

        public virtual T GetSelectedItemTag<T>(T yDefaultTag)
		{
			if (_selectedItem == null)
				return yDefaultTag;
			try
			{
				// The runtime type of the tag must equal the default's type exactly, so a derived
				// type also yields the default. A null tag or a failed cast lands in the catch and
				// returns the default as well.
				if ( (yDefaultTag != null) && (_selectedItem.Tag.GetType() != yDefaultTag.GetType()))
					return yDefaultTag;
				return (T)_selectedItem.Tag;
			}
			catch
			{
				return yDefaultTag;
			}
		}
		public object GetSelectedItemTag()
		{
			if (_selectedItem == null)
				return null;
			return _selectedItem.Tag;
		}
		public AnnotatedListItem GetSelectedItem()
		{
			return _selectedItem;
		}
		public bool HasSelectedItem()
		{
			return _selectedItem != null;
		}
		public void SetSelectedTag(object yTag)
		{
			InternSetSelectedTag(yTag, false);
		}
		private void InternSetSelectedTag(object yTag, bool yFireEvent)
		{
			// An AnnotatedListItem passed as the tag is selected directly, without checking that
			// it belongs to DataSource.
			if (yTag is AnnotatedListItem)
			{
				AnnotatedListItem oALI = yTag as AnnotatedListItem;
				SetSelectedItem(oALI, yFireEvent);
				return;
			}

			// With no DataSource the selection is left unchanged. Otherwise a null tag, or a tag
			// that IndexOf or GetItemByTag cannot find, clears the selection.
			if (DataSource != null)
			{
				if ((yTag != null) && (DataSource.IndexOf(yTag) >= 0))
				{
					AnnotatedListItem oALI = DataSource.GetItemByTag(yTag) as AnnotatedListItem;
					if (oALI != null)
					{
						SetSelectedItem(oALI, yFireEvent);
					}
					else
					{
						SetSelectedItem(null, yFireEvent);
					}
				}
				else
				{
					SetSelectedItem(null, yFireEvent);
				}
			}
		}
		public void SetSelectedTagByID(Guid yTagID)
		{
			if (DataSource != null)
			{
				// Matches by the ID of tags that implement IIDTaintedObject. When nothing matches
				// the selection is cleared, and no event is raised in either case.
				foreach (AnnotatedListItem oALI in DataSource)
				{
					IIDTaintedObject oIIDTainted = oALI.Tag as IIDTaintedObject;
					if ((oIIDTainted != null) && (oIIDTainted.ID == yTagID))
					{
						SetSelectedItem(oALI, false);
						return;
					}
				}
				SetSelectedItem(null, false);
			}
		}
		public Guid GetSelectedTagID()
		{
			// Returns Guid.Empty when there is no data source, no selection, or a tag without an
			// ID.
			if (DataSource != null)
			{
				AnnotatedListItem oALI = GetSelectedItem();
				if (oALI != null)
				{
					IIDTaintedObject oIIDTainted = oALI.Tag as IIDTaintedObject;
					if (oIIDTainted != null)
					{
						return oIIDTainted.ID;
					}
				}

			}
			return Guid.Empty;
		}
		//~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		//Item Style SingleSelection
		public void ClearSelectedItem(bool yFireEvent)
		{
			if (this.InvokeRequired)
			{
				// The BoolTellerDelegate wraps this same method, so the call runs again on the UI
				// thread with the same flag.
				this.Invoke(new BoolTellerDelegate(ClearSelectedItem),new object[] { yFireEvent });
				return;
			}
			_selectedItem = null;			
			SetComboTextAccordingToSelection();
			if (yFireEvent)
			{
				OnPELMETRADropDownSelectionChanged();
			}
		}
		public void SetSelectedItem(AnnotatedListItem yALI, bool yFireEvent)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetSelectedItemDelegate(SetSelectedItem),new object[] { yALI, yFireEvent });
				return;
			}
			// The item is not checked against DataSource. The text is rebuilt before the event
			// fires, so handlers already read the new combo text.
			_selectedItem = yALI;
			SetComboTextAccordingToSelection();
			// Re-highlights the text after a change while the control has focus, so the next
			// keystroke replaces it.
			if (this.Focused && SelectTextBoxTextOnEnter)
			{
				ShowTextSelected();
			}
			if (yFireEvent)
			{
				OnPELMETRADropDownSelectionChanged();
			}
        }
		// nicht public
		private delegate void SetSelectedItemDelegate(AnnotatedListItem yALI, bool yFireEvent);
		public void SetSelectedItemByName(string yName, bool yFireEvent = false)
		{
			AnnotatedListItem oALI = null;
			if (DataSource != null)
			{
				// A name that GetItemByName cannot find, or a missing data source, clears the
				// selection.
				oALI = DataSource.GetItemByName(yName) as AnnotatedListItem;
			}

			SetSelectedItem(oALI, yFireEvent);
		}

		public void SetSelectedItemByTag(object yTag, bool yFireEvent = false)
		{
			InternSetSelectedTag(yTag, yFireEvent);
		}
		//~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
		//Item Style Checkbox
		protected virtual bool OnCanCheckItem(AnnotatedListItem yALI)
		{
			// The hook subclasses override to veto checking. Every bulk and single check method in
			// this class consults it.
			return true;
		}
		public bool CanCheckItem(AnnotatedListItem yALI)
		{
			return OnCanCheckItem(yALI);
		}

		public void ToggleAllItems(bool yFireEvent)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new BoolTellerDelegate(ToggleAllItems), new object[] { yFireEvent });
				return;
			}
		
			// Inverts the checks against a snapshot of the old table. For items A, B and C with A
			// checked, the result is B and C checked. Items that OnCanCheckItem rejects stay
			// unchecked, and DataSource must be set.
			Hashtable oHT = new Hashtable(_htCheckedItems);
			_htCheckedItems.Clear();
			foreach (AnnotatedListItem oALI in DataSource)
			{
				if (OnCanCheckItem(oALI) && !oHT.ContainsKey(oALI.Tag))
				{
					_htCheckedItems[oALI.Tag] = oALI;
				}
			}
			SetComboTextAccordingToSelection();
			if (yFireEvent)
	        {
				OnPELMETRADropDownSelectionChanged();
			}
		}
		public void CheckAllItems(bool yFireEvent)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new BoolTellerDelegate(CheckAllItems), new object[] { yFireEvent });
				return;
			}
			_htCheckedItems.Clear();
			// Rebuilds the table from scratch, so checks on tags no longer in DataSource are
			// dropped.
			foreach (AnnotatedListItem oALI in DataSource)
			{
				if (OnCanCheckItem(oALI))
				{
					_htCheckedItems[oALI.Tag] = oALI;
				}
			}
			SetComboTextAccordingToSelection();
			if (yFireEvent)
			{
				OnPELMETRADropDownSelectionChanged();
			}
		}

		public void ClearCheckedItems(bool yFireEvent)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new BoolTellerDelegate(ClearCheckedItems), new object[] { yFireEvent });
				return;
			}

			_htCheckedItems.Clear();
			SetComboTextAccordingToSelection();
			if (yFireEvent)
			{
				OnPELMETRADropDownSelectionChanged();
			}
		}
		public void ClearCheckedTags()
		{
			// Unlike ClearCheckedItems(false), this always raises the selection-changed event.
			ClearCheckedItems(true);
		}

		public void ToggleItemChecked(AnnotatedListItem yALI, bool yFireEvent)
		{
			// Runs on the calling thread, unlike the bulk methods. If OnCanCheckItem rejects an
			// unchecked item, it stays unchecked, yet the event still fires when requested.
			if (!IsTagChecked(yALI.Tag))
			{
				SetCheckedItem(yALI);
			}
			else
			{
                RemoveCheckedItem(yALI);
			}
			if (yFireEvent)
			{
				OnPELMETRADropDownSelectionChanged();
			}
		}
		public void RemoveCheckedItem(AnnotatedListItem yALI)
		{
			// Removes the check by tag, so any item whose tag equals yALI.Tag is unchecked.
			_htCheckedItems.Remove(yALI.Tag);
			SetComboTextAccordingToSelection();
		}
		public void SetCheckedItem(AnnotatedListItem yALI)
		{
			if (OnCanCheckItem(yALI))
			{
				_htCheckedItems[yALI.Tag] = yALI;
			}
			SetComboTextAccordingToSelection();
		}
		public void SetCheckedItems(IEnumerable<AnnotatedListItem> yALIs)
		{
			// Accepts items that need not be in DataSource. Such items count as checked, but
			// BuildText does not show them.
			_htCheckedItems.Clear();
			foreach (AnnotatedListItem oALI in yALIs)
			{
				if (OnCanCheckItem(oALI))
				{
					_htCheckedItems[oALI.Tag] = oALI;
				}
			}
			SetComboTextAccordingToSelection();
		}
		public void SetCheckedItemTags(IEnumerable<object> yTags)
		{
			_htCheckedItems.Clear();
			// Same hash-code matching as SetCheckedTags, plus the OnCanCheckItem veto, and without
			// the checkbox-style check. The passed tag becomes the hashtable key.
			foreach (AnnotatedListItem oALI in DataSource)
			{
				foreach(object o in yTags)
				{
					if (oALI.Tag.GetHashCode().Equals(o.GetHashCode()) && 
						OnCanCheckItem(oALI))
					{
						_htCheckedItems[o] = oALI;
					}
				}
			}
			SetComboTextAccordingToSelection();
		}

		public void SetCheckedItemTags<T>(IEnumerable<T> yTags)
		{
			// Copies the items into an object array so that the call below resolves to the
			// IEnumerable<object> overload, which is preferred over this generic one.
			List<object> oList = new List<object>();
			foreach (T o in yTags)
			{
				oList.Add(o);
			}
			SetCheckedItemTags(oList.ToArray());
		}

		public T[] GetCheckedTags<T>()
		{
			List<T> oReturn = new List<T>();
			if (DataSource != null)
			{
				// Walks DataSource so the result keeps list order. Only tags of type T that are
				// checked are returned.
				foreach (AnnotatedListItem oALI in DataSource)
				{
					object o = oALI.Tag;
					if ((o is T) && _htCheckedItems.Contains(o))
					{
						oReturn.Add((T)o);
					}
				}
			}

			return oReturn.ToArray();
		}

		public void SetCheckedItemFlagsEnumTags(Enum yFlagsEnum)
		{
			List<Enum> oTags = new List<Enum>();
			// Collects every defined enum member whose bits are all set in the value. With A=1,
			// B=2, C=4 and a value of 5, the tags A and C are checked. A zero-valued member always
			// passes HasFlag, and composite members are included too.
			foreach (Enum o in Enum.GetValues(yFlagsEnum.GetType()))
			{
				if (yFlagsEnum.HasFlag(o))
				{
					oTags.Add(o);
				}
			}

			this.SetCheckedItemTags(oTags.ToArray());
		}

		public T GetCheckedItemFlagsEnumTags<T>()
		{
			ulong uflags = 0;
			// Checked flags are combined by bitwise OR, so composite members add no bits twice.
			// For example, checking 1 and 4 gives 5.
			foreach (T oTag in GetCheckedTags(typeof(T)))
			{				
				uflags |= Convert.ToUInt64(oTag);
			}
			// No checked tags gives the zero value of T. The result is built through
			// GetCheckedTags(Type), so it is also zero outside checkbox mode.
			return (T)Enum.ToObject(typeof(T), uflags);
		}

		public bool IsTagChecked(object yTag)
		{
			return _htCheckedItems.ContainsKey(yTag);
		}
		#endregion
		// ---------------------------------------------------------------
		#region Public Props
		[Browsable(true),DefaultValue(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADropDown"),Description("Soll die Listview mit HoverSelection arbeiten - funktioniert NUR in der Betriebart SingleSelection!")]
		public bool HoverSelection
		{
			get { return (_hoverSelection); }
			set
			{
				// Checkbox mode forces this off, so a designer value applied after
				// ListSelectionStyle is ignored.
				if (this.IsCheckBoxStyle)
				{
					_hoverSelection = false;
					return;
				}
				_hoverSelection = value;
			}
		}
		[Browsable(true),DefaultValue(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADropDown"),Description("Soll das NothingSelected Item in die Listview eingeblendet werden - Funktioniert NUR in der Betriebart SingleSelection!")]
		public bool NothingSelectedItemVisible
		{
			get {return _nothingSelectedItemVisible;}
			set 
			{
				// As with HoverSelection, this is forced off in checkbox mode. It only takes
				// effect if set before DataSource is first read.
				if (this.IsCheckBoxStyle)
				{
					_nothingSelectedItemVisible = false;
					return;
				}
				_nothingSelectedItemVisible = value;
			}
		}

		[Browsable(true),DefaultValue((ColumnHeaderStyle)System.Windows.Forms.ColumnHeaderStyle.None),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADropDown")]
		public ColumnHeaderStyle ListHeaderStyle
		{
			get {return _listHeaderStyle;}
			set {_listHeaderStyle = value;}
		}
		[Browsable(true),DefaultValue((int)0),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),Category("PELMETRADropDown"),Description("Soll diese Textbox das  SelectionChangeEvent verzögert senden? Zeit im ms, 0 bedeutet deaktiviert!")]
		public int SelectionChangedDelayIntervall
		{
			get {return _selectionChangedDelay;}
			set {_selectionChangedDelay = value;}
		}

		private System.ComponentModel.IContainer components;
        #endregion
		// ---------------------------------------------------------------
		#region Constructors
		/// <summary>
		/// initializes the control - sets needed option flags
		/// </summary>
		///
		public PELMETRAListDropDown()
		{
			InitializeComponent();

			if (_listSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes)
			{
				_nothingSelectedItemVisible = false;
				_hoverSelection = false;
			}

			// Gives the native combo box an empty context menu in place of its default one.
			NativeComboBox.ContextMenu = new ContextMenu();
		}
		protected override void Dispose(bool disposing)
		{
			try
			{
				if(disposing && components != null)
				{
					components.Dispose();
				}
				// The timer is stopped before disposal so that no pending Tick raises an event on
				// a disposed control. Any failure is logged, and base.Dispose still runs.
				if (_timerDelayedSelectionChange != null)
				{
					_timerDelayedSelectionChange.Stop();
					_timerDelayedSelectionChange.Dispose();
				}
				_timerDelayedSelectionChange = null;
			}
			catch (System.Exception oE)
			{
				DebugLogE.WriteLine("Catched Fehler beim Dispose: {0}:\r\n{1}",
					this.Name,new ExceptionInfo(oE));
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PELMETRAListDropDown
			// 
			this.Size = new System.Drawing.Size(372, 21);
			this.ResumeLayout(false);
		}

		#endregion
		// ---------------------------------------------------------------

		// ---------------------------------------------------------------
		#region Item Selection auf Keys

		/// <summary>
		/// selects previous item in Annotated List of DataSource
		/// </summary>
		/// <returns></returns>
		private bool SelectPreviousItemByKey()
		{
			if (DataSource != null)
			{				
				bool bFound;
				
				// With no selection the loop starts in found state, so the first entry of the
				// reversed copy, which is the last item, is chosen.
				bFound = (_selectedItem == null);

				// A reversed copy lets the same forward scan as SelectNextItemByKey find the
				// previous item.
				AnnotatedList oAL = new AnnotatedList();
				foreach (AnnotatedListItem oALI in DataSource)
				{
					oAL.Insert(0,oALI);
				}

				do
				{
					foreach (AnnotatedListItem oALI in oAL)
					{
						if (bFound)
						{
							SetSelectedItem(oALI,true);
							return true;
						}
						if (_selectedItem == oALI)
							bFound = true;
					}
					//falls ende der selectedlist wird von vorne angefangen
				} while(_wrapOnKeyUpOrDown && bFound && (oAL.Count > 0));
			}
			return false;
		}
		/// <summary>
		/// selects next item in Annotated List of DataSource
		/// </summary>
		/// <returns></returns>
		private bool SelectNextItemByKey()
		{
			if (DataSource != null)
			{
				bool bFound;
				// The pseudo item counts as no selection, so Down from it selects the first real
				// item.
				bFound = (_selectedItem == null || IsNothingSelectedItem(_selectedItem));
				do
				{
					foreach (AnnotatedListItem oALI in DataSource)
					{
						// The pseudo item is skipped while other items exist. If it is the only
						// entry, the method reports success without changing anything.
						if (IsNothingSelectedItem(oALI))
						{
							if (DataSource.Count > 1)
							{
								continue;
							}
							else
							{
								return true;
							}
						}
				
						if (bFound)
						{
							SetSelectedItem(oALI,true);
							return true;
						}
						if (_selectedItem == oALI)
						{
							bFound=true;
						}
					}
					//falls ende der selectedlist wird von vorne angefangen
				} while(_wrapOnKeyUpOrDown && bFound && (DataSource.Count > 0));
            }
            return false;
		}
		#endregion
		// ---------------------------------------------------------------
		#region Verzögerung des TextChange Events mittels Timer

		private void StartTimerDelayedSelectionChange()
		{
			// When _uiEvents is disabled no timer starts, so with a delay set the committed event
			// is dropped rather than queued.
			if ((_selectionChangedDelay > 0) && _uiEvents.Enabled)
			{
				if (_timerDelayedSelectionChange == null)
				{
					_timerDelayedSelectionChange = new Timer();
					_timerDelayedSelectionChange.Tick += new EventHandler(_timerDelayedSelectionChange_Tick);
				}
				_timerDelayedSelectionChange.Interval = _selectionChangedDelay;
				// Stop followed by Start restarts the countdown. With a 300 ms delay and changes
				// at 0 and 200 ms, only one event is raised, at 500 ms.
				_timerDelayedSelectionChange.Stop();
				_timerDelayedSelectionChange.Start();
				E2KGUIManager.DebugLog.AddIfActive("PELMETRADropDowns", "{0} Start DelayedSelectionChange {1}", this.Name, this.ComboText);
			}
		}

		private void _timerDelayedSelectionChange_Tick(object sender, EventArgs e)
		{
            // Stopping first makes each start of the timer fire only once.
            _timerDelayedSelectionChange.Stop();
			RaiseSelectionChangeCommitted(this,EventArgs.Empty);
			OnPELMETRADataChangedNotification(PELMETRANotificationEventType.TimerTextChange);
		}

		#endregion

		#region IE2KListDropDown Members

		void IE2KListDropDown.RaisePELMETRAGetListViewImageKeyPath(object ySender, PELMETRAGetImageKeyPathEventArgs yArgs)
		{
			RaisePELMETRAGetListViewImageKeyPath(ySender, yArgs);
		}

		/// <summary>
		/// These explicit members are what the popup form calls. Every one of them passes true, so
		/// changes made with the mouse in the popup always raise the selection events.
		/// </summary>
		void IE2KListDropDown.SetSelectedItem(AnnotatedListItem yALI)
		{
			SetSelectedItem(yALI, true);
		}

		void IE2KListDropDown.ToggleItemChecked(AnnotatedListItem yALI)
		{
			ToggleItemChecked(yALI, true);
		}

		void IE2KListDropDown.ClearSelectedItem()
		{
			ClearSelectedItem(true);
		}

		void IE2KListDropDown.ToggleAllItems()
		{
			ToggleAllItems(true);
		}

		void IE2KListDropDown.CheckAllItems()
		{
			CheckAllItems(true);
		}

		void IE2KListDropDown.ClearCheckedItems()
		{
			ClearCheckedItems(true);
		}

		#endregion
	}
}
