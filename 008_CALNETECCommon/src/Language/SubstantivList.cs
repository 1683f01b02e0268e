using System;
using System.Collections;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Ein Liste mit Substantiven mit verschiedenen Zugriffsmöglichkeiten.
	/// </summary>
	[System.Serializable]
	public class SubstantivList
	{
		#region Class Members

		#region Public

		/// <summary>
		/// Erzeugt eine neue SubstantivList in einem Schlag.
		/// </summary>
		/// <param name="yWerte">Substantivliste: text, geschlecht, Schlüssel, (text, geschlecht, Schlüssel)*.</param>
		public static SubstantivList CreateList(params object[] yWerte)
		{
			// Reads groups of text, gender short and tag. The last group may be incomplete.
			SubstantivList result = new SubstantivList();

			for(int i=0; i<yWerte.Length; i++)
			{
				// A value that is not a string becomes null text.
				string text = yWerte[i] as string;

				// Defaults for a cut-short group are gender "n" and a new object as tag. No caller
				// holds that object, so the entry cannot be found by tag:
				// ("Tisch","m","T","Lampe") stores Tisch under "T" and a neutral Lampe under an
				// unreachable tag.
				string gender = "n";
				Object tag = new Object();

				i++;
				if (i < yWerte.Length)
				{
					// A non-string value gives null here, and FromGenderShort turns null into
					// Neutral.
					gender = yWerte[i] as string;
				}

				i++;
				if (i < yWerte.Length)
				{
					tag = yWerte[i];
				}

				// A repeated tag replaces the earlier noun.
				result.Add(text, gender, tag);
			}

			return result;
		}
		#endregion

		#region Public + Protected

		//==========================================================================
		/// <summary>
		/// Standard-constructor.
		/// </summary>
		public SubstantivList()
		{
		}

		#endregion

		#region Public Properties

		//==========================================================================
		/// <summary>
		/// Zugriffsschlüssel Substantiv by Tag.
		/// </summary>
		public Substantiv this[Object yTag]
		{
			get 
			{ 
				// Same fallback as GetByTag: an unknown tag gives an empty neutral noun, never
				// null.
				return GetByTag(yTag);
			}
		}
		#endregion

		#region Public Methoden

		//==========================================================================
		/// <summary>
		/// Fügt der Liste ein Substantiv hinzu.
		/// </summary>
		/// <param name="ySubstantiv">Substantiv</param>
		/// <param name="yTag">Tag</param>
		public void Add(Substantiv ySubstantiv, object yTag)
		{
			// The Hashtable indexer replaces an existing entry with the same tag instead of
			// throwing. A null tag throws ArgumentNullException.
			_htSubstativebyTag[yTag] = ySubstantiv;
		}
		//==========================================================================
		/// <summary>
		/// Erzeugt ein Substantiv und fügt es der Liste hinzu.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yGenderShort">Geschlecht m/f/n/p</param>
		/// <param name="yTag">Tag</param>
		public void Add(string yText, string yGenderShort, Object yTag)
		{
			// Nouns built from a gender short always get the culture "de-AT".
			Add(new Substantiv(yText, yGenderShort), yTag);
		}

		//==========================================================================
		/// <summary>
		/// Erzeugt ein männliches Substantiv und fügt es der Liste hinzu.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yTag">Tag</param>
		public void AddMale(string yText, object yTag)
		{
			Add(new Substantiv(yText, GrammarGender.Male), yTag);
		}

		//==========================================================================
		/// <summary>
		/// Erzeugt ein weibliches Substantiv und fügt es der Liste hinzu.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yTag">Tag</param>
		public void AddFemale(string yText, object yTag)
		{
			Add(new Substantiv(yText, GrammarGender.Female), yTag);
		}

		//==========================================================================
		/// <summary>
		/// Erzeugt ein plurales Substantiv und fügt es der Liste hinzu.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yTag">Tag</param>
		public void AddPlural(string yText, object yTag)
		{
			Add(new Substantiv(yText, GrammarGender.Plural), yTag);
		}

		//==========================================================================
		/// <summary>
		/// Erzeugt ein neutrales Substantiv und fügt es der Liste hinzu.
		/// </summary>
		/// <param name="yText">Text</param>
		/// <param name="yTag">Tag</param>
		public void AddNeutral(string yText, object yTag)
		{
			Add(new Substantiv(yText, GrammarGender.Neutral), yTag);
		}

		//==========================================================================
		/// <summary>
		/// Liefert das Substantiv mit dem angegebenen Tag.
		/// </summary>
		/// <param name="yTag">Tag</param>
		/// <returns>Substantiv</returns>
		public Substantiv GetByTag(object yTag)
		{
			// A missing tag yields a new neutral noun with empty text rather than null, so the
			// format methods never receive null. The result is not stored, so each miss creates a
			// new instance.
			Substantiv result = _htSubstativebyTag[yTag] as Substantiv;
			if (result == null)
			{
				result = new Substantiv("", "n");
			}
			return result;
		}

		//==========================================================================
		/// <summary>
		/// Formatiert das in der Liste befindliche Substantiv im Nominativ.
		/// </summary>
		/// <param name="yTag">Substantiv.</param>
		/// <param name="yFormat">Allgemeines Format. (Kompatibel mit .Net String.Format)</param>
		/// <returns>Formatierter String.</returns>
		public string GetFormattedString(object yTag, string yFormat)
		{
			// An unknown tag formats the empty text, so "der {0}" gives "der ".
			return GetByTag(yTag).Format(yFormat);
		}

		//==========================================================================
		/// <summary>
		/// Formatiert das in der Liste befindliche Substantiv.
		/// </summary>
		/// <param name="yCase">Fall.</param>
		/// <param name="yTag">Substantiv.</param>
		/// <param name="yFormat">Allgemeines Format. (Kompatibel mit .Net String.Format)</param>
		/// <returns>Formatierter String.</returns>
		public string GetFormattedString(GrammarCase yCase, object yTag, string yFormat)
		{
			return GetByTag(yTag).Format(yCase, yFormat);
		}

		//==========================================================================
		/// <summary>
		/// Formatiert das in der Liste befindliche Substantiv.
		/// </summary>
		/// <param name="yCase">Fall.</param>
		/// <param name="yTag">Substantiv.</param>
		/// <param name="yMaleFormat">Format für männliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yFemaleFormat">Format für weibliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yNeutralFormat">Format für neutrales  Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yPluralFormat">Format für plurales Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <returns>Formatierter String.</returns>
		public string GetFormattedString(GrammarCase yCase, object yTag, string yMaleFormat, string yFemaleFormat, string yNeutralFormat, string yPluralFormat)
		{
			return GetByTag(yTag).Format(yCase, yMaleFormat, yFemaleFormat, yNeutralFormat, yPluralFormat);
		}

		//==========================================================================
		/// <summary>
		/// Formatiert das in der Liste befindliche Substantiv im Nominativ.
		/// </summary>
		/// <param name="yTag">Substantiv.</param>
		/// <param name="yMaleFormat">Format für männliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yFemaleFormat">Format für weibliches Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yNeutralFormat">Format für neutrales  Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <param name="yPluralFormat">Format für plurales Substantiv. (Kompatibel mit .Net String.Format)</param>
		/// <returns>Formatierter String.</returns>
		public string GetFormattedString(object yTag, string yMaleFormat, string yFemaleFormat, string yNeutralFormat, string yPluralFormat)
		{
			return GetByTag(yTag).Format(yMaleFormat, yFemaleFormat, yNeutralFormat, yPluralFormat);
		}
		#endregion

		#region Fields
		/// <summary>
		/// Tags are matched by Equals and GetHashCode, so strings match by value and plain objects
		/// only by reference.
		/// </summary>
		private System.Collections.Hashtable _htSubstativebyTag = new System.Collections.Hashtable();
		#endregion

		#endregion
	}
}
