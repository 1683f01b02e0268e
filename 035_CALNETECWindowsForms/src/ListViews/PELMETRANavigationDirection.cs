namespace CALNETEC.Windows.Forms.ListNavigation {
	/// <summary>
	/// Richtung einer Bewegung durch eine Liste: erster, vorheriger, nächster oder letzter Eintrag.
	/// </summary>
	public enum PELMETRANavigationDirection {
		Top,
		Previous,
		Next,
		End
	}
}
