/*
 * Holds the terms of a text search over event log entries and the statistics gathered for a
 * cleanup. A formatted search text is parsed line by line into terms, each carrying the flags And
 * and ZuBeginn.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using System.Collections.Generic;

namespace CALNETEC.Environment.Data.Admin.EventLog
{
	#region Text-Suche
	[Serializable]
	public class CAEventLogTextSucheArgs
	{
		private List<CAEventLogTextSucheBegriff> _begriffe = new List<CAEventLogTextSucheBegriff>();

		public CAEventLogTextSucheArgs(){}
		public CAEventLogTextSucheArgs(string yFormattedSucheText)
		{
			FillParsed(this, yFormattedSucheText);
		}

		public List<CAEventLogTextSucheBegriff> Begriffe
		{
			get
			{
				return _begriffe;
			}
		}

		public static void FillParsed(CAEventLogTextSucheArgs yArgs, string yFormattedSucheText)
		{
			foreach(string text in StringHelpers.SplitToLines(yFormattedSucheText))
			{
				// Lines starting with # and lines that StringHelpers.IsNullOrEmptyTrimmed accepts
				// yield no term; the kept term itself is not trimmed.
				if(!text.StartsWith("#") && !StringHelpers.IsNullOrEmptyTrimmed(text))
				{
					CAEventLogTextSucheBegriff yBegriff = new CAEventLogTextSucheBegriff();
					string sSuch = text;
					// + is checked before |, so a line starting with + then | sets both flags,
					// while | then + sets only ZuBeginn and keeps the + in the term.
					if(sSuch.StartsWith("+"))					
					{
						sSuch = sSuch.PELMETRASubstring(1);
						yBegriff.And = true;
					}
					if(sSuch.StartsWith("|"))					
					{
						sSuch = sSuch.PELMETRASubstring(1);
						yBegriff.ZuBeginn = true;
					}
					yBegriff.SuchBegriff = sSuch;
					yArgs.Begriffe.Add(yBegriff);
				}
			}
		}
	}

	[Serializable]
	public class CAEventLogTextSucheBegriff
	{
		private string _suchBegriff = "";
		private bool _and;
		private bool _zuBeginn;

		public CAEventLogTextSucheBegriff(){}

		public string SuchBegriff
		{
			get{return _suchBegriff;}
			set{_suchBegriff = value;}
		}
		
		public bool And
		{
			get{return _and;}
			set{_and = value;}
		}
		
		public bool ZuBeginn
		{
			get{return _zuBeginn;}
			set{_zuBeginn = value;}
		}		
	}
	
	#endregion

	[Serializable]
	public class CAEventLogStats
	{			
		/// <summary>
		/// Until filled, OldestEntry is DateTime.MinValue, and Count and DataLength are zero.
		/// </summary>
		private DateTime _oldestEntry = DateTime.MinValue;
		private int _count;
		private long _dataLength;

		public CAEventLogStats()
		{		
		}

		public DateTime OldestEntry
		{
			get{return _oldestEntry;}
			set{_oldestEntry = value;}
		}
		public int Count
		{
			get{return _count;}
			set{_count = value;}
		}
		public long DataLength
		{
			get{return _dataLength;}
			set{_dataLength = value;}
		}
	}
}
