/*
 * Password transport and persistence modes; Hashed256_5 and SHA256_5 share value 2.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
  [Serializable]
  public enum SecurityPasswortTransport
  {
    Plain      = 0,
    HashedSHA1 = 1,
    Hashed256_5= 2
  }

  [Serializable]
  public enum SecurityPasswortPersistMode
  {
    Default   = 0,
    SHA256_5  = 2
  }
}
