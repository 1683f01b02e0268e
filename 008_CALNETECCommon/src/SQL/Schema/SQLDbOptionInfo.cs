using System;
using System.Data.SqlClient;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Eine in der Datenbank gesetzte Option (Name wie bei sp_dboption)
	/// </summary>
	[Serializable]
	public class SQLDbOptionInfo : SQLDatabaseObject
	{
		/// <summary>
		/// erzeugt ein neues SQLDbOptionInfo mit gegebenem Namen
		/// </summary>
		/// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
		/// <param name="yName">der Name der Option</param>
		public SQLDbOptionInfo(SQLDatabaseInfo yDBInfo, string yName)
			: base(yDBInfo)
		{
			Name = yName;
		}

		public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			SQLDbOptionInfo newInfo = new SQLDbOptionInfo(yNewDatabaseInfo, Name);
			CloneIntern(newInfo);
			return newInfo;
		}
	}

	/// <summary>
	/// Die in einer Datenbank gesetzten Optionen
	/// </summary>
	[Serializable]
	public class SQLDbOptionInfoCollection : SQLDatabaseObjectCollection
	{
		/// <summary>
		/// erzeugt eine SQLDbOptionInfoCollection anhand eines SQLDatabaseInfo-Objekts
		/// </summary>
		/// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
		public SQLDbOptionInfoCollection(SQLDatabaseInfo yDBInfo)
			: base(yDBInfo)
		{
			this.EnsureListFilledFromDBInfo();
		}

		public new SQLDbOptionInfo this[string yOptionName]
		{
			get { return (SQLDbOptionInfo)base[yOptionName]; }
		}

		public new SQLDbOptionInfo this[int i]
		{
			get { return (SQLDbOptionInfo)base[i]; }
		}

		/// <summary>
		/// fügt dieser Liste ein SQLDbOptionInfo hinzu
		/// </summary>
		public void Add(SQLDbOptionInfo yOption)
		{
			base.Add(yOption);
		}

		/// <summary>
		/// füllt die Liste mit den gesetzten Optionen (sp_dboption mit Datenbankname)
		/// </summary>
		protected override bool FillListFromDBInfo()
		{
			bool result = false;

			TransactionProvider provider = DatabaseInfo.GetTransactionProvider();

			SqlCommand command = null;
			try
			{
				command = new SqlCommand();
				provider.ApplyToSQLCommand(command);
				command.CommandText = "EXEC sp_dboption @dbname";
				SqlHelpers.AddSqlParameterWithValue(command.Parameters, "@dbname", DatabaseInfo.Name);
				SqlDataReader reader = command.E2XExecuteReader();
				try
				{
					List.Clear();
					while (reader.Read())
					{
						if (!reader.IsDBNull(0))
							Add(new SQLDbOptionInfo(DatabaseInfo, reader.GetString(0).Trim()));
					}
				}
				finally
				{
					reader.Close();
				}
				result = true;
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(command);

				if (DatabaseInfo.TransactionProviderCommittable)
				{
					provider.IfTrueCommitElseRollback(result);
				}
			}
			return result;
		}

		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			SQLDbOptionInfoCollection newInfo = new SQLDbOptionInfoCollection(yNewDatabaseInfo);
			CloneIntern(newInfo);
			return newInfo;
		}
	}
}
