using System;

namespace CALNETEC.Common
{
	/// <summary>Dieses Attribut legt fest, ob das Property beim Clonen und Binärserialisieren ausgelassen wird.</summary>
	[Serializable]
	public class NonClonedAttribute : Attribute
	{

		/// <summary>
		/// Marker only: it carries no data, so its presence on a property is the whole signal.
		/// </summary>
		public NonClonedAttribute()
			: base()
		{
		}

	}

}
