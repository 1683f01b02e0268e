/*
 * Keeps an ordered list of tables to transfer, each tied to a repeated child element with a name
 * and namespace set by the constructor. Reading clears the list and rebuilds it from the matching
 * child nodes of a parent. Writing adds one sub-element per table and lets the table write its
 * attributes, Type and relations. Validation and Guid lookup go through the tables in list order.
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
	/// EDTTransferTableClass wird als Collection verwendet: EDTTransferTableClassCollection
	/// </summary>
	[Serializable]
	public class  EDTTransferTableClassCollection : System.Collections.CollectionBase, CALNETEC.Common.IXmlNodeSaveable
	{
		private bool 	_usedAsReference;
		/// <summary>
		/// The name and namespace serve both matching on read and node creation on write. An empty
		/// namespace matches on the local name alone and writes an unqualified sub-node.
		/// </summary>
		private string	_xmlNamespace="";
		private string	_xmlLocalName="";
		
		#region Methoden 

		public EDTTransferTableClassCollection(string yXMLLocalName, string yXMLNamespace, bool yUsedAsReference)
		{
			_xmlLocalName=yXMLLocalName;
			_xmlNamespace=yXMLNamespace;
			_usedAsReference=yUsedAsReference;
		}

		public virtual EDTTransferTableClass this[int yIndex]
		{
			get  { return List[yIndex] as EDTTransferTableClass; } 
			set { List[yIndex]=value; } 
		} 
		public virtual void Add(EDTTransferTableClass yEDTTransferTableClass)
		{ 
			List.Add(yEDTTransferTableClass); 
		}

		public virtual void Remove(EDTTransferTableClass yEDTTransferTableClass)
		{ 
			// The guard avoids the ArgumentException that CollectionBase.Remove throws for a value
			// that is not in the list.
			if (List.Contains(yEDTTransferTableClass)) List.Remove(yEDTTransferTableClass); 
		}

		public virtual int IndexOf(EDTTransferTableClass yEDTTransferTableClass)
		{ 
			return List.IndexOf(yEDTTransferTableClass); 
		}
		/// <summary>
		/// The first table whose tree contains the Guid ends the loop. The search order is tables
		/// in list order, each checking itself and then its relations.
		/// </summary>
		public object GetInstance(Guid yID)
		{
			object myResult=null;
 			foreach(EDTTransferTableClass myItem in List)
			{
				myResult=myItem.GetInstance(yID);
				if (myResult!=null) break;
			}
			return myResult;
		}

		public CALNETEC.Common.XMLSchema.ValidationResult Validate(string[] yParentPaths)
		{
			CALNETEC.Common.XMLSchema.ValidationResult myResult= new CALNETEC.Common.XMLSchema.ValidationResult();
			
			// With a 1-based index, the second table is reported under the parent path plus "[2]".
			int myIndex=0;
					
			foreach (EDTTransferTableClass myItem in List)
			{
				myIndex++;
				myResult.AddOtherValidationResult(myItem.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"[" + myIndex.ToString() + "]")));
			}

			return myResult;
		}

		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// Clearing first makes each read a full replacement. Non-matching children, including
			// Type or MainTableName siblings, are ignored.
			List.Clear();
 			foreach(XmlNode myNode in yNode.ChildNodes)
			{
				CALNETEC.Common.IXmlNodeSaveable myItem=null;
			 	if (myNode.LocalName==_xmlLocalName) 
				{
					if ((_xmlNamespace==string.Empty)||(myNode.NamespaceURI==_xmlNamespace))
					{				
						// A new EDTTransferTableClass is the single candidate passed. A null
						// result skips the node.
						myItem=(CALNETEC.Common.IXmlNodeSaveable) CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.GetBestManagedInstance(myNode,new CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase[]{new EDTTransferTableClass()});
					}			
				}
				if (myItem!=null)
				{
					// The table reads its attributes, Type and relations before it joins the list.
					myItem.ReadFromXmlNode(myNode);
					List.Add(myItem);
				}
			}
		}

		/// <summary>
		/// One element is added per table under yNode without removing existing children, so
		/// repeated writes into the same node duplicate the tables.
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
