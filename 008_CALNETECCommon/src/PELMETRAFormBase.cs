using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Common
{
	/// <summary>
	/// Basis der Formulare: merkt sich die angewandte Skalierung (<see cref="LastAppliedScaleFactor"/>),
	/// mit der z.B. später eingefügte Controls nachskaliert werden.
	/// </summary>
	public class PELMETRAFormBase : Form
	{
		private PELMETRAScaleFactorStore _scaleFactorStore = new PELMETRAScaleFactorStore();

		public PELMETRAFormBase()
		{
		}

		/// <summary>
		/// Der insgesamt auf dieses Formular angewandte Skalierungsfaktor.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAScaleFactor LastAppliedScaleFactor
		{
			get { return _scaleFactorStore.LastAppliedScaleFactor; }
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			_scaleFactorStore.ApplyScaleFactor(factor, specified);
			base.ScaleControl(factor, specified);
		}
	}
}
