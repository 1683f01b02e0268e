using System;

namespace CALNETEC.Common.Language
{
	/// <summary>
	/// Eine Deklinationsform eines Wortes für einen Fall.
	/// </summary>
	[System.Serializable]
	public class WortDeklinationsEintrag
	{
		#region Public Methods

		#region Public_Constructors
		//==========================================================================
		/// <summary>
		/// Standard-constructor.
		/// </summary>
		public WortDeklinationsEintrag()
		{
		}
		
		//==========================================================================
		/// <summary>
		/// Constructor mit Werten.
		/// </summary>
		/// <param name="yCase">Der Fall.</param>
		/// <param name="yText">Der Text der Form.</param>
		public WortDeklinationsEintrag(GrammarCase yCase, string yText)
		{
			// The parameterless constructor leaves Text as "" and Case at the enum's default
			// value.
			_text = yText;
			_case = yCase;
		}

		#endregion

		#region Public_Properties
		//==========================================================================
		/// <summary>
		/// Liefert den Text dieses Eintrages.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
		}

		//==========================================================================
		/// <summary>
		/// Liefert den Fall dieses Eintrages.
		/// </summary>
		public GrammarCase Case
		{
			get
			{
				return _case;
			}
		}

		#endregion

		#region Public_Methods
		//==========================================================================
		/// <summary>
		/// Überschreibt den Kasus.
		/// </summary>
		/// <param name="yCase">Der neue Fall.</param>
		internal void OverrideCase(GrammarCase yCase)
		{
			// Internal, so only the declination lists can change the case, which keeps it equal to
			// the key the entry is stored under.
			_case = yCase;
		}
		#endregion

		#endregion

		#region Fields
		private GrammarCase _case;
		private string _text = "";
		#endregion
	}
}
