using System;

namespace CALNETEC.Windows.Forms.DataObjects
{
	/// <summary>
	/// Zustand eines Editors zu einem Datenobjekt, in der Reihenfolge seines Lebenslaufs.
	/// </summary>
	[Serializable]
	public enum PELMETRADataObjectEditorState
	{
		Registered = 0,
		Opening = 1,
		Open = 2,
		Closing = 3,
		Closed = 4
	}

	public delegate void PELMETRADataObjectEditorStateEventHandler(object sender, PELMETRADataObjectEditorStateEventArgs e);
}
