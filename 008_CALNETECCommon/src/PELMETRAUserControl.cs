using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Common
{
	/// <summary>
	/// Basis der UserControls: merkt sich die angewandte Skalierung (<see cref="LastAppliedScaleFactor"/>),
	/// damit später hinzugefügte Controls mit <see cref="EnsureScaled"/> gleich skaliert werden können.
	/// </summary>
	public class PELMETRAUserControl : UserControl
	{
		/// <summary>
		/// Container für Komponenten (z.B. Timer), die mit dem Control entsorgt werden.
		/// </summary>
		protected IContainer _components = new Container();

		private PELMETRAScaleFactorStore _scaleFactorStore = new PELMETRAScaleFactorStore();

		public PELMETRAUserControl()
		{
		}

		/// <summary>
		/// Der insgesamt auf dieses Control angewandte Skalierungsfaktor.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRAScaleFactor LastAppliedScaleFactor
		{
			get { return _scaleFactorStore.LastAppliedScaleFactor; }
		}

		/// <summary>
		/// Skaliert das Control so nach, dass es insgesamt mit yScaleFactor skaliert ist.
		/// </summary>
		public void EnsureScaled(PELMETRAScaleFactor yScaleFactor)
		{
			if (yScaleFactor == null)
				return;
			PELMETRAScaleFactor current = LastAppliedScaleFactor;
			SizeF relative = new SizeF(yScaleFactor.Width / current.Width, yScaleFactor.Height / current.Height);
			if (relative.Width != 1f || relative.Height != 1f)
				Scale(relative);
		}

		/// <summary>
		/// Momentaufnahme der Child-Controls (kann beim Durchlaufen verändert werden).
		/// </summary>
		protected Control[] ControlsArray
		{
			get
			{
				Control[] controls = new Control[Controls.Count];
				Controls.CopyTo(controls, 0);
				return controls;
			}
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			_scaleFactorStore.ApplyScaleFactor(factor, specified);
			base.ScaleControl(factor, specified);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _components != null)
			{
				_components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
