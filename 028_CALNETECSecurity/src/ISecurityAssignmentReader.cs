/*
 * Declares the lookups that return SecurityAssignment arrays filtered by item IDs, by a class and
 * identity IDs, by identity IDs, or by items and identities together.
 */
using System;

using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Security.Shared;
using CALNETEC.Security.Shared.Data;
using CALNETEC.FRD.Data;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Environment.Data.Session;

namespace CALNETEC.Security
{
    public interface ISecurityAssignmentReader
    {
        SecurityAssignment[] GetAssignmentsForItems(params Guid[] yItemIDs);
        SecurityAssignment[] GetAssignmentsForItemsOfClassAndIdentity(Guid yClassID, params Guid[] yIdentityID);
        SecurityAssignment[] GetAssignmentsForIdentities(params Guid[] yIdentityIDs);
        /// <summary>
        /// Both ID sets here are plain arrays rather than params, so callers must build each array
        /// explicitly.
        /// </summary>
        SecurityAssignment[] GetAssignmentsForItemAndIdentity(Guid[] yItemIDs, Guid[] yIdentityIDs);
    }
}
