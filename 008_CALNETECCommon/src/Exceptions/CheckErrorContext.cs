/*
 * Holds a Hashtable of named values and reads them back typed. A missing key, a null value or a
 * value of another type yields a default instead of an exception, because the generic readers
 * catch any failed cast.
 */
using System;
using System.Collections;

namespace CALNETEC.Common.Exceptions
{
  [Serializable]
  public class CheckErrorContext
  {
    private Hashtable _htvalues = new Hashtable();

    /// <summary>
    /// The caller's table is stored by reference, not copied, so later changes to it show through
    /// here.
    /// </summary>
    public CheckErrorContext(Hashtable yHTValues)
    {
      _htvalues = yHTValues;
    }

    public CheckErrorContext()
    {
    }

    public Hashtable HTValues { get => _htvalues; set => _htvalues = value; }

    public bool ContainsKey(string yName)
    {
      return HTValues.ContainsKey(yName);
    }

    public T ValueAs<T>(string yName)
    {
      if (HTValues.ContainsKey(yName))
      {
        if (HTValues[yName] == null)
        {
          return default;
        }

        try
        {
          // The cast unboxes exactly, so a boxed int read as long throws InvalidCastException, and
          // the empty catch turns that into the default.
          T result = (T)HTValues[yName];
          if (result != null)
            return result;
          else
            return default;
        }
        catch
        {
        }
      }
      return default;
    }

    public T ValueAs<T>(string yName, T yDefault)
    {
      if (HTValues.ContainsKey(yName))
      {
        if (HTValues[yName] == null)
        {
          return yDefault;
        }

        try
        {
          T result = (T)HTValues[yName];
          if (result != null)
            return result;
          else
            return yDefault;
        }
        catch
        {
        }
      }
      return yDefault;
    }

    public Guid ValueAsID(string yName)
    {
      // Checks the type up front instead of catching a failed cast, so a non-Guid value gives
      // Guid.Empty.
      if (HTValues.ContainsKey(yName) && HTValues[yName] is Guid)
        return (Guid)HTValues[yName];
      return Guid.Empty;
    }

    public string ValueAsString(string yName)
    {
      if (HTValues.ContainsKey(yName) && HTValues[yName] is string)
        return (string)HTValues[yName];
      return String.Empty;
    }
  }
}
