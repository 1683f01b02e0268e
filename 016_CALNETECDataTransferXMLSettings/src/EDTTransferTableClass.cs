/*
 * Describes one table to transfer, with Name and LastChangedFieldName as attributes without a
 * namespace, an optional Type sub-element, and a list of Relation elements. Type is kept as the
 * raw XML text and converted through EDTTransferTableTypeTypeHelper on every get and set. Unknown
 * text therefore survives a read and write unchanged, while the property reports Undefiniert.
 * GetInstance searches this object and then the relations with their field names.
 */
using CALNETEC.Common.XMLSchema;

using System;
using CALNETEC.Common;
using System.Xml;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.XML.Settings
{
	/// <summary>
	/// Beschreibt eine zu transferierende Tabelle.
	/// </summary>
	[Serializable]
	public class EDTTransferTableClass : CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase,CALNETEC.Common.IXmlNodeSaveable
	{
		private System.Guid _instanceID  = System.Guid.NewGuid();

		private System.String _name  = string.Empty;

		private System.String _lastChangedFieldName  = string.Empty;

		/// <summary>
		/// Raw text of the Type element. An empty string means no Type element is written.
		/// </summary>
		private System.String _xmlStringType = string.Empty;

		/// <summary>
		/// Created here, so RelationListe is usable on a new object before any read.
		/// </summary>
		private EDTDefinitionRelationEltClassCollection _relationList=new EDTDefinitionRelationEltClassCollection("Relation", "http://www.calnetec.net/DataTransfer/Settings", false); 
 	
 		#region Methoden 
 		public EDTTransferTableClass()
		{
 			// The attribute names are registered before the sub-element names, in the order used
 			// for reading and writing.
 			AddNewlyIntroducedDistinctionItem("Name",false,true);
 			AddNewlyIntroducedDistinctionItem("LastChangedFieldName",false,true);
 			AddNewlyIntroducedDistinctionItem("Type",true,false);
 			AddNewlyIntroducedDistinctionItem("Relation",true,false);
 		}

		#region Getter/Setter
		public System.Guid InstanceID
		{
			get { return _instanceID; }
		}
		public virtual System.String Name
		{
			get { return _name; }
			set	{	_name = value;}
		}
		
		public virtual System.String LastChangedFieldName
		{
			get { return _lastChangedFieldName; }
			set	{	_lastChangedFieldName = value;}
		}
		
		/// <summary>
		/// Parsing happens on every get. Setting Undefiniert stores "" because FormatValueForXML
		/// returns that, so no Type element is written and the getter returns Undefiniert again.
		/// Setting FixData stores "Fixdaten" because it shares the value 2.
		/// </summary>
		public virtual CALNETEC.DataTransfer.XML.Settings.EDTTransferTableTypeType Type
		{
			get{return CALNETEC.DataTransfer.XML.Settings.EDTTransferTableTypeTypeHelper.ParseFromXML(_xmlStringType);}
			set{_xmlStringType=CALNETEC.DataTransfer.XML.Settings.EDTTransferTableTypeTypeHelper.FormatValueForXML(value);}
		}

		public virtual EDTDefinitionRelationEltClassCollection RelationListe
		{
			get { return _relationList; }
		}
		#endregion
		public virtual object GetInstance(System.Guid yID)
		{
			object zResult=null;
			if ((zResult==null) && (InstanceID==yID))	zResult=this;
			// Relations are searched only when this object's own Guid does not match.
			if (zResult==null) zResult=_relationList.GetInstance(yID);
			return zResult;
		}
 
		public override ValidationResult Validate(string[] yParentPaths)
		{
			ValidationResult myResult=base.Validate(yParentPaths);
						
			if ((_relationList.Count<0)||(_relationList.Count>int.MaxValue))
 				myResult.Add(new CALNETEC.Common.XMLSchema.SchemaOccuranceViolationResult(_relationList.Count,1,1,"Relation",yParentPaths));

 			// Relation items validate under the parent path plus Relation plus "[n]".
 			if (_relationList!=null) myResult.AddOtherValidationResult(_relationList.Validate(CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase.CombineParentPaths(yParentPaths,"Relation")));

			return myResult;
		}

		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			string zName="Name";
			string zNamespace="";
					
			 // The attributes are read without a namespace, matching the empty namespace used in
			 // WriteToXmlNode.
			 _name = CALNETEC.Common.XmlHelper.GetAttributeValueWithNamespace(zName, zNamespace,string.Empty,yNode);
			string zName1="LastChangedFieldName";
			string zNamespace1="";
					
			 _lastChangedFieldName = CALNETEC.Common.XmlHelper.GetAttributeValueWithNamespace(zName1, zNamespace1,string.Empty,yNode);
			string zName2="Type";
			string zNamespace2="http://www.calnetec.net/DataTransfer/Settings";			
			// Type is read from a qualified sub-element, unlike the two attributes above, with
			// string.Empty as the fallback argument.
			_xmlStringType=CALNETEC.Common.XmlHelper.GetSubNodeContentWithNamespace(zName2, zNamespace2,yNode,string.Empty);
			zName="Relation";	
			zNamespace="http://www.calnetec.net/DataTransfer/Settings";							
			if   (_relationList==null)	_relationList=new EDTDefinitionRelationEltClassCollection(zName, zNamespace, false);
			_relationList.ReadFromXmlNode(yNode);
		}
  
		public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			string zLocalName="Name";
			string zNamespace="";
					
			// Both attributes are always written, even when they are empty strings.
			CALNETEC.Common.XmlHelper.SetAttributeValueWithNamespace(zLocalName,zNamespace,_name,yNode,yDocument);
			string zLocalName1="LastChangedFieldName";
			string zNamespace1="";
					
			CALNETEC.Common.XmlHelper.SetAttributeValueWithNamespace(zLocalName1,zNamespace1,_lastChangedFieldName,yNode,yDocument);
			string zLocalName2="Type";
			string zNamespace2="http://www.calnetec.net/DataTransfer/Settings";
			// Skipping empty text leaves out the Type element for an unset or Undefiniert type.
			if (_xmlStringType!=string.Empty)
				CALNETEC.Common.XmlHelper.SetSubNodeContentWithNamespace(zLocalName2,zNamespace2,_xmlStringType,yNode,yDocument);
			// Relation elements come after the Type element, each created as a sub-element of
			// yNode by the collection.
			if (_relationList!=null) 
			  _relationList.WriteToXmlNode(yNode,yDocument);
		}
		#endregion
	}
}
