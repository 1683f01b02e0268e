using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Common.ParameterHandling
{
	/// <summary>
	/// Zusammenfassung für FormatStringTag.
	/// </summary>
	[Serializable()]
	public class FormatStringTag
	{
		//-----------------------------------
		// Members
		//-----------------------------------
		private FormatStringTagCollection _parent;
		private List<FormatStringTagOccurance> _occurances = new List<FormatStringTagOccurance>();
		private string _tagName = "";
		private string _value = "";	
		//-----------------------------------
		// Construction
		//-----------------------------------
		internal FormatStringTag(FormatStringTagCollection yParent, string yTagName)
		{
			_parent = yParent;
			_tagName = yTagName;
		}
		//-----------------------------------
		// Public Functions & Properties
		//-----------------------------------
		/// <summary>
		/// Liefert den Name des Tags
		/// </summary>
		public string TagName
		{
			get
			{
				return _tagName;
			}
		}
		//-----------------------------------
		/// <summary>
		/// Liefert einen Lowercase-Version des Tagnames
		/// </summary>
		public string TagNameToLowerInvariant
		{
			get
			{
				return _tagName.ToLowerInvariant();
			}
		}
		//-----------------------------------
		/// <summary>
		/// Setzt den Wert des Tags
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
		//-----------------------------------
		/// <summary>
		/// Liefert eine Enumeration der Tag-Aufschlüsselungen
		/// </summary>
		public IEnumerable<FormatStringTagOccurance> Occurances
		{
			get
			{
				return _occurances;
			}
		}
		//-----------------------------------
		public bool TagNameEquals(string yName) 
		{ 
			// Names are compared case-insensitively, in the same way the collection keys its tags.
			return this.TagNameToLowerInvariant == yName.ToLowerInvariant(); 
		}
		//-----------------------------------
		// Private Functions & properties
		//-----------------------------------
		internal void AddOccurance(int yOffset, int yLength, int yAlignment, string[] yFormatSpecAreas)
		{
			FormatStringTagOccurance occ = new FormatStringTagOccurance(this, yOffset, yLength, yAlignment, yFormatSpecAreas);
			_occurances.Add(occ);
			_parent.Occurences.Add(occ);
		}
	}
}
