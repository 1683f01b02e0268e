/*
 * Defines the provider contracts that security managers draw their services from. A base provider
 * exposes licence, session, assignment-transaction and function-right-definition managers plus a
 * mandant-name lookup. A child variant adds function-right and security managers, and a master
 * variant adds user and group management. An internal handler turns identity, function-right and
 * mandant IDs into display text.
 */
using System;
using System.Security;

using CALNETEC.Common.SQL;
using CALNETEC.Common.Exceptions;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data;
using CALNETEC.FRD.Data;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.Users;
using Newtonsoft.Json.Linq;



namespace CALNETEC.Security
{
    public interface IBaseSecurityManagerDataRetrieverProvider : ISecurityItemResolver
    {
        ILizenzManager LizenzManager { get; }
        ISessionManager SessionManager { get; }
        TransactionManager TransactionManagerAssignments { get; }
        IFunctionRightDefinitionManager FunctionRightDefinitionManager { get; }

        string LookupMandantName(Guid yMandantID, string yFallBack);

    }
    /// <summary>
    /// Repeating ISecurityItemResolver here and on the master interface adds nothing, since the
    /// base interface already inherits it.
    /// </summary>
    public interface IChildSecurityManagerDataRetrieverProvider : IBaseSecurityManagerDataRetrieverProvider, ISecurityItemResolver
    {
        IFunctionRightManager FunctionRightManager { get; }
        ISecurityManager SecurityManager { get; }

    }

    public interface IMasterSecurityManagerDataRetrieverProvider : IBaseSecurityManagerDataRetrieverProvider, ISecurityItemResolver
    {
        // HINWEIS: auch an 'ClassBasedSecurityManager' im UI als Instanz mittels Konstruktor-Injection übergeben !     

        IUserAndGroupManager UserAndGroupManager { get; }
    }

    /// <summary>
    /// Every lookup takes a fallback string, giving implementations a value to return when an ID
    /// yields no name.
    /// </summary>
    internal interface ISecurityAssignmentJLogGreaseUpHandler
    {
        string LookupIdentityDisplayNameAndType(Guid yIdentiyID, string yFallback);
        string LookupFunctionRightName(Guid yItemID, string yFallBack);
        string LookupMandantName(Guid yItemID, string yFallback);
    }
}
