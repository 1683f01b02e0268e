/*
 * Exposes an event log manager through one read-only property, for components that supply one.
 */
using System;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Admin.EventLog
{			
	public interface ICAEventlogManagerProvider
	{
		ICAEventlogManager EventLogManager{get;}
	}
}
