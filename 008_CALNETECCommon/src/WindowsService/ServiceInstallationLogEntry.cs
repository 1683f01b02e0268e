/*
 * Holds one service-and-machine pair of the installation log, stored as two XML attributes. The
 * MachineName setter normalizes null, surrounding blanks and "." to an empty string meaning the
 * local computer, while ReadFromXmlNode assigns the fields directly.
 */
using System.Xml;
using System;

namespace CALNETEC.Common.WindowsService
{
	public class ServiceInstallationLogEntry
	{
		private const string cServiceNameAttr = "ServiceName";
		private const string cMachineNameAttr = "MachineName";

		private string	_serviceName = string.Empty;
		private string	_machineName = string.Empty;
		
		public ServiceInstallationLogEntry()
		{}

		public string ServiceName
		{
			get { return _serviceName; }
			set { _serviceName = value; }
		}

		/// <summary>
		/// Wenn dies leer ist so ist der lokale Computer gemeint.
		/// </summary>
		public string MachineName
		{
			get { return _machineName; }
			set 
			{ 
				if ( value == null )
					_machineName = "";
				else
				{
					// Example: " . " trims to "." and becomes ""; "srv1 " becomes "srv1".
					_machineName = value.Trim();
					if ( _machineName == "." )
						_machineName = "";
				}
			}
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue(cServiceNameAttr, _serviceName, yNode, yDocument);
			XmlHelper.SetAttributeValue(cMachineNameAttr, _machineName, yNode, yDocument);
		}

		public bool ReadFromXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			bool bRetValue = false;

			_serviceName = XmlHelper.GetAttributeValue(cServiceNameAttr, "", yNode);
			_machineName = XmlHelper.GetAttributeValue(cMachineNameAttr, "", yNode);

			// An entry counts as valid only with a non-empty service name; the collection's loader
			// discards entries that return false.
			if ( _serviceName != string.Empty )
				bRetValue = true;

			return bRetValue;
		}
	}
}
