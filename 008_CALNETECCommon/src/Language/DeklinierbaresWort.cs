using System;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Abstrakte Basisklasse für Deklinierbare Worte, wie Substantive, Verben etc.
	/// </summary>
	[System.Serializable]
	public abstract class DeklinierbaresWort : SprachWort
	{
		#region Class Members
		#region Public Properties

		/// <summary>
		/// Liefert die Deklinationen des Wortes.
		/// </summary>
		public WortDeklinationen Deklinationen
		{
			get
			{
				return _declinations;
			}
		}
		#endregion
		#region Protected

		protected DeklinierbaresWort(string yText, string yLanguageCulture): base(yText, yLanguageCulture)
		{
			// The list gets this word as its parent, so for a plural Substantiv each added case is
			// mapped to its plural case.
			_declinations = new WortDeklinationen(this);
		}
		#endregion

		#endregion
		#region Fields

		WortDeklinationen _declinations;
		#endregion
	}
}
