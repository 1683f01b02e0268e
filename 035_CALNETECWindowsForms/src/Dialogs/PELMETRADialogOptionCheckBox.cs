using System;

namespace CALNETEC.Windows.Forms.Dialogs
{
	//------------------------------------------------------
	//	Zu einem in einer PELMETRADialogOptionCollection aufbewahrten PELMETRADialogOptionCheckBox haben die Programmierer in der 
	//	folgenden Weise Zugriff auf die Dialogoptionen
	//	      PELMETRADialogOptionCheckBox.DefaultChecked	 // die als default übergebene Option
	//	      PELMETRADialogOptionCheckBox.Question			// die Frage
	//	      PELMETRADialogOptionCheckBox.ResultChecked	 // die vom Benutzer gewählte Option
	
	//  Bei PELMETRADialogOptionCheckBox wird ResultChecked im Konstruktor initialisiert.
	//  Man kann das nachher vom  aufrufenden Programm programmieren.
	//------------------------------------------------------
	[Serializable]
	public	class	PELMETRADialogOptionCheckBox : PELMETRADialogOption
	{
		//------------------------------------------------------
		//		Konstruktoren
		//------------------------------------------------------
		public	PELMETRADialogOptionCheckBox(string yQuestion, bool yDefaultChecked)
		{
			// The result starts equal to the default until the caller or dialog changes it.
			DefaultChecked =  yDefaultChecked;
			ResultChecked  =  yDefaultChecked;
			Question       =  yQuestion;
		}
	}
}
