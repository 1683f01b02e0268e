namespace CALNETEC.Windows.Forms.DataGridViews {
	/// <summary>
	/// Die zuletzt auf einer Zeile ausgeführte Operation; Undefined ist der Ausgangswert.
	/// </summary>
	public enum PELMETRAGridViewRowOperationType {
		Undefined,
		Add,
		Insert,
		Duplicate,
		Delete,
		MoveUp,
		MoveDown
	}
}
