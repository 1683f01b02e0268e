/*
 * Registers named classes one at a time, unregisters them in batches, and lists all registered
 * classes, their names, or those under one name.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;


namespace CALNETEC.Environment.Data
{
	public interface INamedClassesManager
	{
		void RegisterNamedClass(NamedClass yNClass);
		void UnRegisterNamedClasses(NamedClass[] yNClasses);

		string[] GetAllRegisteredNamedClassesNames();
		NamedClass[] GetAllRegisteredNamedClasses();
		NamedClass[] GetRegisteredNamedClasses(string yNamedClassName);

	}
}
