/*
 * Declares the write operations for security assignments. They replace an item's assignments, set
 * or remove assignments under a session ID, update cached granted and denied rights for a class,
 * and create assignments for a new item from an old one.
 */
using System;

using CALNETEC.Environment.Data;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Security.Shared;
using CALNETEC.FRD.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.Admin.Users;

namespace CALNETEC.Security
{
    public interface ISecurityAssignmentWriter
    {
        /// <summary>
        /// Only this method takes an ExceptionListener, so callers can inspect recorded exceptions
        /// alongside the bool result.
        /// </summary>
        bool ReplaceAssignmentsForItem(Guid yItemID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments);
        bool SetAssignments(Guid ySessionID, params SecurityAssignment[] yAssignments);
        bool RemoveAssignments(Guid ySessionID, params Guid[] yAssignmentIDs);
        bool UpdateAssignmentCacheByClassID(long yGrantedRights, long yDeniedRights, Guid yClassID, Guid yIdentityID, Guid[] yDependendIdentityIDs);
        SecurityAssignment[] CreateAssignmentsForNewItemOfClass(Guid ySessionID, Guid yOldItemID, Guid yNewItemID);
    }
}
