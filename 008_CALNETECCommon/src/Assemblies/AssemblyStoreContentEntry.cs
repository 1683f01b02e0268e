using System;
using System.Reflection;
using System.Xml;
using System.Globalization;

namespace CALNETEC.Common.Assemblies
{
	/// <summary>
	/// Zusammenfassung für AssemblyStoreContentEntry.
	/// </summary>
	[Serializable]
	public class AssemblyStoreContentEntry : IXmlNodeSaveable
	{
		public static AssemblyStoreContentEntry CreateFrom(AssemblyName yAssemblyName)
		{
			AssemblyStoreContentEntry eEntry = new AssemblyStoreContentEntry();
			eEntry.Architecture = yAssemblyName.ProcessorArchitecture;
			eEntry.AssemblyFullName = yAssemblyName.FullName;
			eEntry.AssemblyName = yAssemblyName.Name;
			eEntry.AssemblyVersion = yAssemblyName.Version;
			if (eEntry.AssemblyVersion == null) eEntry.AssemblyVersion = new System.Version(0, 0, 0, 0);
			eEntry.CultureInfo = yAssemblyName.CultureInfo;
			if (eEntry.CultureInfo == null) eEntry.CultureInfo = CultureInfo.InvariantCulture;
			// CodeBase is a URI string, so FileName may hold a file URI rather than a plain path.
			eEntry.FileName = yAssemblyName.CodeBase;
			// If the token is null, the PublicKeyToken setter swaps it for an empty array.
			eEntry.PublicKeyToken = yAssemblyName.GetPublicKeyToken();
			return eEntry;
		}



		//############################
		//# Konstruktoren / Destruktoren
		//############################
		public AssemblyStoreContentEntry() : base() {}
		//############################
		//# Public Properties
		//############################
		private System.Version _assemblyVersion = new System.Version(0, 0, 0, 0);
		/// <summary>
		/// This Property simply gets or sets the value _assemblyVersion.
		/// </summary>
		public System.Version AssemblyVersion
		{
			get { return _assemblyVersion; }
			set
			{
				_assemblyVersion = value;
				if (_assemblyVersion == null) _assemblyVersion = new System.Version(0, 0, 0, 0);
			}
		}
		private string _assemblyFullName = "";
		/// <summary>
		/// This Property simply gets or sets the value _assemblyFullName.
		/// </summary>
		public string AssemblyFullName
		{
			get { return _assemblyFullName; }
			set { _assemblyFullName = value; }
		}
		private string _assemblyName = "";
		/// <summary>
		/// This Property simply gets or sets the value _assemblyName.
		/// </summary>
		public string AssemblyName
		{
			get { return _assemblyName; }
			set { _assemblyName = value; }
		}
		private string _fileName = "";
		/// <summary>
		/// This Property simply gets or sets the value _fileName.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}
		private System.Reflection.ProcessorArchitecture _architecture;
		/// <summary>
		/// This Property simply gets or sets the value _architecture.
		/// </summary>
		public System.Reflection.ProcessorArchitecture Architecture
		{
			get { return _architecture; }
			set { _architecture = value; }
		}
		private CultureInfo _cultureInfo = System.Globalization.CultureInfo.InvariantCulture;
		/// <summary>
		/// This Property simply gets or sets the value _cultureInfo.
		/// </summary>
		public CultureInfo CultureInfo
		{
			get { return _cultureInfo; }
			// This must not be set to null, because WriteToXmlNode reads its Name.
			set { _cultureInfo = value; }
		}
		private byte[] _publicKeyToken = new byte[0];
		/// <summary>
		/// This Property simply gets or sets the value _publicKeyToken.
		/// </summary>
		public byte[] PublicKeyToken
		{
			get { return _publicKeyToken; }
			set
			{
				// A null token is stored as an empty array, so readers never get null.
				_publicKeyToken = value;
				if (_publicKeyToken == null) _publicKeyToken = new byte[0];
			}
		}
		private string _relPath = "";
		/// <summary>
		/// This Property simply gets or sets the value _relPath.
		/// </summary>
		public string RelPath
		{
			get { return _relPath; }
			set { _relPath = value; }
		}
		//############################
		//# Public Methoden
		//############################
		#region IXmlNodeSaver Members
		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			// A missing attribute gives 0.0.0.0. Malformed text makes the Version constructor
			// throw.
			_assemblyVersion = new Version(XmlHelper.GetAttributeValue("AssemblyVersion", "0.0.0.0", yNode));
			// Each field passes its current value as the default, so attributes that are absent
			// leave the field unchanged.
			_assemblyFullName = XmlHelper.GetAttributeValue("AssemblyFullName", _assemblyFullName, yNode);
			_assemblyName = XmlHelper.GetAttributeValue("AssemblyName", _assemblyName, yNode);
			_relPath = XmlHelper.GetAttributeValue("RelPath", _relPath, yNode);
			_fileName = XmlHelper.GetAttributeValue("FileName", _fileName, yNode);
			// The value is stored as an int. If it is absent, 1 is used, which is
			// ProcessorArchitecture.MSIL.
			_architecture = (ProcessorArchitecture)XmlHelper.GetAttributeValue("Architecture", 1, yNode);

			// The invariant culture writes an empty name, and that reads back as invariant. An
			// unknown name makes the CultureInfo constructor throw.
			string eStr = XmlHelper.GetAttributeValue("CultureInfo", "", yNode);
			if (eStr == "") _cultureInfo = CultureInfo.InvariantCulture;
			else _cultureInfo = new CultureInfo(eStr);
			_publicKeyToken = XmlHelper.GetAttributeValue("PublicKeyToken", new byte[0], yNode);
			if (_publicKeyToken == null) _publicKeyToken = new byte[0];
		}

		/// <summary>
		/// These attribute names must match ReadFromXmlNode exactly, or stored entries no longer
		/// read back.
		/// </summary>
		public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("AssemblyVersion", _assemblyVersion.ToString(), yNode, yDocument);
			XmlHelper.SetAttributeValue("AssemblyFullName", _assemblyFullName, yNode, yDocument);
			XmlHelper.SetAttributeValue("AssemblyName", _assemblyName, yNode, yDocument);
			XmlHelper.SetAttributeValue("RelPath", _relPath, yNode, yDocument);
			XmlHelper.SetAttributeValue("FileName", _fileName, yNode, yDocument);
			// It is written as an int so that the int cast in ReadFromXmlNode restores it.
			XmlHelper.SetAttributeValue("Architecture", (int)_architecture, yNode, yDocument);
			XmlHelper.SetAttributeValue("CultureInfo", _cultureInfo.Name, yNode, yDocument);
			XmlHelper.SetAttributeValue("PublicKeyToken", _publicKeyToken, yNode, yDocument);
		}
		#endregion
	}
}
