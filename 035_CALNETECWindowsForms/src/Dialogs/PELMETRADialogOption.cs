using System;
using System.Runtime.CompilerServices;

namespace CALNETEC.Windows.Forms.Dialogs
{
	//------------------------------------------------------
	//	Zu einem in einer PELMETRADialogOptionCollection aufbewahrten PELMETRADialogOption haben die Programmierer in der 
	//	folgenden Weise Zugriff auf die Dialogoptionen
	//	      PELMETRADialogOption.DefaultChecked  // die als default übergebene Option
	//	      PELMETRADialogOption.Question        // die Frage
	//	      PELMETRADialogOption.ResultChecked   // die vom Benutzer gewählte Option
	
	//------------------------------------------------------
	[Serializable]
	public abstract class	PELMETRADialogOption
	{
		/// <summary>
		/// The default value and the question can only be set by subclasses. The result stays
		/// publicly settable so the dialog can write the user's choice.
		/// </summary>
		private	    bool		  _defaultChecked;
		/// <summary>
		/// The question starts as an empty string, not null.
		/// </summary>
		private	    string		  _question = "";
		private	    bool		  _resultChecked;

		//------------------------------------------------------
		public bool	DefaultChecked
		{
			get { return _defaultChecked; }
			protected set { _defaultChecked = value;   }
		}

		//------------------------------------------------------
		public string	 Question
		{
			get { return _question;  }
			protected set { _question  = value;   }
		}

		//------------------------------------------------------
		public bool	ResultChecked
		{
			get { return _resultChecked; }
			set { _resultChecked = value;   }
		}
	}
}
