using System;

namespace CALNETEC.Update.Shared
{
	/// <summary>
	/// Attribut, das ein PlugIn einer Assembly dem CALNETEC.Update Framework bekannt macht.
	/// Mehrere PlugIns einer Assembly werden durch mehrere Attribute angegeben.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class PlugInDefinitionAttribute : Attribute
	{
		private string _assemblyName = String.Empty,
			_className = String.Empty,
			_plugInType = String.Empty,
			_plugInName = String.Empty,
			_plugInDescription = String.Empty;

		private bool _isServerPlugIn = false,
			_isClientPlugIn = false,
			_autoInstance = false;

		/// <summary>
		/// Die Assembly ist die, in der das Attribut steht; sie wird beim Auslesen eingetragen.
		/// </summary>
		public PlugInDefinitionAttribute(string yClassName, string yPlugInType, string yPlugInName, bool yIsServerPlugIn, bool yIsClientPlugIn)
		{
			_className = yClassName;
			_plugInType = yPlugInType;
			_plugInName = yPlugInName;
			_isServerPlugIn = yIsServerPlugIn;
			_isClientPlugIn = yIsClientPlugIn;
		}

		public string AssemblyName
		{
			get { return _assemblyName; }
			set { _assemblyName = value; }
		}

		public string ClassName
		{
			get { return _className; }
		}

		public string PlugInType
		{
			get { return _plugInType; }
		}

		public string PlugInName
		{
			get { return _plugInName; }
		}

		public string PlugInDescription
		{
			get { return _plugInDescription; }
			set { _plugInDescription = value; }
		}

		/// <summary>
		/// ob das PlugIn auf einem Server (CoreAdmin oder Core) laufen kann
		/// </summary>
		public bool IsServerPlugIn
		{
			get { return _isServerPlugIn; }
		}

		/// <summary>
		/// ob das PlugIn auf einem Client laufen kann
		/// </summary>
		public bool IsClientPlugIn
		{
			get { return _isClientPlugIn; }
		}

		/// <summary>
		/// ob das PlugIn beim Start automatisch instanziert wird
		/// </summary>
		public bool AutoInstance
		{
			get { return _autoInstance; }
			set { _autoInstance = value; }
		}

		/// <summary>
		/// Instanziert die PlugIn-Klasse aus AssemblyName in der aktuellen AppDomain.
		/// </summary>
		public object CreateInstance()
		{
			return AppDomain.CurrentDomain.CreateInstanceAndUnwrap(_assemblyName, _className);
		}
	}
}
