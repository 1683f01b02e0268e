using System;
using CALNETEC.Common;
using CALNETEC.Common.Crypt;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.AppID;
using CALNETEC.Environment.Data.Controller;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.CmdLets;
using CALNETEC.Environment.Data.UserSettings.Dynamic;
using CALNETEC.Environment.UpdatePackages;
using CALNETEC.Environment.Configuration.Dynamic;
using CALNETEC.Environment.UserSettings.Dynamic;
using System.Security.Cryptography;
using CALNETEC.Environment.Data.Admin.Database;
using CALNETEC.Environment.Util;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Common.Log;
using CALNETEC.Infos;
using CALNETEC.Common.Infos;
using CALNETEC.Environment.Data.Logistic;
using CALNETEC.Environment.Statistic;
using CALNETEC.Environment.Admin.Logistic;
using CALNETEC.Environment.AssemblyManagementCore;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.CacheBase;
using CALNETEC.Environment.Admin.Controller;
using CALNETEC.Environment.Data.Security;

namespace CALNETEC.Environment.Admin.Configuration.Old
{
  public enum DynamicConfigSaveMode
  {
    FullSave,
    SaveOnlyChanged
  }
}
