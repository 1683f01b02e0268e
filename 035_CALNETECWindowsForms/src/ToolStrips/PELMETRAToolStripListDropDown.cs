/*
 * A toolbar drop-down that shows the items of an AnnotatedList in a popup list and works in one of
 * two modes, chosen by ListSelectionStyle: single selection, held in _selectedItem, or check
 * boxes, held in _htCheckedItems keyed by each item's Tag. Every method that changes either state
 * then calls SetComboTextAccordingToSelection, which rebuilds the combo text through BuildText.
 * Keyboard input on the combo text box is turned into selection moves, first-letter jumps or
 * clearing. Flags enums and typed arrays are mapped to checked tags. The popup form is created
 * with a reference back to this control.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.ComponentModel;


using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Common;

using System.Linq;

namespace CALNETEC.Windows.Forms.ToolStrips
{
	public class PELMETRAToolStripListDropDown : PELMETRAToolStripDropDownBase, IE2KListDropDown
	{
		#region Events
		[Category("PELMETRADropDown")]
		public event PELMETRAGetImageKeyPathEventHandler PELMETRAGetListViewImageKeyPath
	    {
		   // Handlers live in the component's shared Events list under a private per-instance key
		   // object, not in a delegate field.
		   add { Events.AddHandler (this._eventKeyPELMETRAGetListViewImageKeyPath, value); }
		   remove { Events.RemoveHandler(this._eventKeyPELMETRAGetListViewImageKeyPath, value); }
	    }
		
		protected bool IsHookedPELMETRAGetListViewImageKeyPath()
		{
		   // Lets a caller check for a subscriber before it builds the event arguments.
		   return Events[_eventKeyPELMETRAGetListViewImageKeyPath] != null;
		}
		
		private void RaisePELMETRAGetListViewImageKeyPath(object ySender, PELMETRAGetImageKeyPathEventArgs yArgs)
		{
		   // The "as" cast yields null when nobody has subscribed, so the raise is then a no-op.
		   PELMETRAGetImageKeyPathEventHandler handler = Events[this._eventKeyPELMETRAGetListViewImageKeyPath] as PELMETRAGetImageKeyPathEventHandler;
		   if (handler != null)
		   {
		      handler(ySender, yArgs);
		   }
		}
		#endregion
		
		#region Private Variables
		/// <summary>
		/// A plain object serves as the key, so it compares only by identity and cannot collide
		/// with another control's event key.
		/// </summary>
		private object _eventKeyPELMETRAGetListViewImageKeyPath = new object();
		#endregion

		#region Member Variables
		/// <summary>
		/// Has no initializer, so the constructor reads the enum's default value before any
		/// property setter has run.
		/// </summary>
		private DropDowns.PELMETRADropDownSelectionStyle _listSelectionStyle;
		/// <summary>
		/// Maps an item Tag to its AnnotatedListItem; checking an equal tag again overwrites the
		/// entry rather than adding a duplicate.
		/// </summary>
		private Hashtable _htCheckedItems = new Hashtable();
		private ColumnHeaderStyle _listHeaderStyle = ColumnHeaderStyle.Nonclickable;

		private AnnotatedList _dataSource;
		private AnnotatedListItem _selectedItem;
		private bool _nothingSelectedItemVisible;
		private bool _hoverSelection;
		private bool _wrapOnKeyUpOrDown = true;
		/// <summary>
		/// Set by the first DataSource read that finds a list. It stays true after a new list is
		/// assigned, so the placeholder item is inserted at most once per control.
		/// </summary>
		private bool _initialized;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Only handed out through UserDefinedColumnWidths; this class itself never reads it.
		/// </summary>
		List<int> _userDefinedColumnWidths = new List<int>();
		#endregion

		#region Construction/Destruction
		public PELMETRAToolStripListDropDown()
		{
			// This method call is required by the Windows.Forms Designer.
			this.InitializeComponent();

         if (_listSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes)
         {
           _nothingSelectedItemVisible = false;
           _hoverSelection = false;
         }
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
            if ( components != null )
            {
               if(components is System.IDisposable)
               {
                  components.Dispose();
               }
            }
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		  this.NothingSelectedText = "<Alle>";
		  this.OpenDropDownOnTextboxClick = true;
		}
		#endregion

		#region Virtual methods ...
		protected override DropDowns.PELMETRADropDownPopupFormBase	OnPELMETRADropDownCreatePopupForm()
		{
			// The real PELMETRAListDropDownPopupForm...
			return new DropDowns.PELMETRAListDropDownPopupForm(this);
		}

		/// <summary>
		/// The combo text is built only after initialization ends, once style, data source and
		/// selection have all been loaded.
		/// </summary>
		protected override void OnEndInit()
		{
			base.OnEndInit();

			//Set the initial text in the combobox textbox....
			this.SetComboTextAccordingToSelection();
		}

		protected override void OnComboKeyDown(KeyEventArgs e)
		{
			// Space opens the popup in either mode, and the other keys are then still checked.
			if (e.KeyCode == Keys.Space)
			{
				DropDownShowForm();
				e.Handled = true;
			}
			// In single mode Delete, Down and Up move or clear the selection. In check-box mode
			// every key is suppressed, so the text can only change through the checked items. The
			// base handler is called in all cases.
			if (this.IsSingleSelectionStyle)
			{
				if (e.KeyCode == Keys.Delete)
				{
					this.ClearSelectedItem();
					e.SuppressKeyPress = true;
				}
				else if (e.KeyCode == Keys.Down)
				{
					this.SelectNextItemByKey();
					e.SuppressKeyPress = true;
				}
				else if (e.KeyCode == Keys.Up)
				{
					this.SelectPreviousItemByKey();
					e.SuppressKeyPress = true;
				}
			}
			else if (this.IsCheckBoxStyle)
			{
				if (e.KeyCode  == Keys.Delete)
				{
					this.ClearCheckedItems();
					e.SuppressKeyPress = true;
				}
				else
				{
					e.SuppressKeyPress = true;
				}
			}
			base.OnComboKeyDown(e);
		}

		protected override void OnComboKeyPress(KeyPressEventArgs e)
		{
			// Does not call the base handler and marks the key as handled, so the typed character
			// never reaches the text box.
			SelectFirstItemByKey(e.KeyChar);
			e.Handled = true;
		}	
		
		protected override bool OnHasDataSource()
		{
			return  (DataSource != null);
		}
		#endregion

		#region Properties
		public AnnotatedList DataSource
		{
			get
			{
				// On the first read, when NothingSelectedItemVisible is set, the getter changes
				// the caller's list itself. With "<Alle>" as the text, [A, B] becomes ["<Alle>",
				// A, B], and the new item's fresh Guid tag keeps it distinct from every real tag.
				if (_dataSource != null)
				{
					// if nothing is  visible, special case only for the first viewing of the combo box
					if (!_initialized && NothingSelectedItemVisible)
					{
					   // insert a fake item
					   _dataSource.Insert(0, new AnnotatedListItem(NothingSelectedText,"",Guid.NewGuid()));
					}
					_initialized = true;
				}

				return _dataSource;
			}
			set
			{
				_dataSource = value;
			}
		}

		public void SetComboTextAccordingToSelection()
		{
			SetComboBoxText(BuildText ());
		}

		/// <summary>
		/// Single mode shows the selected item's Name, or NothingSelectedText. Check-box mode joins
		/// the names of checked items in DataSource order, not check order, and checked tags
		/// missing from DataSource are not shown.
		/// </summary>
		protected virtual string BuildText()
		{
			string text ="";

			if (this.IsSingleSelectionStyle)
			{
			   text = NothingSelectedText;

			   if (_selectedItem != null)
			   {
				  text = _selectedItem.Name;
			   }
			}
			else if (this.IsCheckBoxStyle)
			{
				if (OnHasDataSource())
				{
					foreach (AnnotatedListItem ALI in DataSource)
					{
					   if (IsTagChecked(ALI.Tag))
					   {
						  // With A and C checked out of A, B and C, the text goes "" then "A" then
						  // "A,C".
						  text = text + (text=="" ?"":",") + ALI.Name;
					   }
					}
				}

				if (text == "")
				{
					text = NothingSelectedText;
				}
			}

			return text;
		}

		[Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsSingleSelectionStyle
		{
			get
			{
				return _listSelectionStyle == PELMETRADropDownSelectionStyle.SingleSelection;
			}
		}

		[Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsCheckBoxStyle
		{
			get
			{
				return _listSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes;
			}
		}

		[Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<int> UserDefinedColumnWidths
		{
			get 
			{ 
				return _userDefinedColumnWidths; 
			}
		}
		
		public void ClearSelection()
		{
		   if (this.IsCheckBoxStyle)
		   {
			  this.ClearCheckedTags();
		   }
		   else
		   {
			  this.ClearSelectedItem();
		   }
		}

		public virtual T GetSelectedItemTag<T> (T yDefaultTag)
		{
			// Returns the default only when nothing is selected. A Tag of another type makes the
			// cast throw an InvalidCastException.
			if (_selectedItem == null)  return yDefaultTag;
			return (T)_selectedItem.Tag;
		}

		public object GetSelectedItemTag()
		{
			if (_selectedItem == null)  return null;
			return _selectedItem.Tag;
		}

		public AnnotatedListItem GetSelectedItem()
		{
			return _selectedItem;
		}

		/// <summary>
		/// An AnnotatedListItem passed in is selected as it is, without checking that it belongs to
		/// DataSource. Any other non-null tag found in DataSource is looked up with GetItemByTag.
		/// Anything else clears the selection.
		/// </summary>
		public void SetSelectedTag(object yTag)
		{
			if (yTag is AnnotatedListItem)
			{
				AnnotatedListItem ALT = yTag as AnnotatedListItem;

				SetSelectedItem(ALT);
			}
			else if (yTag != null && DataSource.IndexOf(yTag)>=0)
			{
				AnnotatedListItem ALT = DataSource.GetItemByTag(yTag) as AnnotatedListItem;
				if (ALT != null) 
				{
					SetSelectedItem(ALT);
				}
				else
				{ 
					SetSelectedItem(null);
				}

			}
			else
			{
				SetSelectedItem(null);
			}
		}

		public void ClearSelectedItem()
		{
			// if not used, the text will stay in the text field
			_selectedItem = null;

			SetComboTextAccordingToSelection();
		}

		/// <summary>
		/// Sets the selected item.
		/// </summary>
		/// <param name="yALI"></param>
		public void SetSelectedItem(AnnotatedListItem yALI)
		{
			// Stores the item without checking that it is in DataSource; null means nothing is
			// selected.
			_selectedItem = yALI;
			SetComboTextAccordingToSelection();
		}
		#endregion

		#region Check/Uncheck items
		/// <summary>
		/// Checks exactly the DataSource items that were unchecked before. With A checked out of A,
		/// B and C, B and C end up checked. Checked tags not in DataSource are dropped.
		/// </summary>
		public void ToggleAllItems()
		{
			Hashtable HT = new Hashtable(_htCheckedItems);
			_htCheckedItems.Clear();

			foreach (AnnotatedListItem ALI in DataSource)
			{
				if (!HT.ContainsKey(ALI.Tag))
				{
					_htCheckedItems[ALI.Tag] = ALI;
				}
			}

			SetComboTextAccordingToSelection();
		}

		public void CheckAllItems()
		{
			// erase all
			_htCheckedItems.Clear();

			foreach (AnnotatedListItem ALI in DataSource)
			{
				_htCheckedItems[ALI.Tag] = ALI;
			}

			SetComboTextAccordingToSelection();
		}

		public void ClearCheckedItems()
		{
			this._htCheckedItems.Clear();
			SetComboTextAccordingToSelection();
		}

		/// <summary>
		/// Same as ClearCheckedItems; both clear every checked tag and refresh the text.
		/// </summary>
		public void ClearCheckedTags()
		{
			ClearCheckedItems();
		}

		/// <summary>
		///  Generell eine Annotated List Item checken...
		/// </summary>
		/// <param name="yALI"></param>
		/// <returns></returns>
		public bool CanCheckItem(AnnotatedListItem yALI)
		{
			// Returns true for every item; the argument is not examined.
			return true;
		}

		public void ToggleItemChecked(AnnotatedListItem yALI)
		{
			if (!IsTagChecked(yALI.Tag)) { SetCheckedItem(yALI); }
			else { RemoveCheckedItem(yALI); }
		}

		public void RemoveCheckedItem(AnnotatedListItem yALI)
		{
			_htCheckedItems.Remove(yALI.Tag);
			SetComboTextAccordingToSelection();
		}

		public void SetCheckedItem(AnnotatedListItem yALI)
		{
			_htCheckedItems[yALI.Tag] = yALI;
			SetComboTextAccordingToSelection();
		}

		/// <summary>
		/// The given items are stored as they are, even ones missing from DataSource; only
		/// BuildText then ignores those.
		/// </summary>
		public void SetCheckedItems(IEnumerable<AnnotatedListItem> yALIs)
		{
			_htCheckedItems.Clear();
			foreach (AnnotatedListItem ALI in yALIs)
			{
				_htCheckedItems[ALI.Tag] = ALI;
			}
			SetComboTextAccordingToSelection();
		}

		/// <summary>
		/// Matches with object.Equals against every DataSource item, which costs items times tags
		/// comparisons. The stored key is the caller's tag object.
		/// </summary>
		public void SetCheckedTags(IEnumerable<object> yTags)
		{
			_htCheckedItems.Clear();
			foreach (AnnotatedListItem ALI in DataSource)
			{
				foreach (object tag in yTags)
				{
					if(object.Equals(ALI.Tag, tag))
					{
						_htCheckedItems[tag] = ALI;
					}
				}
			}
			SetComboTextAccordingToSelection();
		}

		/// <summary>
		/// Boxes each tag into an object array. That array binds to the non-generic
		/// IEnumerable&lt;object&gt; overload, because C# prefers the non-generic method when both
		/// fit equally well.
		/// </summary>
		public void SetCheckedTags<T>(IEnumerable<T> yTags)
		{
			List<object> LO = new List<object>();
			foreach (T tag in yTags)
			{
				LO.Add(tag);
			}
			this.SetCheckedTags(LO.ToArray());
		}

		public T[] GetCheckedTags<T>()
		{
			List<T> TL = new List<T>();

			// Only keys of type T are returned; keys of other types are skipped silently.
			foreach(object O in _htCheckedItems.Keys)
			{
				if(O is T) { TL.Add((T)O); }
			}
			return TL.ToArray();
		}

		public bool IsTagChecked(object yTag)
		{
			return _htCheckedItems.ContainsKey(yTag);
		}

		/// <summary>
		/// Collects every declared enum value whose bits are all set in the argument; a zero-valued
		/// member always passes HasFlag. With Read=1, Write=2 and All=3 and an argument of 3, all
		/// three are checked, provided the control is in check-box mode with a data source.
		/// </summary>
		public void SetCheckedItemFlagsEnumTags(System.Enum yFlagsEnum)
		{
			List<System.Enum> LE = new List<System.Enum>();
			foreach ( System.Enum E in System.Enum.GetValues(yFlagsEnum.GetType()))
			{
				if (yFlagsEnum.HasFlag(E)) 
				{ 
					LE.Add(E);
				}
			}

			this.SetCheckedTagsArray(LE.ToArray());
		}

		public T GetCheckedItemFlagsEnumTags<T>()
		{
			ulong flagsAsLongValue = 0;
			// The foreach casts each array element to T. With Read and Write checked, the value is
			// 1|2 = 3, then turned back into the enum.
			foreach (T tag in this.GetCheckedTagsArray(typeof(T)))
			{
				// Checked enum values are OR-ed, so bits shared by several checked tags count once.
				flagsAsLongValue |= Convert.ToUInt64(tag);
			}
			return (T)Enum.ToObject(typeof(T), flagsAsLongValue);
		}
		
		/// <summary>
		/// Returns an empty array of yType when not in check-box mode or without a data source. It
		/// does the same when a key cannot be stored as yType, in which case ToArray throws and the
		/// exception is logged.
		/// </summary>
		public System.Array GetCheckedTagsArray(Type yType)
		{
			System.Array RT = null;

			System.Collections.ArrayList RTAL = new System.Collections.ArrayList();

			if (ListSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes && DataSource !=null)
			{
				try
				{
					foreach (object O in _htCheckedItems.Keys)
					{
						RTAL.Add(O);
					}
					RT = RTAL.ToArray(yType);
				}
				catch (Exception XF)
				{
					DebugLog.WriteLine(XF.ToString());

					RTAL.Clear();
					RT = null;
				}
			}

			if (RT == null)
			{
				RT = System.Array.CreateInstance(yType, 0);
			}

			return RT;
		}

		/// <summary>
		/// Returns false, leaving the checked set untouched, unless the control is in check-box
		/// mode with a data source and a non-null array. Tags are matched by equal GetHashCode
		/// values, not by Equals.
		/// </summary>
		public bool SetCheckedTagsArray(System.Array yTags)
		{
			bool RB = false;

			if (ListSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes && DataSource != null && yTags != null)
			{
				_htCheckedItems.Clear();

				foreach (AnnotatedListItem ALI in DataSource)
				{
					foreach (object tag in yTags)
					{
						if(ALI.Tag.GetHashCode() == tag.GetHashCode())
						{
							_htCheckedItems[tag] = ALI;
						}
					}
				}
				
				SetComboTextAccordingToSelection();
				RB = true;
			}

			return RB;
		}
		#endregion
		
		#region DropDown Property Copy
		[Browsable(true),
		 DefaultValue(PELMETRADropDownSelectionStyle.SingleSelection),
		 Category("PELMETRADropDown"),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public PELMETRADropDownSelectionStyle ListSelectionStyle
		{
		   get { return _listSelectionStyle; }
		   set 
		   { 
			 _listSelectionStyle = value; 
			 // Check-box mode turns off hover selection and the placeholder item, whichever order
			 // the properties are set in.
			 if (_listSelectionStyle == PELMETRADropDownSelectionStyle.CheckBoxes)
			 {
				 _hoverSelection = false;
				 _nothingSelectedItemVisible = false;
			 }
		   }
		}

		[Browsable(true),
		 DefaultValue(ColumnHeaderStyle.Nonclickable),
		 Category("PELMETRADropDown"),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public ColumnHeaderStyle ListHeaderStyle
		{
		   get { return _listHeaderStyle; }
		   set { _listHeaderStyle = value; }
		}

		[Browsable(true),
		 DefaultValue(false),
		 Category("PELMETRADropDown"),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 Description("Soll die Listview mit HoverSelection arbeiten - funktioniert NUR in der Betriebart SingleSelection!")
		]
		public bool HoverSelection
		{
		   get { return _hoverSelection; }
		   set 
		   { 
		      // Also forced off while in check-box mode; the style setter resets it anyway if the
		      // style changes to check boxes afterwards.
		      if (IsCheckBoxStyle)
		      {
		         _hoverSelection = false;
		      } 
		      else
		      {
		         _hoverSelection = value; 
		      }
		   }
		}

		[Browsable(true),
		 DefaultValue(false),
		 Category("PELMETRADropDown"),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 Description("Soll das NothingSelected Item in die Listview eingeblendet werden - Funktioniert NUR in der Betriebart SingleSelection!")
		]
		public bool NothingSelectedItemVisible
		{
		   get { return _nothingSelectedItemVisible; }
		   set 
		   { 
			  if (IsCheckBoxStyle)
			  {
				 _nothingSelectedItemVisible = false;
			  }
			  else
			  {
				 _nothingSelectedItemVisible = value; 
			  }
		   }
		}
		#endregion DropDown Property Copy

		#region Keyboard handling methods
		/// <summary>
		/// Walks a reversed copy of the list, so moving "next" in the copy selects the previous
		/// item. With no selection, found starts true and the last item is chosen.
		/// </summary>
		private void SelectPreviousItemByKey()
		{
			if (this.DataSource != null)
			{
			  bool found = _selectedItem == null;

			  AnnotatedList LL = new AnnotatedList();
			  foreach (AnnotatedListItem O in DataSource)
			   { LL.Insert(0, O); }

			  // The loop repeats the pass only when wrapping is on, the list is not empty and the
			  // selected item was found; when the selected item is last in the order, the first
			  // pass marks it found and the next pass selects the first item, giving the wrap-around.
			  do
			  {
				foreach (AnnotatedListItem value in LL)
				{
				   if (found)
				   {
					  SetSelectedItem(value);
					  if (SelectTextBoxTextOnEnter) 
					  { 
						 ShowTextSelected();
					  }
					  return;
				   }
				   if (_selectedItem == value)
				   {
					  found = true;
				   }
				}
			  } 
			  while (_wrapOnKeyUpOrDown && LL.Count > 0 && found);
			}
		}

		private void SelectNextItemByKey()
		{
			if (this.DataSource != null)
			{
			   // With no selection, the first item is chosen. A selected item missing from the
			   // list never sets found, so the loop ends without any change.
			   bool found = _selectedItem == null;

			   do
			   {
				foreach (AnnotatedListItem value in DataSource)
				{
				   if (found)
				   {
					  SetSelectedItem(value);
					  if (SelectTextBoxTextOnEnter) 
					  { 
						 ShowTextSelected();
					  }
					  return;
				   }
				   if (_selectedItem == value)
				   {
					  found = true;
				   }
				}
			   } 
			   while (_wrapOnKeyUpOrDown && DataSource.Count > 0 && found);
			}
		}

		/// <summary>
		/// Wählt den ersten Eintrag mit dem passenden Anfangsbuchstaben aus.
		/// </summary>
		private void SelectFirstItemByKey(char yKeyChar)
		{
			if (this.DataSource != null)
			{
				// Matching ignores case and uses the current culture. The current selection is
				// skipped, so with Anna selected, pressing A picks Anton, and pressing A again
				// returns to Anna.
				string key = yKeyChar.ToString();

				foreach (AnnotatedListItem val in DataSource)
				{
					if (val.Name.StartsWith(key, true, null) && val != _selectedItem)
					{
						SetSelectedItem(val);
						// With text selection off, break ends the loop and the method returns just
						// as it would with return.
						if (!SelectTextBoxTextOnEnter) { break; }

						ShowTextSelected();
						return;
					}
				}
			}
		}

		#endregion Keyboard Handling Methods

		#region Interface Behaviour
		/// <summary>
		/// The explicit interface member forwards to the private raiser, so the popup form can fire
		/// the event through the interface.
		/// </summary>
		void IE2KListDropDown.RaisePELMETRAGetListViewImageKeyPath(object ySender, PELMETRAGetImageKeyPathEventArgs yArgs)
		{
			RaisePELMETRAGetListViewImageKeyPath(ySender, yArgs);
		}
		#endregion
	}
}
