/*
 * Declares the full security contract. It joins three identity and item-resolving interfaces and
 * adds checks for function, login and administrator rights, reading and writing of security
 * assignments, per-class outstanding rights, access-node completion, item infos, mandant listing
 * and licence checks. Most members take a session ID and an ExceptionListener. The plain rights
 * checks take an identity ID directly instead.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.FRD.Data;

namespace CALNETEC.Security.Shared.Data
{
  public interface ISecurityManager : ISecurityIdentityManager, ISecurityIdentityReader, ISecurityItemResolver
  {
    bool IsDirectResponsibleForNode( SecurityItemAccessNode yNode );
    bool IsDirectResponsibleForClass( Guid ySecurityObjectClassID );

    Guid GetSessionUserID(Guid ySessionID, ExceptionListener yListener);

    bool IsFunctionGranted( FunctionRightDefinition yFRD, Guid yIdentityID );
    /// <summary>
    /// Two overloads: this one takes the mandant as a MandantenInfo, the next as its ID. Both also
    /// take the identity and the layer the login comes through.
    /// </summary>
    bool IsLoginGranted( MandantenInfo yMandantenInfo, Guid yIdentityID, SecurityLayerType yLayerType );
    bool IsLoginGranted( Guid yMandantenID, Guid yIdentityID, SecurityLayerType yTransportLayer );
    bool HasSupervisorRightOrIsSupervisor( Guid yIdentityID );
    bool HasAdministratorRights( Guid yIdentityID );
    bool HasSessionAdministratorRights(Guid ySessionID);

    bool SetOutstandingClassRights(Guid ySessionID, Guid yClassID, Guid yIdentityID, SecurityNodeAcessRights yAccessRights, ExceptionListener yListener);
    /// <summary>
    /// This overload names the identity explicitly; the next one leaves it out and has only the
    /// class and the session.
    /// </summary>
    SecurityNodeAcessRights GetOutstandingClassRights(Guid yClassID, Guid yIdentity, Guid ySessionID, ExceptionListener yListener);
    SecurityNodeAcessRights GetOutstandingClassRights(Guid yClassID, Guid ySessionID, ExceptionListener yListener);


    bool IsMaster { get; }
    /// <summary>
    /// The params arrays let callers pass any number of IDs, including none. The four Remove
    /// methods differ only in what the IDs name: assignments, identities, items, or classes of
    /// items.
    /// </summary>
    bool RemoveAssignments( Guid ySessionID, ExceptionListener yListener, params Guid[] yAssignmentIDs );
    bool RemoveAssignmentsForIdentities(Guid ySessionID, ExceptionListener yListener, params Guid[] yIdentityIDs);
    bool RemoveAssignmentsForItems(Guid ySessionID, ExceptionListener yListener, params Guid[] yItemIDs);
    bool RemoveAssignmentsForItemsOfClasses(Guid ySessionID, ExceptionListener yListener, params Guid[] yClassIds);
    /// <summary>
    /// Completion is asked for either by session, here, or by an explicit identity ID in the next
    /// overload.
    /// </summary>
    SecurityItemAccessNode CompleteAccessNodesForSession(SecurityItemAccessNode yNodeToComplete, Guid ySessionID, ExceptionListener yListener);
    SecurityItemAccessNode CompleteAccessNodes( SecurityItemAccessNode yNodeToComplete, Guid ySecurityIdentityID, ExceptionListener yListener );
    SecurityNodeAcessRights GetDirectAccessRights( SecurityItemAccessNode yNode, Guid ySecurityIdentityID, ExceptionListener yListener);
    SecurityItemInfoAccessNode CompleteAccessNodesForInfo(Guid ySessionID, SecurityItemInfoAccessNode yNodeToComplete, ExceptionListener yListener);
    SecurityItemInfo LoadItemInfo(Guid ySessionID, Guid yItemID, Guid yItemClassID, SecurityItemAccessNode yAccessNode, ExceptionListener yListener);
    bool SaveItemInfo(Guid ySessionID, SecurityItemInfo yItemInfo, ExceptionListener yListener);

    MandantenInfo[] GetAvailableMandanten(string yLanguageCulture);
    /// <summary>
    /// Same signature as ISecurityRelevantLizenzProvider.HasAnyLizenz, so one implementing method
    /// can satisfy both, though this interface does not inherit that one.
    /// </summary>
    bool HasAnyLizenz(Guid[] yNeededLizenzIDs);

    int GetAssignmentCountOfSecurityIdentity(Guid ySessionID, Guid yIdentityID, ExceptionListener yListener);
    /// <summary>
    /// Offset and count select a window of the identity's assignments rather than the whole set.
    /// </summary>
    SecurityAssignment[] GetAssignmentsOfSecurityIdentity(Guid ySessionID, Guid yIdentityID, int yOffset, int yCount, ExceptionListener yListener);
    bool WriteSecurityAssignments(Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments);
    /// <summary>
    /// Takes both the item ID and its class ID, along with the replacement assignments as a params
    /// array.
    /// </summary>
    bool ReplaceAssignmentsForItem(Guid yItemID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments);

    bool ReplaceAssignmentsForIdentityAndOutstandingClass(Guid yIdentityID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments);
    SecurityAssignment[] GetResolvedAssignmentsOfSecurityIdentity(Guid ySessionID, Guid yIdentityID, int yOffset, int yCount, ExceptionListener yListener);

    bool IsUserAllowedToUseMandant(Guid yUserId, Guid yMandantId, SecurityLayerType yLayerType);

    bool IsInitialGrantAllState(ExceptionListener yListener);

    /// <summary>
    /// Load takes the whole SecurityIdentity, while the matching Save takes only its ID together
    /// with the edited row collection; the mandant-login pair below follows the same shape.
    /// </summary>
    SecurityControlRowDataCollection LoadRowCollectionForFunctionRightsOfIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener);
    bool SaveRowCollectionForFunctionRightsOfIdentity(Guid ySessionID, Guid yIdentityID, SecurityControlRowDataCollection yRowDatas, ExceptionListener yListener);
    SecurityControlRowDataCollection LoadRowCollectionForMandantLoginRightsOfIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener);
    bool SaveRowCollectionForMandantLoginRightsOfIdentity(Guid ySessionID, Guid yIdentityID, SecurityControlRowDataCollection yRowDatas, ExceptionListener yListener);

    bool EnsureInheritedSecurity(Guid ySessionID, SecurityItemAccessNode yNode, ExceptionListener yListener);

    bool PerformExclusiveSecurityLock(Guid ySessionID, SecurityItemAccessNode yNode, ExceptionListener yListener);
  }
}
