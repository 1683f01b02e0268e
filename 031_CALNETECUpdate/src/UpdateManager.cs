using System;

namespace CALNETEC.Update
{
	/// <summary>
	/// Verwaltet die Updates der Datenbanken einer CoreAdmin-Umgebung; die Umgebung (ICoreAdminEnvironment) reicht ihn weiter.
	/// </summary>
	public class UpdateManager : MarshalByRefObject
	{
	}
}
