/*
 * Shows and orders data object editor entries in a list view, and keeps the record behind each
 * entry: the data object ID, its editor form and the editor's state. Each list item keeps its
 * descriptor in Tag and builds its cells and sort order from it. A descriptor is created by its
 * owning collection with only the ID, type name and debug text. Assigning a form as Editor copies
 * the form's caption, name and type name and listens for its state changes. When the form reports
 * Closed, the descriptor asks its parent collection to remove it, and that removal calls Dispose
 * to stop listening.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.DataObjects
{
	// #################################################################################################################
	// ### CLASS - PELMETRADataObjectEditorListViewItem
	// #################################################################################################################

	public class PELMETRADataObjectEditorListViewItem : PELMETRAListViewItem
	{
		#region Column

		/// <summary>
		/// These keys name the columns in ApplyColumnHeaders and are also the switch cases in
		/// OnPELMETRACompareTo, so renaming one means changing both places.
		/// </summary>
		public const string CH_ICON = "ICON";
		public const string CH_CAPTION = "CAPTION";
		public const string CH_NAME = "NAME";
		/// <summary>
		/// CH_ID has its own key, so the ObjectID column is registered separately and sorts by the
		/// object ID.
		/// </summary>
		public const string CH_ID = "ID";
		public const string CH_DATA_TYPENAME = "DATA_TYPENAME";
		public const string CH_EDITOR_TYPENAME = "EDITOR_TYPENAME";
		public const string CH_DEBUGINFO = "DEBUGINFO";

		#endregion Column

		#region Properties

		/// <summary>
		/// Casts Tag and yields null if Tag holds anything else. OnRefreshEffectiveFromTag reads it
		/// without a null check, so Tag must hold a descriptor by the time the item is refreshed.
		/// </summary>
		private PELMETRADataObjectEditorDescriptor DOD { get { return Tag as PELMETRADataObjectEditorDescriptor; } }

		#endregion Properties

		#region CTOR

		public PELMETRADataObjectEditorListViewItem(PELMETRADataObjectEditorDescriptor yDOD)
			: base()
		{
			this.Tag = yDOD;
		}

		#endregion CTOR

		#region ApplyHeaders

		/// <summary>
		/// Headers are added in the same order that OnRefreshEffectiveFromTag fills cells: the ICON
		/// column is the item Text, left empty so only the state image shows, and the six later
		/// columns are sub items. Only the icon column is narrow (30) and has no sort type.
		/// </summary>
		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
		{
			// Spalten-Definition hinzufügen
			yLCB.PELMETRAAddColumnHeader(CH_ICON, "State", 30, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_CAPTION, "Caption", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_NAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_ID, "ObjectID", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_DATA_TYPENAME, "Data-Typename", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_EDITOR_TYPENAME, "Editor-Typename", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_DEBUGINFO, "Information", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
		}

		#endregion ApplyHeaders

		#region PELMETRAListViewItem

		public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
		{
			// The image key follows the descriptor's current state, so a refresh after a state
			// change swaps the icon.
			this.ImageKeyPath = this.DOD.StateImageKeyName;
			this.Text = "";

			// With an editor, the caption is read live from the form's Text and the editor column
			// adds handle and dispose flags. Without one, the values stored in the descriptor are
			// shown, and these are empty strings unless set through the properties.
			if (this.DOD.HasEditor)
			{
				this.Add(this.DOD.GetEditorCaption());
				this.Add(this.DOD.Name);
				this.Add(this.DOD.ID.ToString());
				this.Add(this.DOD.DataTypeName);
				this.Add(this.DOD.GetEditorTypeAndStatusInfos());
				this.Add(this.DOD.DebugInfo);
			}
			else
			{
				this.Add(this.DOD.Caption);
				this.Add(this.DOD.Name);
				this.Add(this.DOD.ID.ToString());
				this.Add(this.DOD.DataTypeName);
				this.Add(this.DOD.EditorTypeName);
				this.Add(this.DOD.DebugInfo);
			}



			yClearInternalSubItemsAfterwards = true;
			return true;
		}

		/// <summary>
		/// Returns 0 for SortOrder.None. yItem must be a PELMETRADataObjectEditorListViewItem, or
		/// the cast throws. An item without a descriptor sorts before one with a descriptor.
		/// </summary>
		public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
		{
			int cRet = 0;

			if (ySortOrder != SortOrder.None)
			{
				PELMETRADataObjectEditorDescriptor lDOD = DOD;
				PELMETRADataObjectEditorDescriptor lDOD2 = ((PELMETRADataObjectEditorListViewItem)yItem).DOD;

				if ((lDOD == null) && (lDOD2 == null)) return 0;
				if ((lDOD == null) && (lDOD2 != null)) return -1;
				if ((lDOD != null) && (lDOD2 == null)) return 1;

				switch (yColumnName)
				{
					case CH_ICON: cRet = 0; break;
					// Sorting uses the stored Caption, which the Editor setter copies once from
					// the form. The displayed cell reads the form's current Text, so the two can
					// differ after the form retitles itself.
					case CH_CAPTION: cRet = string.Compare(lDOD.Caption, lDOD2.Caption); break;
					case CH_NAME: cRet = string.Compare(lDOD.Name, lDOD2.Name); break;
					// Guid.CompareTo orders by the GUID's byte values, not by creation time.
					case CH_ID: cRet = lDOD.ID.CompareTo(lDOD2.ID); break;
					case CH_DATA_TYPENAME: cRet = lDOD.DataTypeName.CompareTo(lDOD2.DataTypeName); break;
					case CH_EDITOR_TYPENAME: cRet = lDOD.EditorTypeName.CompareTo(lDOD2.EditorTypeName); break;
					case CH_DEBUGINFO: cRet = lDOD.DebugInfo.CompareTo(lDOD2.DebugInfo); break;
					// Unknown column names leave the items unordered.
					default: break;
				}
			}

			return cRet;
		}

		#endregion PELMETRAListViewItem

	}


	// #################################################################################################################
	// ### CLASS - PELMETRADataObjectEditorDescriptor
	// #################################################################################################################

	[Serializable]
	public class PELMETRADataObjectEditorDescriptor : IIDTaintedObject, IDisposable
	{
		/// <summary>
		/// The owning collection; the Closed handler calls its RemoveDataObject. Dispose clears it.
		/// </summary>
		private PELMETRADataObjectMonitorCollection _parent;

		private Guid _ID;

		private Form _editor;
		/// <summary>
		/// Holds the enum's default value until the State setter or the editor's state event
		/// changes it.
		/// </summary>
		private PELMETRADataObjectEditorState _state;

		#region static helpers

		/// <summary>
		/// Maps each known state to its image key; any other value gets the Unknown key.
		/// </summary>
		public static string GetStateImageKeyName(PELMETRADataObjectEditorState yState)
		{
			switch (yState)
			{
				case PELMETRADataObjectEditorState.Registered: return PELMETRAImageNames.DATAOBJECT.Registered;
				case PELMETRADataObjectEditorState.Opening: return PELMETRAImageNames.DATAOBJECT.Opening;
				case PELMETRADataObjectEditorState.Open: return PELMETRAImageNames.DATAOBJECT.Open;
				case PELMETRADataObjectEditorState.Closing: return PELMETRAImageNames.DATAOBJECT.Closing;
				case PELMETRADataObjectEditorState.Closed: return PELMETRAImageNames.DATAOBJECT.Closed;
				default: return PELMETRAImageNames.DATAOBJECT.Unknown;
			}
		}

		#endregion static helpers

		#region StaticInfos

		private string _caption = "";
		private string _name = "";
		private string _dataTypeName = "";
		private string _editorTypeName = "";
		private string _debugInfo = "";

		#endregion StaticInfos

		#region CTOR

		/// <summary>
		/// Caption, Name and EditorTypeName start as empty strings and get values only when a form
		/// is assigned to Editor or their setters are called.
		/// </summary>
		public PELMETRADataObjectEditorDescriptor(PELMETRADataObjectMonitorCollection yParent, Guid yDataObjectID, string yDataTypeName, string yDebugInfo = "")
		{
			this._parent = yParent;

			this._ID = yDataObjectID;
			this._dataTypeName = yDataTypeName;
			this._debugInfo = yDebugInfo;
		}

		#endregion CTOR

		#region Props - general

		public Guid ID { get { return this._ID; } }

		public PELMETRADataObjectEditorState State
		{
			get { return this._state; }
			internal set { this._state = value; }
		}

		public string StateImageKeyName { get { return GetStateImageKeyName(this._state); } }


		#region static

		public string Caption
		{
			get { return this._caption; }
			set { this._caption = value;  }
		}

		public string Name
		{
			get { return this._name; }
			set { this._name = value;  }
		}

		public string DataTypeName
		{
			get { return this._dataTypeName; }
			set { this._dataTypeName = value;  }
		}

		public string DebugInfo
		{
			get { return this._debugInfo; }
			set { this._debugInfo = value;  }
		}
		#endregion static

		#endregion Props - general

		#region Props - Editor

		public bool HasEditor { get { return (this._editor != null); } }
		/// <summary>
		/// Without an editor the result is "Editor==NULL". With one, the result starts from
		/// EditorTypeName, and "!HandleCreated" and "IsDisposed" are added through Append with ","
		/// passed as separator when the form has no handle or is disposed.
		/// </summary>
		public string GetEditorTypeAndStatusInfos()
		{
			string lRet = "";

			if (this._editor != null)
			{
				lRet = this.EditorTypeName;

				if (!this._editor.IsHandleCreated) lRet = lRet.Append("!HandleCreated", ",");
				if (this._editor.IsDisposed) lRet = lRet.Append("IsDisposed", ",");
			}
			else
			{
				lRet = "Editor==NULL";
			}
			return lRet;
		}

		public string GetEditorCaption()
		{
			string lRet = "";

			if (this._editor != null)
			{
				lRet = this._editor.Text;
			}
			return lRet;
		}
		public Icon GetEditorIcon()
		{
			Icon lRet = null;

			if (this._editor != null)
			{
				lRet = this._editor.Icon;
			}
			return lRet;
		}

		public Form Editor
		{
			get { return this._editor; }
			// A null value is ignored, so this setter cannot detach a form; only Dispose clears
			// it. Caption, Name and EditorTypeName are taken from the form at the moment it is
			// assigned.
			set
			{
				if (value != null)
				{
					this._editor = value;



					this._caption = this._editor.Text;
					this._name = this._editor.Name;

					this._editorTypeName = this._editor.GetType().FullName;

					// Only forms that implement IE2KDataObjectEditor report state changes. For
					// other forms, State changes only through its internal setter.
					IE2KDataObjectEditor lEditor = this._editor as IE2KDataObjectEditor;
					if (lEditor != null)
						lEditor.DataObjectEditorStateChanged += ieditor_EditorStateChanged;

				}
			}
		}



		/// <summary>
		/// Stores the reported state. On Closed, the parent removes this descriptor. Because the
		/// editor is non-null here, that removal goes ahead without the force flag and ends in
		/// Dispose.
		/// </summary>
		private void ieditor_EditorStateChanged(object sender, PELMETRADataObjectEditorStateEventArgs e)
		{
			this._state = e.State;
			if (this._state == PELMETRADataObjectEditorState.Closed)
			{
				this._parent.RemoveDataObject(this.ID);
			}
		}

		/// <summary>
		/// Unsubscribes from the form's state event and drops the form and parent references. The
		/// form itself is not closed or disposed here.
		/// </summary>
		public void Dispose()
		{
			if (this._editor != null)
			{
				IE2KDataObjectEditor lEditor = this._editor as IE2KDataObjectEditor;
				if (lEditor != null)
					lEditor.DataObjectEditorStateChanged -= ieditor_EditorStateChanged;
			}

			this._editor = null;
			this._parent = null;
		}

		/// <summary>
		/// Setting this replaces the type name the Editor setter captured from the form.
		/// </summary>
		public string EditorTypeName
		{
			get { return this._editorTypeName; }
			set { this._editorTypeName = value; }
		}

		#endregion Props - Editor

	}

	// #################################################################################################################
	// ### CLASS - PELMETRADataObjectEditorStateEventArgs
	// #################################################################################################################
	public class PELMETRADataObjectEditorStateEventArgs : EventArgs
	{
		private PELMETRADataObjectEditorState _state;
		private Guid _dataObjectID = Guid.Empty;

		/// <summary>
		/// Carries the data object ID and the new state. The descriptor's handler reads only State.
		/// </summary>
		public PELMETRADataObjectEditorStateEventArgs(Guid yDataObjectID, PELMETRADataObjectEditorState yState)
		{
			_dataObjectID = yDataObjectID;
			_state = yState;
		}

		public PELMETRADataObjectEditorState State { get { return _state; } }
		public Guid DataObjectID { get { return _dataObjectID; } }
	}
}
