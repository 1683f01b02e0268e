namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	///     Eventhandling: Hilfklasse für Konstruktoren
	/// </summary>
	public class PELMETRALabelMouseEventArgs : System.Windows.Forms.MouseEventArgs
	{
		private PELMETRALabel _label = null;

		/// <summary>
		///     Eventhandling: Konstruktor für Ini-Nachricht
		/// </summary>
		public PELMETRALabelMouseEventArgs(PELMETRALabel yLabel,
			System.Windows.Forms.MouseEventArgs e)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
			// Copies button, clicks, position and wheel delta from the source event, so handlers
			// see the original mouse data plus the label.
			_label = yLabel;
		}

		/// <summary>
		///     Eigenschaft für das betreffende <see cref="PELMETRALabel" />
		/// </summary>
		public PELMETRALabel Label
		{
			get
			{
				return (_label);
			}
		}
	}
}
