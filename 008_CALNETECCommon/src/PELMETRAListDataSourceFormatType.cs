using System;
using System.ComponentModel;

namespace CALNETEC.Common
{
	[global::System.Serializable]
	public enum PELMETRAListDataSourceFormatType
	{
		/// <summary>
		/// Name is zero, so a field of this type that is never set selects Name.
		/// </summary>
		Name = 0,
		//Lettes anhand des Namens sortieren und #-Gruppe nach unten nehmen
		Description = 1,
		//Sortieren anhand der Description, wobei die #-Gruppe nach oben hinweg umsortiert wird.
		NameDescription = 2,
		//Als Name ' - ' Description zusammengefasst und dann Namenssortierung
		UserDefined = 3
	}

}
