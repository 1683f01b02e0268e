namespace CALNETEC.Windows.Forms.DocumentTags {
	/// <summary>
	/// Data lifecycle of a form: clear, read, write, mark as changed and validate.
	/// </summary>
	public interface IE2KDataForm {
		void PELMETRAClearData();
		void PELMETRAReadData();
		void PELMETRAWriteData();
		void PELMETRASetDataChanged();
		bool PELMETRAValidateData();
	}
}
