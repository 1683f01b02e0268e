using System;

namespace CALNETEC.Update.Shared
{
	/// <summary>
	/// Basisklasse aller Updates. Die abgeleitete Klasse trägt ein RunUpdateAttribute, dessen
	/// erste Guid gleich UpdateId sein muss, und führt in PerformUpdateAction das Update durch.
	/// </summary>
	public abstract class UpdateActionBase
	{
		/// <summary>
		/// Eindeutiger Bezeichner des Updates
		/// </summary>
		public abstract Guid UpdateId { get; }

		/// <summary>
		/// Die eigentliche Updatemethode
		/// </summary>
		public abstract UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment);

		/// <summary>
		/// Führt das Update in einer Transaktion auf der Datenbank der Umgebung aus; sie wird nur
		/// bei Status OK committet, sonst (auch bei einer Exception) zurückgerollt.
		/// </summary>
		public UpdateSuccessStatus UpdateManagerPerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			UpdateSuccessStatus ret = UpdateSuccessStatus.Error;
			yUpdateEnvironment.BeginTransaction();
			try
			{
				ret = PerformUpdateAction(yUpdateEnvironment);
			}
			finally
			{
				yUpdateEnvironment.EndTransaction(ret == UpdateSuccessStatus.OK);
			}
			return ret;
		}

		/// <summary>
		/// Führt das Update ohne umgebende Transaktion aus.
		/// </summary>
		public UpdateSuccessStatus UpdateManagerPerformNonTransactionalUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			return PerformUpdateAction(yUpdateEnvironment);
		}
	}
}
