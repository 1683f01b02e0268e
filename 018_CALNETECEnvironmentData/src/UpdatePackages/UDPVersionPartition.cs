using System;

namespace CALNETEC.Environment.Data.UpdatePackages
{
	/// <summary>
	/// Unterteilt Version in Namen und Zahl 
	/// </summary>
	[Serializable]
	public class UDPVersionPartition
	{
		#region Private Member
		private string			_name				= "";
		/// <summary>
		/// Defaults are version 0.0 and IsStandard false. The two-argument constructor also leaves
		/// IsStandard false.
		/// </summary>
		private Version		  _version        = new Version();
		private bool		    _isStandard     = false;
		#endregion Private Member

		/// <summary>
		/// Konstruktor zum Initialisieren der Komponente
		/// </summary>
		public UDPVersionPartition()
		{
		}

		/// <summary>
		/// Konstruktor zum Hinzufügen der Felder 
		/// </summary>
		/// <param name="yName">Der Name der Komponente</param>
		/// <param name="yVersion">Die Version der Komponente</param>
		public UDPVersionPartition(string yName, Version yVersion)
		{
			_name				= yName;
			// Stores the given Version reference as is; null is accepted.
			_version  	= yVersion;
		}

		#region Properties
		
		///<summary>Der Name der Komponente</summary>
		public string Name {
			get {return _name;}
			set {_name=value;}
		}

		///<summary>Die Version dieser Komponente</summary>
		public Version Version {
			get {return _version;}
			set {_version=value;}
		}

		/// <summary>
		///  Steht dieserKomponente der Wert der Package-Version zu 
		///                     oder wird immer die aktuelle genommen 
		/// </summary>
		public bool	IsStandard {
			get{ return _isStandard; }
			set{ _isStandard = value; }
		}
		#endregion
	}

}
