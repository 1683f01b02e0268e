/*
 * Keeps an ordered list of ChildTableFieldNameInstantClass items, each tied to one repeated child
 * element with a configured local name and namespace. Reading clears the list and rebuilds it from
 * the matching children of a parent node. Writing appends one new sub-element per item and lets
 * that item fill it. Validation and Guid lookup are passed to the items in list order.
 */
using CALNETEC.Common.XMLSchema;

using System;
using CALNETEC.Common;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.XML.Settings
{
	[Serializable]
	public class  ChildTableFieldNameInstantClassCollection : System.Collections.CollectionBase, CALNETEC.Common.IXmlNodeSaveable
	{
		private bool 	_usedAsReference;
		/// <summary>
		/// The name and namespace are used both to match nodes on read and to create them on write.
		/// An empty namespace accepts a matching name in any namespace on read and creates a plain
		/// sub-node on write.
		/// </summary>
		private string	_xmlNamespace="";
		private string	_xmlLocalName="";
		
		#region Methoden 

		public ChildTableFieldNameInstantClassCollection(string yXMLLocalName, string yXMLNamespace, bool yUsedAsReference)
		{
			_xmlLocalName=yXMLLocalName;
			_xmlNamespace=yXMLNamespace;
			_usedAsReference=yUsedAsReference;
		}

		public virtual ChildTableFieldNameInstantClass this[int yIndex]
		{
			get  { return List[yIndex] as ChildTableFieldNameInstantClass; } 
			set { List[yIndex]=value; } 
		} 
		public virtual void Add(ChildTableFieldNameInstantClass yChildTableFieldNameInstantClass)
		{ 
			List.Add(yChildTableFieldNameInstantClass); 
		}

		public virtual void Remove(ChildTableFieldNameInstantClass yChildTableFieldNameInstantClass)
		{ 
			// Without the Contains check, CollectionBase would throw ArgumentException for an item
			// that is not in the list; with it, removing an absent item does nothing.
			if (List.Contains(yChildTableFieldNameInstantClass)) List.Remove(yChildTableFieldNameInstantClass); 
		}

		public virtual int IndexOf(ChildTableFieldNameInstantClass yChildTableFieldNameInstantClass)
		{ 
			return List.IndexOf(yChildTableFieldNameInstantClass); 
		}
		/// <summary>
		/// Stops at the first item that returns non-null. The result is null for an empty list or
		/// when no item matches.
		/// </summary>
		public object GetInstance(Guid yID)
		{
			object myResult=null;
 			foreach(ChildTableFieldNameInstantClass myItem in List)
			{
				myResult=myItem.GetInstance(yID);
				if (myResult!=null) break;
			}
			return myResult;
		}

		public CALNETEC.Common.XMLSchema.ValidationResult Validate(string[] yParentPaths)
		{
			CALNETEC.Common.XMLSchema.ValidationResult myResult= new CALNETEC.Common.XMLSchema.ValidationResult();
			
			// Positions are 1-based. The first item adds "[1]" to the parent path and the third
			// adds "[3]", so errors point to the element's place in the list.
			int myIndex=0;
					
			foreach (ChildTableFieldNameInstantClass myItem in List)
			{
				myIndex++;
				myResult.AddOtherValidationResult(myItem.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"[" + myIndex.ToString() + "]")));
			}

			return myResult;
		}

		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// Clearing first makes a second read replace the list instead of adding to it.
			// Children with another name, or in another namespace when one is set, are skipped
			// without error.
			List.Clear();
 			foreach(XmlNode myNode in yNode.ChildNodes)
			{
				CALNETEC.Common.IXmlNodeSaveable myItem=null;
			 	if (myNode.LocalName==_xmlLocalName) 
				{
					if ((_xmlNamespace==string.Empty)||(myNode.NamespaceURI==_xmlNamespace))
					{				
						// GetBestManagedInstance gets a single new item as its only candidate. If
						// it returns null, the check below skips the node.
						myItem=(CALNETEC.Common.IXmlNodeSaveable) CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.GetBestManagedInstance(myNode,new CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase[]{new ChildTableFieldNameInstantClass()});
					}			
				}
				if (myItem!=null)
				{
					// The item reads its own content before it is added, so the list holds only
					// populated items.
					myItem.ReadFromXmlNode(myNode);
					List.Add(myItem);
				}
			}
		}

		/// <summary>
		/// Existing children of yNode are left in place. Each call adds one element per item, so
		/// writing twice into the same node duplicates the elements.
		/// </summary>
		public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
 			foreach (CALNETEC.Common.IXmlNodeSaveable myObject in List)
			{
				string zName=_xmlLocalName;
				string zNamespace=_xmlNamespace;
				XmlNode myNode=null;
				if (zNamespace=="")		  
					myNode=CALNETEC.Common.XmlHelper.CreateSubNode(zName,yNode,yDocument);
				else
					myNode=CALNETEC.Common.XmlHelper.CreateSubNodeWithNamespace(zName,zNamespace,yNode,yDocument);
 				myObject.WriteToXmlNode(myNode,yDocument);
 			}
		}
		#endregion
	}
}
