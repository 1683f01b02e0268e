using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Common.ParameterHandling
{
	/// <summary>
	/// Zusammenfassung für FormatStringTagsCollection.
	/// </summary>
	[Serializable()]
	public class FormatStringTagCollection : IEnumerable<FormatStringTag>
	{
		//-----------------------------------
		// Members
		//-----------------------------------
		private HashtableEx<string, FormatStringTag> _htexTagsByLowerName = new HashtableEx<string, FormatStringTag>();
		private List<FormatStringTagOccurance> _occurences = new List<FormatStringTagOccurance>();
		//-----------------------------------
		// Construction
		//-----------------------------------
		internal FormatStringTagCollection()
		{

		}
		//-----------------------------------
		// Public Functions & Properties
		//-----------------------------------
		/// <summary>
		/// Liefert den Tag <see cref="FormatStringTag"/> bzw. erstell ihn anhand des yTagNames
		/// </summary>
		public FormatStringTag this[string yTagName]
		{
			// Reading the indexer creates the tag if it does not exist yet, so after any lookup
			// ContainsTag will return true for that name.
			get
			{
				string lKey = yTagName.ToLowerInvariant();
				// The collection keys tags by their lower-case name, so {Firma} and {FIRMA} share
				// one tag and one value. The tag keeps the spelling of whichever occurrence was
				// seen first.
				FormatStringTag fst = _htexTagsByLowerName[lKey];
				if (fst == null)
				{
					fst = new FormatStringTag(this, yTagName);
					_htexTagsByLowerName[lKey] = fst;
				}
				return fst;
			}
		}
		//-----------------------------------
		/// <summary>
		/// Liefert eine flache Enumeration der Tag-Aufschlüsselungen
		/// </summary>
		public IEnumerable<FormatStringTagOccurance> OccurencesFlat
		{
			get
			{
				return _occurences;
			}
		}
		//-----------------------------------
		/// <summary>
		/// Liefert eine Enumeration der Tag-Aufschlüsselungen
		/// </summary>
		internal List<FormatStringTagOccurance> Occurences
		{
			get
			{
				return _occurences;
			}
		}
		//-----------------------------------
		/// <summary>
		/// Liefert die Namen aller enthaltenen <see cref="FormatStringTag"/>-Objekten
		/// </summary>
		public string[] GetAllTagNames()
		{
			List<string> list = new List<string>();
			foreach (FormatStringTag fst in _htexTagsByLowerName.Values)
			{
				list.Add(fst.TagName);
			}
			return list.ToArray();
		}
		//----------------------------------
		/// <summary>
		/// Löscht alle Elemente
		/// </summary>
		public void Clear()
		{
			// Both stores are cleared together so that no occurrence is left pointing at a tag
			// that has been removed.
			_htexTagsByLowerName.Clear();
			_occurences.Clear();
		}
		//-----------------------------------
		/// <summary>
		/// Liefet TRUE wenn ein bestimmtes Tag in der Collection enthalten ist.
		/// </summary>
		public bool ContainsTag(string yTagName)
		{
			string lKey = yTagName.ToLowerInvariant();
			return _htexTagsByLowerName.ContainsKey(lKey);
		}
		//-----------------------------------
		// Private Functions & Properties
		//-----------------------------------

			#region IEnumerable<FormatStringTag> Members

		public IEnumerator<FormatStringTag> GetEnumerator()
		{
			return _htexTagsByLowerName.Values.GetEnumerator();
		}

			#endregion

			#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _htexTagsByLowerName.Values.GetEnumerator();
		}

			#endregion
	}
}
