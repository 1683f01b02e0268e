/*
 * Wraps the SqlParameterCollection.Add overloads as static helpers and adds a check for an open
 * data reader on a connection. The parameter helpers return the created or added SqlParameter, so
 * callers can set further properties on it. AddSqlParameterWithValue gives Guid values an explicit
 * UniqueIdentifier type and leaves every other type to AddWithValue. ConnectionHasLivingDataReader
 * walks non-public SqlClient members by reflection and returns false whenever any step yields
 * nothing or throws.
 */
using CALNETEC.Common.Exceptions;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

#nullable disable
namespace CALNETEC.Common.SQL
{
  public class SqlHelpers
  {
    public static SqlParameter AddSqlParameterWithTypeAndSizeAndColumn(
      SqlParameterCollection yCollection,
      string parameterName,
      SqlDbType sqlDbType,
      int size,
      string sourceColumn)
    {
      // sourceColumn binds the parameter to a DataTable column for data adapter updates.
      return yCollection.Add(parameterName, sqlDbType, size, sourceColumn);
    }

    public static SqlParameter AddSqlParameterWithTypeAndSize(
      SqlParameterCollection yCollection,
      string parameterName,
      SqlDbType sqlDbType,
      int size)
    {
      return yCollection.Add(parameterName, sqlDbType, size);
    }

    public static SqlParameter AddSqlParameterWithValue(
      SqlParameterCollection yCollection,
      string yParameterName,
      object yParameterValue)
    {
      // Guid values are typed UniqueIdentifier explicitly; every other value, including null, goes
      // through AddWithValue.
      if (!(yParameterValue is Guid))
        return yCollection.AddWithValue(yParameterName, yParameterValue);
      SqlParameter sqlParameter = SqlHelpers.AddSqlParameterWithType(yCollection, yParameterName, SqlDbType.UniqueIdentifier);
      sqlParameter.Value = yParameterValue;
      return sqlParameter;
    }

    public static SqlParameter AddSqlParameterWithType(
      SqlParameterCollection yCollection,
      string yParameterName,
      SqlDbType ySqlDbType)
    {
      return yCollection.Add(yParameterName, ySqlDbType);
    }

    public static SqlParameter AddSqlParameterWithTypeAndValue(
      SqlParameterCollection yCollection,
      string yParameterName,
      SqlDbType ySqlDbType,
      object yParameterValue)
    {
      SqlParameter sqlParameter = yCollection.Add(yParameterName, ySqlDbType);
      sqlParameter.Value = yParameterValue;
      return sqlParameter;
    }

    public static SqlParameter AddSqlParameterWithTypeAndSizeAndValue(
      SqlParameterCollection yCollection,
      string yParameterName,
      SqlDbType ySqlDbType,
      int size,
      object yParamterValue)
    {
      SqlParameter sqlParameter = yCollection.Add(yParameterName, ySqlDbType, size);
      sqlParameter.Value = yParamterValue;
      return sqlParameter;
    }

    public static SqlParameter AddSqlParameterValueOnly(
      SqlParameterCollection yCollection,
      SqlParameter ySqlParameter)
    {
      return yCollection.Add(ySqlParameter);
    }

    /// <summary>
    /// Add(object) takes an existing SqlParameter passed as object and returns its index in the
    /// collection, not the parameter itself.
    /// </summary>
    public static int AddSqlParameter(SqlParameterCollection yCollection, object yParameterValue)
    {
      return yCollection.Add(yParameterValue);
    }

    public static bool ConnectionHasLivingDataReader(SqlConnection yConnection)
    {
      try
      {
        if (yConnection == null)
          return false;
        // Asks the connection for its internal connection through a non-public
        // GetOpenConnection(string), passing the operation name ExecuteReader.
        MethodInfo getOpenConnectionMethod = yConnection.GetType().GetMethod("GetOpenConnection", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[1]
        {
          typeof (string)
        }, new ParameterModifier[0]);
        if (getOpenConnectionMethod == null)
        {
          DebugLogE.WriteLine("ConnectionHasLivingDataReader: Es kam keine MethodInfo für GetOpenConnection zurück !!!");
          return false;
        }
        object internalConnection = getOpenConnectionMethod.Invoke(yConnection, new object[1]
        {
          "ExecuteReader"
        });
        if (internalConnection == null)
        {
          DebugLogE.WriteLine("ConnectionHasLivingDataReader: Es kam keine SqlInternalConnectionTds zurück !!!");
          return false;
        }
        // Reads the internal connection's ReferenceCollection, on which FindLiveReader is then
        // looked up.
        PropertyInfo property = internalConnection.GetType().GetProperty("ReferenceCollection", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (property == null)
        {
          DebugLogE.WriteLine("ConnectionHasLivingDataReader: Es kam keine PropertyInfo für ReferenceCollection zurück !!!");
          return false;
        }
        object referenceCollection = property.GetValue(internalConnection, new object[0]);
        if (referenceCollection == null)
        {
          DebugLogE.WriteLine("ConnectionHasLivingDataReader: Es kam keine ReferenceCollection zurück !!!");
          return false;
        }
        MethodInfo findLiveReaderMethod = referenceCollection.GetType().GetMethod("FindLiveReader", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (findLiveReaderMethod == null)
        {
          DebugLogE.WriteLine("ConnectionHasLivingDataReader: Es kam keine MethodInfo für FindLiveReader zurück !!!");
          return false;
        }
        // FindLiveReader is invoked with a single null argument, and any non-null result counts as
        // a living reader.
        return findLiveReaderMethod.Invoke(referenceCollection, new object[1]) != null;
      }
      catch (Exception ex)
      {
        // Exceptions, including those raised inside the invoked members, are logged and turned
        // into false, so false means either no reader was found or no answer could be obtained.
        DebugLogE.WriteLine("ConnectionHasLivingDataReader: Fehler:\r\n{0}", new ExceptionInfo(ex));
      }
      return false;
    }
  }
}
