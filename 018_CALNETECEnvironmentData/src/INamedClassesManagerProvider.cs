/*
 * Exposes a named classes manager through one read-only property, for components that supply one.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Update;
using CALNETEC.Update.Shared;


namespace CALNETEC.Environment.Data
{
	public interface INamedClassesManagerProvider
	{
		INamedClassesManager NamedClassesManager{get;}
	}
}
