using System;
using System.Collections;

namespace CALNETEC.Common
{
	/// <summary>
	/// Eine Zeile einer <see cref="Liste"/>: die Felder der Zeile und ihr Name.
	/// </summary>
	[Serializable]
	public class Zeile : ArrayList
	{
		private string name;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public Zeile()
		{
		}

		/// <summary>
		/// Zeile mit AnzahlSpalten leeren (null) Feldern.
		/// </summary>
		public Zeile(int AnzahlSpalten)
		{
			AddRange(new object[AnzahlSpalten]);
		}

		public Zeile(string ZeilenName)
		{
			this.name = ZeilenName;
		}

		public Zeile(object[] Felder)
		{
			AddRange(Felder);
		}

		public Zeile(string ZeilenName, object[] Felder)
		{
			this.name = ZeilenName;
			AddRange(Felder);
		}
	}
}
