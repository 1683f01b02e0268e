/*
 * Shows one diagnostic log entry as a row of a PELMETRA list view. The entry lives in the item's
 * Tag. ApplyColumnHeaders defines the columns, and OnRefreshEffectiveFromTag fills the cells from
 * the entry in that same order. The entry type picks both the row icon and an optional colour
 * pair. Sorting compares the entries behind two items by the chosen column and falls back to their
 * dates.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.Diagnostics
{
	[Serializable]
	public class PELMETRADiagnoseLogListViewItem : PELMETRAListViewItem
		{
		/// <summary>
		/// Column keys shared by the header setup and the sort switch.
		/// </summary>
		public const string CH_ICON = "ICON";
		public const string CH_THREADID = "THREADID";
		public const string CH_DATE = "DATE";
		public const string CH_TIME = "TIME";
		public const string CH_DURATION = "DURATION";
		public const string CH_LASTSTAMP = "LASTSTAMP";
		public const string CH_CLASS = "CLASS";
		public const string CH_TEXT = "TEXT";


		/// <summary>
		/// Matches the exact type value, so any value not listed, including combined bits, gets the
		/// info icon. Timer and stopwatch point share one icon.
		/// </summary>
		public static string PELMETRAGetImageKeyName(PELMETRADiagnoseLogEntryType yEntryType)
			{
			string sLSKey = "";
			switch (yEntryType)
				{
				case PELMETRADiagnoseLogEntryType.Warning:
					sLSKey = PELMETRAImageNames.RESULTS.SmallWarning;
					break;

				case PELMETRADiagnoseLogEntryType.Error:
					sLSKey = PELMETRAImageNames.RESULTS.SmallError;
					break;

				case PELMETRADiagnoseLogEntryType.Exception:
					sLSKey = PELMETRAImageNames.RESULTS.SignBigError;
					break;

				case PELMETRADiagnoseLogEntryType.DiagnoseTimer:
					sLSKey = PELMETRAImageNames.TIMER.StopWatch;
					break;

				case PELMETRADiagnoseLogEntryType.StopWatchStart:
					sLSKey = PELMETRAImageNames.TIMER.StopWatchStart;
					break;

				case PELMETRADiagnoseLogEntryType.StopWatchPoint:
					sLSKey = PELMETRAImageNames.TIMER.StopWatch;
					break;

				case PELMETRADiagnoseLogEntryType.StopWatchEnd:
					sLSKey = PELMETRAImageNames.TIMER.StopWatchStop;
					break;

				default:
					sLSKey = PELMETRAImageNames.RESULTS.SmallInfo;
					break;
				}
			return sLSKey;
			}


		/// <summary>
		/// Null when the tag is not a log entry.
		/// </summary>
		public PELMETRADiagnoseLogEntry ENTRY { get { return this.Tag as PELMETRADiagnoseLogEntry; } }


		/// <summary>
		/// Reference time for the Stamp column; without it that cell stays blank.
		/// </summary>
		private System.DateTime? _lastStamp = null;

		private PELMETRADiagnoseLogColorPairs _colorPairs = new PELMETRADiagnoseLogColorPairs();
		public PELMETRADiagnoseLogColorPairs ColorPairs { get { return _colorPairs; } }

		/// <summary>
		/// Only warning, error and exception map to a pair; every other type returns Empty, which
		/// callers take as leaving the default colours. It is internal so the preview control can
		/// colour its rows the same way.
		/// </summary>
		internal PELMETRAColorPair GetColorPairByEntryType()
			{
			PELMETRAColorPair oLSColorPair = PELMETRAColorPair.Empty;
			switch (this.ENTRY.EntryType)
				{
				case PELMETRADiagnoseLogEntryType.Warning:
					oLSColorPair = this.ColorPairs.WarningColor;
					break;

				case PELMETRADiagnoseLogEntryType.Error:
					oLSColorPair = this.ColorPairs.ErrorColor;
					break;

				case PELMETRADiagnoseLogEntryType.Exception:
					oLSColorPair = this.ColorPairs.ExceptionColor;
					break;
				}
			return oLSColorPair;
			}




		/// <summary>
		/// A null colour set is replaced by a fresh default set, so ColorPairs is never null
		/// afterwards.
		/// </summary>
		public PELMETRADiagnoseLogListViewItem(PELMETRADiagnoseLogEntry yEntry, PELMETRADiagnoseLogColorPairs yColorPairs = null, System.DateTime? yLastStamp = null)
			{
			this.Tag = yEntry;

			_lastStamp = yLastStamp;
			if (yColorPairs == null)
				{
				_colorPairs = new PELMETRADiagnoseLogColorPairs();
				}
			else
				{
				_colorPairs = yColorPairs;
				}
			}




		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
			{
			base.ApplyColumnHeaders(yLCB);
			// Cells in OnRefreshEffectiveFromTag are appended in this same order, so adding or
			// moving a column means changing both. Duration and Stamp are not sortable.
			yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 40, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_THREADID, "Thread", 40, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_DATE, "Datum", 80, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_TIME, "Zeit", 120, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_DURATION, "Total", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_LASTSTAMP, "Stamp", 100, HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.None, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_CLASS, "Class", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20, 0, PELMETRAListSortType.ListViewItem, "", "");
			yLCB.PELMETRAAddColumnHeader(CH_TEXT, "Text", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 20, 0, PELMETRAListSortType.ListViewItem, "", "");
			}


		/// <summary>
		/// The item text stays empty because the first column shows only the icon. Example: thread
		/// id 7 is shown as 0007, and a non-positive id leaves a blank cell so the later cells stay
		/// under their columns. Returns true and asks for the internal sub-items to be cleared
		/// afterwards.
		/// </summary>
		public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
			{
			this.Text = "";
			this.ImageKeyPath = PELMETRAGetImageKeyName(ENTRY.EntryType);
			this.IndentCount = ENTRY.Indent;

			if (ENTRY.ThreadID > 0)
				{
				Add("{0:0000}", ENTRY.ThreadID);
				}
			else
				{
				AddBlank();
				}
			AddDate(ENTRY.Date);
			Add(ENTRY.TimeFormattedLong);
			Add(ENTRY.DurationFormatted);
			if (_lastStamp != null)
				Add(ENTRY.ElapsedTimeFormattedLong(_lastStamp.Value));
			else
				{
				AddBlank();
				}
			Add(ENTRY.Class);
			AddMultiLine(ENTRY.Text, ",", false);

			PELMETRAColorPair oLSColorPair = GetColorPairByEntryType();
			if (!oLSColorPair.IsEmpty)
				this.SetPELMETRAColor(oLSColorPair);

			yClearInternalSubItemsAfterwards = true;
			return true;
			}


		/// <summary>
		/// With no sort order, every pair compares equal. Items without an entry sort before items
		/// with one. Icon, Date and Time compare by timestamp, and any other column, or a tie,
		/// falls back to the timestamp. Example: two rows with class Net are ordered by their
		/// dates.
		/// </summary>
		public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
			{
			int Result = 0;
			if (ySortOrder != SortOrder.None)
				{
				PELMETRADiagnoseLogEntry LeftEntry = ENTRY;
				PELMETRADiagnoseLogEntry RightEntry = ((PELMETRADiagnoseLogListViewItem)yItem).ENTRY;
				if (LeftEntry == null && RightEntry == null)
					return 0;

				if (LeftEntry == null && RightEntry != null)
					return -1;

				if (LeftEntry != null && RightEntry == null)
					return 1;

				switch (yColumnName)
					{
					case CH_ICON:
					case CH_DATE:
					case CH_TIME:
						Result = LeftEntry.Date.CompareTo(RightEntry.Date);
						break;
					case CH_CLASS:
						Result = LeftEntry.Class.CompareTo(RightEntry.Class);
						break;
					case CH_TEXT:
						Result = LeftEntry.Text.CompareTo(RightEntry.Text);
						break;
					case CH_THREADID:
						Result = LeftEntry.ThreadID.CompareTo(RightEntry.ThreadID);
						break;
					}

				if (Result == 0)
					{
					Result = LeftEntry.Date.CompareTo(RightEntry.Date);
					}
				}
			return Result;
			}
		}
}
