using System.Data.SqlClient;

using CALNETEC.Update.Shared;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Security.Shared;
using CALNETEC.Common.Environment;
using CALNETEC.Common.SQL;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;
using CALNETEC.Env;
using KsgAdmin.IOLib.Logger;
using CALNETEC.Common.Configurations;
using CALNETEC.Environment.Data.Session;
using CALNETEC.FRD.Data;
using CALNETEC.Environment.Data.ClassInstallation;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.ObjectInstallation;
using CALNETEC.Common.Collections;
using CALNETEC.FRD.TransitionModel;
using CALNETEC.FRD.Common.Shared;
using CALNETEC.Environment.Data.Admin.Mads;
using CALNETEC.Common.Extensions;
using CALNETEC.FRD.Data.Action.Deprecated;
using CALNETEC.FRD.Data.Preparation;


namespace CALNETEC.Security
{
}
