/*
 * Pairs a list of MainTableName elements with a list of Table elements, both in the settings
 * namespace. Reading and writing go through the two collections in a fixed order, names first.
 * Output therefore places every MainTableName element before every Table element. GetInstance
 * searches this object, then the name list, then the table tree. Validate merges the base result
 * with each collection's result, placed under a path segment named after the element.
 */
using CALNETEC.Common.XMLSchema;

using System;
using CALNETEC.Common;
using System.Xml;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.XML.Settings
{
	[Serializable]
	public class EDTDefinitionInstantClass : CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase,CALNETEC.Common.IXmlNodeSaveable
	{
		private System.Guid _instanceID  = System.Guid.NewGuid();
		/// <summary>
		/// Both collections are created here, so the list getters return a usable, empty collection
		/// on a new object.
		/// </summary>
		private MainTableNameInstantClassCollection _mainTableNameList=new MainTableNameInstantClassCollection("MainTableName", "http://www.calnetec.net/DataTransfer/Settings", false); 
		private EDTTransferTableClassCollection _tableList=new EDTTransferTableClassCollection("Table", "http://www.calnetec.net/DataTransfer/Settings", false); 
 	
 		#region Methoden 
 		public EDTDefinitionInstantClass()
		{
 			// The names are registered in the same order in which they are read and written.
 			AddNewlyIntroducedDistinctionItem("MainTableName",true,false);
 			AddNewlyIntroducedDistinctionItem("Table",true,false);
 		}

		#region Getter/Setter
		public System.Guid InstanceID
		{
			get { return _instanceID; }
		}
		public virtual MainTableNameInstantClassCollection MainTableNameListe
		{
			get { return _mainTableNameList; }
		}
		public virtual EDTTransferTableClassCollection TableListe
		{
			get { return _tableList; }
		}

		#endregion
		public virtual object GetInstance(System.Guid yID)
		{
			object zResult=null;
			if ((zResult==null) && (InstanceID==yID))	zResult=this;
			// The name items have no children, so this step only compares their own Guids; the
			// table list that follows searches deeper into relations and field names.
			if (zResult==null) zResult=_mainTableNameList.GetInstance(yID);
			if (zResult==null) zResult=_tableList.GetInstance(yID);
			return zResult;
		}
 
		public override ValidationResult Validate(string[] yParentPaths)
		{
			ValidationResult myResult=base.Validate(yParentPaths);
						
			if ((_mainTableNameList.Count<0)||(_mainTableNameList.Count>int.MaxValue))
 				myResult.Add(new CALNETEC.Common.XMLSchema.SchemaOccuranceViolationResult(_mainTableNameList.Count,1,1,"MainTableName",yParentPaths));

 			// The element name is added to the path here and the collection adds "[n]", so the
 			// second Table item validates under the parent path plus Table plus [2].
 			if (_mainTableNameList!=null) myResult.AddOtherValidationResult(_mainTableNameList.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"MainTableName")));
						
			if ((_tableList.Count<0)||(_tableList.Count>int.MaxValue))
 				myResult.Add(new CALNETEC.Common.XMLSchema.SchemaOccuranceViolationResult(_tableList.Count,1,1,"Table",yParentPaths));

 			if (_tableList!=null) myResult.AddOtherValidationResult(_tableList.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"Table")));

			return myResult;
		}

		/// <summary>
		/// This method never clears a list itself. Each collection's ReadFromXmlNode clears its own
		/// list, so reading again replaces the content. Both collections scan the same children of
		/// yNode, and each keeps only its own element name.
		/// </summary>
		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{

			string zName="MainTableName";	
			string zNamespace="http://www.calnetec.net/DataTransfer/Settings";							
			// A list that is null is recreated with the same name and namespace as the field
			// initializer, so reading cannot fail on a missing collection.
			if   (_mainTableNameList==null)	_mainTableNameList=new MainTableNameInstantClassCollection(zName, zNamespace, false);
			_mainTableNameList.ReadFromXmlNode(yNode);
			zName="Table";	
			zNamespace="http://www.calnetec.net/DataTransfer/Settings";							
			if   (_tableList==null)	_tableList=new EDTTransferTableClassCollection(zName, zNamespace, false);
			_tableList.ReadFromXmlNode(yNode);
		}
  
		/// <summary>
		/// The elements are appended directly under yNode with no wrapper element, in the same
		/// order used by ReadFromXmlNode.
		/// </summary>
		public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			if (_mainTableNameList!=null) 
			  _mainTableNameList.WriteToXmlNode(yNode,yDocument);
			if (_tableList!=null) 
			  _tableList.WriteToXmlNode(yNode,yDocument);
		}
		#endregion
	}
}
