namespace CALNETEC.Windows.Forms.CheckBoxes {
	/// <summary>
	/// Handler for check state events; the arguments tell whether the user made the change.
	/// </summary>
	public delegate void PELMETRACheckedEventHandler( object sender, PELMETRACheckedEventArgs e );
}
