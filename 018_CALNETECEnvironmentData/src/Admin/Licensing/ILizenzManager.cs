using System;

namespace CALNETEC.Environment.Data.Admin.Licensing
{
	/// <summary>
	/// Der Lizenzmanager, wie ihn ILizenzManagerProvider und die CoreAdminEnvironment anbieten:
	/// Abfragen der Lizenznehmer, Zuordnungen und Mandanten über ILizenzReader.
	/// </summary>
	public interface ILizenzManager : ILizenzReader
	{
	}
}
