/*
 * Holds password rules as flags plus a minimum and maximum length, and saves them to and loads
 * them from XML attributes on a node. Reading and writing use the same three attribute names, so a
 * written node reads back into equal values.
 */
using System;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;

namespace CALNETEC.Common.Security
{
	[Serializable]
	public class PELMETRAPasswordParameters : IXmlNodeSaveable
	{
		public PELMETRAPasswordParameters() {}

		// ALTE PARAMETER - BEI ERÖFFNEN DB ANDERE ERSTELLEN!!!
		public PELMETRAPasswordParameters( PELMETRAPasswordFlags yFlags, int yMinLength, int yMaxLength ) : this() { }

		private PELMETRAPasswordFlags	_flags					= PELMETRAPasswordFlags.ZLowNum;
		private int					_minLength				= 6;
		private int					_maxLength				= 8;

		public virtual void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// A fresh instance supplies the field defaults, so a node without MinLength yields 6
			// and one without MaxLength yields 8.
			PELMETRAPasswordParameters	lHelp			= new PELMETRAPasswordParameters();

			// The flags go through the Enum overload and are cast back to PELMETRAPasswordFlags.
			_flags					= (PELMETRAPasswordFlags)XmlHelper.GetAttributeValue("Flags", (Enum)lHelp._flags, yNode);
			_minLength				= XmlHelper.GetAttributeValue("MinLength", lHelp._minLength, yNode);
			_maxLength				= XmlHelper.GetAttributeValue("MaxLength", lHelp._maxLength, yNode);
		}
		public virtual void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("Flags", _flags, yNode, yDocument);
			XmlHelper.SetAttributeValue("MinLength", _minLength, yNode, yDocument);
			XmlHelper.SetAttributeValue("MaxLength", _maxLength, yNode, yDocument);
		}
		public PELMETRAPasswordFlags Flags
		{ 
			get { return _flags; }
			set { _flags = value; } 
		}
		public int MinLength
		{ 
			get { return _minLength; }
			set { _minLength = value; } 
		}
		public int MaxLength
		{ 
			get { return _maxLength; }
			set { _maxLength = value; } 
		}
	}
}
