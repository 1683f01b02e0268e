/*
 * Holds a node's children in insertion order, on top of CollectionBase, and finds a child whose
 * class ID or held object ID equals a given Guid.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Zusammenfassung für SecurityItemAccessNodeCollection.
	/// </summary>
	[Serializable]
	public class SecurityItemAccessNodeCollection : System.Collections.CollectionBase 
	{
		public void AddNode (SecurityItemAccessNode yNode) 
		{
			List.Add(yNode);
		}

		public bool ContainsObjectOrClassWithID (Guid yObjectID) 
		{
			return LookUpBySecurityObjectOrClassID(yObjectID)!=null;
		}

		public SecurityItemAccessNode LookUpBySecurityObjectOrClassID (Guid yObjectID)
		{
			foreach (SecurityItemAccessNode item in this) 
			{				
				// Returns the first match. The class ID is tested before the object ID, so an ID
				// equal to a child's class ID matches that child whether or not it holds an
				// object.
				if (item.ObjectClass.ID==yObjectID || (item.HasObject && item.Object.ID==yObjectID) ) 
				{
					return item;
				}
			}
			return null;
		}
	}
}
