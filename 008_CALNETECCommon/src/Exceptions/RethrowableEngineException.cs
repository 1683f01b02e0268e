/*
 * Serializable EngineException subtype with the three usual constructors, each passing straight to
 * the base class; it adds no state.
 */
using System;

namespace CALNETEC.Common.Exceptions
{
  [Serializable]
  public class RethrowableEngineException : EngineException
  {
    public RethrowableEngineException(string yMessage, System.Exception yInnerException) : base(yMessage, yInnerException) { }
    public RethrowableEngineException(string yMessage) : base(yMessage) { }
    public RethrowableEngineException() { }
  }
}
