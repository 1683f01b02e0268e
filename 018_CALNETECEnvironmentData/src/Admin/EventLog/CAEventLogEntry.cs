/*
 * Holds one event log record: when it happened, its source, its event type, a category and text,
 * and the user, session and workstation it belongs to. The class is serializable, and every field
 * starts with a non-null default, including a source of type Undefined with an empty name. The
 * Category, UserName and WorkstationName setters pass values through StringHelpers.Left with
 * limits of 80, 50 and 50. The constructors write the fields directly and skip those limits.
 * ToString renders a one-line summary of the record.
 */
namespace CALNETEC.Environment.Data.Admin.EventLog
{
	using System;
	using System.Data.SqlClient;
	using CALNETEC.Common;
	using CALNETEC.Infos;
	using CALNETEC.Update;
	
	[Serializable()]
	public class CAEventLogEntry	{



		private CAEventType _type;
		private DateTime _dateTime = DateTime.MinValue;
		private CAEventLogSource _source = new CAEventLogSource(CAEventSourceType.Undefined, "");
		private string _category = string.Empty;
		private string _text = string.Empty;
		private Guid _userID = Guid.Empty;
		private string _userName = "";
		private Guid _sessionID = Guid.Empty;
		private Guid _workstationID = Guid.Empty;
		private string _workstationName = "";

		public CAEventLogEntry()
		{

		}

		/// <summary>
		/// Assigns every field straight from the arguments, so unlike the property setters it
		/// applies no length limit to the category, user name or workstation name.
		/// </summary>
		public CAEventLogEntry(DateTime yDateTime, CAEventLogSource ySource, CAEventType yType, string yCategory, string yText, Guid yUserID, string yUserName, Guid yWorkstationID, string yWorkstationName, Guid ySessionID)
		{
			_dateTime = yDateTime;
			_source = ySource;
			_type = yType;
			_text = yText;
			_category = yCategory;
			_userID = yUserID;
			_userName = yUserName;
			_workstationID = yWorkstationID;
			_workstationName = yWorkstationName;
			_sessionID = ySessionID;
		}

        /// <summary>
        /// Zuordnen der Eigenschaftswerte im Objekt anhand der übergebenen Werte
        /// </summary>
        public CAEventLogEntry(DateTime yDateTime, CAEventSourceType ySourceType, string ySourceName, CAEventType yType, string yCategory, string yText, Guid yUserID, string yUserName, Guid yWorkstationID, string yWorkstationName, Guid ySessionID) : this(yDateTime, new CAEventLogSource(ySourceType, ySourceName), yType, yCategory,yText, yUserID, yUserName, yWorkstationID, yWorkstationName, ySessionID)
		{
			
		}
		public DateTime DateTime
		{
			get { return _dateTime; }
			set { _dateTime = value; }
		}

		public CAEventLogSource Source
		{
			get { return _source;}
			set { _source = value; }
		}

		public CAEventType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string Category
		{
			get { return _category; }
			set { _category = StringHelpers.Left(value, 80); }
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public Guid UserID
		{
			get { return _userID; }
			set { _userID = value; }
		}

		public Guid SessionID
		{
			get { return _sessionID; }
			set { _sessionID = value; }
		}

		public string UserName
		{
			get { return _userName; }
			set { _userName = StringHelpers.Left(value, 50); }
		}

		public Guid WorkstationID
		{
			get { return _workstationID; }
			set { _workstationID = value; }
		}

		public string WorkstationName
		{
			get { return _workstationName; }
			set { _workstationName = StringHelpers.Left(value, 50); }
		}

		#region ToString override

		public override string ToString()
		{
			// With type Error, category "Import", text "Done" and a source named "Svc" of type
			// Undefined, this yields "<<date time Error Svc[Undefined] (Import)>> Done", where the
			// date uses the current culture's general "G" pattern.
			return string.Format("<<{0} {1} {2} ({3})>> {4}", _dateTime.ToString("G"), _type, _source, _category, _text);
		}

		#endregion
	}
}
