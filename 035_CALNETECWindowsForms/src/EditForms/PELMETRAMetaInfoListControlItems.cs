/*
 * Defines the list row, the entry model and the event arguments for the meta-info list. An entry
 * names the data-holder fields for a check flag, a date and a user GUID. It carries the values
 * read from those fields, plus UserName, Changed and the holder name set at runtime. The row keeps
 * its entry in Tag, declares six columns and fills the cells from the entry on refresh. The event
 * arguments carry the entry to handlers, which edit it in place.
 */
using System;

using System.Windows.Forms;

using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.EditForms
{
	#region class PELMETRAMetaInfoListViewItem

	[Serializable]
	public class PELMETRAMetaInfoListViewItem : PELMETRAListViewItem
	{
		/// <summary>
		/// Column keys. The control looks up "TABLE" and "CHECKSTATE" by literal string, so
		/// renaming these breaks ColumnTableVisible and ColumnCheckedVisible.
		/// </summary>
		public const string CH_ICON			= "ICON";
		public const string CH_TABLE		= "TABLE";
		public const string CH_CAPTION		= "CAPTION";
		public const string CH_CHECKSTATE	= "CHECKSTATE";
		public const string CH_DATETIME		= "DATETIME";
		public const string CH_USERID		= "USERID";

		/// <summary>
		/// Null when Tag is not a PELMETRAMetaInfoEntry.
		/// </summary>
		public PELMETRAMetaInfoEntry			Entry					{ get { return Tag as PELMETRAMetaInfoEntry; } }

		public PELMETRAMetaInfoListViewItem(PELMETRAMetaInfoEntry yEntry)
		{
			Tag		= yEntry;
		}

		#region // methods

		/// <summary>
		/// The order of the calls sets the column order and must match the order of the cells in
		/// OnRefreshEffectiveFromTag. The icon column is read-only, CHECKSTATE draws as a check
		/// box, and USERID is auto-sized to the list view.
		/// </summary>
		public override void ApplyColumnHeaders(PELMETRAListView yListView)
		{
			base.ApplyColumnHeaders(yListView);

			yListView.PELMETRAAddColumnHeader(CH_ICON		, ""				, 20, HorizontalAlignment.Left
										, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "").ReadOnly	= true;
			yListView.PELMETRAAddColumnHeader(CH_TABLE		, "Tabelle"			,100, HorizontalAlignment.Left
										, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
			yListView.PELMETRAAddColumnHeader(CH_CAPTION		, "Aktion"			,100, HorizontalAlignment.Left
										, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
			yListView.PELMETRAAddColumnHeader(CH_CHECKSTATE	, ""				, 30, HorizontalAlignment.Center
										, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "").ColumnTyp = PELMETRAListViewColumnType.CheckBox;
			yListView.PELMETRAAddColumnHeader(CH_DATETIME	, "am/um"			,150, HorizontalAlignment.Left
										, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "", "");
			yListView.PELMETRAAddColumnHeader(CH_USERID		, "von"				,150, HorizontalAlignment.Left
										, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "", "");
		}

		/// <summary>
		/// Adds the cells in column order: holder name, field name, check box or blank, date, user
		/// name. Non-changeable entries are drawn in dark gray. Returning true with the clear flag
		/// set tells the base class the cells were built.
		/// </summary>
		public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
		{
			if (!Entry.ChangeAble)
			{
				ForeColor				= System.Drawing.Color.DarkGray;
			}
			ImageKeyPath			= PELMETRAImageNames.LISTVIEW.Column;
			Text					= "";

			Add(Entry.HolderNameEffective);
			Add(Entry.DataFieldHRI);

			// Matches RefreshValues: an entry without a check field gets an empty cell rather than
			// an indeterminate box.
			if (Entry.NameIsChecked != "")
			{
				AddImageCheckBox(Entry.CheckState);
			}
			else
			{
				AddBlank();
			}

			AddDateTimeZ(Entry.DateTime);
			Add(Entry.UserName);

			yClearInternalSubItemsAfterwards	= true;

			return true;
		}

		#endregion // methods
	}

	#endregion

	#region class PELMETRAMetaInfoEntry

	[Serializable]
	public class PELMETRAMetaInfoEntry
	{
		/// <summary>
		/// Set only in the constructor; it decides whether a double-click may edit the entry.
		/// </summary>
		private bool						_changeAble;

		private bool						_changed					= false;
		private string						_dataHolderHRI				= "";
		private string						_dataFieldHRI				= "";
		private string						_nameIsChecked				= "";
		private string						_nameDateTime				= "";
		private string						_nameUserID					= "";

		/// <summary>
		/// Defaults shown until RefreshValues reads real values from the data holder.
		/// </summary>
		private CheckState					_checkState					= CheckState.Indeterminate;
		private DateTime					_dateTime					= DateTime.MinValue;
		private Guid						_userID						= Guid.Empty;

		// runtime properties

		private string						_userName					= "";

		private string						_holderNameEffective		= "";

		public PELMETRAMetaInfoEntry(
			string								yDataHolderHRI,
			string								yDataFieldHRI,
			string								yNameIsChecked,
			string								yNameDateTime,
			string								yNameUserID,
			bool								yChangeAble)
		{
			_dataHolderHRI						= yDataHolderHRI;
			_dataFieldHRI						= yDataFieldHRI;
			_nameIsChecked						= yNameIsChecked;
			_nameDateTime						= yNameDateTime;
			_nameUserID							= yNameUserID;
			_changeAble							= yChangeAble;
		}

		#region // properties

		public string						DataHolderHRI			{ get { return _dataHolderHRI; } }
		public string						DataFieldHRI			{ get { return _dataFieldHRI; } }

		public string						NameIsChecked			{ get { return _nameIsChecked; } }
		public string						NameDateTime			{ get { return _nameDateTime; } }
		public string						NameUserID				{ get { return _nameUserID; } }

		public bool							ChangeAble				{ get { return _changeAble; } }


		public DateTime						DateTime				{ get { return _dateTime; } set { _dateTime = value; } }
		public Guid							UserID					{ get { return _userID; } set { _userID = value; } }

		/// <summary>
		/// Set by the edit handler and read by the control after the edit event; the shown code
		/// never resets it.
		/// </summary>
		public bool							Changed					{ get { return _changed; } set { _changed = value; } }

		public string						UserName				{ get { return _userName; } set { _userName = value; } }

		/// <summary>
		/// Internal setter, so outside callers cannot change the name stamped by the list control.
		/// </summary>
		public string						HolderNameEffective		{ get { return _holderNameEffective; } internal set { _holderNameEffective = value; } }

		public CheckState					CheckState				{ get { return _checkState; } set { _checkState = value; } }

		#endregion
	}

	#endregion

	#region class PELMETRAMetaInfoEntryEventArgs

	/// <summary>
	/// Holds a reference to the entry, so handler changes to it are seen by the control after the
	/// event returns.
	/// </summary>
	public class PELMETRAMetaInfoEntryEventArgs : System.ComponentModel.CancelEventArgs
	{
		private PELMETRAMetaInfoEntry		_entry				= null;

		public PELMETRAMetaInfoEntryEventArgs()
		{
		}

		public PELMETRAMetaInfoEntryEventArgs(PELMETRAMetaInfoEntry yEntry)
		{
			_entry					= yEntry;
		}

		public PELMETRAMetaInfoEntry			Entry				{ get { return _entry; } }
	}

	#endregion class PELMETRAMetaInfoEntryEventArgs
}
