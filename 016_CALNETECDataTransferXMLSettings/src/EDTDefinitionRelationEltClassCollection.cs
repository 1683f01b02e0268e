/*
 * Keeps an ordered list of table relations, each tied to a repeated child element whose name and
 * namespace are set by the constructor. Reading clears the list and rebuilds it from the matching
 * child nodes of a parent. Writing adds one new sub-element per relation and has the relation fill
 * in its attribute and field-name lists. Validation and Guid lookup go through the relations in
 * order, each of which also searches its own nested lists.
 */
using CALNETEC.Common.XMLSchema;

using System;
using CALNETEC.Common;
using System.Xml;
using System.Collections;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.XML.Settings
{
	/// <summary>
	/// Collection von Tabellen-Relationen.
	/// </summary>
	[Serializable]
	public class  EDTDefinitionRelationEltClassCollection : System.Collections.CollectionBase, CALNETEC.Common.IXmlNodeSaveable
	{
		private bool 	_usedAsReference;
		/// <summary>
		/// The same name and namespace drive both matching on read and node creation on write. An
		/// empty namespace matches any namespace on read and creates a plain sub-node on write.
		/// </summary>
		private string	_xmlNamespace="";
		private string	_xmlLocalName="";
		
		#region Methoden 

		public EDTDefinitionRelationEltClassCollection(string yXMLLocalName, string yXMLNamespace, bool yUsedAsReference)
		{
			_xmlLocalName=yXMLLocalName;
			_xmlNamespace=yXMLNamespace;
			_usedAsReference=yUsedAsReference;
		}

		public virtual EDTDefinitionRelationEltClass this[int yIndex]
		{
			get  { return List[yIndex] as EDTDefinitionRelationEltClass; } 
			set { List[yIndex]=value; } 
		} 
		public virtual void Add(EDTDefinitionRelationEltClass yEDTDefinitionRelationEltClass)
		{ 
			List.Add(yEDTDefinitionRelationEltClass); 
		}

		public virtual void Remove(EDTDefinitionRelationEltClass yEDTDefinitionRelationEltClass)
		{ 
			// CollectionBase.Remove throws ArgumentException for a missing value, so this check
			// turns removing an absent relation into a no-op.
			if (List.Contains(yEDTDefinitionRelationEltClass)) List.Remove(yEDTDefinitionRelationEltClass); 
		}

		public virtual int IndexOf(EDTDefinitionRelationEltClass yEDTDefinitionRelationEltClass)
		{ 
			return List.IndexOf(yEDTDefinitionRelationEltClass); 
		}
		/// <summary>
		/// Each relation also searches its parent and child field-name items. A Guid belonging to a
		/// field name is therefore found through the relation that holds it.
		/// </summary>
		public object GetInstance(Guid yID)
		{
			object myResult=null;
 			foreach(EDTDefinitionRelationEltClass myItem in List)
			{
				myResult=myItem.GetInstance(yID);
				if (myResult!=null) break;
			}
			return myResult;
		}

		public CALNETEC.Common.XMLSchema.ValidationResult Validate(string[] yParentPaths)
		{
			CALNETEC.Common.XMLSchema.ValidationResult myResult= new CALNETEC.Common.XMLSchema.ValidationResult();
			
			// Counting starts at 1, so the first relation validates under the parent path plus
			// "[1]".
			int myIndex=0;
					
			foreach (EDTDefinitionRelationEltClass myItem in List)
			{
				myIndex++;
				myResult.AddOtherValidationResult(myItem.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"[" + myIndex.ToString() + "]")));
			}

			return myResult;
		}

		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// Clearing means a read replaces the list. Children that do not match are skipped and
			// create no entry.
			List.Clear();
 			foreach(XmlNode myNode in yNode.ChildNodes)
			{
				CALNETEC.Common.IXmlNodeSaveable myItem=null;
			 	if (myNode.LocalName==_xmlLocalName) 
				{
					if ((_xmlNamespace==string.Empty)||(myNode.NamespaceURI==_xmlNamespace))
					{				
						// The only candidate passed is a new EDTDefinitionRelationEltClass. A null
						// result leaves the node unread and unlisted.
						myItem=(CALNETEC.Common.IXmlNodeSaveable) CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.GetBestManagedInstance(myNode,new CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase[]{new EDTDefinitionRelationEltClass()});
					}			
				}
				if (myItem!=null)
				{
					// The relation reads its attribute and nested lists from its own node before
					// it is added.
					myItem.ReadFromXmlNode(myNode);
					List.Add(myItem);
				}
			}
		}

		/// <summary>
		/// yNode is not cleared, so writing twice into the same parent adds duplicate relation
		/// elements.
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
