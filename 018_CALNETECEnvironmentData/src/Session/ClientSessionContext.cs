/*
 * Holds who and where a client session runs: user, workstation and Mandant, each as a Guid, plus
 * names and a culture name. Instances are built by the constructors or filled from XML through the
 * explicitly implemented IXmlNodeSaveable methods, which can be called only through an interface
 * reference. The name setters cap the length at 50 characters, while the constructors and the XML
 * reader assign the fields directly.
 */
using System;
using System.Xml;
using System.Globalization;

using CALNETEC.Common;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// _Environment Kontext: CultureInfo etc...
	/// </summary>
	[Serializable]
	public class ClientSessionContext : IXmlNodeSaveable
	{
		#region Fields (6)

		private Guid _userId = Guid.Empty;
		private Guid _workstationId = Guid.Empty;
		private Guid _mandantenId = Guid.Empty;
		private string _userName = string.Empty;
		private string _workStationName = string.Empty;
		/// <summary>
		/// Captures the current culture's name when the instance is created. The six-argument
		/// constructor replaces it only when it is given a non-null CultureInfo.
		/// </summary>
		private string _cultureName = CultureInfo.CurrentCulture.Name;

		#endregion Fields

		#region Properties (6)

		public Guid MandantenId
		{
			get
			{
				return _mandantenId;
			}
			set
			{
				_mandantenId = value;
			}
		}
		public Guid UserId
		{
			get
			{
				return _userId;
			}
			set
			{
				_userId = value;
			}
		}
		public Guid WorkStationId
		{
			get
			{
				return _workstationId;
			}
			set
			{
				_workstationId = value;
			}
		}
		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				// A 60-character value is stored as its first 50 characters. A null value throws
				// on the Length access.
				if (value.Length > 50)
				{
					_userName = value.Substring(0,50);
				}
				else
				{
					_userName = value;
				}
			}
		}
		public string WorkStationName
		{
			get
			{
				return _workStationName;
			}
			set
			{
				if (value.Length > 50)
				{
					_workStationName = value.Substring(0,50);
				}
				else
				{
					_workStationName = value;
				}
			}
		}
		public string CultureName
		{
			get
			{
				return _cultureName;
			}
			set
			{
				_cultureName = value;
			}
		}

		#endregion Properties

		#region Constructors (3)

		public ClientSessionContext() {}
		public ClientSessionContext(string yUserName, Guid yUserId, Guid yMandantenId, string yWorkStationName, Guid yWorkstationId, CultureInfo yCultureInfo) : this()
		{
			// The fields are set directly, so the 50-character cap of the UserName and
			// WorkStationName setters does not apply here.
			_userName = yUserName;
			_userId = yUserId;
			_mandantenId = yMandantenId;
			_workStationName = yWorkStationName;
			_workstationId = yWorkstationId;
			if (yCultureInfo != null)
			{
				_cultureName = yCultureInfo.Name;
			}
		}
		public ClientSessionContext(string yUserName, Guid yUserId, Guid yMandantenId, string yWorkStationName, Guid yWorkstationId) : this(yUserName, yUserId, yMandantenId, yWorkStationName, yWorkstationId, null)
		{
			// Passing null to the chained constructor keeps the initializer's culture; this line
			// then sets CurrentCulture.Name once more.
			_cultureName = CultureInfo.CurrentCulture.Name;
		}

		#endregion Constructors

		#region Methods (3)

		// Public Methods (1) 

		public override string ToString()
		{
			return String.Format("User:{0}({1}), WorkStation:{2}({3}), Mandant: {4}, Culture:{5}", _userName, _userId, _workStationName, _workstationId, _mandantenId, _cultureName);
		}

		// Private Methods (2) 

		void IXmlNodeSaveable.ReadFromXmlNode(XmlNode yNode)
		{
			_userId = XmlHelper.GetAttributeValue("UserID", Guid.Empty, yNode);
			_workstationId = XmlHelper.GetAttributeValue("WorkstationID", Guid.Empty,yNode);
			_mandantenId = XmlHelper.GetAttributeValue("MandantenID", Guid.Empty,yNode);
			_userName = XmlHelper.GetAttributeValue("UserName",String.Empty,yNode);
			_workStationName = XmlHelper.GetAttributeValue("WorkStationName",String.Empty,yNode);
			// A missing CultureName attribute yields an empty string, not the current culture that
			// a new instance gets.
			_cultureName = XmlHelper.GetAttributeValue("CultureName",String.Empty,yNode);
		}

		void IXmlNodeSaveable.WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("UserID", _userId, yNode,yDocument);
			XmlHelper.SetAttributeValue("WorkstationID", _workstationId, yNode,yDocument);
			XmlHelper.SetAttributeValue("MandantenID", _mandantenId, yNode,yDocument);
			XmlHelper.SetAttributeValue("UserName", _userName, yNode,yDocument);
			XmlHelper.SetAttributeValue("WorkStationName", _workStationName, yNode,yDocument);
			XmlHelper.SetAttributeValue("CultureName", _cultureName, yNode,yDocument);
		}

		#endregion Methods
	}
}
