/*
 * Records a fixed source name and source type, and optionally a user, workstation and session, so
 * callers can log by giving only the severity, category and text. Every Error, Warning and Info
 * helper formats its text where needed and funnels into one of the two WriteEventLogEntry
 * overloads. Those overloads pass the stored context to the static CAEventLog.WriteEntry. As a
 * MarshalByRefObject, an instance handed across an application domain boundary is used through a
 * proxy rather than copied.
 */
namespace CALNETEC.Environment.Data.Admin.EventLog
{
	using System;

	/// <summary>
	/// Summary description for CAEventLogWriter.
	/// </summary>
	public class CAEventLogWriter : MarshalByRefObject, ICAEventLogWriter	{
		private CAEventSourceType _eventSourceType;

        /// <summary>
        /// Runs the two-argument constructor first to set the source name and type, then adds the
        /// identity fields.
        /// </summary>
        public CAEventLogWriter(string ySourceName, CAEventSourceType yEventSourceType, Guid yUserID, string yUserName, Guid yWorkstationID, string yWorkstationName, Guid ySessionID) : this(ySourceName, yEventSourceType)
        {
            _userID = yUserID;
            _userName = yUserName;
			_sessionID = ySessionID;
            _workstationID = yWorkstationID;
            _workstationName = yWorkstationName;
		}

		#region Business Properties and Methods

		private string _sourceName = "";

		/// <summary>
		/// The identity fields stay Guid.Empty or empty strings when only the two-argument
		/// constructor is used.
		/// </summary>
		private Guid _userID = Guid.Empty;
		private string _userName = "";
        private Guid _workstationID = Guid.Empty;
        private string _workstationName = "";
		private Guid _sessionID = Guid.Empty;

        /// <param name="yEventSourceType">Type of EventLog source.</param>
        /// <param name="ySourceName">Name of EventLog source.</param>
        public CAEventLogWriter(string ySourceName, CAEventSourceType yEventSourceType)
		{
			_sourceName = ySourceName;
			_eventSourceType = yEventSourceType;
		}

		#region Event Log Methods
		
		public void WriteEventLogError(string yCategory, string yFormat, params object[] yObjects)
		{
			// string.Format runs before anything is logged, so a format with more placeholders
			// than arguments throws FormatException and no entry is written.
			WriteEventLogError(yCategory, string.Format(yFormat, yObjects));
		}

		public void WriteEventLogError(string yCategory, string yText)
		{
			WriteEventLogEntry(yCategory, CAEventType.Error, yText);
		}

		/// <summary>
		/// A call with a single string argument, such as WriteEventLogError("x {0}", "y"), binds to
		/// the (category, text) overload instead, because C# prefers the exact string match over
		/// the expanded params form; pass an object array to reach this overload.
		/// </summary>
		public void WriteEventLogError(string yFormat, params object[] yObjects)
		{
			WriteEventLogError(string.Format(yFormat, yObjects));
		}

		public void WriteEventLogError(string yText)
		{
			WriteEventLogEntry(CAEventType.Error, yText);
		}

		public void WriteEventLogWarning(string yCategory, string yFormat, params object[] yObjects)
		{
			WriteEventLogWarning(yCategory, string.Format(yFormat, yObjects));
		}

		public void WriteEventLogWarning(string yCategory, string yText)
		{
			WriteEventLogEntry(yCategory, CAEventType.Warning, yText);
		}

		public void WriteEventLogWarning(string yFormat, params object[] yObjects)
		{
			WriteEventLogWarning(string.Format(yFormat, yObjects));
		}

		public void WriteEventLogWarning(string yText)
		{
			WriteEventLogEntry(CAEventType.Warning, yText);
		}

		public void WriteEventLogInfo(string yCategory, string yFormat, params object[] yObjects)
		{
			WriteEventLogInfo(yCategory, string.Format(yFormat, yObjects));
		}

		public void WriteEventLogInfo(string yCategory, string yText)
		{
			WriteEventLogEntry(yCategory, CAEventType.Info, yText);
		}

		public void WriteEventLogInfo(string yFormat, params object[] yObjects)
		{
			WriteEventLogInfo(string.Format(yFormat, yObjects));
		}

		public void WriteEventLogInfo(string yText)
		{
			WriteEventLogEntry(CAEventType.Info, yText);
		}

		public void WriteEventLogEntry(string yCategory, CAEventType yEventType, string yText)
		{
			CALNETEC.Environment.Data.Admin.EventLog.CAEventLog.WriteEntry(yText, yEventType, yCategory, _eventSourceType, this._sourceName, this._userID, this._userName, this._workstationID, this._workstationName, this._sessionID);
		}

		public void WriteEventLogEntry(CAEventType yEventType, string yText)
		{
			// Passes an empty category.
			CAEventLog.WriteEntry(yText, yEventType, "", _eventSourceType, this._sourceName, this._userID, this._userName, this._workstationID, this._workstationName, this._sessionID);
		}
		#endregion

		#endregion
	}
}
