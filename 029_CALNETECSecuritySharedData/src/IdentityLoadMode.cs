/*
 * Bit flags selecting which identities to load; UsersAndGroups is Users | Groups, 1 + 2 = 3.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
  [Flags]
  [Serializable]
  public enum IdentityLoadMode
  {
    Nothing           = 0,
    Users             = 1,
    Groups            = 2,
    UsersAndGroups    = 3,
    FetchAll          = 8,
    IncludeEveryOne   = 16,
    ExcludeEveryOne   = 32,
    LoadMember        = 64,
    LoadSubGroups     = 128
  }
}
