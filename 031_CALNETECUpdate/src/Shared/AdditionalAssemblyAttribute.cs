/*
 * Three attributes carry string settings for the update framework. One goes on a class and names a
 * full class name as a prerequisite for loading that class in the client AppDomain. The other two
 * sit at assembly level and may repeat. One registers a key provider by assembly short name, class
 * name and application info name. The other gives an AppDomain name pattern for which no editor
 * image is provided. Each stores only what its constructor or setters receive.
 */
using System;

namespace CALNETEC.Update.Shared
{
    /// <summary>
    /// Attribut, dass die Vorraussetzugn für das Laden der Klasse im Client AppDomain beschreibt.
    /// </summary>
    [Serializable]
    [AttributeUsage ( AttributeTargets.Class )]
    public class ClientAppDomainPreRequisiteAttribute : Attribute
    {
        /// <summary>
        /// Starts empty, so the parameterless constructor yields an empty name rather than null.
        /// </summary>
        private string _fullClassName = "";

        public ClientAppDomainPreRequisiteAttribute() { }
        public ClientAppDomainPreRequisiteAttribute(string yFullClassName)
        {
            _fullClassName = yFullClassName;
        }

        public string FullClassName
        {
            get { return _fullClassName; }
            set { _fullClassName = value; }
        }

    }

	/// <summary>
	/// Attribut, das ein Keyprovider zur Laufzeit dem CALNETEC.Update Framework bekannt macht.
	/// </summary>
	[Serializable]
	[AttributeUsage ( AttributeTargets.Assembly, AllowMultiple = true )]
	public class KeyProviderDefinitionAttribute : Attribute
	{
		/// <summary>
		/// All three start empty, but the only constructor overwrites them with its arguments.
		/// </summary>
		string _assemblyName = String.Empty,
			   _className = String.Empty,
			   _applicationInfoName = String.Empty;

		/// <summary>
		/// AllowMultiple lets one assembly declare several key providers, one attribute each.
		/// </summary>
		public KeyProviderDefinitionAttribute ( string yKeyProviderAssemblyShortName, string yKeyProviderClassName, string yApplicationInfoName )
		{
			_assemblyName = yKeyProviderAssemblyShortName;
			_className = yKeyProviderClassName;
			_applicationInfoName = yApplicationInfoName;
		}

		public string AssemblyName
		{
			get { return _assemblyName; }
			set { _assemblyName = value; }
		}

		public string ClassName
		{
			get { return _className; }
			set { _className = value; }
		}

		public string ApplicationInfoName
		{
			get { return _applicationInfoName; }
			set { _applicationInfoName = value; }
		}
	}

	/// <summary>
	/// Attribut, das ausschließt, für bestimmte Applications ein Image des Editors bereitzustellen.
	/// </summary>
	[AttributeUsage ( AttributeTargets.Assembly, AllowMultiple = true )]
	public class AppDomainDoNotProvideImageAttribute : Attribute
	{
		/// <summary>
		/// Unlike the other two attributes, this one is not marked Serializable.
		/// </summary>
		private string _appDomainNamePattern = "";

		public AppDomainDoNotProvideImageAttribute ( string yAppDomainNamePattern )
		{
			_appDomainNamePattern = yAppDomainNamePattern;
		}

		public string AppDomainNamePattern
		{
			get { return _appDomainNamePattern; }
			set { _appDomainNamePattern = value; }
		}
	}
}
