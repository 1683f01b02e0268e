using System;

namespace CALNETEC.Windows.Forms.Dialogs
{
	//------------------------------------------------------
	//	Zu einem in einer PELMETRADialogOptionCollection aufbewahrten PELMETRADialogOptionRadioButton haben die Programmierer in der 
	//	folgenden Weise Zugriff auf die Dialogoptionen
	//	      PELMETRADialogOptionRadioButton.DefaultChecked	 // die als default übergebene Option
	//	      PELMETRADialogOptionRadioButton.Question			// die Frage
	//	      PELMETRADialogOptionRadioButton.ResultChecked	 // die vom Benutzer gewählte Option
	
	//  Bei PELMETRADialogOptionRadioButton wird ResultChecked im Konstruktor initialisiert.
	//  Man kann das nachher vom  aufrufenden Programm programmieren.
	//------------------------------------------------------
	[Serializable]
	public	class	PELMETRADialogOptionRadioButton : PELMETRADialogOption
	{
		//------------------------------------------------------
		//		Konstruktoren
		//------------------------------------------------------
		public	PELMETRADialogOptionRadioButton(string yQuestion, bool yDefaultChecked)
		{
			// The result starts equal to the default. Whether only one is checked is kept only by
			// PELMETRACheckSingleRadioButton, not by this constructor.
			DefaultChecked =  yDefaultChecked;
			ResultChecked  =  yDefaultChecked;
			Question       =  yQuestion;
		}
	}
}
