/*
 * Holds the host, service name and access class name of a published service and saves the three
 * values as attributes of one XML node. Unlike the installation entry, no value is normalized, and
 * a missing attribute reads back as an empty string.
 */
using System;
using System.Management;
using System.Xml;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Entspricht einem zu veröffentlichendem Service
	/// </summary>
    [Serializable()]
	public class ServicePublishingLogEntry : IXmlNodeSaveable
	{
		private const string						cHostNameAttr			= "HostName";
		private const string						cServiceNameAttr		= "ServiceName";
		private const string						cServiceClassNameAttr	= "ServiceClassName";

		private string								_hostName			= "";
		private string								_serviceName		= "";
		private string								_serviceClassName	= "";

		public ServicePublishingLogEntry()
		{}

		/// <summary>
		/// Der Host auf dem dieser Services offiziell ist (normalerweise Environment.MachineName)
		/// </summary>
		public string HostName
		{
			get { return _hostName;}
			set { _hostName = value;}
		}

		/// <summary>
		/// Der offizielle Name des Services.
		/// </summary>
		public string ServiceName
		{
			get { return _serviceName;}
			set { _serviceName = value;}
		}

		/// <summary>
		/// Der Zugriffs-Klassen-Name des Services.
		/// </summary>
		public string ServiceClassName
		{
			get { return _serviceClassName;}
			set { _serviceClassName = value;}
		}

		/// <summary>
		/// No validation happens here: an entry with an empty service name is still accepted and
		/// added by the collection.
		/// </summary>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			this._hostName			= XmlHelper.GetAttributeValue(cHostNameAttr,		"",		yNode);
			this._serviceName		= XmlHelper.GetAttributeValue(cServiceNameAttr,		"",		yNode);
			this._serviceClassName	= XmlHelper.GetAttributeValue(cServiceClassNameAttr,"",		yNode);
		}
		
		/// <summary>
		/// The attribute names are the same constants ReadFromXmlNode looks for, so renaming one
		/// would stop existing log files from reading back that value.
		/// </summary>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue(cHostNameAttr,			this._hostName, yNode, yDocument);
			XmlHelper.SetAttributeValue(cServiceNameAttr,		this._serviceName, yNode, yDocument);
			XmlHelper.SetAttributeValue(cServiceClassNameAttr,	this._serviceClassName, yNode, yDocument);
		}
	}
}
