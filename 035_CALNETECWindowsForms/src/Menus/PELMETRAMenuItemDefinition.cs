/*
 * Serializable menu item description: display text, image key path and tooltip text plus a list of
 * child definitions, on top of the layout data kept by PELMETRAMenuItemLayout. XML reading and
 * writing first pass through the base and then handle the three string attributes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Menus
{
	/// <summary>
	/// Menüinstanz
	/// </summary>
	[Serializable]
	public class PELMETRAMenuItemDefinition:PELMETRAMenuItemLayout,IXmlNodeSaveable
	{
		#region membervars
		private string _text="";
		private string _imageKeyPath="";
		private string _toolTipText="";
		//Submenüs
		private List<PELMETRAMenuItemDefinition> _items=new List<PELMETRAMenuItemDefinition>();
		/// <summary>
		/// Children are exposed as the live list; callers add submenu definitions to it directly.
		/// </summary>
		public List<PELMETRAMenuItemDefinition> Items
		{
			get{return _items;}
		}
		#endregion

		#region constructors
		/// <summary>
		/// Menüinstanz initialisieren
		/// </summary>
		public PELMETRAMenuItemDefinition():base()
		{
		}

		/// <summary>
		/// Name is set through the inherited property; the other three values go to this class's
		/// fields.
		/// </summary>
		public PELMETRAMenuItemDefinition(string yName,string yText,string yImageKeyPath,string yToolTipText):this()
		{
			this.Name=yName;
			_text=yText;
			_imageKeyPath=yImageKeyPath;
			_toolTipText=yToolTipText;
		}

		/// <summary>
		/// Same as the four-argument form but leaves the tooltip text at its default.
		/// </summary>
		public PELMETRAMenuItemDefinition(string yName,string yText,string yImageKeyPath):this()
		{
			this.Name=yName;
			_text=yText;
			_imageKeyPath=yImageKeyPath;
		}
		#endregion

		#region eigenschaften
		public string Text
		{
			get{return _text;}
			set{_text=value;}
		}

		public string ImageKeyPath
		{
			get{return _imageKeyPath;}
			set{_imageKeyPath=value;}
		}

		public string ToolTipText
		{
			get{return _toolTipText;}
			set{_toolTipText=value;}
		}
		#endregion

		#region IXmlNodeSaveable member
		public override void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// The base reads first. A missing attribute falls back to the value of a freshly built
			// instance, so reading replaces earlier values instead of keeping them.
			base.ReadFromXmlNode(yNode);
			//defaults
			PELMETRAMenuItemDefinition defInst=new PELMETRAMenuItemDefinition();
			//direct member
			this._text=XmlHelper.GetAttributeValue("Text",defInst._text,yNode);
			this._imageKeyPath=XmlHelper.GetAttributeValue("ImageKeyPath",defInst._imageKeyPath,yNode);
			this._toolTipText=XmlHelper.GetAttributeValue("ToolTipText",defInst._toolTipText,yNode);
		}

		public override void WriteToXmlNode(System.Xml.XmlNode yNode,System.Xml.XmlDocument yDocument)
		{
			// Attribute names must match those used in ReadFromXmlNode for a saved item to load
			// back.
			base.WriteToXmlNode(yNode,yDocument);
			//direct member
			XmlHelper.SetAttributeValue("Text",this._text,yNode,yDocument);
			XmlHelper.SetAttributeValue("ImageKeyPath",this._imageKeyPath,yNode,yDocument);
			XmlHelper.SetAttributeValue("ToolTipText",this._toolTipText,yNode,yDocument);
		}
		#endregion
	}
}
