/*
 * Edits one term definition in a layout chosen by the term's class type. SetDefinition stores the
 * term, then runs read and validate. The read override loads a verb's singular and plural into two
 * text boxes, a noun into one cased editor, or the male, female and unisex forms of subject, role,
 * adjective and pronoun terms into three cased editors, then shows the matching panels. The write
 * override saves verb text and has each cased editor write itself back. SetAllTextBoxes fills
 * every editor for the current type from one string.
 */
using System;
using System.Windows.Forms;
#region

using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Panels;


#endregion

namespace CALNETEC.Windows.Forms.Gendering {
	#region TermDefinitionEditControl 

  #region 1. TermDefinitionEditControl

  public partial class PELMETRATermDefinitionEditControl: PELMETRADataControl {
		#region private variables
      private PELMETRATermDefinition _term;
		#endregion

      /// <summary>
      /// The term must be stored before reading, because the read and write overrides and
      /// SetAllTextBoxes all switch on _term.ClassType; a null definition fails there.
      /// </summary>
      public void SetDefinition( PELMETRATermDefinition yTermDefinition ) {
         _term = yTermDefinition;
         PELMETRAReadData();
         PELMETRAValidateData();
      }

      public PELMETRATermDefinitionEditControl() {
        InitializeComponent();
      }

      #region Override

  /// <summary>
  /// For a verb, a trailing "t" is swapped for "en" in the plural, so "geht" gives "gehen" while
  /// "gehen" stays unchanged. A Pronoun term matches no case and leaves every field as it was;
  /// yText must not be null.
  /// </summary>
  public void SetAllTextBoxes( string yText ) {
    switch ( _term.ClassType ) {
      case PELMETRATermClassType.Verb: {
        txtVSingular.Text = yText;
        txtVPlural.Text = yText.EndsWith( "t") ? yText.Substring( 0, yText.Length - 1 ) + "en" : yText;
        break;
      }
      case PELMETRATermClassType.Noun: {
        ctlNounCased.SetAllTextBoxes( yText );
        break;
      }
      case PELMETRATermClassType.Subject: case PELMETRATermClassType.Role: case PELMETRATermClassType.Adjective: {
        ctlSubjectMale.SetAllTextBoxes( yText );
        ctlSubjectFemale.SetAllTextBoxes( yText );
        ctlSubjectUniSex.SetAllTextBoxes( yText );
        break;
      }
    }
  }

  protected override void OnPELMETRAReadData() {
      base.OnPELMETRAReadData();
      switch ( _term.ClassType ) {
         case PELMETRATermClassType.Verb: {
            txtVSingular.Text = _term.AsVerb.Singular;
            txtVPlural.Text = _term.AsVerb.Plural;
         } break;
         case PELMETRATermClassType.Noun: {
            this.ctlNounCased.SetTermCased( _term.AsNoun, _term.AsNoun.Sex, true, false );
         } break;
         case PELMETRATermClassType.Subject: case PELMETRATermClassType.Role: case PELMETRATermClassType.Adjective: {
            this.ctlSubjectMale.SetTermCased( _term.AsSubject.Male,  PELMETRATermSex.Male, false, false );
            this.ctlSubjectFemale.SetTermCased( _term.AsSubject.Female,  PELMETRATermSex.Female, false, false );
            this.ctlSubjectUniSex.SetTermCased( _term.AsSubject.UniSex,  PELMETRATermSex.UniSex, false, false );
         } break;
         // Pronouns load into the same three subject editors as subjects, differing only in the
         // last flag passed to SetTermCased.
         case PELMETRATermClassType.Pronoun: {
            this.ctlSubjectMale.SetTermCased( _term.AsSubject.Male, PELMETRATermSex.Male, false, true );
            this.ctlSubjectFemale.SetTermCased( _term.AsSubject.Female, PELMETRATermSex.Female, false, true );
            this.ctlSubjectUniSex.SetTermCased( _term.AsSubject.UniSex, PELMETRATermSex.UniSex, false, true );
         } break;
      }
      this.XVisibleControls();
   }

		/// <summary>
		/// All three panels start hidden in the designer. Visibility follows which views of the
		/// term are non-null, not ClassType.
		/// </summary>
		void XVisibleControls() {
			this.panelVerb.Visible    = _term.AsVerb != null;
			this.panelNoun.Visible    = _term.AsNoun != null;
			this.panelSubject.Visible = _term.AsSubject != null;
		}

  protected override void OnPELMETRAWriteData() {
      base.OnPELMETRAWriteData();
      switch ( _term.ClassType ) {
         case PELMETRATermClassType.Verb: {
            // Verb text is trimmed before storing; the cased editors save through their own
            // PELMETRAWriteData.
            _term.AsVerb.Singular = this.txtVSingular.Text.Trim();
            _term.AsVerb.Plural = this.txtVPlural.Text.Trim();
         } break;
         case PELMETRATermClassType.Noun: {
            this.ctlNounCased.PELMETRAWriteData();
         } break;
         // Pronoun is written back here, unlike in SetAllTextBoxes, so the pronoun fields loaded
         // in OnPELMETRAReadData are saved.
         case PELMETRATermClassType.Subject: case PELMETRATermClassType.Role: case PELMETRATermClassType.Pronoun:
         case PELMETRATermClassType.Adjective: {
            this.ctlSubjectMale.PELMETRAWriteData();
            this.ctlSubjectFemale.PELMETRAWriteData();
            this.ctlSubjectUniSex.PELMETRAWriteData();
         } break;
      }
  }

  #endregion

		#region Dispose

		/// <summary>
		/// components is disposed only on an explicit dispose, before the base releases the rest.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if ( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
	}

  #endregion

 #endregion TermDefinitionEditControl
}
