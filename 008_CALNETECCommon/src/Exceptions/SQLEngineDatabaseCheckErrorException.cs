/*
 * EngineException that also carries the name of the database whose check failed, set once and
 * read-only.
 */
using System;

namespace CALNETEC.Common.Exceptions
{
  [Serializable]
  public class SQLEngineDatabaseCheckErrorException : EngineException
  {
    private String _databaseName;

    public SQLEngineDatabaseCheckErrorException(String yDataBase, String yMessage)
      : base(yMessage)
    {
      _databaseName = yDataBase;
    }

    public String DatabaseName => _databaseName;
  }
}
