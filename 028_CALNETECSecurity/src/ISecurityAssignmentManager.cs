using System;

namespace CALNETEC.Security
{
    /// <summary>
    /// The assignment manager as one whole; callers reach its members through the class itself or
    /// through ISecurityAssignmentReader and ISecurityAssignmentWriter.
    /// </summary>
    interface ISecurityAssignmentManager
    {
    }
}
