using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Gendering {
   public partial class PELMETRATermDefinitionEditControl: PELMETRADataControl {

      private IContainer components;
      private Panel panelVerb;
      private PELMETRATextBox txtVPlural;
      private PELMETRATextBox txtVSingular;
      private Panel panelNoun;
      private PELMETRATermCasedDefinitionControl ctlNounCased;
      private Panel panelSubject;
      private PELMETRATermCasedDefinitionControl ctlSubjectUniSex;
      private PELMETRATermCasedDefinitionControl ctlSubjectFemale;
      private PELMETRATermCasedDefinitionControl ctlSubjectMale;
      private Label lblText;
      private PELMETRAPanel panelTop;
      private Label lblPlural;
      private Label lblSingular;
      private Label lblHead;

      private void InitializeComponent() {
         this.panelVerb = new System.Windows.Forms.Panel();
         this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
         this.lblPlural = new System.Windows.Forms.Label();
         this.lblSingular = new System.Windows.Forms.Label();
         this.lblHead = new System.Windows.Forms.Label();
         this.lblText = new System.Windows.Forms.Label();
         this.txtVPlural = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
         this.txtVSingular = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
         this.panelNoun = new System.Windows.Forms.Panel();
         this.ctlNounCased = new PELMETRATermCasedDefinitionControl();
         this.panelSubject = new System.Windows.Forms.Panel();
         this.ctlSubjectUniSex = new PELMETRATermCasedDefinitionControl();
         this.ctlSubjectFemale = new PELMETRATermCasedDefinitionControl();
         this.ctlSubjectMale = new PELMETRATermCasedDefinitionControl();
         this.panelVerb.SuspendLayout();
         this.panelTop.SuspendLayout();
         this.panelNoun.SuspendLayout();
         this.panelSubject.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelVerb
         // 
         this.panelVerb.AutoSize = true;
         this.panelVerb.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.panelVerb.Controls.Add(this.panelTop);
         this.panelVerb.Controls.Add(this.lblText);
         this.panelVerb.Controls.Add(this.txtVPlural);
         this.panelVerb.Controls.Add(this.txtVSingular);
         this.panelVerb.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelVerb.Location = new System.Drawing.Point(0, 0);
         this.panelVerb.Name = "panelVerb";
         this.panelVerb.Size = new System.Drawing.Size(635, 44);
         this.panelVerb.TabIndex = 0;
         this.panelVerb.Visible = false;
         // 
         // panelTop
         // 
         this.panelTop.AutoSize = true;
         this.panelTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.panelTop.BackColor = System.Drawing.Color.LightGray;
         this.panelTop.Controls.Add(this.lblPlural);
         this.panelTop.Controls.Add(this.lblSingular);
         this.panelTop.Controls.Add(this.lblHead);
         this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelTop.Location = new System.Drawing.Point(0, 0);
         this.panelTop.Name = "panelTop";
         this.panelTop.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
         this.panelTop.Size = new System.Drawing.Size(635, 17);
         this.panelTop.TabIndex = 0;
         // 
         // lblPlural
         // 
         this.lblPlural.AutoSize = true;
         this.lblPlural.ForeColor = System.Drawing.Color.White;
         this.lblPlural.Location = new System.Drawing.Point(320, 2);
         this.lblPlural.Name = "lblPlural";
         this.lblPlural.Size = new System.Drawing.Size(39, 13);
         this.lblPlural.TabIndex = 3;
         this.lblPlural.Text = "  Plural";
         // 
         // lblSingular
         // 
         this.lblSingular.AutoSize = true;
         this.lblSingular.ForeColor = System.Drawing.Color.White;
         this.lblSingular.Location = new System.Drawing.Point(128, 2);
         this.lblSingular.Name = "lblSingular";
         this.lblSingular.Size = new System.Drawing.Size(51, 13);
         this.lblSingular.TabIndex = 2;
         this.lblSingular.Text = "  Singular";
         // 
         // lblHead
         // 
         this.lblHead.AutoSize = true;
         this.lblHead.ForeColor = System.Drawing.Color.White;
         this.lblHead.Location = new System.Drawing.Point(3, 2);
         this.lblHead.Name = "lblHead";
         this.lblHead.Size = new System.Drawing.Size(61, 13);
         this.lblHead.TabIndex = 0;
         this.lblHead.Text = "Geschlecht";
         // 
         // lblText
         // 
         this.lblText.AutoSize = true;
         this.lblText.Location = new System.Drawing.Point(11, 24);
         this.lblText.Name = "lblText";
         this.lblText.Size = new System.Drawing.Size(31, 13);
         this.lblText.TabIndex = 3;
         this.lblText.Text = "Text:";
         // 
         // txtVPlural
         // 
         this.cmEventNotifier.SetEventNotification(this.txtVPlural, true);
         this.txtVPlural.Location = new System.Drawing.Point(323, 21);
         this.txtVPlural.Name = "txtVPlural";
         this.txtVPlural.PromptText = "<Plural>";
         this.txtVPlural.Size = new System.Drawing.Size(139, 20);
         this.txtVPlural.TabIndex = 1;
         // 
         // txtVSingular
         // 
         this.cmEventNotifier.SetEventNotification(this.txtVSingular, true);
         this.txtVSingular.Location = new System.Drawing.Point(131, 21);
         this.txtVSingular.Name = "txtVSingular";
         this.txtVSingular.PromptText = "<Singular>";
         this.txtVSingular.Size = new System.Drawing.Size(139, 20);
         this.txtVSingular.TabIndex = 0;
         // 
         // panelNoun
         // 
         this.panelNoun.AutoSize = true;
         this.panelNoun.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.panelNoun.Controls.Add(this.ctlNounCased);
         this.panelNoun.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelNoun.Location = new System.Drawing.Point(0, 44);
         this.panelNoun.Name = "panelNoun";
         this.panelNoun.Size = new System.Drawing.Size(635, 106);
         this.panelNoun.TabIndex = 1;
         this.panelNoun.Visible = false;
         // 
         // ctlNounCased
         // 
         this.ctlNounCased.AutoSize = true;
         this.ctlNounCased.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.ctlNounCased.Dock = System.Windows.Forms.DockStyle.Top;
         this.cmEventNotifier.SetEventNotification(this.ctlNounCased, true);
         this.ctlNounCased.Location = new System.Drawing.Point(0, 0);
         this.ctlNounCased.Name = "ctlNounCased";
         this.ctlNounCased.Size = new System.Drawing.Size(635, 106);
         this.ctlNounCased.TabIndex = 2;
         // 
         // panelSubject
         // 
         this.panelSubject.AutoSize = true;
         this.panelSubject.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.panelSubject.Controls.Add(this.ctlSubjectUniSex);
         this.panelSubject.Controls.Add(this.ctlSubjectFemale);
         this.panelSubject.Controls.Add(this.ctlSubjectMale);
         this.panelSubject.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelSubject.Location = new System.Drawing.Point(0, 150);
         this.panelSubject.Name = "panelSubject";
         this.panelSubject.Size = new System.Drawing.Size(635, 318);
         this.panelSubject.TabIndex = 2;
         this.panelSubject.Visible = false;
         // 
         // ctlSubjectUniSex
         // 
         this.ctlSubjectUniSex.AutoSize = true;
         this.ctlSubjectUniSex.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.ctlSubjectUniSex.Dock = System.Windows.Forms.DockStyle.Top;
         this.cmEventNotifier.SetEventNotification(this.ctlSubjectUniSex, true);
         this.ctlSubjectUniSex.Location = new System.Drawing.Point(0, 212);
         this.ctlSubjectUniSex.Name = "ctlSubjectUniSex";
         this.ctlSubjectUniSex.Size = new System.Drawing.Size(635, 106);
         this.ctlSubjectUniSex.TabIndex = 5;
         // 
         // ctlSubjectFemale
         // 
         this.ctlSubjectFemale.AutoSize = true;
         this.ctlSubjectFemale.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.ctlSubjectFemale.Dock = System.Windows.Forms.DockStyle.Top;
         this.cmEventNotifier.SetEventNotification(this.ctlSubjectFemale, true);
         this.ctlSubjectFemale.Location = new System.Drawing.Point(0, 106);
         this.ctlSubjectFemale.Name = "ctlSubjectFemale";
         this.ctlSubjectFemale.Size = new System.Drawing.Size(635, 106);
         this.ctlSubjectFemale.TabIndex = 3;
         // 
         // ctlSubjectMale
         // 
         this.ctlSubjectMale.AutoSize = true;
         this.ctlSubjectMale.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.ctlSubjectMale.Dock = System.Windows.Forms.DockStyle.Top;
         this.cmEventNotifier.SetEventNotification(this.ctlSubjectMale, true);
         this.ctlSubjectMale.Location = new System.Drawing.Point(0, 0);
         this.ctlSubjectMale.Name = "ctlSubjectMale";
         this.ctlSubjectMale.Size = new System.Drawing.Size(635, 106);
         this.ctlSubjectMale.TabIndex = 1;
         // 
         // PELMETRATermDefinitionEditControl
         // 
         this.Controls.Add(this.panelSubject);
         this.Controls.Add(this.panelNoun);
         this.Controls.Add(this.panelVerb);
         this.Name = "PELMETRATermDefinitionEditControl";
         this.Size = new System.Drawing.Size(635, 494);
         this.panelVerb.ResumeLayout(false);
         this.panelVerb.PerformLayout();
         this.panelTop.ResumeLayout(false);
         this.panelTop.PerformLayout();
         this.panelNoun.ResumeLayout(false);
         this.panelNoun.PerformLayout();
         this.panelSubject.ResumeLayout(false);
         this.panelSubject.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }

}
