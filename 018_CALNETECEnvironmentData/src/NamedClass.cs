using System;
using System.Xml;

using CALNETEC.Environment.Data;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;


namespace CALNETEC.Environment.Data
{
	/// <summary>
	/// Eine benannte Klasse, die zur Laufzeit instanziiert werden kann.
	/// </summary>
	[Serializable()]
	public class NamedClass : IXmlNodeSaveable
	{

		#region LoadFrom
		/// <summary>Lädt eine Instanz dieser Klasse aus dem angegebenen Info- Node anhand dessen Inhalts aus
		/// Das gelingt natürlich nur dann, wenn der Inhalt zuvor mit der Methode GetXMLContent erstellt wurde!</summary>
		/// <param name="yNode">Ein beliebiger Infonode</param>
		/// <returns>Null, wenn der Inhalt nicht gelesen werden konnte bzw.
		/// eine mit Daten gefüllte Instanz</returns>
		public static NamedClass LoadFrom(InfoNode yNode)
		{
			// Returns null rather than throwing when the content is not a string, is null, is not
			// valid XML, or fails while being read, because the empty catch swallows every
			// exception.
			NamedClass nC = null;
			if(yNode.Content.Type == InfoNodeContentTypes.StringContent)
			{string content = yNode.Content.Content as string;
				if(content != null)
				{XmlDocument xd = new XmlDocument();
					try
					{
						xd.LoadXml(content);
						if(xd.HasChildNodes)
						{	nC = new NamedClass();
							// Attributes are read from the root element, the node that
							// GetXmlContent writes the entry into.
							nC.ReadFromXmlNode(xd.DocumentElement);
						}
					} catch{}
				}
			}
			return nC;
		}
		#endregion

		#region GetXMLContent
		/// <summary>Gibt den Inhalt dieser Klasse als XML- ermittelte string zurück</summary>
		/// <returns>Inhalt als XML- ermittelter string</returns>
		public static string GetXmlContent(NamedClass yNC)
		{
			return XmlHelper.WriteToStringAsXmlDocument(yNC);
		}
		#endregion

		#region Private Member
		/// <summary>
		/// Every new instance gets a fresh Guid. ReadFromXmlNode overwrites it, with Guid.Empty if
		/// the ID attribute is missing.
		/// </summary>
		private Guid	 _id = Guid.NewGuid();
		private string _classFullName = "";
		private string _assemblyShortName = "";
		private string _name = "";
		#endregion

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public NamedClass()
		{
		}

		/// <summary>
		/// Erstellt einen NamedClass- Eintrag
		/// </summary>
		/// <param name="yName">Der Name, unter dem die Klasse angefordert wird</param>
		/// <param name="yAssemblyShortName">Die Assembly, in der die Klasse registriert ist</param>
		/// <param name="yClassFullName">Der volle Name der Klasse</param>
		public NamedClass(string yName, string yAssemblyShortName, string yClassFullName)
		{
			_name = yName;
			_classFullName = yClassFullName;
			_assemblyShortName = yAssemblyShortName;
		}
		
		#region Properties		
		///<summary>ID</summary>
		public Guid Id {
			get{return _id;}
			set{_id = value;}
		}

		///<summary>Volle Klassenname des Objekttyps</summary>
		public string ClassFullName {
			get{return _classFullName;}
			set{_classFullName = value;}
		}
		
		///<summary>Kurzer Assemblyname des Objekttyps</summary>
		public string AssemblyShortName {
			get{return _assemblyShortName;}
			set{_assemblyShortName = value;}
		}
		
		///<summary>Name, unter dem die Klasse angefordert wird</summary>
		public string Name {
			get{return _name;}
			set{_name = value;}
		}
		#endregion

		#region Methoden

		/// <summary>
		/// Erstellt eine neue Instanz des registrierten Typs
		/// </summary>
		/// <returns></returns>
		public object CreateInstance()
		{
			ExceptionListener eL = new ExceptionListener("CreateInstanceOfNamedClass");
			object obj = CreateInstance(eL);
			if( eL.HasCatchedExceptions )
			{
				// Errors are only logged here. The caller gets no exception, only the returned
				// object, which may be null.
				DebugLog.WriteLine("Fehler beim Erzeugen der benannten Klasse {0} aus Assembly {1}:\r\n{2}", ClassFullName, AssemblyShortName, eL);
			}
			return obj;
		}

		/// <summary>
		/// Erstellt eine neue Instanz des registrierten Typs
		/// </summary>
		/// <returns></returns>
		public object CreateInstance(ExceptionListener yListener)
		{
			object obj = null;
			try
			{
				// An exception thrown here is recorded in the listener instead of propagating, and
				// obj stays null.
				obj = TypeHelper.CreateInstance(AssemblyShortName, ClassFullName, yListener);
			}
			catch (Exception e)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(e));
			}
			return obj;
		}
		#endregion

		#region IXmlNodeSaveable Members
		
		/// <summary>
		/// De-Serialisieren aus einem XmlNode
		/// </summary>
		/// <param name="yNode"></param>
		public void ReadFromXmlNode(XmlNode yNode)
		{
			// Missing attributes fall back to Guid.Empty or an empty string, so a partial node
			// still loads.
			_id = XmlHelper.GetAttributeValue("ID", Guid.Empty, yNode);
			_name = XmlHelper.GetAttributeValue("Name", "", yNode);
			_assemblyShortName = XmlHelper.GetAttributeValue("AssemblyShortName", "", yNode);
			_classFullName = XmlHelper.GetAttributeValue("ClassFullName", "", yNode);
		}

		/// <summary>
		/// Serialisieren in einen XmlNode
		/// </summary>
		/// <param name="yNode"></param>
		/// <param name="yDocument"></param>
		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			// These attribute names must match those read in ReadFromXmlNode, or saved entries no
			// longer load back.
			XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
			XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
			XmlHelper.SetAttributeValue("AssemblyShortName", _assemblyShortName, yNode, yDocument);
			XmlHelper.SetAttributeValue("ClassFullName", _classFullName, yNode, yDocument);
		}
		#endregion
	}
}
