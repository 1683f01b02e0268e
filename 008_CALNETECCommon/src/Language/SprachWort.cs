using System;
using System.Globalization;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Abstrakte Basisklasse für alle sprachgebundenen Worte.
	/// </summary>
	[System.Serializable]
	public abstract class SprachWort : SprachElementBase
	{
		#region Class Members

		#region Public Properties

		//==========================================================================
		/// <summary>
		/// Liefert die Sprachdeklaration des Wortes.
		/// </summary>
		public string LanguageCulture
		{
			get
			{
				return _languageCulture;
			}
		}
		/// <summary>
		/// Liefert den Text des Wortes.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
		}

		#endregion

		#region Protected

		#region Constructors
		//==========================================================================
		/// <summary>
		/// Kein StandardConstructor vorgesehen.
		/// </summary>
		protected SprachWort(string yText, string yLanguageCulture)
		{
			// The culture name is stored as given without any check. It is first parsed when
			// CultureInfo is read.
			_languageCulture = yLanguageCulture;
			_text = yText;
		}
		#endregion


		#endregion

		#endregion
		
		#region Fields
		
		System.Globalization.CultureInfo _cultureInfo;
		private string _text = "";
		private string _languageCulture = "de-AT";

		#endregion

		/// <summary>
		/// Liefert die CultureInfo zur Sprachdeklaration des Wortes.
		/// </summary>
		public System.Globalization.CultureInfo CultureInfo
		{
			get
			{
				// Created on first read and cached. An unknown culture name therefore throws here
				// rather than in the constructor.
				if (_cultureInfo == null)
				{
					_cultureInfo = new CultureInfo(_languageCulture);
				}
				return _cultureInfo;
			}
		}
	}
}
