/*
 * Builds an article word whose text depends on grammatical gender and case, keeping the forms in a
 * GenderDeklinationen table that each instance owns. A lazily created static instance holds the
 * indefinite article, filled once with forms for male, female, neutral and plural genders across
 * singular and plural cases. Lookups go through GetText, which asks the table for a form and falls
 * back to a default text when the gender or case has no entry.
 */
using System;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Ein Artikel mit seinen Deklinationsformen je Geschlecht.
	/// </summary>
	[System.Serializable]
	public class ArtikelWort: SprachWort
	{
		#region Class Members

		#region Public

		//==========================================================================
		/// <summary>
		/// Standard-Sprach-Definition als Wort.
		/// </summary>
		public static ArtikelWort UnbestimmterArtikel
		{
			get
			{
				// Built only on first access and then reused; the field is static, so every caller
				// shares this one instance, and any later additions to its GenderDeklinationen
				// change the forms seen by all of them.
				if (_unbestimmterArtikel == null)
				{
					// Arguments come in triples of gender, case and text: 4 genders times 12 cases
					// gives 48 entries. Empty strings are stored as real entries, so
					// GetText(GrammarGender.Plural, GrammarCase.Nominativ) returns "" rather than
					// falling back to "ein".
					_unbestimmterArtikel = new ArtikelWort("ein", DefaultLanguageCulture);

					// ein
					_unbestimmterArtikel.GenderDeklinationen.AddDeclinations(
						GrammarGender.Male,       GrammarCase.Nominativ, "ein",
						GrammarGender.Male,       GrammarCase.Genitiv,   "eines",
						GrammarGender.Male,       GrammarCase.Dativ,     "einem",
						GrammarGender.Male,       GrammarCase.Akkusativ, "einen",
						GrammarGender.Male,       GrammarCase.Vocativ,   "ein",
						GrammarGender.Male,       GrammarCase.Ablativ,   "einem",
						GrammarGender.Male,       GrammarCase.PluralNominativ,   "",
						GrammarGender.Male,       GrammarCase.PluralGenitiv  ,   "",
						GrammarGender.Male,       GrammarCase.PluralDativ    ,   "",
						GrammarGender.Male,       GrammarCase.PluralAkkusativ,   "",
						GrammarGender.Male,       GrammarCase.PluralVocativ,     "",
						GrammarGender.Male,       GrammarCase.PluralAblativ,     "",
					
						//eine
						GrammarGender.Female,  GrammarCase.Nominativ, "eine",
						GrammarGender.Female,  GrammarCase.Genitiv,   "einer",
						GrammarGender.Female,  GrammarCase.Dativ,     "einer",
						GrammarGender.Female,  GrammarCase.Akkusativ, "eine",
						GrammarGender.Female,  GrammarCase.Vocativ,   "eine",
						GrammarGender.Female,  GrammarCase.Ablativ,   "einer",
						GrammarGender.Female,  GrammarCase.PluralNominativ,   "",
						GrammarGender.Female,  GrammarCase.PluralGenitiv  ,   "",
						GrammarGender.Female,  GrammarCase.PluralDativ    ,   "",
						GrammarGender.Female,  GrammarCase.PluralAkkusativ,   "",
						GrammarGender.Female,  GrammarCase.PluralVocativ,     "",
						GrammarGender.Female,  GrammarCase.PluralAblativ,     "",

						//ein
						GrammarGender.Neutral,  GrammarCase.Nominativ, "ein",
						GrammarGender.Neutral,  GrammarCase.Genitiv,   "eines",
						GrammarGender.Neutral,  GrammarCase.Dativ,     "einem",
						GrammarGender.Neutral,  GrammarCase.Akkusativ, "ein",
						GrammarGender.Neutral,  GrammarCase.Vocativ,   "ein",
						GrammarGender.Neutral,  GrammarCase.Ablativ,   "ein",
						GrammarGender.Neutral,  GrammarCase.PluralNominativ,   "",
						GrammarGender.Neutral,  GrammarCase.PluralGenitiv  ,   "",
						GrammarGender.Neutral,  GrammarCase.PluralDativ    ,   "",
						GrammarGender.Neutral,  GrammarCase.PluralAkkusativ,   "",
						GrammarGender.Neutral,  GrammarCase.PluralVocativ,     "",
						GrammarGender.Neutral,  GrammarCase.PluralAblativ,     "",

						GrammarGender.Plural,  GrammarCase.Nominativ, "",
						GrammarGender.Plural,  GrammarCase.Genitiv,   "",
						GrammarGender.Plural,  GrammarCase.Dativ,     "",
						GrammarGender.Plural,  GrammarCase.Akkusativ, "",
						GrammarGender.Plural,  GrammarCase.Vocativ,   "",
						GrammarGender.Plural,  GrammarCase.Ablativ,   "",
						GrammarGender.Plural,  GrammarCase.PluralNominativ,   "",
						GrammarGender.Plural,  GrammarCase.PluralGenitiv  ,   "",
						GrammarGender.Plural,  GrammarCase.PluralDativ    ,   "",
						GrammarGender.Plural,  GrammarCase.PluralAkkusativ,   "",
						GrammarGender.Plural,  GrammarCase.PluralVocativ,     "",
						GrammarGender.Plural,  GrammarCase.PluralAblativ,     ""
						);
				}

				// Every call after the first returns the same object.
				return _unbestimmterArtikel;
			}
		}
		#endregion

		#region Public + Protected

		//==========================================================================
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="yText">Textvariante dieses Wortes.</param>
		/// <param name="yLangCulture">Sprachdefinition dieses Wortes.</param>
		public ArtikelWort(string yText, string yLangCulture): base(yText, yLangCulture)
		{
			// The table gets this word as parent. Because an ArtikelWort is not a Substantiv,
			// WortDeklinationen.Add never remaps cases to their plural forms, so each entry stays
			// under the case it was added with.
			_genderDeklinationen = new GenderDeklinationen(this);
		}
		#endregion
		#region Public Properties

		//==========================================================================
		/// <summary>
		/// Alle Declinationen dieses Wortes.
		/// </summary>
		public GenderDeklinationen GenderDeklinationen
		{
			get 
			{ 
				// Read-only reference, but the table it returns can still be changed through Add,
				// AddDeclination and AddDeclinations.
				return _genderDeklinationen; 
			}
		}
		#endregion
		#region Public overridden Methods

		#region Class_Attributes
		/// <summary>
		/// Als Wortart wird Artikel geliefert.
		/// </summary>
		public override WortTyp WortTyp
		{
			get
			{
				// Fixed for every instance, whatever its text or forms.
				return WortTyp.Artikel;
			}
		}

		#endregion


		#region GetText_of_Substantiv
		/// <summary>
		/// Liefert die angeforderte Form, ansonsten den Text des Wortes.
		/// </summary>
		/// <param name="yGender">Das Geschlecht</param>
		/// <param name="yCase">Der Fall</param>
		/// <returns>Text der Form.</returns>
		public string GetText (GrammarGender yGender, GrammarCase yCase) 
		{
			// Uses the word's own text as the fallback. For example, a new ArtikelWort("der", ...)
			// with no forms added returns "der" for every gender and case.
			return  GetText(yGender, yCase, this.Text);
		}
		#endregion

		#region GetText_of_Artikel
		/// <summary>
		/// Liefert die angeforderte Form.
		/// </summary>
		/// <param name="yGender">Das Geschlecht</param>
		/// <param name="yCase">Der Fall</param>
		/// <param name="yDefaultText">Voreinstellungen</param>
		/// <returns>Text der Form.</returns>
		public string GetText (GrammarGender yGender, GrammarCase yCase, string yDefaultText) 
		{
			// Two-step lookup: first the gender's WortDeklinationen, then the entry for the case.
			// A missing gender or a missing case both yield yDefaultText, while a stored entry's
			// text is returned even when it is empty.
			return GenderDeklinationen[yGender, yCase, yDefaultText];
		}
		#endregion

		#endregion

		#endregion		

		#region Fields
		/// <summary>
		/// Stays null until the UnbestimmterArtikel getter first runs.
		/// </summary>
		private static ArtikelWort _unbestimmterArtikel = null;
		/// <summary>
		/// Set only in the constructor, so it is never null on a constructed instance.
		/// </summary>
		private GenderDeklinationen _genderDeklinationen;
		#endregion

	}
}
