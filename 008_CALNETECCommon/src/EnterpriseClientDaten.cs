/*
 * Holds the client's connection settings from an XML configuration file. EnterpriseSelectionDaten
 * reads which enterprise is selected, and EnterpriseClientDaten uses that name to pick the
 * configuration section that holds the main server's IP and port. The server entries are read with
 * the current values as defaults, so entries that are not set keep their previous values.
 */
using System;
using System.Windows.Forms;

using System.Xml.XPath;
using System.Management;
using System.Net;

using System.Net.Sockets;
using CALNETEC.Common;

namespace CALNETEC.Common
{
	[Serializable]
	public class EnterpriseSelectionDaten
	{
		#region Attribute

		public string CurrentEnterpriseName = "";
		private string curfile = "";
		
		#endregion
		/// <summary>
		/// Defaults are set first so that a missing file or missing entry keeps "CALNETEC".
		/// </summary>
		public EnterpriseSelectionDaten(string yFile)
		{
			curfile = yFile;
			ResetToDefault();
			ReadKonfiguration(yFile);
		}
	
		public void ResetToDefault()
		{
			CurrentEnterpriseName = "CALNETEC";
		}

		public void ReadKonfiguration(string yFile)
		{
			XmlInfoDocument id = new XmlInfoDocument();
			id.KonfigurationsName = "EnterpriseSelection";
			id.FileName = yFile;
			XmlPath p = new XmlPath("CurrentSelectedEnterprise", XmlPathType.AbsolutePath);
			CurrentEnterpriseName = id.GetInfo(p, CurrentEnterpriseName);
		}

		public void WriteKonfiguration(string yFile)
		{
			XmlInfoDocument id = new XmlInfoDocument();
			id.KonfigurationsName = "EnterpriseSelection";
			id.FileName = yFile;
			XmlPath p = new XmlPath("CurrentSelectedEnterprise", XmlPathType.AbsolutePath);
			id.SetInfo(p, CurrentEnterpriseName);
			id.Save();
		}
	}

	[Serializable]
	public class EnterpriseClientDaten
	{
		#region Klientenkonfigurationsitems

		protected string curFile = "";
		public EnterpriseSelectionDaten EnterpriseSelection;

		/// <summary>
		/// Ip und Port des MainServer
		/// </summary>
		public IPEndPoint MainServerEndPoint; 

		#endregion

		public EnterpriseClientDaten()
		{
			ResetToDefault();
			ReadKonfiguration(KonfigurationFiles.GetClientConfigFile());
		}

		/// <summary>
		/// this() first loads the default client file, so entries missing from yFile keep the
		/// values from that file.
		/// </summary>
		public EnterpriseClientDaten(string yFile) : this()
		{
			ReadKonfiguration(yFile);
		}

		/// <summary>
		/// Sets EnterpriseSelection to null, so ReadKonfiguration must run before
		/// WriteKonfiguration, which reads CurrentEnterpriseName from it.
		/// </summary>
		public virtual void ResetToDefault()
		{	
			EnterpriseSelection = null;			
			MainServerEndPoint = new IPEndPoint(IPAddress.Any, 0);
		}

		public virtual void ReadKonfiguration(string yFile)
		{
			EnterpriseSelection = new EnterpriseSelectionDaten(yFile); 
			curFile = yFile;
			XmlInfoDocument id = new XmlInfoDocument();
			// The selected enterprise name picks the Konfiguration section; when the file has no
			// selection entry, the name is "CALNETEC".
			id.KonfigurationsName = EnterpriseSelection.CurrentEnterpriseName;
			id.FileName = yFile;
			XmlPath p = new XmlPath(new XmlPath(new XmlPath("CALNETEC", XmlPathType.AbsolutePath), "Client"), "Server");
			string ip = id.GetInfo(new XmlPath(p, "ServerIP"), MainServerEndPoint.Address.ToString());
			int port = id.GetInfo(new XmlPath(p, "ServerPort"), MainServerEndPoint.Port);
			MainServerEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
		}

		public virtual void WriteKonfiguration()
		{
			WriteKonfiguration(curFile);
		}

		public virtual void WriteKonfiguration(string yFile)
		{
			curFile = yFile;
			XmlInfoDocument id = new XmlInfoDocument();
			id.KonfigurationsName = EnterpriseSelection.CurrentEnterpriseName;
			id.FileName = yFile;
			XmlPath p = new XmlPath(new XmlPath(new XmlPath("CALNETEC", XmlPathType.AbsolutePath), "Client"), "Server");
			id.SetInfo(new XmlPath(p, "ServerIP"), MainServerEndPoint.Address.ToString());
			id.SetInfo(new XmlPath(p, "ServerPort"), MainServerEndPoint.Port);
			id.Save();
			// The enterprise selection is written to the same file through its own document, in a
			// second save.
			EnterpriseSelection.WriteKonfiguration(yFile);
		}
	}
}
