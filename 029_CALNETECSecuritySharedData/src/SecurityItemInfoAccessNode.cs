/*
 * Mirrors a SecurityItemAccessNode tree as info nodes that hold per-identity SecurityAssignment
 * lists, and computes rights for one identity from those lists. Effective rights for an identity
 * combine its direct assignments on a node with what it inherits from parent info nodes. The
 * assignment array is never changed in place; every change builds a new array. Because of this,
 * the reference saved by BeginEdit stays a true snapshot that CancelEdit can restore and EndEdit
 * discards.
 */
using System;
using CALNETEC.Common.Infos;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Zusammenfassung für SecurityItemInfoAccesNode.
	/// </summary>
	[Serializable]
	public class SecurityItemInfoAccessNode : SecurityItemAccessNode,System.ComponentModel.IEditableObject 
	{
		public static SecurityItemInfoAccessNode CreateFromAccessNodeAndReturnRootNode (SecurityItemAccessNode yAccessNode) 
		{
			// Always copies from the root of the source tree, whatever node is passed, and returns
			// the new root.
			SecurityItemAccessNode rootAccessNode=yAccessNode.RootNode;
			SecurityItemInfoAccessNode retVal=new SecurityItemInfoAccessNode();							
			retVal.ImportFlat(rootAccessNode);			
			FillAndFillSubs(retVal, rootAccessNode);
			return retVal;
		}

		private static void FillAndFillSubs (SecurityItemInfoAccessNode yInfoNode , SecurityItemAccessNode yNode) 
		{
			// Copies each child flat, links it under the new parent and recurses, so the info tree
			// has the same shape and node IDs as the source.
			foreach (SecurityItemAccessNode item in yNode.Childs) 
			{
				SecurityItemInfoAccessNode infoLayerNode=new SecurityItemInfoAccessNode();				
				infoLayerNode.ImportFlat(item);
				yInfoNode.AddChildNode(infoLayerNode);
				infoLayerNode.SetParent(yInfoNode);
				FillAndFillSubs(infoLayerNode, item);
			}
		}
		
		public SecurityNodeAcessRights GetEffectiveRightsFor (Guid ySecurityIdentityID) 
		{
			// Combines the inherited rights from ancestors with this node's direct rights for the
			// identity, through CombineInherited.
			return SecurityNodeAcessRights.CombineInherited(GetInheritedRightsFor(ySecurityIdentityID), GetDirectRightsFor (ySecurityIdentityID));
		}

		public SecurityNodeAcessRights GetInheritedRightsFor (Guid ySecurityIdentity) 
		{
			SecurityItemInfoAccessNode parentInfoNode=this.Parent as SecurityItemInfoAccessNode;
			
			// Uses the base InheritParentRights, which looks at this node's AccessRights rather
			// than its assignments. The recursion stops at the root or at a node that does not
			// inherit.
			if (parentInfoNode != null && InheritParentRights) 
			{
				return parentInfoNode.GetEffectiveRightsFor(ySecurityIdentity);
			}
			else 
			{
				//smallest value for combining with SecurityNodeAccessRights.Combined(.)
				return SecurityNodeAcessRights.FromRights(RightsType.Nothing, RightsType.Nothing);
			}
		}

		public SecurityNodeAcessRights GetDirectRightsFor (Guid ySecurityIdentityID) 
		{
			// The admin user and the Administrators principal get VOLLESROHR on every node,
			// whatever assignments exist.
			if (ySecurityIdentityID == User.AdminUserID 
				|| ySecurityIdentityID == SecurityPrinciples.Administrators.ID) 
			{
				return SecurityNodeAcessRights.VOLLESROHR;
			}

			//Smallest vlaue;
			SecurityNodeAcessRights retVal=SecurityNodeAcessRights.FromRights ( RightsType.Nothing, RightsType.Nothing);
			// Several assignments for the same identity are merged with CombineFlatMaximal.
			foreach (SecurityAssignment item in _assignments) 
			{
				if (item.IdentityID==ySecurityIdentityID) 
				{
					retVal=retVal.CombineFlatMaximal(SecurityNodeAcessRights.FromRights(item.GrantedRights, item.DeniedRights));
				}
			}
			return retVal;
		}

		public SecurityItemInfoAccessNode ParentInfoNode 
		{
			get 
			{
				return this.Parent as SecurityItemInfoAccessNode;
			}
		}
		
		private SecurityAssignment[] _assignments=new SecurityAssignment[]{};
		
		public SecurityAssignment[] Assignments 
		{
			get 
			{
				return _assignments;
			}
		}

		public void ClearAssignments () 
		{
			_assignments=new SecurityAssignment[]{};
		}

		public void AddAssignments(params SecurityAssignment[] yAssignments) 
		{
			// Appends into a new array so that a snapshot taken by BeginEdit is untouched. During
			// an edit, newly added assignments are put into edit mode too, so EndEdit, which walks
			// the current array, ends them.
			System.Collections.ArrayList arr=new System.Collections.ArrayList(_assignments);			
			foreach (SecurityAssignment item in yAssignments) 
			{
				arr.Add(item);
				if (this.InEditMode && !item.InEditMode) 
				{
					item.BeginEdit();
				}
			}
			_assignments=arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
		}
		
		public SecurityAssignment[] GetAssignmentsForIdentityInCurrentNode(Guid yIdentityID) 
		{
			System.Collections.ArrayList arr=new System.Collections.ArrayList();
			foreach (SecurityAssignment item in this.Assignments) 
			{
				if (item.IdentityID==yIdentityID) 
				{
					arr.Add(item);					
				}
			}
			return arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
		}

		public SecurityAssignment[] GetAssignmentsForIdentityInAllNodes(Guid yIdentityID) 
		{
			System.Collections.ArrayList arr=new System.Collections.ArrayList();
			arr.AddRange(GetAssignmentsForIdentityInCurrentNode(yIdentityID));
			foreach (SecurityItemInfoAccessNode item in Childs) 
			{
				arr.AddRange(item.GetAssignmentsForIdentityInAllNodes(yIdentityID));
			}
			return arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
		}

		public SecurityAssignment[] GetAssignmentsForItemWithClassInCurrentNode(Guid yItemID, Guid yItemClassID) 
		{
			// An empty item ID stands for the class itself, matching how EnsureAssignment stores
			// class-level assignments.
			Guid searchedID=yItemID;
			if (searchedID==Guid.Empty) 
			{
				searchedID=yItemClassID;
			}
			System.Collections.ArrayList arr=new System.Collections.ArrayList();
			foreach (SecurityAssignment item in this.Assignments) 
			{
				// Unlike FindAssignment, this also requires the class ID to match.
				if (item.ItemID==searchedID && item.ClassID==yItemClassID) 
				{
					arr.Add(item);					
				}
			}
			return arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
		}

		public SecurityAssignment[] GetAssignmentsForItemWithClassInAllNodes (Guid yItemID, Guid yItemClassID) 
		{
			System.Collections.ArrayList arr=new System.Collections.ArrayList();
			arr.AddRange(GetAssignmentsForItemWithClassInCurrentNode(yItemID, yItemClassID));
			foreach (SecurityItemInfoAccessNode item in Childs) 
			{
				arr.AddRange(item.GetAssignmentsForItemWithClassInAllNodes(yItemID, yItemClassID));
			}
			return arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
		}

		public SecurityAssignment FindAssignment (Guid yIdentityID) 
		{
			Guid nodeObjID=Guid.Empty;
			Guid nodeClassID=Guid.Empty;
			// A class node has no object, so the class ID is used as the item ID.
			if (HasObject) 
			{
				nodeObjID=Object.ID;
			}
			nodeClassID=ObjectClass.ID;
			return FindAssignment (nodeObjID, nodeClassID, yIdentityID);
		}

		public SecurityAssignment FindAssignment (Guid yItemID, Guid yItemClassID, Guid yIdentityID) 
		{
			SecurityAssignment retVal=null;

			Guid searchedItemID=yItemID;
			if (searchedItemID==Guid.Empty) 
			{
				searchedItemID=yItemClassID;
			}

			System.Collections.ArrayList trashArrayList=new System.Collections.ArrayList();
			
			foreach (SecurityAssignment item in _assignments) 
			{			
				// Matches on identity and item ID only; the class ID is used just as the fallback
				// item ID.
				if (item.IdentityID==yIdentityID && item.ItemID==searchedItemID) 
				{
					if (retVal==null) 
					{
						retVal=item;
					}
					else 
					{//die folgenden zuweisungen im trash sammeln
						trashArrayList.Add(item);
					}
				}
			}
			//remove trash
			if (trashArrayList.Count>0) 
			{
				// Rebuilds the array instead of changing it in place, so an edit snapshot still
				// holds the duplicates.
				System.Collections.ArrayList arr=new System.Collections.ArrayList(_assignments);
				foreach (SecurityAssignment item in trashArrayList) 
				{
					arr.Remove(item);
				}				
				_assignments=arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
			}

			return retVal;
		}

		public SecurityAssignment EnsureAssignment (Guid yIdentityID) 
		{
			Guid nodeObjID=Guid.Empty;
			Guid nodeClassID=Guid.Empty;
			if (HasObject) 
			{
				nodeObjID=Object.ID;
			}
			nodeClassID=ObjectClass.ID;
			return EnsureAssignment (nodeObjID, nodeClassID, yIdentityID);
		}

		public void EnsureAssignmentWithRights (Guid yIdentityID, SecurityNodeAcessRights yAccessRights) 
		{
			SecurityAssignment assignment=EnsureAssignment(yIdentityID);
			assignment.SetAccessRights(yAccessRights);
		}

		public void EnsureAssignmentWithRights (Guid yItemID, Guid yItemClassID, Guid yIdentityID, SecurityNodeAcessRights yAccessRights) 
		{
			SecurityAssignment assignment=EnsureAssignment(yItemID, yItemClassID, yIdentityID);
			assignment.SetAccessRights(yAccessRights);
		}

		public SecurityAssignment EnsureAssignment (Guid yItemID, Guid yItemClassID, Guid yIdentityID) 
		{
			// Reuses an existing assignment, which also removes duplicates through FindAssignment,
			// before creating a new one.
			SecurityAssignment retVal=this.FindAssignment(yItemID, yItemClassID, yIdentityID);
			if (retVal ==null) 
			{
				Guid ItemID=yItemID;
				if (ItemID==Guid.Empty) 
				{
					ItemID=yItemClassID;
				}
				retVal=SecurityAssignment.NewAssignment();
				retVal.IdentityID=yIdentityID;
				retVal.ItemID=ItemID;
				retVal.ClassID=yItemClassID;
				// A new assignment made during an edit enters edit mode as well. CancelEdit drops
				// it because the restored snapshot never held it.
				if (this.InEditMode && !retVal.InEditMode) 
				{
					retVal.BeginEdit();
				}
				System.Collections.ArrayList arr=new System.Collections.ArrayList(_assignments);
				arr.Add(retVal);
				_assignments=arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
			}
			return retVal;			
		}
		
		public bool ContainsAssignmentsForItemAndIdentity (Guid yIdentityID, Guid yItemID) 
		{	
			foreach (SecurityAssignment assignment in _assignments) 
			{
				// Compares the stored item ID directly, with no class fallback, so a class-level
				// assignment is found by passing the class ID.
				if (assignment.IdentityID==yIdentityID && assignment.ItemID==yItemID) 
				{
					return true;
				}
			}
			return false;
		}

		public void RemoveAssignmentsForItemAndIdentity (Guid yIdentityID, Guid yItemID) 
		{
			System.Collections.ArrayList arr=new System.Collections.ArrayList();
			foreach (SecurityAssignment item in _assignments) 
			{
				//beibehalten 
				if (!(item.IdentityID==yIdentityID && item.ItemID==yItemID)) 
				{
					arr.Add(item);
				}
			}
			_assignments=arr.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
		}
		#region IEditableObject Member
		public bool InEditMode 
		{
			get 
			{
				// Edit mode is defined by the presence of the snapshot, so BeginEdit and EndEdit
				// or CancelEdit must pair up.
				return _oldAssignments!=null;
			}
		}

		public void EndEdit() {
			if (this.InEditMode) 
			{
				// Ends editing on the assignments now in the array. Any that were removed during
				// the edit are not ended here.
				foreach (SecurityAssignment item in _assignments) 
				{
					item.EndEdit();
				}
				_oldAssignments=null;
			}
		}

		/// <summary>
		/// Restores the array saved at BeginEdit, then cancels each restored assignment; the
		/// snapshot is cleared, so the node leaves edit mode afterwards.
		/// </summary>
		public void CancelEdit() {
			if (this.InEditMode) 
			{
				_assignments=_oldAssignments;
				foreach (SecurityAssignment item in _assignments) 
				{
					item.CancelEdit();
				}
				_oldAssignments=null;
			}
		}

		private SecurityAssignment[] _oldAssignments=null;

		public void BeginEdit() {
			if (!this.InEditMode) 
			{
				// Puts each current assignment in edit mode and then keeps a reference to the
				// array. Because changes replace the array, that reference keeps the pre-edit set.
				foreach (SecurityAssignment item in _assignments) 
				{
					item.BeginEdit();
				}
				_oldAssignments=_assignments;
			}
		}

		#endregion
	}
}
