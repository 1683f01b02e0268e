/*
 * Keeps at most one installed-service entry per service and machine pair, comparing both names
 * case-insensitively via ToUpper. Entries are written and read as ServiceInstallationLogEntry
 * child elements. LoadFromXmlNode clears the list and passes every read entry through Add, so
 * duplicates in a file collapse into one.
 */
using System.Collections;
using System.Xml;
using System;

namespace CALNETEC.Common.WindowsService
{
	/// <summary>
	/// Collection-Klase
	/// </summary>
	public class ServiceInstallationLogEntryCollection : CollectionBase
	{
		#region Manipulation

		public ServiceInstallationLogEntry Add( string yServiceName, string yMachineName)
		{
			ServiceInstallationLogEntry result = new ServiceInstallationLogEntry();
			result.ServiceName = yServiceName;
			result.MachineName = yMachineName;

			// Going through the MachineName setter makes "." and "" find the same stored entry.
			return Add(result);
		}

		/// <summary>
		/// Default-Implementation der Add-Methode. 
		/// Gibt den hinzugefügten Eintrag zurück.
		/// </summary>
		public ServiceInstallationLogEntry Add( ServiceInstallationLogEntry yEntry )
		{
			// When the pair already exists, the existing object is returned and yEntry is not
			// stored, so callers must use the returned entry.
			ServiceInstallationLogEntry fasEntry = this[yEntry.ServiceName, yEntry.MachineName];
			if( fasEntry == null )
			{
				List.Add(yEntry);
				fasEntry = yEntry;
			}

			return fasEntry;
		}

		/// <summary>
		/// Entfernt alle InstalledServices anhand yServiceName und yMachineName
		/// </summary>
		/// <param name="yServiceName"></param>
		/// <param name="yMachineName"></param>
		public void Remove( string yServiceName, string yMachineName )
		{
			ServiceInstallationLogEntry probe = new ServiceInstallationLogEntry();
			probe.ServiceName = yServiceName;
			probe.MachineName = yMachineName;
			for( int i = 0; i < this.List.Count; ++i )
			{
				ServiceInstallationLogEntry service = ((ServiceInstallationLogEntry)List[i]);
				// A name read from the file bypasses the setter, so it is brought into the same form too.
				ServiceInstallationLogEntry stored = new ServiceInstallationLogEntry();
				stored.MachineName = service.MachineName;
				// The arguments are compared in the same form Add stores them.
				if ( service.ServiceName.ToUpper() == probe.ServiceName.ToUpper() &&
					stored.MachineName.ToUpper() == probe.MachineName.ToUpper() )
				{
					List.RemoveAt(i);
					// After RemoveAt the next element moves into slot i; stepping back keeps it
					// from being skipped, so every match is removed.
					i--;
				}
			}
		}
	
	    #endregion

		#region Zugriff auf einzelne Items

		// Default-Implementation des Item-Getters
		public ServiceInstallationLogEntry this[ string yServiceName, string yMachineName ]
		{
			get
			{
				ServiceInstallationLogEntry mapEntry = null;

				foreach ( ServiceInstallationLogEntry iterMapEntry in List )
				{
					// Returns the first match or null. Both arguments must be non-null, since
					// ToUpper is called on them, and stored machine names are compared exactly as
					// stored.
					if ( iterMapEntry.ServiceName.ToUpper() == yServiceName.ToUpper() &&
						iterMapEntry.MachineName.ToUpper() == yMachineName.ToUpper() )
					{
						mapEntry = iterMapEntry;
						break;
					}
				}

				return mapEntry;
			}
		}

		#endregion

		public void WriteToXmlNode( XmlNode yNode, XmlDocument yDocument )
		{
			foreach ( ServiceInstallationLogEntry objService in List )
			{
				XmlNode myNode = yDocument.CreateElement("ServiceInstallationLogEntry");
				yNode.AppendChild( myNode );
				objService.WriteToXmlNode( myNode, yDocument );
			}
		}

		public void LoadFromXmlNode( XmlNode yNode, XmlDocument yDocument )
		{
			// Loading replaces the current contents rather than merging with them.
			Clear();
			
			foreach ( XmlNode objNode in yNode.ChildNodes )
			{
				if ( objNode.LocalName == "ServiceInstallationLogEntry" )
				{
					ServiceInstallationLogEntry storedService = new ServiceInstallationLogEntry();
					if ( storedService.ReadFromXmlNode( objNode, yDocument ) )
						this.Add( storedService );
				}
			}
		}
	}
}
