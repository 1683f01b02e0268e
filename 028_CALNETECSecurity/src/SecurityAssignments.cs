/*
 * Defines the callback signature used to announce changed security assignments.
 */
using System;
using CALNETEC.Common.Collections;
using CALNETEC.Common.Extensions;
using CALNETEC.Common.ObjectExtensions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Tools;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Env;
using CALNETEC.FRD.Data;
using CALNETEC.Security.Shared;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Security.Common.Exceptions;
using CALNETEC.Common.Log;
using CALNETEC.Environment.Data.ObjectInstallation;
using CALNETEC.FRD.Common.Shared;
using EDetail.BAM.Firmenmodell.Data;

namespace CALNETEC.Security
{
    /// <summary>
    /// Affected IDs arrive together as one array, so a receiver handles a batch in a single call.
    /// </summary>
    public delegate void SecurityAssignmentChanged(Guid[] yIds);
}
