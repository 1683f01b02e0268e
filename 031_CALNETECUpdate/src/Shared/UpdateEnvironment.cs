using System;
using System.Data;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Update.SQLSchema;

namespace CALNETEC.Update.Shared
{
	/// <summary>
	/// Umgebung, in der ein Update auf einer Datenbank ausgeführt wird. Läuft das Update
	/// transaktional (UpdateActionBase.UpdateManagerPerformUpdateAction), gehen alle
	/// Strukturänderungen in die Transaktion des Updates.
	/// </summary>
	public class UpdateEnvironment
	{
		private string _dbUniqueName = String.Empty;
		private SqlServerConnectionData _connectionData;

		/// <summary>
		/// Transaktion des laufenden Updates; null, solange das Update ohne Transaktion läuft.
		/// </summary>
		private SerializableTProvider _tProvider = null;

		public UpdateEnvironment(string yDBUniqueName, SqlServerConnectionData yConnectionData)
		{
			_dbUniqueName = yDBUniqueName;
			_connectionData = yConnectionData;
		}

		/// <summary>
		/// Eindeutiger Name der Datenbank, auf der das Update läuft
		/// </summary>
		public string DBUniqueName
		{
			get { return _dbUniqueName; }
		}

		internal void BeginTransaction()
		{
			_tProvider = new SerializableTProvider(_connectionData, IsolationLevel.Serializable);
		}

		internal void EndTransaction(bool yCommit)
		{
			if (_tProvider != null)
			{
				SerializableTProvider provider = _tProvider;
				_tProvider = null;
				provider.IfTrueCommitElseRollback(yCommit);
			}
		}

		/// <summary>
		/// Gleicht die Struktur der Datenbank an die übergebene Soll-Struktur an: fehlende oder
		/// abweichende Objekte werden per Script angelegt bzw. geändert. Fehler landen im Listener.
		/// Ohne Transaktion des Updates läuft das Script in einer eigenen Transaktion, die nur
		/// committet wird, wenn alle Batches erfolgreich waren.
		/// </summary>
		public DBStructureUpdateResult DoDBStructureUpdate(SQLDatabaseInfo ySollStructure, ExceptionListener yListener)
		{
			DBStructureUpdateResult ret = new DBStructureUpdateResult();
			SerializableTProvider provider = _tProvider;
			bool ownTransaction = provider == null;
			try
			{
				if (ownTransaction)
					provider = new SerializableTProvider(_connectionData, IsolationLevel.Serializable);

				SqlGetDifferences diffLoader = new SqlGetDifferences();
				diffLoader.CheckStructureDifferences(new SQLDatabaseInfo(provider), ySollStructure);

				SQLUtil util = new SQLUtil();
				string script = util.CreateSQLStringFromDataBaseInfoObjekt(diffLoader.Differences, yListener);
				if (!yListener.HasCatchedExceptions)
				{
					if (script == string.Empty)
						ret.Done = true;
					else
						ret.Done = util.ExecuteSQLScriptFromString(script, false, provider, yListener).AllWasOK;
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				ret.Done = false;
			}
			finally
			{
				if (ownTransaction && provider != null)
					provider.IfTrueCommitElseRollback(ret.Done);
			}
			return ret;
		}
	}

	/// <summary>
	/// Ergebnis von UpdateEnvironment.DoDBStructureUpdate
	/// </summary>
	[Serializable]
	public class DBStructureUpdateResult
	{
		private bool _done = false;

		/// <summary>
		/// ob die Struktur vollständig angeglichen wurde
		/// </summary>
		public bool Done
		{
			get { return _done; }
			internal set { _done = value; }
		}
	}
}
