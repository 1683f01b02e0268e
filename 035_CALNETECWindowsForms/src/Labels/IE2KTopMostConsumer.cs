namespace CALNETEC.Windows.Forms {
	/// <summary>
	/// A control that follows its form's TopMost state; PELMETRAControlHelpers.ServeTopMostConsumer
	/// passes the state to every such control of a form.
	/// </summary>
	public interface IE2KTopMostConsumer {
		void SetTopMost( bool yTopMost );
	}
}
