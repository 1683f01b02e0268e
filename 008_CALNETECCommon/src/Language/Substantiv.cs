using System;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Ein Substantiv mit dazugehörigem Genderbegriff.
	/// </summary>
	[System.Serializable]
	public class Substantiv: DeklinierbaresWort
	{
		#region Class Members
		#region Public Methods

		//==========================================================================
		/// <summary>
		/// Konvertiert den Fall des Kasus in den entsprechenden Fall für den Plural.
		/// </summary>
		/// <param name="yCase">Ausgangs-Kasus</param>
		/// <returns>Zugehöriger Plural-Kasus</returns>
		public static GrammarCase ChangeCaseToPlural(GrammarCase yCase)
		{
			// Maps each singular case to its plural counterpart, for example Dativ to PluralDativ.
			// Cases that are already plural reach default and come back unchanged, so applying the
			// mapping twice gives the same result.
			switch (yCase)
			{
				case GrammarCase.Nominativ:
					return GrammarCase.PluralNominativ;
				case GrammarCase.Genitiv:
					return GrammarCase.PluralGenitiv;
				case GrammarCase.Dativ:
					return GrammarCase.PluralDativ;
				case GrammarCase.Akkusativ:
					return GrammarCase.PluralAkkusativ;
				case GrammarCase.Vocativ:
					return GrammarCase.PluralVocativ;
				case GrammarCase.Ablativ:
					return GrammarCase.PluralAblativ;
				default:
					return yCase;
			}
		}

		//==========================================================================
		/// <summary>
		/// Liefert die Gender-Info aus einem gegebenen kurzen String.
		/// </summary>
		/// <param name="yShort">Kurzer String (m/f/n/p)</param>
		/// <returns>Gender-Info.</returns>
		public static GrammarGender FromGenderShort(string yShort)
		{
			return FromGenderShort(yShort, DefaultLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Liefert die Gender-Info aus einem gegebenen kurzen String.
		/// </summary>
		/// <param name="yShort">Kurzer String (m/f/n/p)</param>
		/// <param name="yLanguageCulture">Sprache</param>
		/// <returns>Gender-Info.</returns>
		public static GrammarGender FromGenderShort(string yShort, string yLanguageCulture)
		{
			// The match against "f", "m" and "p" ignores case. Anything else, including "n", null
			// or an empty string, becomes Neutral. yLanguageCulture takes no part in the mapping.
			if (string.Compare(yShort, "f", true) == 0)
			{
				return GrammarGender.Female;
			}
			if (string.Compare(yShort, "m", true) == 0)
			{
				return GrammarGender.Male;
			}
			if (string.Compare(yShort, "p", true) == 0)
			{
				return GrammarGender.Plural;
			}
			return GrammarGender.Neutral;
		}

		//==========================================================================
		/// <summary>
		/// Maskuline Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <returns>Instanz</returns>
		public static Substantiv MaleSubstantiv(string yText)
		{
			return MaleSubstantiv(yText, DefaultLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Maskuline Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yLanguageCulture">Sprache</param>
		/// <returns>Instanz</returns>
		public static Substantiv MaleSubstantiv(string yText, string yLanguageCulture)
		{
			// The factory methods differ only in the fixed gender they pass to the constructor.
			return new Substantiv(yText, GrammarGender.Male, yLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Feminine Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <returns>Instanz</returns>
		public static Substantiv FemaleSubstantiv(string yText)
		{
			return FemaleSubstantiv(yText, DefaultLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Feminine Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yLanguageCulture">Sprache</param>
		/// <returns>Instanz</returns>
		public static Substantiv FemaleSubstantiv(string yText, string yLanguageCulture)
		{
			return new Substantiv(yText, GrammarGender.Female, yLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Neutrale Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <returns>Instanz</returns>
		public static Substantiv NeutralSubstantiv(string yText)
		{
			return NeutralSubstantiv(yText, DefaultLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Neutrale Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yLanguageCulture">Sprache</param>
		/// <returns>Instanz</returns>
		public static Substantiv NeutralSubstantiv(string yText, string yLanguageCulture)
		{
			return new Substantiv(yText, GrammarGender.Neutral, yLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Plural Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <returns>Instanz</returns>
		public static Substantiv PluralSubstantiv(string yText)
		{
			return PluralSubstantiv(yText, DefaultLanguageCulture);
		}

		//==========================================================================
		/// <summary>
		/// Plural Abfrage.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yLanguageCulture">Sprache</param>
		/// <returns>Instanz</returns>
		public static Substantiv PluralSubstantiv(string yText, string yLanguageCulture)
		{
			return new Substantiv(yText, GrammarGender.Plural, yLanguageCulture);
		}
		#endregion
		#region Public + Protected

		//==========================================================================
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yGenderKurz">Geschlecht als Char: m/f/n/p.</param>
		public Substantiv(string yText, string yGenderKurz): this(yText, FromGenderShort(yGenderKurz), "de-AT")
		{
		}

		//==========================================================================
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yGender">Geschlecht</param>
		public Substantiv(string yText, GrammarGender yGender): this(yText, yGender, "de-AT")
		{
		}

		//==========================================================================
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yGender">Geschlecht</param>
		/// <param name="yLangCult">Spracheinstellung.</param>
		public Substantiv(string yText, GrammarGender yGender, string yLangCult): base(yText, yLangCult)
		{
			// The gender is fixed at construction. It decides whether added cases are stored under
			// plural cases and which format Format chooses.
			_gender = yGender;
		}
		#endregion

		#region Public Properties

		//==========================================================================
		/// <summary>
		/// Liefert das Geschlecht.
		/// </summary>
		public GrammarGender Gender
		{
			get
			{
				return _gender;
			}
		}
		#endregion
		#region Public Overriden Methods

		//==========================================================================
		/// <summary>
		/// Liefert den Text
		/// </summary>
		public override string ToString()
		{
			// Returns the base text, never a declined form.
			return Text;
		}
		#endregion

		#region Public Methods

		#region Public_Properties
		/// <summary>
		/// Liefert die Wortart "Substantiv".
		/// </summary>
		public override WortTyp WortTyp
		{
			get
			{
				return WortTyp.Substantiv;
			}
		}
		#endregion

		//==========================================================================
		/// <summary>
		/// Formatiert das Substantiv im Nominativ.
		/// </summary>
		/// <param name="yMaleFormat">Format für männliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yFemaleFormat">Format für weibliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yNeutralFormat">Format für neutrales  Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yPluralFormat">Format für plurales Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <returns>Formatierter String.</returns>
		public string Format(string yMaleFormat, string yFemaleFormat, string yNeutralFormat, string yPluralFormat)
		{
			// On a plural noun, Nominativ is read as PluralNominativ.
			return Format(GrammarCase.Nominativ, yMaleFormat, yFemaleFormat, yNeutralFormat, yPluralFormat);
		}
		//==========================================================================
		/// <summary>
		/// Formatiert das allgemeine Format im Nominativ.
		/// </summary>
		public string Format(string yFormat)
		{
			return Format(GrammarCase.Nominativ, yFormat);
		}
		
		//==========================================================================
		/// <summary>
		/// Formatiert das Substantiv.
		/// </summary>
		/// <param name="yCase">Fall.</param>
		/// <param name="yMaleFormat">Format für männliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yFemaleFormat">Format für weibliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yNeutralFormat">Format für neutrales  Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yPluralFormat">Format für plurales Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <returns>Formatierter String.</returns>
		public string Format(GrammarCase yCase, string yMaleFormat, string yFemaleFormat, string yNeutralFormat, string yPluralFormat)
		{
			// The gender selects the format string. Any gender other than Female, Male or Plural
			// uses the neutral format.
			if (_gender == GrammarGender.Female)
			{
				return Format(yCase, yFemaleFormat);
			}
			if (_gender == GrammarGender.Male)
			{
				return Format(yCase, yMaleFormat);
			}
			if (_gender == GrammarGender.Plural)
			{
				return Format(yCase, yPluralFormat);
			}

			return Format(yCase, yNeutralFormat);
		}

		//==========================================================================
		/// <summary>
		/// Formatiert das allgemeine Format im angegebenen Kasus.
		/// </summary>
		public string Format(GrammarCase yCase, string yFormat)
		{
			GrammarCase caseToUse = yCase;
			if (this._gender == GrammarGender.Plural)
			{
				// Entries of plural nouns are stored under plural cases, so the lookup case is
				// mapped the same way. For example, Format(Akkusativ, ...) on a plural noun reads
				// PluralAkkusativ.
				caseToUse = Substantiv.ChangeCaseToPlural(caseToUse);
			}
			// Falls back to Text when no form exists for the case. The form fills {0}: with
			// yFormat "den {0}" and form "Tisch" the result is "den Tisch".
			return string.Format(yFormat, Deklinationen[caseToUse, Text]);
		}
		/// <summary>
		/// For a plural noun, yCase is stored under its plural case.
		/// </summary>
		public void AddDeclination(GrammarCase yCase, string yText)
		{
			Deklinationen.AddDeclination(yCase, yText);
		}
		
		//==========================================================================
		/// <summary>
		/// Berücksichtigt den aktuell gültigen Numerus. 
		/// Ist der Numerus Plural, wird der Kasus auf Plural übergeleitet.
		/// </summary>
		public void AddDeclinations(params object[] yDeclinationDefinitions)
		{
			// Expects pairs of case and text. The plural mapping is applied to each entry as it is
			// added.
			Deklinationen.AddDeclinations(yDeclinationDefinitions);
		}
		
		#endregion

		#region Fields
		
		GrammarGender _gender;
		#endregion
		#endregion
	}
}
