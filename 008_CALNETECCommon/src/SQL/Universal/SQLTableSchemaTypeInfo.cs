/*
 * Reads the column names and SQL types of one table through the SP_COLUMNS stored procedure and
 * keeps them in a hashtable keyed by the column name upper-cased with the invariant culture. The
 * constructor is private, so GetTableSchemaInfo is the only way to build an instance. Later
 * lookups ignore case, and a column that is not known comes back as Variant. Age reports how long
 * ago the instance was created.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;

using CALNETEC.Common.SQL.Schema;

using System.Data.SqlClient;

namespace CALNETEC.Common.SQL.Universal
{
	[ Serializable ]
	public class SQLTableSchemaTypeInfo
		{
		/// <summary>
		/// Set once when the instance is created, and Age counts from this moment.
		/// </summary>
		private DateTime _infoGathered = DateTime.Now;
		private Hashtable _htSqlTypeByUpperFieldName = new Hashtable();

		public static SQLTableSchemaTypeInfo GetTableSchemaInfo(string yTableName, TransactionProvider yTProvider)
			{
			SQLTableSchemaTypeInfo result = new SQLTableSchemaTypeInfo();

			SqlCommand cmd = yTProvider.NewSqlCommand();
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = "SP_COLUMNS";
			SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters, "@table_name", SqlDbType.NVarChar, 384, yTableName);

			using (yTProvider.PushPopDontReUseSection())
				{
				SqlDataReader r = cmd.E2XExecuteReader();

				try
					{
					while (r.Read())
						{
						string sqlColumnName = (string) r["COLUMN_NAME"];
						string sqlTypeString = (string) r["TYPE_NAME"];
						// A type name such as "int identity" is cut to "int " (the trailing space
						// stays) before it is parsed; a match at index 0 is left as it is.
						int indexOfIdentity = sqlTypeString.IndexOf("identity");

						if (indexOfIdentity > 0)
							sqlTypeString = sqlTypeString.Substring(0, indexOfIdentity);

						SqlDbType sqlType = SqlTypeSyntax.SqlDbTypeFromType(SqlTypeSyntax.FromString(sqlTypeString));

						result.SetSQLDbType(sqlColumnName, sqlType);
						}
					}
				finally
					{
					// Runs in finally, so the reader is closed even when a cast or a type lookup
					// throws for some row.
					r.Close();
					}

				return result;
				}
			}

		#region CTor

		private SQLTableSchemaTypeInfo()
			{
			}
		#endregion

		#region Private Stuff
		private static CultureInfo _invariantCulture = CultureInfo.InvariantCulture;
		#endregion

		#region Public Properties

		public TimeSpan Age => DateTime.Now.Subtract(_infoGathered);
		#endregion

		#region Indexers

		public SqlDbType GetSqlDBType(string yFieldName)
			{
			object val = _htSqlTypeByUpperFieldName[yFieldName.ToUpper(_invariantCulture)];
			// A missing key returns null, which fails the type test and falls through to Variant.
			if (val is SqlDbType)
				return (SqlDbType) val;
			else
				return SqlDbType.Variant;
			}

		/// <summary>
		/// The field is a column of the table (case is ignored).
		/// </summary>
		public bool ContainsField(string yFieldName)
			{
			return _htSqlTypeByUpperFieldName.ContainsKey(yFieldName.ToUpper(_invariantCulture));
			}

		#endregion
		#region Public Methods

		public void SetSQLDbType(string yFieldName, SqlDbType yType)
			{
			_htSqlTypeByUpperFieldName[yFieldName.ToUpper(_invariantCulture)] = yType;
			}
		#endregion
		}
	}
