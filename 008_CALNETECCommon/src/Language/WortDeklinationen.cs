using System;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Eine Liste mit Deklinationsmöglichkeiten eines Wortes.
	/// </summary>
	[System.Serializable]
	public class WortDeklinationen
	{
		#region Public Methods

		#region Public_Constructors
		
		internal WortDeklinationen(SprachWort yParent)
		{
			_parent = yParent;
		}
		#endregion

		#region Public_Properties
		//==========================================================================
		/// <summary>
		/// Zugriffsschlüssel für die Deklinationsform mit aktuell gültigem Numerus dies SprachWortes.
		/// </summary>
		public WortDeklinationsEintrag this[GrammarCase yCase]
		{
			get 
			{ 
				// Null for a case without an entry.
				return _htDeclinationsByCase[yCase] as WortDeklinationsEintrag;
			}
		}

		//==========================================================================
		/// <summary>
		/// Liefert den Text dieser Möglichkeit.
		/// </summary>
		public string this[GrammarCase yCase, string yDefault]
		{
			get 
			{
				WortDeklinationsEintrag eintrag = this[yCase];
			
				if (eintrag == null)
				{
					// The default is used only when the entry is missing. An entry with empty text
					// returns "".
					return yDefault;
				}

				return eintrag.Text;
			}
		}
		#endregion

		#region Public_Methods

		//==========================================================================
		/// <summary>
		/// Fügt der Liste der Deklinationen eine neue Form hinzu.
		/// </summary>
		/// <param name="yEntry">Der hinzuzufügende Eintrag</param>
		public void Add(WortDeklinationsEintrag yEntry)
		{
			GrammarCase currCase = yEntry.Case;

			// Only a Substantiv with Plural gender remaps cases. Other owners, such as
			// ArtikelWort, keep the case as given.
			if (_parent is Substantiv && ((Substantiv)_parent).Gender == GrammarGender.Plural)
			{
				currCase = Substantiv.ChangeCaseToPlural(currCase);
				// The entry itself is changed, so its Case equals the key it is stored under.
				yEntry.OverrideCase(currCase);
			}

			// A second entry for the same case replaces the first.
			_htDeclinationsByCase[currCase] = yEntry;
		}

		//==========================================================================
		/// <summary>
		/// Berücksichtigt den aktuell gültigen Numerus. 
		/// Ist der Numerus Plural, wird der Kasus auf Plural übergeleitet.
		/// </summary>
		/// <param name="yCase">Der Fall.</param>
		/// <param name="yText">Der Text der Form.</param>
		public void AddDeclination(GrammarCase yCase, string yText)
		{
			Add(new WortDeklinationsEintrag(yCase, yText));
		}

		//==========================================================================
		/// <summary>
		/// Ermöglicht das Eintragen der Deklinationsmuster im Format: yCase, yText, yCases2, yText2 usw.
		/// Berücksichtigt den aktuell gültigen Numerus. 
		/// Ist der Numerus Plural, wird der Kasus auf Plural übergeleitet. 
		/// Bereits bestehende Fall-Einträge werden überschrieben.
		/// </summary>
		/// <param name="yDeclinationDefinitions">Deklinationsmuster.</param>
		public void AddDeclinations(params object[] yDeclinationDefinitions)
		{
			for (int i=0; i<yDeclinationDefinitions.Length; i++)
			{
				// Reads pairs of case and text. A trailing case without text gets "": (Nominativ,
				// "Tisch", Genitiv) stores Genitiv with "". Elements of the wrong type throw
				// InvalidCastException.
				GrammarCase currCase = (GrammarCase)yDeclinationDefinitions[i];
				string currText = "";

				i++;
				if (i < yDeclinationDefinitions.Length)
				{
					currText = (string)yDeclinationDefinitions[i];
				}

				AddDeclination(currCase, currText);
			}
		}
		#endregion

		#endregion

		#region Fields
		private SprachWort _parent;
		private System.Collections.Hashtable _htDeclinationsByCase = new System.Collections.Hashtable();
		#endregion
	}
}
