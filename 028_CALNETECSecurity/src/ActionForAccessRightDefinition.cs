using System.Data.SqlClient;

using CALNETEC.Update.Shared;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Security.Shared;
using CALNETEC.Common.SQL;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.FRD.Data;
using CALNETEC.Environment.Data.Admin.Licensing;


namespace CALNETEC.Security
{
}
