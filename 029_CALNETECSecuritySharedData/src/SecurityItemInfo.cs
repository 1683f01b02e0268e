/*
 * Bundles an item's ID and class ID, an info access node tree and the related identities. It then
 * computes which identities are relevant to a given identity and what rights that identity
 * inherits. Identity lookups go only through RelatedIdentities: an ID not in that array
 * contributes only itself. The dependency walk follows users to their groups and groups to parent
 * and subgroups, with a visited list to stop cycles.
 */
using System;
using CALNETEC.Common.Infos;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Zusammenfassung für SecurityItemInfo.
	/// </summary>
	[Serializable]
	public class SecurityItemInfo 
	{
		private Guid _itemID=Guid.Empty;
		private Guid _itemClassID=Guid.Empty;
		private SecurityIdentity[] _relatedIdentities=new SecurityIdentity[]{};
		public SecurityItemInfo (Guid yItemID, Guid yItemClassID, SecurityItemInfoAccessNode yAccessNode, SecurityIdentity[] yIdentities) 
		{
			_itemID=yItemID;
			_itemClassID=yItemClassID;			
			_relatedIdentities=yIdentities;
			_accessNode=yAccessNode;
		}

		public Guid ItemID 
		{
			get 
			{
				return _itemID;
			}
		}

		public Guid ItemClassID 
		{
			get 
			{
				return _itemClassID;
			}
		}

		public SecurityIdentity[] RelatedIdentities 
		{
			get 
			{
				return _relatedIdentities;
			}

			set 
			{
				_relatedIdentities=value;
			}
		}

		public SecurityItemInfoAccessNode AccessNode 
		{
			get 
			{
				return _accessNode;
			}
		}

		private SecurityItemInfoAccessNode _accessNode=null;
		
		/// <summary>
		/// Gives null when the ID is not among the related identities.
		/// </summary>
		public SecurityIdentity GetIdentity (Guid yIdentityID) 
		{
			foreach (SecurityIdentity item in _relatedIdentities) 
			{
				if (item.ID==yIdentityID) 
				{
					return item;
				}
			}
			return null;
		}
		
		private bool _isInInitialGrantAllState=false;
		
				
		public bool IsInInitialGrantAllState 
		{
			get 
			{
				return _isInInitialGrantAllState;
			}
			set 
			{
				_isInInitialGrantAllState=value;
			}
		}

		public  Guid[] GetRelevantDependendIdentityIDs (Guid yIdentityID, bool yEnsureEveryOne) 
		{
			return GetRelevantDependendIdentityIDs(yIdentityID, yEnsureEveryOne, new System.Collections.ArrayList());
		}

		private Guid[] GetRelevantDependendIdentityIDs (Guid yIdentityID, bool yEnsureEveryOne, System.Collections.ArrayList yVisited) 
		{
			// A shared visited list makes each identity contribute once and keeps group cycles
			// from recursing forever. A revisit returns an empty array.
			if (yVisited.Contains(yIdentityID)) 
			{
				return new Guid[]{};
			}
			yVisited.Add(yIdentityID);
			System.Collections.ArrayList list=new System.Collections.ArrayList();
			list.Add(yIdentityID);
			
			SecurityIdentity searchedIdentity=GetIdentity (yIdentityID);
			// At most one of these casts succeeds. For an unknown or other identity, neither does,
			// and only the ID itself and possibly Everyone are returned.
			User user=searchedIdentity as User;
			Group group=searchedIdentity as Group;

			//Groupe
			if (user != null) 
			{
				foreach (GroupData item in user.MemberOf) 
				{
					list.AddRange(GetRelevantDependendIdentityIDs(item.ID, yEnsureEveryOne, yVisited));
				}
			}
			if (group != null) 
			{
				//Parent
				if (group.ParentID != Guid.Empty) 
				{
					list.AddRange(GetRelevantDependendIdentityIDs(group.ParentID, yEnsureEveryOne, yVisited));
				}

				//Subs
				foreach (GroupData item in group.SubGroupData) 
				{
					list.AddRange(GetRelevantDependendIdentityIDs(item.ID, yEnsureEveryOne, yVisited));
				}
			}

			// Each recursive call appends Everyone to its own list when it is missing, so the
			// combined array can contain that ID more than once. For user U in group G with parent
			// P, the result is U, G, P, then Everyone from P's call.
			if (yEnsureEveryOne && !list.Contains(SecurityPrinciples.Everyone.ID)) 
			{
				list.Add(SecurityPrinciples.Everyone.ID);
			}
			return list.ToArray(typeof(System.Guid)) as Guid[];
		}

		public SecurityNodeAcessRights GetInheritedRightsFor (SecurityItemInfoAccessNode yNode, Guid yIdentityID, bool yEnsureEveryOne) 
		{
			//Direct rights from Parent CompleteNode
			SecurityNodeAcessRights retVals=SecurityNodeAcessRights.FromRights(RightsType.Nothing, RightsType.Nothing);
			// The identity's own ID is first in this array and is skipped in the first loop. Only
			// its groups and related identities feed the directly combined rights.
			Guid[] identityIDs=GetRelevantDependendIdentityIDs(yIdentityID, yEnsureEveryOne);
			foreach (Guid item in identityIDs) 
			{
				if (item != yIdentityID) 
				{
					retVals=retVals.CombineFlatMaximal(yNode.GetEffectiveRightsFor(item));
				}
			}
			
			//combined from parent Parent
			//DoNotInherit and isoutstanding
			bool rightIsInherited=!yNode.ObjectClass.IsOutstanding;
			if (rightIsInherited) 
			{
				SecurityNodeAcessRights royalRights=SecurityNodeAcessRights.FromRights(RightsType.Nothing, RightsType.Nothing);
				foreach (Guid item in identityIDs) 
				{
					royalRights=royalRights.CombineFlatMaximal(yNode.GetEffectiveRightsFor(item));
				}
				if ((royalRights.GrantedAccessRights & RightsType.DoNotInherit)==RightsType.DoNotInherit) 
				{
					rightIsInherited=false;
				}
			}
			if (rightIsInherited) 
			{
				// The node's inherited rights are fetched for the identity alone, not for its
				// groups, and combined as parent rights.
				retVals=retVals.CombineInheritedAsParent(yNode.GetInheritedRightsFor(yIdentityID));
			}

			return retVals;
		}
		

		/// <summary>
		/// Returns IDs in the order of RelatedIdentities, with duplicates kept.
		/// </summary>
		public Guid[] GetRelatedIdentityIDs () 
		{
			System.Collections.ArrayList arr=new System.Collections.ArrayList();
			foreach (SecurityIdentity item in RelatedIdentities) 
			{
				arr.Add(item.ID);
			}
			return arr.ToArray(typeof(System.Guid)) as Guid[];
		}
	}
}
