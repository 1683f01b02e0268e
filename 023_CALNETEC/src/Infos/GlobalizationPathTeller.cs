using System;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Infos
{
	#region GlobalizationPathTeller
	/// <summary>
	/// PathTeller für die Globalisierungsinfos: \\Globalization\[Land]\[Sprache],
	/// Standardwerte unter \\Globalization\Default.
	/// </summary>
	[Serializable]
	public class GlobalizationPathTeller:PathTeller
	{
		private static InfoNodePath _globalizationRoot = new InfoNodePath(@"\\Globalization");
		private static InfoNodePath _defaultRelative = new InfoNodePath(@"\Default");

		#region class-factory
		/// <summary>
		/// Konstruktor, der den PathTeller für die Standardwerte zurückliefert
		/// </summary>
		internal GlobalizationPathTeller()
		{
			PathPrefix = _globalizationRoot + _defaultRelative;
			PathEnumerationPrefix = _globalizationRoot;
			DefaultPathPrefix = _globalizationRoot + _defaultRelative;
		}

		/// <summary>
		/// Konstruktor, der den PathTeller für ein Land bzw. eine Sprache in einem Land zurückliefert.
		/// A null or empty part is left out of the path, so ("AT", null) gives \\Globalization\AT and
		/// (null, "de") gives \\Globalization\de.
		/// </summary>
		internal GlobalizationPathTeller(string yCountry, string yLanguage):this()
		{
			_pathTellerLevel1Name = yCountry;
			_pathTellerLevel2Name = yLanguage;
			PathPrefix = _globalizationRoot + yCountry + yLanguage;
		}
		#endregion

		public override string PathTellerType
		{
			get{return "Globalization";}
		}
	}
	#endregion
}
