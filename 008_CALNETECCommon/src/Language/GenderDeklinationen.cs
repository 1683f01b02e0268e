using System;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Deklinationen eines Wortes je Geschlecht.
	/// </summary>
	[System.Serializable]
	public class GenderDeklinationen
	{
		#region Class Members

		#region Public

		/// <summary>
		/// Zugriffsschlüssel der Deklinations, form der Numerus: in 4 kasus.
		/// </summary>
		public WortDeklinationen this[GrammarGender yGender]
		{
			get 
			{ 
				// The Hashtable indexer gives null for a missing gender, so this returns null
				// instead of throwing.
				return _htDeklinationenByGender[yGender] as WortDeklinationen; 
			}
		}

		//==========================================================================
		/// <summary>
		/// Zugriff auf die Deklinations, form des Numerus: in 4 kasus dies SprachWortes.
		/// </summary>
		public WortDeklinationsEintrag this[GrammarGender yGender, GrammarCase yCase]
		{
			get 
			{
				WortDeklinationen deklinationen = this[yGender];
				if (deklinationen != null)
				{
					return deklinationen[yCase];
				}
				// Null when the gender has no list. The three-argument indexer turns this into the
				// default text.
				return null;
			}
		}

		/// <summary>
		/// Liefert den Text der Deklinationsform.
		/// </summary>
		public string this[GrammarGender yGender, GrammarCase yCase, string yDefault] 
		{
			get 
			{
				WortDeklinationsEintrag eintrag = this[yGender, yCase];
                if (eintrag != null)
                {
                    return eintrag.Text;
                }
                else
                {
                    return yDefault;
                }
			}
		}
		#endregion

		#region Public + Protected

		//==========================================================================
		/// <summary>
		/// Standard-constructor.
		/// </summary>
		internal GenderDeklinationen(SprachWort yParent)
		{
			_parent = yParent;
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Fügt dem Eintrag für das angegebene Geschlecht eine Deklinationsform hinzu.
		/// </summary>
		/// <param name="yGender">Das Geschlecht.</param>
		/// <param name="yEntry">Die Deklinationsform.</param>
		public void Add(GrammarGender yGender, WortDeklinationsEintrag yEntry)
		{
			WortDeklinationen deklinationen = this[yGender];
			if (deklinationen == null)
			{
				// The list for a gender is created on the first add and shares the owning word as
				// parent.
				deklinationen = new WortDeklinationen(_parent);
				_htDeklinationenByGender[yGender] = deklinationen;
			}

			deklinationen.Add(yEntry);
		}

		/// <summary>
		/// Fügt dem Eintrag für das angegebene Geschlecht eine Deklinationsform hinzu.
		/// </summary>
		/// <param name="yGender">Das Geschlecht.</param>
		/// <param name="yCase">Der Fall.</param>
		/// <param name="yText">Der Text der Form.</param>
		public void AddDeclination(GrammarGender yGender, GrammarCase yCase, string yText)
		{
			Add(yGender, new WortDeklinationsEintrag(yCase, yText));
		}

		/// <summary>
		/// Ermöglicht das Eintragen der Deklinationsmuster für das angegebene Geschlecht. 
		/// Bereits bestehende Kasusform-Einträge werden überschrieben.
		/// Das Muster ist wie folgt: yGender, yCase, yText, yGender2, yCases2, yText2 usw.
		/// </summary>
		/// <param name="yDeclinationDefinitions">Deklinationsmuster.</param>
		public void AddDeclinations(params object[] yDeclinationDefinitions)
		{
			// Reads triples: the loop's i++ plus the two inside advance three places per pass, so
			// 6 elements are read at i = 0 and i = 3. The length must be a multiple of three or
			// the index leaves the array. Elements of the wrong type throw InvalidCastException.
			for (int i=0; i<yDeclinationDefinitions.Length; i++)
			{
				GrammarGender currGender = (GrammarGender)yDeclinationDefinitions[i]; i++;
				GrammarCase currCase = (GrammarCase)yDeclinationDefinitions[i]; i++;
				string currText = (string)yDeclinationDefinitions[i];

				// A later triple with the same gender and case replaces the earlier form.
				AddDeclination(currGender, currCase, currText);
			}
		}
		#endregion

		#region Fields
		private SprachWort _parent;
		private System.Collections.Hashtable _htDeklinationenByGender = new System.Collections.Hashtable();
		#endregion
		#endregion
	}
}
