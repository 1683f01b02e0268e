/*
 * Holds one parameter of a user-defined function: the function name, parameter name, type name and
 * an output flag, with no checks on the values set. Clone creates an instance bound to another
 * database info and hands it to CloneIntern, which copies the base state and then these four
 * fields.
 */
using System;
using System.Data.SqlClient;

namespace CALNETEC.Common.SQL.Schema
{
    public class SQLUDFParameterInfo : SQLDatabaseObject
    {
        // Fields
        private string _udfName         = String.Empty;
        private string _paraName        = String.Empty;
        private string _typName         = String.Empty;
        private bool	_isOutPara      = false;

        // Properties
        public string UDFName
        {
            get
            {
                return _udfName;
            }
            set
            {
                _udfName = value;
            }
        }
        public string ParaName
        {
            get
            {
                return _paraName;
            }
            set
            {
                _paraName = value;
            }
        }
        public string TypName
        {
            get
            {
                return _typName;
            }
            set
            {
                _typName = value;
            }
        }
        public bool IsOutPara
        {
            get
            {
                return _isOutPara;
            }
            set
            {
                _isOutPara = value;
            }
        }


        public SQLUDFParameterInfo(SQLDatabaseInfo yDBInfo) : base(yDBInfo)
        {
        }
        // Override required!
        public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            // The new object takes yNewDatabaseInfo; everything else comes from CloneIntern.
            SQLUDFParameterInfo UDFParameterInfo = new SQLUDFParameterInfo(yNewDatabaseInfo);

            CloneIntern(UDFParameterInfo);

            return UDFParameterInfo;
        }
        /// <summary>
        /// The string fields must not be null when this runs, since String.Copy throws
        /// ArgumentNullException for null. Each copy is a new string instance, while the bool is
        /// copied by value.
        /// </summary>
        protected override void CloneIntern(SQLDatabaseObject yNewObject)
        {
            base.CloneIntern(yNewObject);

            SQLUDFParameterInfo NewParameterInfo = (SQLUDFParameterInfo)yNewObject;
            NewParameterInfo._isOutPara = _isOutPara;
            NewParameterInfo._paraName = String.Copy(_paraName);
            NewParameterInfo._typName = String.Copy(_typName);
            NewParameterInfo._udfName = String.Copy(_udfName);

        }

    }
}
