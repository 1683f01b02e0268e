/*
 * EngineException carrying a SqlException as its inner exception, plus a caller-supplied message.
 */
using System;
using System.Data.SqlClient;

namespace CALNETEC.Common.Exceptions
{
  [Serializable]
  public class SQLEngineWriteThroughException : EngineException
  {
    public SQLEngineWriteThroughException(String yMessage, SqlException ySQLEx)
      : base(yMessage, ySQLEx)
    { }
  }
}
