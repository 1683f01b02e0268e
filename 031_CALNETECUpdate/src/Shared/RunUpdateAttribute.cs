using System;

namespace CALNETEC.Update.Shared
{
	/// <summary>
	/// Kennzeichnet eine von UpdateActionBase abgeleitete Klasse als Update. Die erste Guid muss
	/// mit UpdateActionBase.UpdateId übereinstimmen, die zweite gruppiert die Updates eines Moduls,
	/// die FolgeNr gibt die Reihenfolge innerhalb des Moduls an.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class)]
	public class RunUpdateAttribute : Attribute
	{
		private Guid _updateId = Guid.Empty;
		private Guid _modulId = Guid.Empty;
		private int _folgeNr = 0;
		private string _name = String.Empty;
		private string _databaseAlias = String.Empty;

		public RunUpdateAttribute(string yUpdateId, string yModulId, int yFolgeNr, string yName)
		{
			_updateId = new Guid(yUpdateId);
			_modulId = new Guid(yModulId);
			_folgeNr = yFolgeNr;
			_name = yName;
		}

		public Guid UpdateId
		{
			get { return _updateId; }
		}

		public Guid ModulId
		{
			get { return _modulId; }
		}

		public int FolgeNr
		{
			get { return _folgeNr; }
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gültigkeit für eine bestimmte Datenbank - leer -> jede
		/// </summary>
		public string DatabaseAlias
		{
			get { return _databaseAlias; }
			set { _databaseAlias = value; }
		}
	}

	/// <summary>
	/// Benennt ein Update, das vor dem gekennzeichneten Update ausgeführt sein muss; mehrere
	/// Abhängigkeiten werden durch mehrere Attribute angegeben.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RunUpdateDependencyAttribute : Attribute
	{
		private Guid _neededUpdateId = Guid.Empty;
		private string _neededUpdateName = String.Empty;

		public RunUpdateDependencyAttribute(string yNeededUpdateId, string yNeededUpdateName)
		{
			_neededUpdateId = new Guid(yNeededUpdateId);
			_neededUpdateName = yNeededUpdateName;
		}

		public Guid NeededUpdateId
		{
			get { return _neededUpdateId; }
		}

		public string NeededUpdateName
		{
			get { return _neededUpdateName; }
		}
	}
}
