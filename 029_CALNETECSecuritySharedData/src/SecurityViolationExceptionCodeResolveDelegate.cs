/*
 * Delegate that maps a numeric security-violation exception code to a string.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
  [Serializable]
  public delegate string SecurityViolationExceptionCodeResolveDelegate(uint yExceptionCode);
}
