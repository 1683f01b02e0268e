/*
 * Gives access to an event log writer through one property.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Admin.EventLog
{			
	public interface ICAEventLogWriterProvider
	{
		ICAEventLogWriter EventLogWriter{get;}
	}
}
