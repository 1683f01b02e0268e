namespace CALNETEC.Windows.Forms.Labels
{
	/// <summary>
	///     Eventhandling: Hilfklasse für Konstruktoren
	/// </summary>
	public class PELMETRALabelEventArgs : System.EventArgs
	{
		private PELMETRALabel _label = null;

		/// <summary>
		///     Eventhandling: Konstruktor für Ini-Nachricht
		/// </summary>
		public PELMETRALabelEventArgs(PELMETRALabel yLabel)
		{
			// The label reference is stored as given; a null label is not rejected here.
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
