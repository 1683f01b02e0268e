/*
 * Reads SqlDataReader columns and returns a caller-supplied default in place of DBNull. The plain
 * PELMETRAGet* methods check IsDBNull and then call the reader's typed getter, so the column's
 * type must match that getter. The *Converted methods instead read the column as an object and
 * pass it to ConvertAnyIntegerType or ConvertAnyTextType, which accept several CLR and SqlTypes
 * representations. Boolean columns can be read as a three-state XMLBoolean, as a plain bool with a
 * default, or converted from bool, SqlBoolean or integer values.
 */
using CALNETEC.Common.Exceptions;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

#nullable disable
namespace CALNETEC.Common.SQL
{
  public static class SqlDataReaderExtensions
  {
    /// <summary>
    /// Matches the boxed runtime type exactly; any other type, such as decimal or a numeric string,
    /// returns yDefault rather than being converted. Example: a boxed (short)7 gives 7, while a
    /// boxed 7.0m gives yDefault. A ulong above long.MaxValue makes Convert.ToInt64 throw
    /// OverflowException, and a SqlTypes value that is Null throws SqlNullValueException from
    /// .Value.
    /// </summary>
    public static long ConvertAnyIntegerType(object yInput, long yDefault = 0)
    {
      if (yInput == null || yInput is DBNull)
        return yDefault;
      if (yInput is byte)
      {
        return Convert.ToInt64((byte) yInput);
      }
      if (yInput is short)
      {
        return Convert.ToInt64((short) yInput);
      }
      if (yInput is ushort)
      {
        return Convert.ToInt64((ushort) yInput);
      }
      if (yInput is int)
      {
        return Convert.ToInt64((int) yInput);
      }
      if (yInput is uint)
      {
        return Convert.ToInt64((uint) yInput);
      }
      if (yInput is long)
      {
        return (long) yInput;
      }
      if (yInput is ulong)
      {
        return Convert.ToInt64((ulong) yInput);
      }
      if (yInput is SqlByte)
        return (long) ((SqlByte) yInput).Value;
      if (yInput is SqlInt16)
        return (long) ((SqlInt16) yInput).Value;
      if (yInput is SqlInt32)
        return (long) ((SqlInt32) yInput).Value;
      return yInput is SqlInt64 ? ((SqlInt64) yInput).Value : yDefault;
    }

    public static string ConvertAnyTextType(object yInput, string yDefault = "")
    {
      if (yInput == null || yInput is DBNull)
        return yDefault;
      if (yInput is string)
        return (string) yInput;
      // A SqlString that is Null throws SqlNullValueException from .Value.
      if (yInput is SqlString)
        return ((SqlString) yInput).Value;
      // Other values fall back to ToString, so a number comes back as its text in the current
      // culture.
      return yInput.ToString();
    }

    public static string PELMETRAGetString(this SqlDataReader yRdr, int yFieldNr, string yDefault = "")
    {
      // GetString throws InvalidCastException when the column is not a string type;
      // PELMETRAGetStringConverted accepts mixed types.
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetString(yFieldNr);
    }

    public static string PELMETRAGetStringConverted(
      this SqlDataReader yReader,
      int yColNr,
      string yDefault = "")
    {
      object yInput = yReader[yColNr];
      return SqlDataReaderExtensions.ConvertAnyTextType(yInput, yDefault);
    }

    public static short PELMETRAGetInt16(this SqlDataReader yRdr, int yFieldNr, short yDefault = 0)
    {
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetInt16(yFieldNr);
    }

    public static int PELMETRAGetInt32(this SqlDataReader yRdr, int yFieldNr, int yDefault = 0)
    {
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetInt32(yFieldNr);
    }

    public static int PELMETRAGetInt32Converted(this SqlDataReader yReader, int yColNr, int yDefault = 0)
    {
      object yInput = yReader[yColNr];
      // The default is widened to long for the conversion, and the result is cast back to int.
      return (int) SqlDataReaderExtensions.ConvertAnyIntegerType(yInput, (long) yDefault);
    }

    public static long PELMETRAGetInt64(this SqlDataReader yRdr, int yFieldNr, long yDefault = 0)
    {
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetInt64(yFieldNr);
    }

    public static long PELMETRAGetInt64Converted(
      this SqlDataReader yReader,
      int yColNr,
      long yDefault = 0)
    {
      object yInput = yReader[yColNr];
      return SqlDataReaderExtensions.ConvertAnyIntegerType(yInput, yDefault);
    }

    public static XMLBoolean PELMETRAGetBool(this SqlDataReader yRdr, int yFieldNr)
    {
      // NotSet keeps a NULL column distinct from a stored false.
      return yRdr.IsDBNull(yFieldNr) ? XMLBoolean.NotSet : (!yRdr.GetBoolean(yFieldNr) ? XMLBoolean.False : XMLBoolean.True);
    }

    public static bool PELMETRAGetBoolConverted(this SqlDataReader yReader, int yColNr)
    {
      if (yReader.IsDBNull(yColNr))
        return false;
      object obj = yReader[yColNr];
      if (obj == null || obj is DBNull)
        return false;
      if (obj is bool)
        return (bool) obj;
      // Other types go through integer conversion, so any non-zero value is true, while an
      // unrecognised type such as a string yields the default 0 and so false. The column is read a
      // second time there.
      return obj is SqlBoolean ? ((SqlBoolean) obj).IsTrue : yReader.PELMETRAGetInt32Converted(yColNr) != 0;
    }

    public static bool PELMETRAGetBool(this SqlDataReader yRdr, int yFieldNr, bool yDefault)
    {
      // The default is used only for NULL; unlike the XMLBoolean overload, NULL and a stored value
      // cannot be told apart here.
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetBoolean(yFieldNr);
    }

    public static DateTime PELMETRAGetDateTime(this SqlDataReader yRdr, int yFieldNr)
    {
      // A NULL column returns DateTime.MinValue.
      return yRdr.PELMETRAGetDateTime(yFieldNr, DateTime.MinValue);
    }

    public static DateTime PELMETRAGetDateTime(this SqlDataReader yRdr, int yFieldNr, DateTime yDefault)
    {
      // Non-null values pass through DataHelpers.SqlToDateTime before they are returned.
      return yRdr.IsDBNull(yFieldNr) ? yDefault : DataHelpers.SqlToDateTime(yRdr.GetDateTime(yFieldNr));
    }

    public static Decimal PELMETRAGetDecimal(this SqlDataReader yRdr, int yFieldNr, Decimal yDefault = 0M)
    {
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetDecimal(yFieldNr);
    }

    public static double PELMETRAGetDouble(this SqlDataReader yRdr, int yFieldNr, double yDefault = 0.0)
    {
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetDouble(yFieldNr);
    }

    public static float PELMETRAGetFloat(this SqlDataReader yRdr, int yFieldNr, float yDefault = 0.0f)
    {
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetFloat(yFieldNr);
    }

    public static Guid PELMETRAGetGuid(this SqlDataReader yRdr, int yFieldNr)
    {
      // A NULL column returns Guid.Empty, so callers cannot tell it from a stored empty GUID.
      return yRdr.PELMETRAGetGuid(yFieldNr, Guid.Empty);
    }

    public static Guid PELMETRAGetGuid(this SqlDataReader yRdr, int yFieldNr, Guid yDefault)
    {
      return yRdr.IsDBNull(yFieldNr) ? yDefault : yRdr.GetGuid(yFieldNr);
    }
  }
}
