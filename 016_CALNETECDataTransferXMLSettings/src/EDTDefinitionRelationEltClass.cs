/*
 * Describes a table relation with a TableName attribute and two lists of text items, parent field
 * names and child field names. Reading and writing handle the attribute first, then the parent
 * list, then the child list. Validate reports an occurrence violation when either list is empty
 * and then adds each list's own item results. GetInstance searches this object, then the parent
 * items, then the child items.
 */
using CALNETEC.Common.XMLSchema;

using System;
using CALNETEC.Common;
using System.Xml;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.XML.Settings
{
	/// <summary>
	/// Beschreibt eine Tabellen-Relation.
	/// </summary>
	[Serializable]
	public class EDTDefinitionRelationEltClass : CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase,CALNETEC.Common.IXmlNodeSaveable
	{
		private System.Guid _instanceID  = System.Guid.NewGuid();
		/// <summary>
		/// Stored as an XML attribute without a namespace, not as an element.
		/// </summary>
		private System.String _tableName  = string.Empty;
		private ParentTableFieldNameInstantClassCollection _parentTableFieldNameList=new ParentTableFieldNameInstantClassCollection("ParentTableFieldName", "http://www.calnetec.net/DataTransfer/Settings", false); 
		/// <summary>
		/// Both lists use the settings namespace with different element names, so they can share
		/// one parent node without collecting each other's elements.
		/// </summary>
		private ChildTableFieldNameInstantClassCollection _childTableFieldNameList=new ChildTableFieldNameInstantClassCollection("ChildTableFieldName", "http://www.calnetec.net/DataTransfer/Settings", false); 
 	
 		#region Methoden 
 		public EDTDefinitionRelationEltClass()
		{
 			// TableName is registered with flags opposite to those of the two list elements.
 			AddNewlyIntroducedDistinctionItem("TableName",false,true);
 			AddNewlyIntroducedDistinctionItem("ParentTableFieldName",true,false);
 			AddNewlyIntroducedDistinctionItem("ChildTableFieldName",true,false);
 		}

		#region Getter/Setter
		public System.Guid InstanceID
		{
			get { return _instanceID; }
		}
		public virtual System.String TableName
		{
			get { return _tableName;}
			set { _tableName = value; }
		}
		public virtual ParentTableFieldNameInstantClassCollection ParentTableFieldNameListe
		{
			get { return _parentTableFieldNameList; }
		}
		public virtual ChildTableFieldNameInstantClassCollection ChildTableFieldNameListe
		{
			get { return _childTableFieldNameList; }
		}

		#endregion
		public virtual object GetInstance(System.Guid yID)
		{
			object zResult=null;
			if ((zResult==null) && (InstanceID==yID))	zResult=this;
			// Parent items are searched before child items, and the first Guid match wins.
			if (zResult==null) zResult=_parentTableFieldNameList.GetInstance(yID);
			if (zResult==null) zResult=_childTableFieldNameList.GetInstance(yID);
			return zResult;
		}
 
		public override ValidationResult Validate(string[] yParentPaths)
		{
			ValidationResult myResult=base.Validate(yParentPaths);
						
			// An empty parent list is reported, with its count and the bounds 1 and 1, under the
			// element name ParentTableFieldName.
			if ((_parentTableFieldNameList.Count<1)||(_parentTableFieldNameList.Count>int.MaxValue))
 				myResult.Add(new CALNETEC.Common.XMLSchema.SchemaOccuranceViolationResult(_parentTableFieldNameList.Count,1,1,"ParentTableFieldName",yParentPaths));

 			// Item results are added even after an occurrence violation, so one call can report
 			// both kinds of error.
 			if (_parentTableFieldNameList!=null) myResult.AddOtherValidationResult(_parentTableFieldNameList.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"ParentTableFieldName")));
						
			// The same rule applies to child names, so a relation needs at least one entry in each
			// list to pass validation.
			if ((_childTableFieldNameList.Count<1)||(_childTableFieldNameList.Count>int.MaxValue))
 				myResult.Add(new CALNETEC.Common.XMLSchema.SchemaOccuranceViolationResult(_childTableFieldNameList.Count,1,1,"ChildTableFieldName",yParentPaths));

 			if (_childTableFieldNameList!=null) myResult.AddOtherValidationResult(_childTableFieldNameList.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"ChildTableFieldName")));

			return myResult;
		}

		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			string zName="TableName";
			string zNamespace="";
					
			 // The empty namespace reads the attribute without qualification, matching how
			 // WriteToXmlNode writes it.
			 _tableName = CALNETEC.Common.XmlHelper.GetAttributeValueWithNamespace(zName, zNamespace,string.Empty,yNode);
			zName="ParentTableFieldName";	
			zNamespace="http://www.calnetec.net/DataTransfer/Settings";							
			if   (_parentTableFieldNameList==null)	_parentTableFieldNameList=new ParentTableFieldNameInstantClassCollection(zName, zNamespace, false);
			// ReadFromXmlNode in the collection clears the list before filling it, so the earlier
			// parent names are replaced.
			_parentTableFieldNameList.ReadFromXmlNode(yNode);
			zName="ChildTableFieldName";	
			zNamespace="http://www.calnetec.net/DataTransfer/Settings";							
			if   (_childTableFieldNameList==null)	_childTableFieldNameList=new ChildTableFieldNameInstantClassCollection(zName, zNamespace, false);
			_childTableFieldNameList.ReadFromXmlNode(yNode);
		}
  
		public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			string zLocalName="TableName";
			string zNamespace="";
					
			// The attribute is always written, even when TableName is an empty string.
			CALNETEC.Common.XmlHelper.SetAttributeValueWithNamespace(zLocalName,zNamespace,_tableName,yNode,yDocument);
			string zName="ParentTableFieldName";
			string zNamespace1="http://www.calnetec.net/DataTransfer/Settings";
			// If the list were null, an empty temporary collection would be written in its place.
			// Its loop has no items, so no elements are produced.
			if (_parentTableFieldNameList!=null) 
			  _parentTableFieldNameList.WriteToXmlNode(yNode,yDocument);
			else 
  			  new ParentTableFieldNameInstantClassCollection(zName,zNamespace1,false).WriteToXmlNode(yNode,yDocument);
			string zName1="ChildTableFieldName";
			string zNamespace2="http://www.calnetec.net/DataTransfer/Settings";
			// A relation with empty lists writes no field-name elements. Read back, it fails the
			// at-least-one check in Validate.
			if (_childTableFieldNameList!=null) 
			  _childTableFieldNameList.WriteToXmlNode(yNode,yDocument);
			else 
  			  new ChildTableFieldNameInstantClassCollection(zName1,zNamespace2,false).WriteToXmlNode(yNode,yDocument);
		}
		#endregion
	}
}
