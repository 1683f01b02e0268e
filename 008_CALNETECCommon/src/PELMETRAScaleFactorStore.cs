using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Common
{
	/// <summary>
	/// Merkt sich, wie weit ein Control insgesamt skaliert wurde: jeder Aufruf von ScaleControl
	/// bringt einen relativen Faktor, der hier aufmultipliziert wird.
	/// </summary>
	public class PELMETRAScaleFactorStore
	{
		private SizeF _applied = new SizeF(1f, 1f);

		/// <summary>
		/// Aus ScaleControl aufrufen: Breite bzw. Höhe zählen nur, wenn sie (oder X bzw. Y)
		/// in yBoundsSpecified enthalten sind.
		/// </summary>
		public void ApplyScaleFactor(SizeF yFactor, BoundsSpecified yBoundsSpecified)
		{
			float width = _applied.Width;
			float height = _applied.Height;
			if ((yBoundsSpecified & (BoundsSpecified.Width | BoundsSpecified.X)) != 0)
				width *= yFactor.Width;
			if ((yBoundsSpecified & (BoundsSpecified.Height | BoundsSpecified.Y)) != 0)
				height *= yFactor.Height;
			_applied = new SizeF(width, height);
		}

		/// <summary>
		/// Der insgesamt angewandte Faktor.
		/// </summary>
		public PELMETRAScaleFactor LastAppliedScaleFactor
		{
			get { return new PELMETRAScaleFactor(_applied); }
		}
	}
}
