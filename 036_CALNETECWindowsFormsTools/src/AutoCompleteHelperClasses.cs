namespace CALNETEC.Windows.Forms.Tools
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	#region Eventargs
	/// <summary>
	/// Event args containing the current input of the editor an possible auto complete items.
	/// </summary>
	public class AutoCompletePreMatchItemEventArgs: EventArgs
	{
		/// <summary>
		/// Writable so a handler can hand back changed text; the value starts as the constructor
		/// argument, and null is stored as given.
		/// </summary>
		private string currentTextValue;
		
		/// <summary>
		/// Constructor to get the event args packed in.
		/// </summary>
		/// <param name="currentText">The text as it exists currently in the edit control.</param>
		public AutoCompletePreMatchItemEventArgs(string currentText)
		{
			this.currentTextValue = currentText;
		}
		
		/// <summary>
		/// The matched string that exists currently in the edit control.
		/// This value can be submitted back to the running match process as a changed value.
		/// </summary>
		public string CurrentText
		{
			get
			{
				return this.currentTextValue;
			}
			// A change only reaches the match process where the raising code reads CurrentText
			// back after the handlers have run.
			set
			{
				this.currentTextValue = value;
			}
		}
	}

	/// <summary>
	/// Event args that simply notify you if the MatchItem/Canceleventhandler was triggered.
	/// </summary>
	public class AutoCompleteMatchItemEventArgs: CancelEventArgs
	{
		/// <summary>
		/// Both values are read-only for handlers, which can only veto the match through the
		/// inherited Cancel flag.
		/// </summary>
		private string currentTextValue;
		private string possibleMatchValue;
		
		/// <summary>
		/// Constructor to get the event args packed in
		/// </summary>
		/// <param name="currentText">The currently matched text in the edit control.</param>
		/// <param name="possibleMatch">The value that would be selected if matching succeeded.</param>
		public AutoCompleteMatchItemEventArgs(string currentText, string possibleMatch)
		{
			// No null checks are made, so handlers must allow for null in either value.
			this.currentTextValue = currentText;
			this.possibleMatchValue = possibleMatch;
		}
		
		/// <summary>
		/// The text as it exists currently in the edit control.
		/// </summary>
		public string CurrentText
		{
			get
			{
				return this.currentTextValue;
			}
		}
		
		/// <summary>
		/// The selected text from the datasource if matching succeeded.
		/// </summary>
		public string PossibleMatch
		{
			get
			{
				return this.possibleMatchValue;
			}
		}
	}

	/// <summary>
	/// Eventargs for the AutoCompleteAddNewItem-Event.
	/// </summary>
	public class AutoCompleteAddItemCancelEventArgs: CancelEventArgs
	{
		/// <summary>
		/// The image column index that is used to associate the image with the appropriate icon.
		/// </summary>
		private int imageColumnIndex;
		
		/// <summary>
		/// This argument contains the datarow/item that is about to add to the dataset.
		/// Changes to this object, have no effect.
		/// Cancel the event if you want to do something different with the datarow object in the eventhandler.
		/// </summary>
		private DataRow rowItem;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public AutoCompleteAddItemCancelEventArgs()
		{
			// -1 means that no image column is chosen until a handler or the raiser sets one.
			this.imageColumnIndex = -1;
			// RowItem stays null until it is assigned, so handlers must check it before use.
			this.rowItem = null;
		}
		
		/// <summary>
		/// This argument contains the datarow/item that is about to add to the dataset.
		/// Changes to this object, have no effect.
		/// Cancel the event if you want to do something different with the datarow object in the eventhandler.
		/// </summary>
		public DataRow RowItem
		{
			get
			{
				return this.rowItem;
			}
			set
			{
				this.rowItem = value;
			}
		}

		/// <summary>
		/// The image column index that is used to associate the image with the appropriate icon.
		/// </summary>
		public int ImageColumnIndex
		{
			get
			{
				return this.imageColumnIndex;
			}
			set
			{
				this.imageColumnIndex = value;
			}
		}
	}

	/// <summary>
	/// Eventargs for the AddNewItemEvent and the EnterInputEvent.
	/// </summary>
	public class AutoCompleteItemEventArgs: EventArgs
	{
		/// <summary>
		/// Instead if the datarow/item used in the add event and the AutoCompleteEvent, to make future releases
		/// comparable to former releases, now the array/record is transmitted to allow controlling the dataset
		/// by the eventhandler().
		/// </summary>
		private object[] itemarray;

		/// <summary>
		/// Not checked against the length of the item array, so it may point past its end.
		/// </summary>
		private int matchColumnIndex;

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="array">The record as an array.</param>
		/// <param name="matchColumnIndex">The column to match for.</param>
		public AutoCompleteItemEventArgs(object[] array, int matchColumnIndex)
		{
			// The array is kept by reference, so a handler that writes to its elements changes the
			// same array the raiser holds.
			this.itemarray = array;
			this.matchColumnIndex = matchColumnIndex;
		}
	
		/// <summary>
		/// Instead if the datarow/item used in the add event and the AutoCompleteEvent, to make future releases
		/// comparable to former releases, now the array/record is transmitted to allow controlling the dataset
		/// by the eventhandler().
		/// </summary>
		public object[] ItemArray
		{
			get
			{
				return this.itemarray;
			}
		}

		/// <summary>
		/// The column to match for.
		/// </summary>
		public int MatchColumnIndex
		{
			get
			{
				return this.matchColumnIndex;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Autocomplete info class to store all relevant autocomplete array data.
	/// </summary>
	// Mark this class serializable to get the serialization working.
	[Serializable]
	public class AutoCompleteInfo
	{
		/// <summary>
		/// System.data.datatable.Select is very much slower than a manual created sorted array (for ex.: 0.25 secs with ~ 500 items).
		/// </summary>
		private DataTable completeListValue;

		/// <summary>
		/// Default constructor to initialize all arrays needed for autocomplete.
		/// </summary>
		public AutoCompleteInfo()
		{
			// Starts as an empty table with no columns, so CompleteList is non-null until null is
			// assigned through the setter.
			this.completeListValue = new DataTable();
		}

		/// <summary>
		/// System.data.datatable.Select is very much slower than a manual created sorted array (for ex.: 0.25 secs with ~ 500 items).
		/// </summary>
		public DataTable CompleteList
		{
			get
			{
				return this.completeListValue;
			}
			set
			{
				this.completeListValue = value;
			}
		}
	}

	/// <summary>
	/// An ErrorEventArgs that also contains a unparsed exception object not like the pre defined
	/// ErrorEventArgs containing just the exception but unparsed.
	/// </summary>
	public class AutoCompleteErrorArgs: EventArgs
	{
		/// <summary>
		/// Holds the unparsed exception object.
		/// </summary>
		private Exception error;

		/// <summary>
		/// Default constructor to get the exception and add that object to the eventargs.
		/// </summary>
		/// <param name="error">The exception the error eventargs was raised.</param>
		public AutoCompleteErrorArgs(Exception error)
		{
			// The exception is kept exactly as passed, without wrapping, and null is accepted.
			this.error = error;
		}

		/// <summary>
		/// Returns the complete exception object.
		/// </summary>
		/// <returns>The exception held by these event args.</returns>
		public Exception GetException()
		{
			return this.error;
		}
	}

	/// <summary>
	/// An eventargs for the changing event of a autocomplete association object.
	/// </summary>
	public class AutoCompleteTargetChangingEventArgs: EventArgs
	{
		/// <summary>
		/// Both values are fixed at construction; a different control or direction needs new event
		/// args.
		/// </summary>
		private Control editControl;
		private bool isLeaving;
		
		/// <summary>
		/// Default constructor to wrap the eventargs object.
		/// </summary>
		/// <param name="editControl">The edit control whose autocomplete association changes.</param>
		/// <param name="isLeaving">True if the association is being removed.</param>
		public AutoCompleteTargetChangingEventArgs(Control editControl, bool isLeaving)
		{
			this.editControl = editControl;
			this.isLeaving = isLeaving;
		}

		/// <summary>
		/// The edit control whose autocomplete association changes.
		/// </summary>
		public Control EditControl
		{
			get
			{
				return this.editControl;
			}
		}

		/// <summary>
		/// Indicates if the autocomplete association is being removed from the hosting edit control.
		/// </summary>
		public bool IsLeaving
		{
			get
			{
				return this.isLeaving;
			}
		}
	}

	/// <summary>
	/// Internal Use:
	/// Helper class to store autocomplete association between edit control (currently supporting textbox and combobox) and autocomplete mode.
	/// </summary>
	[CALNETEC.Documentation.DocumentationExcludeAttribute()]
	public class AutoCompleteTarget
	{
		/// <summary>
		/// The edit control that has autocomplete associated.
		/// </summary>
		private Control editControl;
		
		/// <summary>
		/// The mode can be changed later through the property, while the edit control is fixed for
		/// the target's lifetime.
		/// </summary>
		private AutoCompleteModes autoCompleteMode;
		
		/// <summary>
		/// Constructor that sets both members at once.
		/// </summary>
		/// <param name="editControl">the edit control to be autocompleted</param>
		/// <param name="autoCompleteMode">the autocomplete mode to use with the edit control</param>
		public AutoCompleteTarget(Control editControl, AutoCompleteModes autoCompleteMode)
		{
			this.editControl = editControl;
			this.autoCompleteMode = autoCompleteMode;
		}
		
		/// <summary>
		/// editControl member access object
		/// </summary>
		[CALNETEC.Documentation.DocumentationExcludeAttribute()]
		public Control EditControl
		{
			get
			{
				return this.editControl;
			}
		}
		
		/// <summary>
		/// autocompleteMode member access object
		/// </summary>
		[CALNETEC.Documentation.DocumentationExcludeAttribute()]
		public AutoCompleteModes AutoCompleteMode
		{
			get
			{
				return this.autoCompleteMode;
			}
			set
			{
				this.autoCompleteMode = value;
			}
		}
	}

	/// <summary>
	/// A CollectionBase helper class to contain POCO helper classes (PlainOldCollectionObjects) :).
	/// </summary>
	[Serializable()]
	[CALNETEC.Documentation.DocumentationExcludeAttribute()]
	public class AutoCompleteTargetCollection:  System.Collections.CollectionBase
	{
		/// <summary>
		/// Indexed access to the autocomplete targets.
		/// </summary>
		[CALNETEC.Documentation.DocumentationExcludeAttribute()]
		public AutoCompleteTarget this[int index]
		{
			get
			{
				// Other objects can enter the list through the IList interface of CollectionBase,
				// and this cast then throws InvalidCastException.
				return ((AutoCompleteTarget)(List[index]));
			}
			
			set
			{
				this.List[index] = value;
			}
		}
		
		/// <summary>
		/// Adding items to collection.
		/// </summary>
		/// <param name="column">The autocomplete target to add to the collection.</param>
		/// <returns>Index number of the inserted autocomplete target.</returns>
		[CALNETEC.Documentation.DocumentationExcludeAttribute()]
		public int Add(AutoCompleteTarget column)
		{
			// Duplicates and null are accepted; the returned index is the new item's position at
			// the end of the list.
			return List.Add(column);
		}

		/// <summary>
		/// Removing items from collection.
		/// </summary>
		/// <param name="column">The autocomplete target to remove.</param>
		[CALNETEC.Documentation.DocumentationExcludeAttribute()]
		public void Remove(AutoCompleteTarget column)
		{
			// CollectionBase removal throws ArgumentException for an item that is not in the list,
			// so this check makes removing a missing target a no-op. Only the first occurrence is
			// removed.
			if (List.Contains(column))
			{
				List.Remove(column);
			}
		}

		/// <summary>
		/// Does the collection contain a certain AutoCompleteTarget.
		/// </summary>
		/// <param name="column">The AutoCompleteTarget to check for.</param>
		/// <returns>True if the AutoComplete Target is contained in the collection; false otherwise.</returns>
		[CALNETEC.Documentation.DocumentationExcludeAttribute()]
		public bool Contains(AutoCompleteTarget column)
		{
			// AutoCompleteTarget does not override Equals, so this compares references: a new
			// target holding the same control and mode is not found.
			return List.Contains(column);
		}
		
		/// <summary>
		/// Copy the complete autocomplete collection into an autocomplete target array.
		/// </summary>
		public void CopyTo(AutoCompleteTarget[] array, int index)
		{
			// Throws if the array is too small to hold all items starting at index.
			List.CopyTo(array, index);
		}
	}
	
	/// <summary>
	/// An event args for the autocomplete customize event.
	/// </summary>
	public class AutoCompleteCustomizeEventArgs: EventArgs
	{
		/// <summary>
		/// Point is a value type, so changing the returned location has no effect until it is
		/// assigned back through the setter.
		/// </summary>
		private Point autoSuggestLocation;
		private string textForAutoCompletion;
		/// <summary>
		/// Handled and Cancel both start false, so the default algorithm runs unless a handler sets
		/// one of them.
		/// </summary>
		private bool handled;
		/// <summary>
		/// Cancel ends the whole autocomplete process, while Handled only skips the default
		/// algorithm.
		/// </summary>
		private bool cancel;
		private Control activeFocusControl;

		/// <summary>
		/// Constructor to pack the arguments in.
		/// </summary>
		/// <param name="textForAutoCompletion">The text used for match searches.</param>
		/// <param name="autoSuggestLocation">The location for the popup list.</param>
		/// <param name="activeFocusControl">The control where the text is edited.</param>
		public AutoCompleteCustomizeEventArgs(string textForAutoCompletion, Point autoSuggestLocation, Control activeFocusControl)
		{
			this.textForAutoCompletion = textForAutoCompletion;
			this.autoSuggestLocation = autoSuggestLocation;
			this.activeFocusControl = activeFocusControl;
		}

		/// <summary>
		/// If an OnCustomize-EventHandler sets Handled to true, the default algorithm will be short cut.
		/// </summary>
		public bool Handled
		{
			get
			{
				return this.handled;
			}
			set
			{
				this.handled = value;
			}
		}
		
		/// <summary>
		/// If an OnCustomize-EventHandler sets Cancel to true, the autocomplete process will be terminated at all.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return this.cancel;
			}
			set
			{
				this.cancel = value;
			}
		}
		
		/// <summary>
		/// Gets or Sets the location of the popup list.
		/// </summary>
		public Point AutoSuggestLocation
		{
			get
			{
				return this.autoSuggestLocation;
			}
			set
			{
				this.autoSuggestLocation = value;
			}
		}
		
		/// <summary>
		/// Gets or Sets the text used for match searches.
		/// </summary>
		public string TextForAutoCompletion
		{
			get
			{
				return this.textForAutoCompletion;
			}
			set
			{
				this.textForAutoCompletion = value;
			}
		}
		
		/// <summary>
		/// Gets or Sets the control where the text is edited.
		/// </summary>
		public System.Windows.Forms.Control ActiveFocusControl
		{
			get
			{
				return this.activeFocusControl;
			}
			set
			{
				this.activeFocusControl = value;
			}
		}
	}
}
