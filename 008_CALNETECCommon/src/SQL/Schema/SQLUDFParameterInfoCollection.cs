/*
 * Loads the parameters of one scalar user-defined function, named by the constructor's string,
 * into a list of SQLUDFParameterInfo objects. The constructor stores the name and calls
 * EnsureListFilledFromDBInfo. FillListFromDBInfo queries the system tables, rebuilds the list, and
 * commits or rolls back the provider's work when it is committable. Clone builds a collection for
 * another database info and copies this one's state into it.
 */
using System;
using System.Data.SqlClient;


namespace CALNETEC.Common.SQL.Schema
{
    public class SQLUDFParameterInfoCollection : SQLDatabaseObjectCollection
    {
        private string _rowSetName = String.Empty;

        public string RowSetName
        {
            get
            {
                return _rowSetName;
            }
        }

		// Typed Indexer
		public SQLUDFParameterInfo this[string yFunctionName]
		{
			get
			{
				return (SQLUDFParameterInfo)base[yFunctionName];
			}
		}
		// Typed Add Method
		public void Add(SQLUDFParameterInfo yUserDefinedFunction)
		{
			base.Add(yUserDefinedFunction);
		}

		// Typed Indexer
        public SQLUDFParameterInfo this[int i]
        {
            get
            {
                return (SQLUDFParameterInfo)base[i];
            }
        }

        public SQLUDFParameterInfoCollection(SQLDatabaseInfo yDBInfo, string yRSName) : base(yDBInfo)
        {
            // Must be set before EnsureListFilledFromDBInfo, because the query in
            // FillListFromDBInfo binds it as @UDFName.
            _rowSetName = yRSName;

            EnsureListFilledFromDBInfo();
        }
		// Abstract always overridable
        protected override bool FillListFromDBInfo()
        {
            bool Success=false;

            TransactionProvider tP = DatabaseInfo.GetTransactionProvider();

            try
            {
                SqlCommand C = new SqlCommand();
                tP.ApplyToSQLCommand(C);


        // Filtering on IsScalarFunction means a table-valued function or an unknown name returns
        // no rows and leaves the list empty.
        C.CommandText = "select so.name AS UDFName, sc.name AS ParaName, st.name AS TypName, sco.text as Klartexte, sc.isoutparam from sysobjects so left join syscolumns sc on sc.id=so.id left join systypes st on sc.xusertype=st.xusertype left join syscomments sco on so.id = sco.id and sco.colid = 1 WHERE objectproperty (so.id,'IsScalarFunction') = 1 AND so.name = @UDFName";

                SqlHelpers.AddSqlParameterWithValue(C.Parameters, "@UDFName", _rowSetName);

                SqlDataReader dR = C.E2XExecuteReader();
                try
                {
                    // Cleared only once the reader is open, so a query that throws leaves the
                    // earlier contents.
                    List.Clear();
                    while (dR.Read())
                    {
                        SQLUDFParameterInfo UDFParameterInfo = new SQLUDFParameterInfo(DatabaseInfo);

                        UDFParameterInfo.ParaName = dR["ParaName"].ToString();
                        UDFParameterInfo.TypName = dR["TypName"].ToString();
                        if (dR["isoutparam"] != System.DBNull.Value)
                            UDFParameterInfo.IsOutPara = Convert.ToBoolean(dR["isoutparam"]);


                        // Every row is added, including one whose parameter columns are null;
                        // ToString then gives empty ParaName and TypName strings. UDFName is not
                        // set here.
                        Add(UDFParameterInfo);
                    }
                }
                finally
                {
                    dR.Close();
                }

                Success=true;
            }
            finally
            {
                // Success is still false if reading threw, so a committable provider rolls back
                // then; otherwise nothing is committed or rolled back here.
                if (DatabaseInfo.TransactionProviderCommittable)
                {
                    tP.IfTrueCommitElseRollback(Success);
                }
            }

            return Success;
        }
		// Abstract always overridable
		protected override void CloneIntern(SQLDatabaseObjectCollection yNewCollection)
		{
			base.CloneIntern(yNewCollection);

            (yNewCollection as SQLUDFParameterInfoCollection)._rowSetName = _rowSetName;
		}
		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
            // The constructor runs EnsureListFilledFromDBInfo against yNewDatabaseInfo before
            // CloneIntern copies this collection's state over it.
            SQLUDFParameterInfoCollection NewUDFPCol = new SQLUDFParameterInfoCollection(yNewDatabaseInfo, String.Copy(_rowSetName));
			CloneIntern(NewUDFPCol);

			return NewUDFPCol;
		}

	}
}
