using System;

namespace CALNETEC.Security.Shared.Data
{
  [Serializable]
  public enum ResolveSessionIdentityResultType
  {
    Undefined      = 0,
    OK             = 1,
    /// <summary>
    /// Comment kept as written; it does not match the Respawned value below, which is a separate
    /// case.
    /// </summary>
    SessionUnknown = 2, // such a session does not exist or is spawned
    SessionRespawned=3,
    Error          = 99
  }
}
