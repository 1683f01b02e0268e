/*
 * Loads the parameters of one stored procedure, named by the constructor's string, into a list of
 * SQLSPParaInfo objects. The constructor stores that name and then calls
 * EnsureListFilledFromDBInfo. FillListFromDBInfo queries the system tables with the name as a
 * parameter, rebuilds the list from the rows, and commits or rolls back the transaction provider's
 * work. Clone builds a collection for another database info and copies this one's state into it.
 */
using System;
using System.Data.SqlClient;
using CALNETEC.Common;

namespace CALNETEC.Common.SQL.Schema
{
    public class SQLSPParaInfoCollection : SQLDatabaseObjectCollection
    {
        public string RowSetName
        {
            get
            {
                return _rowSetName;
            }
        }
        
        private string _rowSetName = String.Empty;
        public SQLSPParaInfoCollection(SQLDatabaseInfo yDBInfo, string yRSName) : base(yDBInfo)
        {
            _rowSetName = yRSName;

            EnsureListFilledFromDBInfo();
        }
        // Typed Indexer
        public SQLSPParaInfo this[string ySPName]
        {
            get
            {
                return (SQLSPParaInfo)base[ySPName];
            }
        }
        // Typed Add Method
        public void Add(SQLSPParaInfo yStoredProcedureInfo)
        {
            base.Add(yStoredProcedureInfo);
        }

        // Typed Indexer
        public SQLSPParaInfo this[int i]
        {
            get
            {
                return (SQLSPParaInfo)base[i];
            }
        }

        // Abstract always overridable
        protected override bool FillListFromDBInfo()
        {
            // Stays false if anything below throws, so a committable provider rolls back instead
            // of committing.
            bool Success = false;

            TransactionProvider tP = DatabaseInfo.GetTransactionProvider();

            SqlCommand C = null;
            try
            {
                C = new SqlCommand();
                tP.ApplyToSQLCommand(C);


                // The left joins keep a row for a matching procedure even when it has no columns.
                // Limiting syscomments to colid 1 lets each parameter appear once rather than once
                // per text chunk.
                C.CommandText = "select so.name AS SPName, sc.name AS ParaName, st.name AS TypName, sco.text as Klartexte, sc.isoutparam from sysobjects so left join syscolumns sc on sc.id=so.id left join systypes st on sc.xusertype=st.xusertype left join syscomments sco on so.id = sco.id and sco.colid = 1 WHERE objectproperty (so.id,'isProcedure') = 1 AND so.name = @SPName";

                SqlHelpers.AddSqlParameterWithValue(C.Parameters, "@SPName", _rowSetName);

                SqlDataReader dR = C.E2XExecuteReader();

                try
                {
                    // Cleared only after the reader is open, so a query that throws leaves the
                    // previous list in place.
                    List.Clear();
                    while (dR.Read())
                    {
                        SQLSPParaInfo StoredProcedureInfo = new SQLSPParaInfo(DatabaseInfo);

                        // A DBNull column turns into an empty string here.
                        StoredProcedureInfo.ParaName = dR["ParaName"].ToString();
                        StoredProcedureInfo.TypName = dR["TypName"].ToString();
                        // A row without a parameter has a null isoutparam, and IsOutPara then
                        // keeps whatever the SQLSPParaInfo constructor set.
                        if (dR["isoutparam"] != System.DBNull.Value)
                            StoredProcedureInfo.IsOutPara = Convert.ToBoolean(dR["isoutparam"]);


                        // The lone row of a procedure without parameters has no parameter name
                        // and is not added.
                        if (dR["ParaName"] != System.DBNull.Value)
                            Add(StoredProcedureInfo);
                    }
                }
                finally
                {
                    dR.Close();
                }

                Success = true;
            }
            finally
            {
                TransactionProvider.DisposeIfNotNull(C);
                // Commit or rollback happens only when DatabaseInfo reports the provider as
                // committable; otherwise nothing is committed or rolled back here.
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

            (yNewCollection as SQLSPParaInfoCollection)._rowSetName = _rowSetName;
        }
        public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            // The constructor already calls EnsureListFilledFromDBInfo against yNewDatabaseInfo
            // before CloneIntern copies this collection's state over it.
            SQLSPParaInfoCollection NewSPPCol = new SQLSPParaInfoCollection(yNewDatabaseInfo, String.Copy(_rowSetName));
            CloneIntern(NewSPPCol);

            return NewSPPCol;
        }
    }
}
