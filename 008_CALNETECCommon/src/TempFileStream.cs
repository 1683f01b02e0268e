using System;
using System.Collections.Generic;
using System.IO;

namespace CALNETEC.Common
{
	/// <summary>
	/// Ein FileStream auf eine neue temporäre Datei, die beim Schließen gelöscht wird, solange AutoDelete gesetzt ist.
	/// Über CreateManagedInstance angelegte Instanzen werden unter ihrer ManagedID geführt, so dass ein Besitzer nur
	/// die ID halten muss.
	/// </summary>
	public class TempFileStream : FileStream
	{
		private static readonly Dictionary<Guid, TempFileStream> _managedInstances = new Dictionary<Guid, TempFileStream>();

		private bool _autoDelete = true;
		private Guid _managedID = Guid.Empty;

		/// <summary>
		/// Legt eine neue temporäre Datei an (Path.GetTempFileName) und öffnet sie zum Lesen und Schreiben.
		/// </summary>
		public TempFileStream()
			: this(Path.GetTempFileName())
		{
		}

		private TempFileStream(string yFileName)
			: base(yFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read)
		{
		}

		/// <summary>
		/// Legt eine temporäre Datei mit der Endung yExtension an (mit oder ohne Punkt), z. B. für Programme, die den
		/// Inhalt nach der Endung erkennen.
		/// </summary>
		public static TempFileStream CreateTempFileStreamWithForcedExtension(string yExtension)
		{
			string extension = StringHelpers.IfNullEmpty(yExtension).TrimStart('.');
			string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + (extension.Length > 0 ? "." + extension : ""));
			return new TempFileStream(fileName);
		}

		/// <summary>
		/// Der volle Pfad der temporären Datei.
		/// </summary>
		public string FileName
		{
			get { return Name; }
		}

		/// <summary>
		/// Ist der Wert gesetzt (Standard), wird die Datei beim Schließen gelöscht.
		/// </summary>
		public bool AutoDelete
		{
			get { return _autoDelete; }
			set { _autoDelete = value; }
		}

		/// <summary>
		/// Die ID einer über CreateManagedInstance angelegten Instanz, sonst Guid.Empty.
		/// </summary>
		public Guid ManagedID
		{
			get { return _managedID; }
		}

		/// <summary>
		/// Legt eine neue Instanz an und führt sie unter ihrer ManagedID.
		/// </summary>
		public static TempFileStream CreateManagedInstance()
		{
			TempFileStream result = new TempFileStream();
			result._managedID = Guid.NewGuid();
			lock (_managedInstances)
				_managedInstances[result._managedID] = result;
			return result;
		}

		/// <summary>
		/// Die unter yManagedID geführte Instanz, oder null.
		/// </summary>
		public static TempFileStream GetManagedInstance(Guid yManagedID)
		{
			lock (_managedInstances)
			{
				TempFileStream result;
				_managedInstances.TryGetValue(yManagedID, out result);
				return result;
			}
		}

		/// <summary>
		/// Schließt die unter yManagedID geführte Instanz (die Datei wird gelöscht) und nimmt sie aus der Liste.
		/// </summary>
		public static void CloseManagedInstance(Guid yManagedID)
		{
			TempFileStream instance = GetManagedInstance(yManagedID);
			if (instance != null)
				instance.Close();
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				base.Dispose(disposing);
			}
			finally
			{
				if (_managedID != Guid.Empty)
				{
					lock (_managedInstances)
						_managedInstances.Remove(_managedID);
				}
				if (_autoDelete)
				{
					try
					{
						File.Delete(Name);
					}
					catch (Exception)
					{
						// Eine noch gesperrte Datei bleibt im Temp-Verzeichnis liegen.
					}
				}
			}
		}
	}
}
