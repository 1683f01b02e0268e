/*
 * Builds and queries a tree of access nodes that follows the security class hierarchy. Each node
 * is either a class node, with a class and no object, or an object node, which holds a
 * SecurityObject. Objects are added through the root, which walks down class by class and creates
 * missing intermediate class nodes. Effective rights are found by combining each node's own rights
 * with those of its ancestors, unless inheritance is cut off. Searches first climb to the root and
 * then walk the whole tree depth first, so a call from any node gives the same result.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Zusammenfassung für SecurityItemAccessNode.
	/// </summary>
	[Serializable]
	public class SecurityItemAccessNode 
	{
		/// <summary>
		/// Selects which ID InternFindNodeBySpecificID compares: the node's own ID, the held
		/// object's ID, the class ID on object-less nodes only, or the class ID on any node.
		/// </summary>
		private enum FindNodeType 
		{ 
			NodeID=0,
			ItemID=NodeID+1,
			ClassIDInClassNode=ItemID+1,
			ClassIDInObjectNode=ClassIDInClassNode+1
		};

		/// <summary>
		/// Each new node gets a fresh ID, and ImportFlat overwrites it, so a copied tree keeps the
		/// source node IDs and FindNodeByHisID finds matching nodes in both trees.
		/// </summary>
		private Guid _id  = Guid.NewGuid();
		private SecurityObject _securityObject = null;
		private SecurityObjectClass _securityObjectClass = null;
		private SecurityNodeAcessRights _accessRights=new SecurityNodeAcessRights();
		private SecurityItemAccessNodeCollection _childs=new SecurityItemAccessNodeCollection();
		private SecurityItemAccessNode _parent=null;
		/// <summary>
		/// Set by SetAccessRights and SetFilled and cleared by SetNotFilled. Within this class it
		/// is only read back through Filled.
		/// </summary>
		bool _filled=false;

		protected SecurityItemAccessNode() 
		{
		}

		public static SecurityItemAccessNode NewRootNode() 
		{
			return NewClassNode (SecurityObjectClasses.SecurityRoot);
		}

		public static SecurityItemAccessNode CreateObjectNode (SecurityObject yObject) 
		{
			// Builds the class chain for the object's parent class and attaches the object below
			// it. The object node is returned, so its RootNode reaches the top of the new chain.
			return CreateClassNode(yObject.Class.ParentClass).AddChildObject(yObject);
		}

		public static SecurityItemAccessNode CreateObjectsNode (params SecurityObject[] yObjects) 
		{
			// Every object is routed from one fresh root. Objects whose class cannot be placed
			// make AddObject return false, that result is ignored, and the object is left out.
			SecurityItemAccessNode rootNode=SecurityItemAccessNode.NewRootNode();
			foreach (SecurityObject arg in yObjects) 
			{
				rootNode.AddObject(arg);
			}
			return rootNode;
		}

		public static SecurityItemAccessNode CreateClassNode (SecurityObjectClass yClass) 
		{
			// Builds the chain upward and returns the bottom node. For class C with parent B,
			// whose parent is SecurityRoot, nodes C, then B holding C, then a root holding B are
			// created, and C is returned.
			SecurityItemAccessNode atRealClassNode=NewClassNode(yClass);			
			SecurityObjectClass currentClass=yClass;
			SecurityItemAccessNode oldClassNode=atRealClassNode;
			while (currentClass != SecurityObjectClasses.SecurityRoot && currentClass != null) 
			{
				currentClass=currentClass.ParentClass;
				SecurityItemAccessNode newClassNode=NewClassNode(currentClass);
				newClassNode.AddChildNode(oldClassNode);
				oldClassNode=newClassNode;
			}			
			return atRealClassNode;
		}

		private static SecurityItemAccessNode NewClassNode (SecurityObjectClass yClass) 
		{
			SecurityItemAccessNode rootNode=new SecurityItemAccessNode();
			rootNode._securityObjectClass=yClass;
			return rootNode;
		}
		
		#region properties
		public Guid ID 
		{
			get 
			{
				return _id;
			}
		}
		
		public SecurityObject Object 
		{
			get 
			{
				return _securityObject;
			}
		}

		public Guid ObjectID 
		{
			get 
			{
				// Class nodes have no object, so they report Guid.Empty here.
				if (HasObject) 
				{
					return Object.ID;
				}
				else 
				{
					return Guid.Empty;
				}
			}
		}

		public SecurityObjectClass ObjectClass 
		{
			get 
			{
				// An object node reports its object's class, and a class node reports the class it
				// was created for.
				if (_securityObject!=null) 
				{
					return _securityObject.Class;
				}
				else 
				{
					return _securityObjectClass;
				}
			}
		}

		public Guid ObjectClassID 
		{
			get 
			{
				if (ObjectClass!=null) 
				{
					return ObjectClass.ID;
				}
				else 
				{
					return Guid.Empty;
				}
			}
		}

		public SecurityItemAccessNodeCollection Childs 
		{
			get 
			{
				return _childs;
			}
		}

		public SecurityItemAccessNode Parent 
		{
			get 
			{
				return _parent;
			}
		}

		public SecurityItemAccessNode RootNode 
		{
			get 
			{
				// Climbs one parent per call until it reaches a node without a parent.
				if (Parent!=null) 
				{
					return Parent.RootNode;
				}
				else 
				{
					return this;
				}
			}
		}

		protected void SetParent (SecurityItemAccessNode yParent) 
		{
			_parent=yParent;
		}
		
		public bool IsRootNode 
		{
			get 
			{
				return Parent==null;
			}
		}

		public bool HasObject 
		{
			get 
			{
				return _securityObject != null;
			}
		}

	
		
		public bool Filled 
		{
			get 
			{
				return _filled;
			}
		}
		
		public SecurityNodeAcessRights AccessRights 
		{
			get 
			{
				return _accessRights;
			}
		}

		public bool InheritParentRights 
		{
			get 
			{
				bool inheritParentRights=true;
				// Inheritance stops when the class is outstanding or when this node's own rights
				// grant DoNotInherit. The parent's rights are not consulted for this decision.
				if (ObjectClass != null &&  ObjectClass.IsOutstanding) 
				{
					inheritParentRights=false;
				}
				if (inheritParentRights && AccessRights.IsGranted(RightsType.DoNotInherit)) 
				{
					inheritParentRights=false;
				}
				return inheritParentRights;
			}
		}

		public SecurityNodeAcessRights EffectiveAccessRights 
		{
			get 
			{
				// Recurses up to the first node that does not inherit and combines down from
				// there. Each read recomputes the whole chain, so later rights changes on any
				// ancestor are reflected at once.
				if (Parent!=null && InheritParentRights) 
				{
					return SecurityNodeAcessRights.CombineInherited(Parent.EffectiveAccessRights, AccessRights);
				}
				else 
				{
					return AccessRights;
				}
			}
		}

		public SecurityNodeAcessRights InheritedAccessRights 
		{
			get 
			{
				// Gives an empty rights object, not null, for the root or for a node that does not
				// inherit.
				if (Parent!=null && InheritParentRights) 
				{
					return Parent.EffectiveAccessRights;
				}
				else 
				{
					return new SecurityNodeAcessRights();
				}
			}
		}

		#endregion properties

		public void SetAccessRights (SecurityNodeAcessRights yRights) 
		{
			// Stores the given object by reference, so later changes to it show up in this node,
			// and marks the node filled.
			_accessRights=yRights;
			_filled=true;
		}

		public void SetNotFilled () 
		{
			_filled=false;
		}

		public void SetFilled () 
		{
			_filled=true;
		}

		public bool IsDirectGranted (RightsType yType) 
		{
			return AccessRights.IsGranted(yType);			
		}

		public bool IsEffectiveGranted (RightsType yType) 
		{
			return EffectiveAccessRights.IsGranted(yType);
		}

		//'Descendes' Child Collection  and searches for an Object
		public bool IsEffectiveGrantedForObject (Guid yObjectID, SecurityObjectClass yClass, RightsType yType) 
		{
			bool retVal=false;
			SecurityItemAccessNode node=null;
			
			
			// Searches in order: by object ID if it is non-empty, then for a class node of yClass,
			// then for any node of yClass. All searches start from the root.
			if (yObjectID != Guid.Empty) 
			{
				node=InternFindNodeBySpecificID(yObjectID, null, FindNodeType.ItemID);
			}
			if (node==null && yClass!=null) 
			{
				node=InternFindNodeBySpecificID(yClass.ID, null, FindNodeType.ClassIDInClassNode);
				if (node==null) 
				{
					node=InternFindNodeBySpecificID(yClass.ID, null, FindNodeType.ClassIDInObjectNode);
				}
			}
			if (node==null) 
			{
				if (yClass != null) 
				{
					// With no matching node, the search retries with the parent class and an empty
					// object ID, so rights fall back to the nearest ancestor class present in the
					// tree. It returns false once the class is null.
					retVal=IsEffectiveGrantedForObject(Guid.Empty, yClass.ParentClass, yType);
				}
			}
			else 
			{
				retVal=node.IsEffectiveGranted(yType);
			}
			return retVal;
		}				
				
		public SecurityItemAccessNode AddChildObject (SecurityObject yObj) 
		{
			// Accepts the object only when this node's class is the direct parent of the object's
			// class; otherwise it returns null and adds nothing.
			if (ObjectClass==yObj.Class.ParentClass) 
			{				
				SecurityItemAccessNode retVal=null;
				foreach (SecurityItemAccessNode item in Childs) 
				{
					//does child without Object exist and belongs to right class
					//then refresh the Object
					if (!item.HasObject && item.ObjectClass==yObj.Class) 
					{	
						//Case of Class
						if (yObj.ID!=Guid.Empty) 
						{
							item._securityObject=yObj;
							item._securityObjectClass=null;
						}
						// An existing object-less child of the same class is reused. With a real
						// object ID it becomes an object node; with an empty ID it stays a class
						// node, so adding the same class twice yields one node.
						retVal=item;
						break;
					}					
				}
				if (retVal==null) 
				{					
					//Case of class
					if (yObj.ID!=Guid.Empty) 
					{
						// A new object node sets both fields, although ObjectClass reads the class
						// through the object.
						retVal=new SecurityItemAccessNode();
						retVal._securityObject=yObj;
						retVal._securityObjectClass=yObj.Class;
					}
					else 
					{
						retVal=NewClassNode(yObj.Class);
					}
					AddChildNode (retVal);
				}
				return retVal;
			}
			else 
			{
				return null;
			}
		}

		public bool AddObject (SecurityObject ySecurityObject) 
		{
			// Always starts at the root, whichever node the call is made on.
			return RootNode.InternAddObject(ySecurityObject);
		}

		public bool AddClass (SecurityObjectClass ySecurityClass) 
		{
			// Wraps the class in an object with an empty ID, which AddChildObject turns into a
			// class node or uses to find an existing one.
			SecurityObject dummyObj=new SecurityObject(Guid.Empty, ySecurityClass);
			return RootNode.InternAddObject(dummyObj);
		}			

		public SecurityItemAccessNode FindNodeByHisID (Guid yNodeID) 
		{
			return InternFindNodeBySpecificID(yNodeID, null, FindNodeType.NodeID);
		}

		public SecurityItemAccessNode FindNodeByObjectIDOrClassID (Guid yObjectID, Guid yObjectClassID) 
		{
			// A non-empty object ID that differs from the class ID uses only the object search,
			// with no class fallback. Otherwise a class node is preferred, then any node of that
			// class.
			if (yObjectID != Guid.Empty && yObjectID != yObjectClassID) 
			{
				return InternFindNodeBySpecificID(yObjectID, null, FindNodeType.ItemID);
			}
			SecurityItemAccessNode node=InternFindNodeBySpecificID(yObjectClassID, null, FindNodeType.ClassIDInClassNode);
			if (node==null) 
			{
				node=InternFindNodeBySpecificID(yObjectClassID, null, FindNodeType.ClassIDInObjectNode);
			}
			return node;
		}		

		/// <summary>
		/// returns the accessrights that are granted on the idtaintedsubjects from the user.
		/// Thuis way you can determine access rights to objects, without getting access to the whole acl
		/// </summary>
		/// <param name="yIDTaintedObjects">The objects that you want to retrieve the AccessRights for</param>
		/// <returns>access rights of the objects</returns>
		public SecurityNodeAcessRights GetMinimalRights (params CALNETEC.Common.IIDTaintedObject[] yIDTaintedObjects) 
		{
			SecurityItemAccessNode rootNode=this.RootNode;
			SecurityNodeAcessRights retVal=null;
			foreach (CALNETEC.Common.IIDTaintedObject item in yIDTaintedObjects) 
			{
				// Each ID is looked up with an empty class ID, and IDs that are not found are
				// skipped. The first match is copied so that combining never alters that node's
				// own rights. With no matches, including empty input, a new rights object is
				// returned.
				SecurityItemAccessNode node=rootNode.FindNodeByObjectIDOrClassID(item.ID, Guid.Empty);
				if (node != null) 
				{
					if (retVal==null) 
					{						
						retVal=new SecurityNodeAcessRights(node.EffectiveAccessRights);
					}
					else 
					{
						retVal=node.EffectiveAccessRights.CombineFlatMinimal(retVal);
					}
				}				
			}			

			if (retVal==null) 
			{
				retVal=new SecurityNodeAcessRights();
			}			
			return retVal;
		}

		public SecurityNodeAcessRights GetMinimalObjectRights (params Guid[] yObjectIDs) 
		{
			SecurityItemAccessNode rootNode=this.RootNode;
			SecurityNodeAcessRights retVal=null;
			foreach (Guid item in yObjectIDs) 
			{
				// Works like GetMinimalRights, with raw object IDs in place of the objects' ID
				// properties.
				SecurityItemAccessNode node=rootNode.FindNodeByObjectIDOrClassID(item, Guid.Empty);
				if (node != null) 
				{
					if (retVal==null) 
					{						
						retVal=new SecurityNodeAcessRights(node.EffectiveAccessRights);
					}
					else 
					{
						retVal=node.EffectiveAccessRights.CombineFlatMinimal(retVal);
					}
				}				
			}			

			if (retVal==null) 
			{
				retVal=new SecurityNodeAcessRights();
			}			
			return retVal;
		}
				
		private bool InternAddObject (SecurityObject ySecurityObject) 
		{
			SecurityObjectClass searchedClass=ySecurityObject.Class;
			// Three cases: this node's class is the object's parent class, so it adds here;
			// ObjectClass.IsChild(searchedClass) holds, so it descends; otherwise it returns
			// false.
			if (ObjectClass == searchedClass.ParentClass) 
			{
				// Short-circuits: if a child already has this object or class ID, it returns true
				// without adding.
				return Childs.ContainsObjectOrClassWithID(ySecurityObject.ID) || AddChildObject (ySecurityObject)!=null;
			}
			else if (ObjectClass.IsChild(searchedClass)) 
			{//durchsuchen der SecurityItemAccessNodes
				SecurityItemAccessNode sitem=null;
				foreach (SecurityItemAccessNode item in Childs) 
				{				
					// Descends into the first child whose class also satisfies IsChild for the
					// searched class.
					if (item.ObjectClass.IsChild(searchedClass)) 
					{
						sitem=item;
						break;
					}
				}
				//Wenn der Unterklassennode nicht vorhanden ist,
				//muss er hier hinzugefügt werden;
				if (sitem==null) 
				{
					//suchen der SecurityObjectClass das erzeugt werden soll
					SecurityObjectClass foundClass=null;
					// If no such child exists, a class node is created for the first class from
					// FindChilds for which IsChild holds, and the search recurses into it.
					foreach (SecurityObjectClass soc in SecurityObjectClasses.FindChilds(ObjectClass)) 
					{
						if (soc.IsChild(searchedClass)) 
						{
							foundClass=soc;
							break;
						}
					}
					if (foundClass != null) 
					{
						sitem=NewClassNode(foundClass);
						AddChildNode (sitem);	
					}
				}
				if  (sitem != null) 
				{
					return sitem.InternAddObject(ySecurityObject);
				}
				else 
				{
					return false;
				}
			}
			else 
			{
				return false;
			}
		}

		private SecurityItemAccessNode InternFindNodeBySpecificID (Guid ySearchedID, SecurityItemAccessNode yRootNode, FindNodeType yFindType) 
		{
			// A null yRootNode means "start at the root". The call climbs there and restarts with
			// the root as a non-null marker, so the recursive calls on children do not climb
			// again.
			if (yRootNode == null) 
			{
				if (IsRootNode) 
				{
					return InternFindNodeBySpecificID (ySearchedID, this, yFindType);
				}
				else 
				{
					return Parent.InternFindNodeBySpecificID (ySearchedID, null, yFindType);
				}
			}
			//conditions:
			//1. compare this node
			switch (yFindType) 
			{
				case FindNodeType.NodeID:
					if (ID==ySearchedID)
					{
						return this;
					}
					break;
				case FindNodeType.ItemID:
					if (HasObject && Object.ID==ySearchedID) 
					{
						return this;
					}
					break;
				case FindNodeType.ClassIDInClassNode:
					if (ObjectClass.ID==ySearchedID && !HasObject) 
					{
						return this;
					}
					break;
				case FindNodeType.ClassIDInObjectNode:
					if (ObjectClass.ID==ySearchedID) 
					{
						return this;
					}
					break;
				default:
					break;
			}
			//2. compare child nodes
			SecurityItemAccessNode retVal=null;
			// Searches depth first in pre-order and stops at the first match, so among several
			// matching nodes the one nearest the start of the walk wins.
			foreach (object item in Childs) 
			{
				retVal=((SecurityItemAccessNode)(item)).InternFindNodeBySpecificID (ySearchedID, yRootNode, yFindType);
				if (retVal != null) 
				{
					break;
				}
			}
			return retVal;
		}

		protected virtual void AddChildNode (SecurityItemAccessNode yChild) 
		{			
			// Sets the parent link before adding, so the child's RootNode and effective rights
			// work as soon as it is in the collection.
			yChild._parent=this;
			Childs.AddNode(yChild);
		}

		private SecurityItemAccessNode AddNewChild() 
		{
			SecurityItemAccessNode child=new SecurityItemAccessNode();			
			AddChildNode (child);
			return child;
		}

		protected void ImportFlat (SecurityItemAccessNode yOtherObject) 
		{
			// Copies only this node's own fields, not its parent or children. The rights object is
			// shared by reference with the source node.
			this._id=yOtherObject._id;
			this._securityObject=yOtherObject._securityObject;
			this._securityObjectClass=yOtherObject._securityObjectClass;
			this._accessRights=yOtherObject._accessRights;
			this._filled=yOtherObject._filled;
		}		
	}
}
