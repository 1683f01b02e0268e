using System;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Admin.EventLog
{			
	public interface ICAEventlogManager
	{

		CAEventLogSource[] GetSources();

		CAEventLogSource[] GetSources(ExceptionListener yListener);

		// Categorien fo alle Sourcen liefern, für die man Rechte besitzt.
		string[] GetCategories();

		// Categorien fo alle Sourcen liefern, für die man Rechte besitzt.
		string[] GetCategories(ExceptionListener yListener);

		// Categorien einer speziellen Source liefern.
		string[] GetCategories(CAEventSourceType ySourceType, string ySourceName);

		// Categorien einer speziellen Source liefern.
		string[] GetCategories(CAEventSourceType ySourceType, string ySourceName, ExceptionListener yListener);

		// Categorien einer speziellen Source liefern unter Gebrauch der Textsuche.
		string[] GetCategories(CAEventSourceType ySourceType, string ySourceName, CAEventLogTextSucheArgs yArgs, ExceptionListener yListener);



		/// <summary>
		/// Returns false on failure; details go to the listener.
		/// </summary>
		bool AddEntry(CAEventLogEntry yEntry, ExceptionListener yListener);

		/// <summary>
		/// yMaxCount caps the number of returned entries within the yVon..yBis window.
		/// </summary>
		CAEventLogEntry[] GetEntries(
			CAEventSourceType yType, 
			string yEventLogSourceName,
			string yCategory,
			DateTime yVon,
			DateTime yBis,
			int yMaxCount, ExceptionListener yListener);

		CAEventLogEntry[] GetEntries(
			CAEventSourceType yType, 
			string yEventLogSourceName,
			string yCategory,
			DateTime yVon,
			DateTime yBis,
			int yMaxCount, 
			CAEventLogTextSucheArgs yArgs, 
			ExceptionListener yListener);

		/// <summary>
		/// Removes entries at or before the date; yPSink reports progress.
		/// </summary>
		bool CleanupEntries		(DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener);

		bool CleanupEntries		(DateTime yClearOlderThanOrEqual, 
								CAEventSourceType ySourceTyp, string ySource, string yCategory, 
								IProgressSink yPSink, 
								ExceptionListener yListener);

		/// <summary>
		/// Returns count, size and oldest entry of what the cleanup with the same filters would
		/// remove.
		/// </summary>
		CAEventLogStats CountCleanupEntries(DateTime yClearOlderThanOrEqual,  
			CAEventSourceType ySourceTyp, string ySource, string yCategory, 
			ExceptionListener yListener);
	}
}
