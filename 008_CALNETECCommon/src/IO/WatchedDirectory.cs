using System;
using System.ComponentModel;

namespace CALNETEC.Common.IO
{
	/// <summary>
	/// Ein vom DirectoriesWatcher überwachtes Verzeichnis mit seinem Datei-Filter. Änderungen von Pfad oder
	/// Filter werden über PropertyChanged gemeldet, damit Liste und Watcher sich anpassen.
	/// </summary>
	[Serializable]
	public class WatchedDirectory : INotifyPropertyChanged
	{
		private string _fullPath = "";
		/// <summary>
		/// "*.*" ist auch der Vorgabe-Filter des FileSystemWatchers.
		/// </summary>
		private string _filter = "*.*";

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Vollständiger Pfad des Verzeichnisses.
		/// </summary>
		public string FullPath
		{
			get { return _fullPath; }
			set
			{
				if (_fullPath != value)
				{
					_fullPath = value;
					OnPropertyChanged("FullPath");
				}
			}
		}

		/// <summary>
		/// Datei-Filter (Pattern) der Überwachung.
		/// </summary>
		public string Filter
		{
			get { return _filter; }
			set
			{
				if (_filter != value)
				{
					_filter = value;
					OnPropertyChanged("Filter");
				}
			}
		}

		protected virtual void OnPropertyChanged(string yPropertyName)
		{
			PropertyChangedEventHandler aEvent = PropertyChanged;
			if (aEvent != null) aEvent(this, new PropertyChangedEventArgs(yPropertyName));
		}
	}
}
