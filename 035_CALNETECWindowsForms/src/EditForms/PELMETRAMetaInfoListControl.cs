/*
 * Shows metadata entries, grouped by named data holders, in a list view and lets the host edit
 * them. Entries are registered under a holder name through PELMETRASetDataHolder or
 * PELMETRAAddMetaInfoEntry, and each entry is stamped with that name. When the list view asks for
 * a refresh, each holder reloads its entries' check state, date and user GUID, the FillUserName
 * event lets the host set a user name, and one row is added per entry. A double-click on a
 * changeable entry raises EditMetaInfoData; only if the handler marks the entry as changed does
 * the control raise FillUserName again and redraw that row.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC;
using CALNETEC.Common;
using System.Collections.Generic;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.EditForms
{
	public partial class PELMETRAMetaInfoListControl : PELMETRAUserControl
	{
		#region // event declarations

		/// <summary>
		/// Keys into the component's Events list, one per event, so handlers live in the shared
		/// EventHandlerList rather than in delegate fields.
		/// </summary>
		private object					_eventKeyPELMETRAFillUserName	= new object();
		private object					_eventKeyPELMETRAEditMetaInfoData	= new object();

		#endregion // event declarations

		#region // event code

		[Category("PELMETRAMetaInfoListControl")]
		public event PELMETRAMetaInfoEntryEventHandler	PELMETRAFillUserName
		{
			add		{ Events.AddHandler(_eventKeyPELMETRAFillUserName, value); }
			remove	{ Events.RemoveHandler(_eventKeyPELMETRAFillUserName, value); }
		}

		/// <summary>
		/// True once at least one handler is attached to FillUserName.
		/// </summary>
		protected bool IsHookedPELMETRAFillUserName()
		{
			return Events[_eventKeyPELMETRAFillUserName] != null;
		}

		private void RaisePELMETRAFillUserName(object ySender, PELMETRAMetaInfoEntryEventArgs yArgs)
		{
			// The stored delegate is fetched again on every raise and invoked only when a handler
			// is attached.
			PELMETRAMetaInfoEntryEventHandler		yEv = Events[_eventKeyPELMETRAFillUserName] as PELMETRAMetaInfoEntryEventHandler;

			if (yEv != null)
			{
				yEv (ySender, yArgs);
			}
		}


		[Category("PELMETRAMetaInfoListControl")]
		public event PELMETRAMetaInfoEntryEventHandler	PELMETRAEditMetaInfoData
		{
			add		{ Events.AddHandler(_eventKeyPELMETRAEditMetaInfoData, value); }
			remove	{ Events.RemoveHandler(_eventKeyPELMETRAEditMetaInfoData, value); }
		}

		protected bool IsHookedPELMETRAEditMetaInfoData()
		{
			return Events[_eventKeyPELMETRAEditMetaInfoData] != null;
		}

		private void RaisePELMETRAEditMetaInfoData(object ySender, PELMETRAMetaInfoEntryEventArgs yArgs)
		{
			PELMETRAMetaInfoEntryEventHandler		yEv = Events[_eventKeyPELMETRAEditMetaInfoData] as PELMETRAMetaInfoEntryEventHandler;

			if (yEv != null)
			{
				yEv (ySender, yArgs);
			}
		}

        #endregion // event code

        #region // properties

        /// <summary>
        /// Hidden from the designer and not serialized, because it exposes the inner control built
        /// in InitializeComponent.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAListView	ListView		{ get { return lvwEntries; } }

		[Category("PELMETRAMetaInfoListControl")]
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool						ColumnTableVisible
		{
			get { return _columnTableVisible; }
			set
			{
				// The flag is stored first, so the getter returns it even when no "TABLE" header
				// exists; in that case the header is not touched.
				_columnTableVisible = value;

				if (ListView != null && ListView.PELMETRAColumnHeaders != null)
				{
					PELMETRAListViewColumnHeader		yColumnHeader = ListView.PELMETRAColumnHeaders["TABLE"];

					if (yColumnHeader != null)
					{
						yColumnHeader.Visible = value;
						// Changing Visible on the header object alone does not alter the grid; the
						// headers must be applied to the list view again.
						lvwEntries.PELMETRAApplyColumnHeadersToListView();
					}
				}
			}
		}

		[Category("PELMETRAMetaInfoListControl")]
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool						ColumnCheckedVisible
		{
			get { return _columnCheckedVisible; }
			set
			{
				// Same pattern as ColumnTableVisible, but for the "CHECKSTATE" column.
				_columnCheckedVisible = value;

				if (ListView != null && ListView.PELMETRAColumnHeaders != null)
				{
					PELMETRAListViewColumnHeader		yColumnHeader = ListView.PELMETRAColumnHeaders["CHECKSTATE"];

					if (yColumnHeader != null)
					{
						yColumnHeader.Visible = value;
						lvwEntries.PELMETRAApplyColumnHeadersToListView();
					}
				}
			}
		}
		#endregion // properties

		#region // invoke event handler

		/// <summary>
		/// Public and virtual, so callers and subclasses can raise the edit request; this control
		/// is passed as the sender.
		/// </summary>
		public virtual void OnPELMETRAEditMetaInfoData(PELMETRAMetaInfoEntryEventArgs e)
		{
			RaisePELMETRAEditMetaInfoData(this, e);
		}

		protected virtual void OnPELMETRAFillUserName(PELMETRAMetaInfoEntryEventArgs e)
		{
			RaisePELMETRAFillUserName(this, e);
		}

		#endregion // invoke event handler

		#region // methods

		/// <summary>
		/// Returns the data holder registered under yHolderName.
		/// </summary>
		public UniversalDataHolderBase GetDataHolder(string yHolderName)
		{
			return _htxHolders[yHolderName].UniversalDataHolderHolder;
		}

		/// <summary>
		/// Registers the holder with an empty entry list and replaces any earlier registration
		/// under that name; the list is not refreshed.
		/// </summary>
		public void PELMETRASetDataHolder(string yHolderName, UniversalDataHolderBase yDataHolder)
		{
			DataHolderInformation		yDataHolderInformation = new DataHolderInformation(yHolderName, yDataHolder);

			_htxHolders[yHolderName] = yDataHolderInformation;
		}

		/// <summary>
		/// Stamps each entry with yHolderName, replaces any earlier registration under that name,
		/// then asks the list view to refresh, which runs lvwEntries_PELMETRAHandleRefreshList.
		/// </summary>
		public void PELMETRASetDataHolder(string yHolderName, UniversalDataHolderBase yDataHolder, IEnumerable<PELMETRAMetaInfoEntry> yEntries)
		{
			DataHolderInformation		yDataHolderInformation = new DataHolderInformation(yHolderName, yDataHolder);

			foreach (PELMETRAMetaInfoEntry yEntry in yEntries)
			{
				yEntry.HolderNameEffective	= yHolderName;

				yDataHolderInformation.Entries.Add(yEntry);
			}

			_htxHolders[yHolderName] = yDataHolderInformation;
			lvwEntries.PELMETRARefreshList("PELMETRASetDataHolder");
		}

		public void PELMETRAAddMetaInfoEntry(string yHolderName, PELMETRAMetaInfoEntry yEntry)
		{
			DataHolderInformation		yDataHolderInformation = _htxHolders[yHolderName];

			// Nothing happens if the lookup yields null; the list is not refreshed, so the entry
			// only appears after the next refresh.
			if (yDataHolderInformation != null)
			{
				yEntry.HolderNameEffective	= yHolderName;

				yDataHolderInformation.Entries.Add(yEntry);
			}
		}

		#endregion // methods
		public PELMETRAMetaInfoListControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Add any initialization after the InitializeComponent() call.

			if (CALNETECRunMode.Active)
			{
				lvwEntries.UseImageCache				= true;

				// Headers come from a temporary item with no entry; its ApplyColumnHeaders uses
				// only the list view, so the null entry is not read.
				lvwEntries.PELMETRAApplyColumnHeadersFrom(new PELMETRAMetaInfoListViewItem(null));
				lvwEntries.PELMETRAApplyColumnHeadersToListView();

				// These hooks rebuild the rows from _htxHolders and make them editable; without
				// them the list stays empty.
				lvwEntries.PELMETRAHandleRefreshList			+= new PELMETRAListViewRefreshListEventHandler(lvwEntries_PELMETRAHandleRefreshList);
				lvwEntries.PELMETRAListViewMouseDoubleClick	+= new PELMETRAListViewClickEventHandler(lvwEntries_PELMETRAListViewMouseDoubleClick);

				lvwEntries.GridLines					= true;
			}
		}

		#region // event handler

		private void lvwEntries_PELMETRAListViewMouseDoubleClick(object sender, PELMETRAListViewClickEventArgs e)
		{
			// The Tag holds the entry set by PELMETRAMetaInfoListViewItem; rows without an entry,
			// or with a read-only one, ignore the double-click.
			PELMETRAMetaInfoEntry			yEntry = e.Item.Tag as PELMETRAMetaInfoEntry;

			if (yEntry != null && yEntry.ChangeAble)
			{
				PELMETRAMetaInfoEntryEventArgs	yArgs = new PELMETRAMetaInfoEntryEventArgs(yEntry);

				OnPELMETRAEditMetaInfoData(yArgs);

				// The edit handler reports success through Entry.Changed, not through Cancel; only
				// then is the user name refilled and only this row redrawn.
				if (yArgs.Entry.Changed)
				{
					OnPELMETRAFillUserName(yArgs);
					lvwEntries.PELMETRARefreshItem(e.Item);
				}
			}
		}

		private void lvwEntries_PELMETRAHandleRefreshList(object sender, PELMETRAListViewRefreshListEventArgs e)
		{
			// Rebuilds from scratch. Each holder reloads its values before any of its items are
			// created, so the rows show the data holder's current values.
			lvwEntries.PELMETRAClearList();

			foreach (DataHolderInformation yDataHolderInformation in _htxHolders.Values)
			{
				yDataHolderInformation.RefreshValues();

				foreach (PELMETRAMetaInfoEntry yEntry in yDataHolderInformation.Entries)
				{
					PELMETRAMetaInfoEntryEventArgs	yArgs = new PELMETRAMetaInfoEntryEventArgs(yEntry);

					// Gives the host a chance to set the entry's UserName before the row is built
					// from it.
					OnPELMETRAFillUserName(yArgs);

					PELMETRAMetaInfoListViewItem		yItem = new PELMETRAMetaInfoListViewItem(yArgs.Entry);

					lvwEntries.PELMETRAAddListViewItem(yItem);
				}
			}
		}

		#endregion // event handler

		#region class DataHolderInformation

		/// <summary>
		/// Pairs a holder name with its data holder and the entries whose values are read from it.
		/// </summary>
		[Serializable]
		public class DataHolderInformation
		{
			private UniversalDataHolderBase		_dataHolder;
			private string						_holderName			= "";
			private List<PELMETRAMetaInfoEntry>		_entries			= new List<PELMETRAMetaInfoEntry>();

			public DataHolderInformation(string yHolderName, UniversalDataHolderBase yDataHolder)
			{
				_holderName		= yHolderName;
				_dataHolder		= yDataHolder;
			}


			public UniversalDataHolderBase	UniversalDataHolderHolder	{ get { return _dataHolder; } }

			public List<PELMETRAMetaInfoEntry>	Entries						{ get { return _entries; } }

			public string					Name						{ get { return _holderName; } }

			/// <summary>
			/// Reads the values for each entry from the fields it names. With NameIsChecked "" the
			/// state is Indeterminate; otherwise GetBoolean with default false yields Checked or
			/// Unchecked. DateTime and UserID are always re-read.
			/// </summary>
			public void RefreshValues()
			{
				foreach (PELMETRAMetaInfoEntry yEntry in Entries)
				{
					if (yEntry.NameIsChecked != "")
					{
						yEntry.CheckState	= UniversalDataHolderHolder.GetBoolean(yEntry.NameIsChecked, false) ? CheckState.Checked : CheckState.Unchecked;
					}
					else
					{
						yEntry.CheckState	= CheckState.Indeterminate;
					}

					yEntry.DateTime = UniversalDataHolderHolder.GetDateTime(yEntry.NameDateTime);
					yEntry.UserID = UniversalDataHolderHolder.GetGuid(yEntry.NameUserID);
				}
			}
		}

		#endregion
		/// <summary>
		/// Keyed by holder name. Refresh walks Values in the order the map yields them, and that
		/// order sets the row order.
		/// </summary>
		private HashtableEx<string, DataHolderInformation>
										_htxHolders				= new HashtableEx<string, DataHolderInformation>();
		/// <summary>
		/// Both start as true, matching their DefaultValue(true) attributes.
		/// </summary>
		private bool					_columnTableVisible		= true;
		private bool					_columnCheckedVisible	= true;
	}
}
