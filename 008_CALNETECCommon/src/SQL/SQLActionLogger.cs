/*
 * Records executed SQL commands as entries that hold the command text, input parameter values,
 * affected rows and timing. LogNewAction always returns a new entry, but adds it to the collection
 * only while DoLogging is true, so callers can fill and time an entry either way. An entry's
 * duration runs from its creation until StopTimeMeasuring freezes it. TotalDuration sums only
 * frozen durations, and TotalRows sums AffectedRows over the stored entries.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data;

namespace CALNETEC.Common.SQL
{
	/// <summary>
	/// Zusammenfassung für SQLActionLogger.
	/// </summary>
	[Serializable()]
	public class SqlActionEntry : System.MarshalByRefObject
	{
	    private Guid _id = Guid.NewGuid();
        private string _commandText = string.Empty;
        private TimeSpan _duration = TimeSpan.Zero;
        /// <summary>
        /// Timing starts when the entry is constructed, using the local clock.
        /// </summary>
        private DateTime _creationTime = DateTime.Now;
	    private long _affectedRows = 0;
	    private bool _durationMeasured;

        private Hashtable _parameterValues = new Hashtable();

		/// <summary>
		/// The internal constructor means code outside this assembly gets entries only from
		/// SqlActionLogger.LogNewAction.
		/// </summary>
		internal SqlActionEntry()
		{}

        public Guid Id { get { return _id; } }

		public string CommandText
		{
			get { return _commandText; }
			set { _commandText = value; }
		}

		public long AffectedRows
		{
			get { return _affectedRows; }
			set { _affectedRows = value; }
		}
        
		public TimeSpan Duration
		{
			get
			{
				if (_durationMeasured)
					return _duration;
				// Before StopTimeMeasuring, each read returns the time elapsed so far, so the
				// value grows between calls. A value assigned to Duration is returned only once
				// _durationMeasured is already true.
				return DateTime.Now.Subtract(_creationTime);
			}
			set { _duration = value; }
		}

		public void StopTimeMeasuring()
		{
			_duration = DateTime.Now.Subtract(_creationTime);
			_durationMeasured = true;
		}

		public bool DurationMeasured
		{
			get { return _durationMeasured; }
		}

        public Hashtable ParameterValues
        {
            get { return _parameterValues; }
        }
    }

    [Serializable()]
    public class SqlActionLogger : CollectionBaseMarshalByRef
    {
        private bool _doLogging = false;

        public SqlActionLogger()
        {}

        public SqlActionEntry LogNewAction(string yCommandText)
        {
            var res = new SqlActionEntry();
            // When logging is off, the entry is still returned but is never stored or summed.
            if (DoLogging)
                List.Add(res);
            res.CommandText = yCommandText;
            return res;
        }

        public SqlActionEntry LogNewAction(SqlCommand yCommand)
        {
            // Parameters are copied only while logging, keyed by ParameterName. Only Input and
            // InputOutput values are recorded, and a repeated name overwrites the earlier value.
            var res = LogNewAction(yCommand.CommandText);
            if (DoLogging)
            {
                foreach (SqlParameter parm in yCommand.Parameters)
                {
                    if (parm.Direction == ParameterDirection.Input ||
                        parm.Direction == ParameterDirection.InputOutput)
                        res.ParameterValues[parm.ParameterName] = parm.Value;
                }
            }
            return res;
        }

        public void Reset()
        {
            // Reset removes all entries but leaves DoLogging unchanged.
            List.Clear();
        }

        public TimeSpan TotalDuration
        {
            get
            {
                TimeSpan res = TimeSpan.Zero;
                // Example: one entry stopped at 2 s and one still running at 3 s give a total of 2
                // s, because running entries are left out.
                foreach (SqlActionEntry actionEntry in List)
                {
                    if (actionEntry.DurationMeasured)
                        res = res.Add(actionEntry.Duration);
                }
                return res;
            }
        }

        public long TotalRows
        {
            get
            {
                long res = 0;
                foreach (SqlActionEntry actionEntry in List)
                    res += actionEntry.AffectedRows;
                return res;
            }
        }

        public bool DoLogging
        {
            get { return _doLogging; }
            set { _doLogging = value; }
        }
    }
}
