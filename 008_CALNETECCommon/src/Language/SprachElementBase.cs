using System;

namespace CALNETEC.Common.Language
{
    /// <summary>
	/// SprachElementBase is the lowest level language element. Very basic in its nature - may be ommited.
	/// </summary>
	[System.Serializable]
    public abstract class SprachElementBase
	{
		#region Klassenvariablen
		#region Public

		/// <summary>
		/// Die Standardsprachdefinition als LanguageCulture im Standardformat.
		/// </summary>
		public const string DefaultLanguageCulture = "de-AT";

		/// <summary>
		/// Die Wortart.
		/// </summary>
		public abstract WortTyp WortTyp {get;}
		#endregion
		#region Protected

		/// <summary>
		/// Kein StandardConstructor vorgesehen.
		/// </summary>
		protected SprachElementBase()
		{
		}

		#endregion
		#endregion
	}
}
