/*
 * Chooses between saving a whole dynamic configuration and saving only the changed parts. FullSave
 * is the first member, so it gets value 0 and is the value of any uninitialized field.
 */
using System;
using CALNETEC.Common;
using static CALNETEC.Common.Crypt;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.UpdatePackages;
using System.Security.Cryptography;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos;
using CALNETEC.Common.Infos;
using CALNETEC.Environment.Data.Session;

namespace CALNETEC.Environment.Admin.Configuration.Old
{
  public enum DynamicConfigSaveMode
  {
    FullSave,
    SaveOnlyChanged
  }
}
