using System;
using System.Collections.Generic;

using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// SessionLogStatistiken
	/// </summary>
	[Serializable]
	public class SessionLogStatistics
	{
		private DailyLogStatisticsCollection _daily = new DailyLogStatisticsCollection();

		public DailyLogStatisticsCollection Daily
		{
			get
			{
				return _daily;
			}
		}
	}

	/// <summary>
	/// Statistik über Session-Logs nach Stunden (pro DayOfWeek)
	/// </summary>
	[Serializable]
	public class DailyLogStatistics
	{
		private DayOfWeek _dow = DayOfWeek.Monday;
		private long _count;
		/// <summary>
		/// Von starts at MaxValue and Bis at MinValue so that the first entry merged in GetTotal
		/// always replaces them. A total built from no entries keeps Von later than Bis.
		/// </summary>
		private DateTime _von = DateTime.MaxValue;
		private DateTime _bis = DateTime.MinValue;
		private int _stunde;
		private long _dayCount;
		private int _intervallStunden = 1;

		/// <summary>
		/// Typ-Wochentag
		/// </summary>
		public DayOfWeek Dow
		{
			get
			{
				return _dow;
			}
			set
			{
				_dow = value;
			}
		}

		/// <summary>
		/// Anzahl Session-Logs
		/// </summary>
		public long Count
		{
			get
			{
				return _count;
			}
			set
			{
				_count = value;
			}
		}
		

		/// <summary>
		/// ältestes Session-Log
		/// </summary>
		public DateTime Von
		{
			get
			{
				return _von;
			}
			set
			{
				_von = value;
			}
		}

		/// <summary>
		/// jüngstes Session-Log
		/// </summary>
		public DateTime Bis
		{
			get
			{
				return _bis;
			}
			set
			{
				_bis = value;
			}
		}

		/// <summary>
		/// Anzahl Session-Logs über den gesamten Tag
		/// </summary>
		public long DayCount
		{
			get
			{
				return _dayCount;
			}
			set
			{
				_dayCount = value;
			}
		}

		/// <summary>
		/// Beginn des Intervalls (Stunde)
		/// </summary>
		public int Stunde
		{
			get
			{
				return _stunde;
			}
			set
			{
				_stunde = value;
			}
		}

		/// <summary>
		/// Länge des Intervalls
		/// </summary>
		public int IntervallStunden
		{
			get
			{
				return _intervallStunden;
			}
			set
			{
				_intervallStunden = value;
			}
		}
	}

	/// <summary>
	/// Collection vom Typ DailyLogStatistics
	/// </summary>
	[Serializable]
	public class DailyLogStatisticsCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Eigenschaft einzelner DailyLogStatistics
		/// </summary>
		/// <param name="yDOW">Tag</param>
		/// <param name="yStunde">Intervall-Stunde</param>
		/// <returns>Statistik</returns>
		public DailyLogStatistics this[DayOfWeek yDOW, int yStunde]
		{
			get
			{
				// Linear search by day and hour. Reading a missing pair adds a new entry with
				// IntervallStunden 1, so lookups grow the collection. Entries added only through
				// this indexer stay unique per pair.
				foreach (DailyLogStatistics das in List)
				{
					if ((das.Dow == yDOW) && (das.Stunde == yStunde))
						return das;
				}

				DailyLogStatistics dal = new DailyLogStatistics();
				dal.IntervallStunden = 1;
				dal.Dow = yDOW;
				dal.Stunde = yStunde;
				List.Add(dal);

				return dal;
			}
		}

		/// <summary>
		/// Tagesinformationen über die Collection
		/// </summary>
		/// <param name="yDOW">Wochentag</param>
		/// <returns>Tagesstatistik</returns>
		public DailyLogStatistics GetTotal(DayOfWeek yDOW)
		{
			// Count is summed over the day's entries, but DayCount takes the largest value
			// instead. For example, hours with Count 3 and 5 and DayCount 8 each give Count 8 and
			// DayCount 8. Dow and Stunde of the result keep their defaults of Monday and 0 for
			// every day asked.
			DailyLogStatistics das = new DailyLogStatistics();
			das.IntervallStunden = 24;
			das.DayCount = 0;

			foreach (DailyLogStatistics ds in List)
			{
				if (ds.Dow == yDOW)
				{
					if (ds.Von < das.Von)
					{
						das.Von = ds.Von;
					}
					if (ds.Bis > das.Bis)
					{
						das.Bis = ds.Bis;
					}
					das.Count += ds.Count;
					if (ds.DayCount > das.DayCount)
					{
						das.DayCount = ds.DayCount;
					}
				}
			}

			return das;
		}

		/// <summary>
		/// Gesamtinformation über die Collection
		/// </summary>
		/// <returns>Gesamtstatistik</returns>
		public DailyLogStatistics GetTotal()
		{
			// Combines the seven per-day totals. Here DayCount is summed across days, unlike the
			// per-day maximum. For example, Monday DayCount 8 and Tuesday DayCount 4 give 12.
			DailyLogStatistics das = new DailyLogStatistics();
			das.IntervallStunden = 24;

			EnumWalker ew = new EnumWalker(typeof(DayOfWeek));

			foreach (DayOfWeek dow in ew)
			{
				DailyLogStatistics ds = GetTotal(dow);
				if (ds.Von < das.Von)
				{
					das.Von = ds.Von;
				}
				if (ds.Bis > das.Bis)
				{
					das.Bis = ds.Bis;
				}
				das.Count += ds.Count;
				das.DayCount += ds.DayCount;
			}

			return das;
		}
	}
}
