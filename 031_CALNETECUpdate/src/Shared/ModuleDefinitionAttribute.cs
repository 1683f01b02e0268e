using System;

namespace CALNETEC.Update.Shared
{
	/// <summary>
	/// Attribut, das ein Core-Modul einer Assembly dem CALNETEC.Update Framework bekannt macht: zu welcher
	/// Anwendung es gehört, unter welchem Core-Namen es läuft, die Assemblies und Klassen von Core-Dienst,
	/// Modul und Client sowie die Aliase der Datenbanken, die es braucht.
	/// Mehrere Module einer Assembly werden durch mehrere Attribute angegeben.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class ModuleDefinitionAttribute : Attribute
	{
		public ModuleDefinitionAttribute(string yApplicationInfoName, string yDefaultCoreName, string yModuleClassName)
		{
			ApplicationInfoName = yApplicationInfoName;
			DefaultCoreName = yDefaultCoreName;
			ModuleClassName = yModuleClassName;
		}

		public string ApplicationInfoName { get; set; }

		public string DefaultCoreName { get; set; }

		public string ModuleClassName { get; set; }

		public string CoreServiceAssemblyName { get; set; } = String.Empty;

		public string ClientAssemblyName { get; set; } = String.Empty;

		public string ClientStartClassName { get; set; } = String.Empty;

		/// <summary>
		/// Aliase der Datenbanken des Moduls
		/// </summary>
		public string[] DBAliasNamen { get; set; } = new string[0];

		/// <summary>
		/// Aliase der Datenbanken, die mit Fix-Daten angelegt werden
		/// </summary>
		public string[] DBAliasNamenFixData { get; set; } = new string[0];
	}

	/// <summary>
	/// Attribut, das einen möglichen Client-Typ (ClientAttribute) zur Client-Startklasse eines Moduls angibt.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class PossibleClientAttribute : Attribute
	{
		public PossibleClientAttribute(string yClientStartClassName, string yName, string yDisplayName)
		{
			ClientStartClassName = yClientStartClassName;
			Name = yName;
			DisplayName = yDisplayName;
		}

		public string ClientStartClassName { get; set; }

		public string Name { get; set; }

		public string DisplayName { get; set; }

		public string Description { get; set; } = String.Empty;
	}
}
