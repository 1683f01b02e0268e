namespace CALNETEC.Windows.Forms.DataObjects
{
	/// <summary>
	/// Editor, der dem <see cref="PELMETRADataObjectMonitor"/> seine Zustandswechsel meldet.
	/// </summary>
	public interface IE2KDataObjectEditor
	{
		event PELMETRADataObjectEditorStateEventHandler DataObjectEditorStateChanged;
	}
}
