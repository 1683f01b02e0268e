/*
 * Holds one text value, Inhalt, read from and written to the text content of one MainTableName
 * node. Validation checks the value against the base class's Restrictions facets. Each object gets
 * its own Guid at creation, which GetInstance compares against.
 */
using CALNETEC.Common.XMLSchema;

using System;
using CALNETEC.Common;
using System.Xml;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.XML.Settings
{
	[Serializable]
	public class MainTableNameInstantClass : CALNETEC.Common.XMLSchema.Abstraction.AbstractionBase,CALNETEC.Common.IXmlNodeSaveable
	{
		/// <summary>
		/// The Guid is not serialized, so every read into a new object produces a different ID.
		/// </summary>
		private System.Guid _instanceID  = System.Guid.NewGuid();
		private System.String _inhalt  = string.Empty;
 	
 		#region Methoden 
 		public MainTableNameInstantClass()
		{}

		#region Getter/Setter
		public System.Guid InstanceID
		{
			get { return _instanceID; }
		}
		public virtual System.String Inhalt
		{
			get { return _inhalt;}
			set { _inhalt = value; }
		}

		#endregion
		/// <summary>
		/// Has no nested items, so a lookup either returns this object on a Guid match or returns
		/// null.
		/// </summary>
		public virtual object GetInstance(System.Guid yID)
		{
			object zResult=null;
			if ((zResult==null) && (InstanceID==yID))	zResult=this;
			return zResult;
		}
 
		public override ValidationResult Validate(string[] yParentPaths)
		{
			ValidationResult myResult=base.Validate(yParentPaths);
 			// The value is checked as a string, with the false flag and the format hint passed
 			// straight to ValidationResult.
 			myResult.AddFacetRestrictionValidations(_inhalt,"Inhalt",yParentPaths,Restrictions,false,CALNETEC.Common.XMLFormatHint.String);

			return myResult;
		}

		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
 			// The node's whole text content becomes the value, with string.Empty as the fallback
 			// argument.
 			_inhalt = CALNETEC.Common.XmlHelper.GetNodeContent(yNode,string.Empty);
		}
  
		public override void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
 			CALNETEC.Common.XmlHelper.SetNodeContent(_inhalt,yNode,yDocument);
 
		}
		#endregion
	}
}
