using System;
using System.Xml;
using System.Collections;


namespace CALNETEC.XML.Excel
{
	// ########################################################################
	// #
	// #			XmlNodeBasedCollectionBase
	// #
	// ########################################################################

	/// <summary>
	/// Base-Class for Collections that Represents a List of Child-Elements 
	/// (of a given Namespace and Localname) of a parent XML-Node
	/// </summary>
	public abstract class XmlNodeBasedCollectionBase : CollectionBase, IXMLNodeBasedObject
	{
		/// <summary>
		/// The inner list mirrors the matching child elements of this node, in document order.
		/// </summary>
		private XmlNode _parentNode;


		// -------------------------------------------------------------------
		public XmlNodeBasedCollectionBase(XmlNode yParentNode)
		{
			_parentNode = yParentNode;

			// Reload calls the abstract members here, before any derived constructor body has run.
			// Overrides must not depend on fields set there.
			Reload();
		}

		// -----------------------------------------------------------
		protected abstract IXMLNodeBasedObject CreateNew(XmlNode yNode);

		// ------------------------------------------
		protected abstract string NodeLocalName { get; }

		// ------------------------------------------
		protected abstract string NodeNamespaceURI { get; }

		// -----------------------------------------------------------------------
		protected abstract bool NewObjectNodeShouldBeAfter(XmlNode yNodeBefore);

		// --------------------------------
		protected XmlNode ParentNode
		{
			get
			{
				return _parentNode;
			}
		}


		// ---------------------
		protected void Reload()
		{
			// Goes through InnerList, so the On* hooks do not fire and the XML stays unchanged.
			InnerList.Clear();

			foreach (XmlNode xn in ParentNode.ChildNodes)
			{
				if (xn.LocalName == NodeLocalName && xn.NamespaceURI == NodeNamespaceURI)
				{
					IXMLNodeBasedObject xy = CreateNew(xn);
					this.InnerList.Add(xy);
				}
			}
		}


		// ---------------------------
		protected IXMLNodeBasedObject AddNew() // AddAtEnd
		{
			return InsertNew(Count);
		}

		// ------------------------------------------------
		protected IXMLNodeBasedObject AddNew(XmlNode yTakeThisNode)
		{
			return InsertNew(Count, yTakeThisNode);
		}

		// ---------------------------------------
		protected IXMLNodeBasedObject InsertNew(int yIndex)
		{
			return InsertNew(yIndex, null);
		}


		// --------------------------------------------------------------
		protected IXMLNodeBasedObject InsertNew(int yIndex, XmlNode yTakeThisNode)
		{
			// If no prefix for the namespace is in scope, the new element gets an empty prefix.
			string sPrefix = ParentNode.GetPrefixOfNamespace(NodeNamespaceURI);

			XmlNode xnNew = yTakeThisNode;
			if (xnNew == null)
			{
				// Create New specific XmlNode
				xnNew = ParentNode.OwnerDocument.CreateElement(sPrefix, NodeLocalName, NodeNamespaceURI);
			}

			// Insert the new node in the right position
			if (yIndex <= Count - 1)
			{
				IXMLNodeBasedObject xe = InnerList[yIndex] as IXMLNodeBasedObject;
				ParentNode.InsertBefore(xnNew, xe.Node);
			}
			else // AddAtEnd
			{
				// With no items yet, there is no sibling to anchor on, and the position is left to
				// NewObjectNodeShouldBeAfter.
				if (this.Count == 0)
				{
					// new Element as First-Child
					InsertFirstChildNode(xnNew);
				}
				else
				{
					IXMLNodeBasedObject xe = InnerList[Count - 1] as IXMLNodeBasedObject;
					ParentNode.InsertAfter(xnNew, xe.Node);
				}
			}

			// Create the Wrapper-Class for the specific XmlNode (that have just been created)
			IXMLNodeBasedObject gXMLBased = CreateNew(xnNew);
			try
			{
				// insert the new BaseBasedObject in the ObjectList
				if (yIndex < this.Count)
					InnerList.Insert(yIndex, gXMLBased);
				else
					InnerList.Add(gXMLBased);
			}
			catch
			{
				// when there was a exception -> cancel it!
				ParentNode.RemoveChild(xnNew);
				throw;
			}

			return gXMLBased;
		}


		// --------------------------------------------------
		protected virtual void InsertFirstChildNode(XmlNode yNode)
		{
			// this works in most cases when there already are childnodes in the parent
			// But: When the Nodes already was sorted by Excel-SortByList() 
			//      in Functions like InsertRow(), this will not be done any more!

			bool bInserted = false;
			foreach (XmlNode xn in ParentNode.ChildNodes)
			{
				// The node goes before the first child for which the override returns false. If it
				// returns true for every child, the node is appended.
				if (NewObjectNodeShouldBeAfter(xn) == false)
				{
					bInserted = true;
					ParentNode.InsertBefore(yNode, xn);
					break;
				}
			}

			if (bInserted== false)
				ParentNode.AppendChild(yNode);

		}





		#region "CollectionBase Overrides"

		// CollectionBase.Clear()
		// ---------------------------
		protected override void OnClearComplete()
		{
			base.OnClearComplete();

			// Because CollectionBase.Clear() could be called directly, we have to ensure, that
			// XmlNodes will be removed too!

			ArrayList al = new ArrayList();

			// Every matching child is removed, including nodes that never had a wrapper in the
			// list.
			foreach (XmlNode xn in ParentNode.ChildNodes)
			{
				if (xn.LocalName == NodeLocalName && xn.NamespaceURI == NodeNamespaceURI)
				{
					al.Add(xn);
				}
			}

			foreach (XmlNode xnToRemove in al)
			{
				ParentNode.RemoveChild(xnToRemove);
			}

		}

		// CollectionBase.List.Item = xyz
		// ------------------------------
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			// Object that will be set must belong to the same document, otherwise the new node will not be
			// shown in the xml-View ;-)

			IXMLNodeBasedObject xe = oldValue as IXMLNodeBasedObject;
			XmlNode xnToSet = (newValue as IXMLNodeBasedObject).Node;

			// A node from another document is imported as a deep copy before it is placed.
			if (xnToSet.OwnerDocument != ParentNode.OwnerDocument)
				xnToSet = ParentNode.OwnerDocument.ImportNode(xnToSet, true);

			// If the old node is still under this parent, it is replaced in place. Otherwise the
			// new node is positioned by index.
			if (xe.Node.ParentNode == ParentNode)
			{
				ParentNode.ReplaceChild(xnToSet, xe.Node);
			}
			else
			{
				if (index <= Count - 1)
				{
					IXMLNodeBasedObject xnInsertBefore = InnerList[index] as IXMLNodeBasedObject;
					ParentNode.InsertBefore(xnToSet, xnInsertBefore.Node);
				}
				else // Add
				{
					ParentNode.AppendChild(xnToSet);
				}
			}

			base.OnSet(index, oldValue, newValue);
		}

		// -------------------------------------
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			XmlNode xnToInsert = (value as IXMLNodeBasedObject).Node;
			if (xnToInsert.OwnerDocument != ParentNode.OwnerDocument)
				xnToInsert = ParentNode.OwnerDocument.ImportNode(xnToInsert, true);

			// The value already sits at index, so the next item is at index + 1. The last item is
			// appended at the end of the parent.
			if (index < Count - 1)
			{
				IXMLNodeBasedObject xnInsertBefore = InnerList[index + 1] as IXMLNodeBasedObject;
				ParentNode.InsertBefore(xnToInsert, xnInsertBefore.Node);
			}
			else
			{
				ParentNode.AppendChild(xnToInsert);
			}
		}

		// -------------------------------------
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);

			IXMLNodeBasedObject xe = value as IXMLNodeBasedObject;
			ParentNode.RemoveChild(xe.Node);

		}


		#endregion



		#region "IXMLNodeBasedObject"

		// ---------------
		XmlNode IXMLNodeBasedObject.Node
		{
			get
			{
				// Through the interface, the collection exposes its parent node, not any of its
				// items.
				return _parentNode;
			}
		}

		// This will be a virtual Function!
		// ------------------------------------------
		public virtual void CleanUpBeforeSave()
		{
			// Cleanup is passed on to every item in list order.
			foreach (object o in List)
			{
				((IXMLNodeBasedObject)o).CleanUpBeforeSave();
			}
		}

		#endregion

	}
}
