/*
 * Edits the eight case forms of one term (four cases, each singular and plural) held in a
 * PELMETRATermCased object. SetTermCased stores that object with a gender, a noun flag and a hint
 * mode, then runs the read and validate cycle. OnPELMETRAReadData fills the boxes and the grey
 * hint labels, and OnPELMETRAWriteData trims the boxes back into the object. SetAllTextBoxes fills
 * every box from one stem by adding gender-dependent endings. Copy and paste pass a set between
 * instances through the static PELMETRATermCasedClipboard.Contents, and a timer enables the paste
 * link while Contents is not null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Gendering
{
  public class PELMETRATermCasedDefinitionControl : PELMETRADataControl
  {
    /// <summary>
    /// Object whose case entries the boxes are read from and written back into; OnPELMETRAReadData
    /// and OnPELMETRAWriteData dereference it directly.
    /// </summary>
    private PELMETRATermCased _cased;
    /// <summary>
    /// Picks the endings in SetAllTextBoxes and the heading and articles in SetAllLabels. A value
    /// other than Male, Female or UniSex changes no box and leaves the heading and articles as they
    /// were.
    /// </summary>
    private PELMETRATermSex _sex;
    private bool _showQuestion;
    /// <summary>
    /// Read only in the Female branch of SetAllTextBoxes, where it switches between the "n" plural
    /// and the "innen" form.
    /// </summary>
    private bool _isNoun;
    private System.Windows.Forms.Label lblHAkkusativ;
    private System.Windows.Forms.Label lblHDativ;
    private System.Windows.Forms.Label lblHGenetiv;
    private System.Windows.Forms.Label lblHNominativ;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtAkkP;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtAkkS;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtDatP;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtDatS;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtGenP;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtGenS;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtNomP;
    private CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox txtNomS;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblNomS;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblGenS;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblDatS;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblAkkS;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblAkkP;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblDatP;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblGenP;
    private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblNomP;
    private CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel lnkClear;
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelTop;
    private System.Windows.Forms.Label lblPlural;
    private System.Windows.Forms.Label lblSingular;
    private System.Windows.Forms.Label lblHead;
    private CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel lblCopy;
    private CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel lblPaste;
    /// <summary>
    /// Polls the shared clipboard. The designer sets no Interval, so it ticks at the Windows Forms
    /// default of 100 ms.
    /// </summary>
    private System.Windows.Forms.Timer timerClipboard;
    
    /// <summary>
    /// Every field has to be set before PELMETRAReadData runs, because OnPELMETRAReadData reads _sex
    /// and _showQuestion for the hints and _cased for the texts. yCased must not be null.
    /// </summary>
    public void SetTermCased(PELMETRATermCased yCased, PELMETRATermSex ySex, bool yIsNoun, bool yShowQuestion)
    {
      _cased = yCased;
      _sex = ySex;
      _isNoun = yIsNoun;
      _showQuestion = yShowQuestion;
      PELMETRAReadData();
      // Validation runs after the read so it checks the texts just put into the boxes.
      PELMETRAValidateData();
    }
    public PELMETRATermCasedDefinitionControl()
    {
      // Erforderlich für die Unterstützung des Windows Forms-Designers
      InitializeComponent();
      // Must follow InitializeComponent, which creates the timer; before that call timerClipboard
      // is null.
      timerClipboard.Start();
    }
    public void SetAllTextBoxes(string yText)
    {
      // The labels are refreshed from the stored fields first, so the heading and hints match the
      // gender whose endings are applied below.
      SetAllLabels(_sex, _showQuestion);
      // Worked example: Male with "Lehrer" gives GenS "Lehrers" and DatP and AkkP "Lehrern", with
      // the other five boxes left as "Lehrer". UniSex with "Kind" gives "Kinde", "Kindes" and
      // "Kinden". Female with _isNoun false puts "Lehrerinnen" in all eight boxes.
      switch (_sex)
      {
        case PELMETRATermSex.Male:
          txtNomS.Text = yText;
          txtNomP.Text = yText;
          txtGenS.Text = yText + "s";
          txtGenP.Text = yText;
          txtDatS.Text = yText;
          txtDatP.Text = yText + "n";
          txtAkkS.Text = yText;
          txtAkkP.Text = yText + "n";
          break;
        case PELMETRATermSex.Female:
          if (_isNoun)
          {
            txtNomS.Text = yText;
            txtNomP.Text = yText + "n";
            txtGenS.Text = yText;
            txtGenP.Text = yText + "n";
            txtDatS.Text = yText;
            txtDatP.Text = yText + "n";
            txtAkkS.Text = yText;
            txtAkkP.Text = yText + "n";
          }
          else
          {
            // Every case and number gets the same "innen" text here, singular included.
            txtNomS.Text = yText + "innen";
            txtNomP.Text = yText + "innen";
            txtGenS.Text = yText + "innen";
            txtGenP.Text = yText + "innen";
            txtDatS.Text = yText + "innen";
            txtDatP.Text = yText + "innen";
            txtAkkS.Text = yText + "innen";
            txtAkkP.Text = yText + "innen";
          }
          break;
        case PELMETRATermSex.UniSex:
          txtNomS.Text = yText;
          txtNomP.Text = yText + "e";
          txtGenS.Text = yText + "s";
          txtGenP.Text = yText + "e";
          txtDatS.Text = yText;
          txtDatP.Text = yText + "en";
          txtAkkS.Text = yText;
          txtAkkP.Text = yText + "e";
          break;
      }
    }
    /// <summary>
    /// Takes gender and mode as parameters but is called with the stored fields. The grid of hints
    /// is always rewritten as a whole.
    /// </summary>
    public void SetAllLabels(PELMETRATermSex ySex, bool yShowQuestion)
    {
      // Question words go in first for any gender. The switch below then sets only the heading,
      // and it overwrites these labels with articles only when questions are off.
      if (yShowQuestion)
      {
        lblNomS.Text = "wer";
        lblNomP.Text = "wer";
        lblGenS.Text = "wessen";
        lblGenP.Text = "wessen";
        lblDatS.Text = "zu wem";
        lblDatP.Text = "zu wem";
        lblAkkS.Text = "an wen";
        lblAkkP.Text = "an wen";
      }
      // With questions off and an unmatched gender, the labels keep whatever text they had before.
      switch (ySex)
      {
        case PELMETRATermSex.Male:
          lblHead.Text = "Männlich";
          if (!yShowQuestion)
          {
            lblNomS.Text = "der";
            lblNomP.Text = "die";
            lblGenS.Text = "des";
            lblGenP.Text = "der";
            lblDatS.Text = "zu dem";
            lblDatP.Text = "zu den";
            lblAkkS.Text = "an den";
            lblAkkP.Text = "an die";
          }
          break;
        case PELMETRATermSex.Female:
          lblHead.Text = "Weiblich";
          if (!yShowQuestion)
          {
            lblNomS.Text = "die";
            lblNomP.Text = "die";
            lblGenS.Text = "der";
            lblGenP.Text = "der";
            lblDatS.Text = "zu der";
            lblDatP.Text = "zu den";
            lblAkkS.Text = "an die";
            lblAkkP.Text = "an die";
          }
          break;
        case PELMETRATermSex.UniSex:
          lblHead.Text = "Sächlich";
          if (!yShowQuestion)
          {
            lblNomS.Text = "das";
            lblNomP.Text = "die";
            lblGenS.Text = "des";
            lblGenP.Text = "der";
            lblDatS.Text = "zu dem";
            lblDatP.Text = "zu den";
            lblAkkS.Text = "an das";
            lblAkkP.Text = "an die";
          }
          break;
      }
    }
    /// <summary>
    /// The base runs first, then the labels are refreshed and the eight texts are copied in. A null
    /// _cased throws NullReferenceException at the first Nominativ access.
    /// </summary>
    protected override void OnPELMETRAReadData()
    {
      base.OnPELMETRAReadData();
      SetAllLabels(_sex, _showQuestion);
      txtNomS.Text = _cased.Nominativ.Singular;
      txtNomP.Text = _cased.Nominativ.Plural;
      txtGenS.Text = _cased.Genetiv.Singular;
      txtGenP.Text = _cased.Genetiv.Plural;
      txtDatS.Text = _cased.Dativ.Singular;
      txtDatP.Text = _cased.Dativ.Plural;
      txtAkkS.Text = _cased.Akkusativ.Singular;
      txtAkkP.Text = _cased.Akkusativ.Plural;
    }
    /// <summary>
    /// Trim strips leading and trailing whitespace, so " Lehrer " is stored as "Lehrer". Text left
    /// empty by lnkClear is stored as an empty string.
    /// </summary>
    protected override void OnPELMETRAWriteData()
    {
      base.OnPELMETRAWriteData();
      _cased.Nominativ.Singular = txtNomS.Text.Trim();
      _cased.Nominativ.Plural = txtNomP.Text.Trim();
      _cased.Genetiv.Singular = txtGenS.Text.Trim();
      _cased.Genetiv.Plural = txtGenP.Text.Trim();
      _cased.Dativ.Singular = txtDatS.Text.Trim();
      _cased.Dativ.Plural = txtDatP.Text.Trim();
      _cased.Akkusativ.Singular = txtAkkS.Text.Trim();
      _cased.Akkusativ.Plural = txtAkkP.Text.Trim();
    }
    /// <summary>
    /// Only the boxes are cleared. _cased keeps its values until the next OnPELMETRAWriteData.
    /// </summary>
    private void lnkClear_Click(object sender, System.EventArgs e)
    {
      txtNomS.Text = "";
      txtNomP.Text = "";
      txtGenS.Text = "";
      txtGenP.Text = "";
      txtDatS.Text = "";
      txtDatP.Text = "";
      txtAkkS.Text = "";
      txtAkkP.Text = "";
    }
    private void lblCopy_Click(object sender, System.EventArgs e)
    {
      // A fresh object on each copy means later edits in the boxes leave the copied set untouched,
      // and it replaces any set not yet pasted.
      PELMETRATermCasedClipboard.Contents = new PELMETRATermCased();
      // Values are trimmed here just as in OnPELMETRAWriteData, so a pasted set matches what a save
      // would store.
      PELMETRATermCasedClipboard.Contents.Nominativ.Singular = txtNomS.Text.Trim();
      PELMETRATermCasedClipboard.Contents.Nominativ.Plural = txtNomP.Text.Trim();
      PELMETRATermCasedClipboard.Contents.Genetiv.Singular = txtGenS.Text.Trim();
      PELMETRATermCasedClipboard.Contents.Genetiv.Plural = txtGenP.Text.Trim();
      PELMETRATermCasedClipboard.Contents.Dativ.Singular = txtDatS.Text.Trim();
      PELMETRATermCasedClipboard.Contents.Dativ.Plural = txtDatP.Text.Trim();
      PELMETRATermCasedClipboard.Contents.Akkusativ.Singular = txtAkkS.Text.Trim();
      PELMETRATermCasedClipboard.Contents.Akkusativ.Plural = txtAkkP.Text.Trim();
    }
    private void lblPaste_Click(object sender, System.EventArgs e)
    {
      // Dereferences Contents without a check. The link is clickable only after a tick has found
      // Contents set.
      txtNomS.Text = PELMETRATermCasedClipboard.Contents.Nominativ.Singular;
      txtNomP.Text = PELMETRATermCasedClipboard.Contents.Nominativ.Plural;
      txtGenS.Text = PELMETRATermCasedClipboard.Contents.Genetiv.Singular;
      txtGenP.Text = PELMETRATermCasedClipboard.Contents.Genetiv.Plural;
      txtDatS.Text = PELMETRATermCasedClipboard.Contents.Dativ.Singular;
      txtDatP.Text = PELMETRATermCasedClipboard.Contents.Dativ.Plural;
      txtAkkS.Text = PELMETRATermCasedClipboard.Contents.Akkusativ.Singular;
      txtAkkP.Text = PELMETRATermCasedClipboard.Contents.Akkusativ.Plural;
      // Emptying the shared slot makes each copy pasteable once. The next tick of every instance's
      // timer disables its paste link again.
      PELMETRATermCasedClipboard.Contents = null;
    }
    private void timerClipboard_Tick(object sender, System.EventArgs e)
    {
      // Contents is static, so a copy made in one instance enables pasting in all instances at
      // their next tick.
      lblPaste.Enabled = PELMETRATermCasedClipboard.Contents != null;
    }
    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // The timer was created inside components, so disposing the container also stops and
      // releases it.
      if ( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Vom Komponenten-Designer generierter Code
    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lblHAkkusativ = new System.Windows.Forms.Label();
      this.lblHDativ = new System.Windows.Forms.Label();
      this.lblHGenetiv = new System.Windows.Forms.Label();
      this.lblHNominativ = new System.Windows.Forms.Label();
      this.txtAkkP = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtAkkS = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtDatP = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtDatS = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtGenP = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtGenS = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtNomP = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.txtNomS = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
      this.lblNomS = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblGenS = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblDatS = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblAkkS = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblAkkP = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblDatP = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblGenP = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lblNomP = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
      this.lnkClear = new CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel();
      this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
      this.lblPlural = new System.Windows.Forms.Label();
      this.lblSingular = new System.Windows.Forms.Label();
      this.lblHead = new System.Windows.Forms.Label();
      this.lblCopy = new CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel();
      this.lblPaste = new CALNETEC.Windows.Forms.Labels.PELMETRALinkLabel();
      this.timerClipboard = new System.Windows.Forms.Timer( this.components );
      this.panelTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblHAkkusativ
      // 
      this.lblHAkkusativ.AutoSize = true;
      this.lblHAkkusativ.Location = new System.Drawing.Point( 3, 86 );
      this.lblHAkkusativ.Name = "lblHAkkusativ";
      this.lblHAkkusativ.Size = new System.Drawing.Size( 69, 13 );
      this.lblHAkkusativ.TabIndex = 3;
      this.lblHAkkusativ.Text = "4. Akkusativ:";
      // 
      // lblHDativ
      // 
      this.lblHDativ.AutoSize = true;
      this.lblHDativ.Location = new System.Drawing.Point( 3, 65 );
      this.lblHDativ.Name = "lblHDativ";
      this.lblHDativ.Size = new System.Drawing.Size( 47, 13 );
      this.lblHDativ.TabIndex = 2;
      this.lblHDativ.Text = "3. Dativ:";
      // 
      // lblHGenetiv
      // 
      this.lblHGenetiv.AutoSize = true;
      this.lblHGenetiv.Location = new System.Drawing.Point( 3, 44 );
      this.lblHGenetiv.Name = "lblHGenetiv";
      this.lblHGenetiv.Size = new System.Drawing.Size( 59, 13 );
      this.lblHGenetiv.TabIndex = 1;
      this.lblHGenetiv.Text = "2. Genetiv:";
      // 
      // lblHNominativ
      // 
      this.lblHNominativ.AutoSize = true;
      this.lblHNominativ.Location = new System.Drawing.Point( 3, 23 );
      this.lblHNominativ.Name = "lblHNominativ";
      this.lblHNominativ.Size = new System.Drawing.Size( 69, 13 );
      this.lblHNominativ.TabIndex = 0;
      this.lblHNominativ.Text = "1. Nominativ:";
      // 
      // txtAkkP
      // 
      this.cmEventNotifier.SetEventNotification(this.txtAkkP, true);
      this.txtAkkP.Location = new System.Drawing.Point( 323, 83 );
      this.txtAkkP.Name = "txtAkkP";
      this.txtAkkP.PromptText = "<Akkusativ  Plural>";
      this.txtAkkP.Size = new System.Drawing.Size( 139, 20 );
      this.txtAkkP.TabIndex = 11;
      // 
      // txtAkkS
      // 
      this.cmEventNotifier.SetEventNotification(this.txtAkkS, true);
      this.txtAkkS.Location = new System.Drawing.Point( 131, 83 );
      this.txtAkkS.Name = "txtAkkS";
      this.txtAkkS.PromptText = "<Akkusativ Singular>";
      this.txtAkkS.Size = new System.Drawing.Size( 139, 20 );
      this.txtAkkS.TabIndex = 7;
      // 
      // txtDatP
      // 
      this.cmEventNotifier.SetEventNotification(this.txtDatP, true);
      this.txtDatP.Location = new System.Drawing.Point( 323, 62 );
      this.txtDatP.Name = "txtDatP";
      this.txtDatP.PromptText = "<Dativ Plural>";
      this.txtDatP.Size = new System.Drawing.Size( 139, 20 );
      this.txtDatP.TabIndex = 10;
      // 
      // txtDatS
      // 
      this.cmEventNotifier.SetEventNotification(this.txtDatS, true);
      this.txtDatS.Location = new System.Drawing.Point( 131, 62 );
      this.txtDatS.Name = "txtDatS";
      this.txtDatS.PromptText = "<Dativ Singular>";
      this.txtDatS.Size = new System.Drawing.Size( 139, 20 );
      this.txtDatS.TabIndex = 6;
      // 
      // txtGenP
      // 
      this.cmEventNotifier.SetEventNotification(this.txtGenP, true);
      this.txtGenP.Location = new System.Drawing.Point( 323, 41 );
      this.txtGenP.Name = "txtGenP";
      this.txtGenP.PromptText = "<Genetiv Plural>";
      this.txtGenP.Size = new System.Drawing.Size( 139, 20 );
      this.txtGenP.TabIndex = 9;
      // 
      // txtGenS
      // 
      this.cmEventNotifier.SetEventNotification(this.txtGenS, true);
      this.txtGenS.Location = new System.Drawing.Point( 131, 41 );
      this.txtGenS.Name = "txtGenS";
      this.txtGenS.PromptText = "<Genetiv Singular>";
      this.txtGenS.Size = new System.Drawing.Size( 139, 20 );
      this.txtGenS.TabIndex = 5;
      // 
      // txtNomP
      // 
      this.cmEventNotifier.SetEventNotification(this.txtNomP, true);
      this.txtNomP.Location = new System.Drawing.Point( 323, 20 );
      this.txtNomP.Name = "txtNomP";
      this.txtNomP.PromptText = "<Nominativ Plural>";
      this.txtNomP.Size = new System.Drawing.Size( 139, 20 );
      this.txtNomP.TabIndex = 8;
      // 
      // txtNomS
      // 
      this.cmEventNotifier.SetEventNotification(this.txtNomS, true);
      this.txtNomS.Location = new System.Drawing.Point( 131, 20 );
      this.txtNomS.Name = "txtNomS";
      this.txtNomS.PromptText = "<Nominativ Singular>";
      this.txtNomS.Size = new System.Drawing.Size( 139, 20 );
      this.txtNomS.TabIndex = 4;
      // 
      // lblNomS
      // 
      this.lblNomS.AutoSize = true;
      this.lblNomS.ForeColor = System.Drawing.Color.Silver;
      this.lblNomS.Location = new System.Drawing.Point( 85, 23 );
      this.lblNomS.Name = "lblNomS";
      this.lblNomS.Size = new System.Drawing.Size( 22, 13 );
      this.lblNomS.TabIndex = 12;
      this.lblNomS.Text = "der";
      // 
      // lblGenS
      // 
      this.lblGenS.AutoSize = true;
      this.lblGenS.ForeColor = System.Drawing.Color.Silver;
      this.lblGenS.Location = new System.Drawing.Point( 85, 44 );
      this.lblGenS.Name = "lblGenS";
      this.lblGenS.Size = new System.Drawing.Size( 43, 13 );
      this.lblGenS.TabIndex = 13;
      this.lblGenS.Text = "wessen";
      // 
      // lblDatS
      // 
      this.lblDatS.AutoSize = true;
      this.lblDatS.ForeColor = System.Drawing.Color.Silver;
      this.lblDatS.Location = new System.Drawing.Point( 85, 65 );
      this.lblDatS.Name = "lblDatS";
      this.lblDatS.Size = new System.Drawing.Size( 41, 13 );
      this.lblDatS.TabIndex = 14;
      this.lblDatS.Text = "zu dem";
      // 
      // lblAkkS
      // 
      this.lblAkkS.AutoSize = true;
      this.lblAkkS.ForeColor = System.Drawing.Color.Silver;
      this.lblAkkS.Location = new System.Drawing.Point( 85, 86 );
      this.lblAkkS.Name = "lblAkkS";
      this.lblAkkS.Size = new System.Drawing.Size( 40, 13 );
      this.lblAkkS.TabIndex = 15;
      this.lblAkkS.Text = "an den";
      // 
      // lblAkkP
      // 
      this.lblAkkP.AutoSize = true;
      this.lblAkkP.ForeColor = System.Drawing.Color.Silver;
      this.lblAkkP.Location = new System.Drawing.Point( 276, 86 );
      this.lblAkkP.Name = "lblAkkP";
      this.lblAkkP.Size = new System.Drawing.Size( 36, 13 );
      this.lblAkkP.TabIndex = 19;
      this.lblAkkP.Text = "an die";
      // 
      // lblDatP
      // 
      this.lblDatP.AutoSize = true;
      this.lblDatP.ForeColor = System.Drawing.Color.Silver;
      this.lblDatP.Location = new System.Drawing.Point( 276, 65 );
      this.lblDatP.Name = "lblDatP";
      this.lblDatP.Size = new System.Drawing.Size( 39, 13 );
      this.lblDatP.TabIndex = 18;
      this.lblDatP.Text = "zu den";
      // 
      // lblGenP
      // 
      this.lblGenP.AutoSize = true;
      this.lblGenP.ForeColor = System.Drawing.Color.Silver;
      this.lblGenP.Location = new System.Drawing.Point( 276, 44 );
      this.lblGenP.Name = "lblGenP";
      this.lblGenP.Size = new System.Drawing.Size( 43, 13 );
      this.lblGenP.TabIndex = 17;
      this.lblGenP.Text = "wessen";
      // 
      // lblNomP
      // 
      this.lblNomP.AutoSize = true;
      this.lblNomP.ForeColor = System.Drawing.Color.Silver;
      this.lblNomP.Location = new System.Drawing.Point( 276, 23 );
      this.lblNomP.Name = "lblNomP";
      this.lblNomP.Size = new System.Drawing.Size( 21, 13 );
      this.lblNomP.TabIndex = 16;
      this.lblNomP.Text = "die";
      // 
      // lnkClear
      // 
      this.lnkClear.BackColor = System.Drawing.Color.Transparent;
      this.lnkClear.Cursor = System.Windows.Forms.Cursors.Hand;
      this.lnkClear.ForeColor = System.Drawing.Color.SteelBlue;
      this.lnkClear.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lnkClear.ImageKeyName = "EDITING.DeleteRed";
      this.lnkClear.Location = new System.Drawing.Point( 468, 20 );
      this.lnkClear.Name = "lnkClear";
      this.lnkClear.Size = new System.Drawing.Size( 18, 18 );
      this.lnkClear.TabIndex = 20;
      this.lnkClear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.toolTip.SetToolTipHeader(this.lnkClear, "Löschen");
      this.toolTip.SetToolTipText(this.lnkClear, "Alle in dieser Gruppe befindlichen\r\nTexte löschen");
      this.lnkClear.Click += new System.EventHandler( this.lnkClear_Click );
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
      this.panelTop.Location = new System.Drawing.Point( 0, 0 );
      this.panelTop.Name = "panelTop";
      this.panelTop.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
      this.panelTop.Size = new System.Drawing.Size( 489, 17 );
      this.panelTop.TabIndex = 21;
      // 
      // lblPlural
      // 
      this.lblPlural.AutoSize = true;
      this.lblPlural.ForeColor = System.Drawing.Color.White;
      this.lblPlural.Location = new System.Drawing.Point( 320, 2 );
      this.lblPlural.Name = "lblPlural";
      this.lblPlural.Size = new System.Drawing.Size( 39, 13 );
      this.lblPlural.TabIndex = 3;
      this.lblPlural.Text = "  Plural";
      // 
      // lblSingular
      // 
      this.lblSingular.AutoSize = true;
      this.lblSingular.ForeColor = System.Drawing.Color.White;
      this.lblSingular.Location = new System.Drawing.Point( 128, 2 );
      this.lblSingular.Name = "lblSingular";
      this.lblSingular.Size = new System.Drawing.Size( 51, 13 );
      this.lblSingular.TabIndex = 2;
      this.lblSingular.Text = "  Singular";
      // 
      // lblHead
      // 
      this.lblHead.AutoSize = true;
      this.lblHead.ForeColor = System.Drawing.Color.White;
      this.lblHead.Location = new System.Drawing.Point( 3, 2 );
      this.lblHead.Name = "lblHead";
      this.lblHead.Size = new System.Drawing.Size( 61, 13 );
      this.lblHead.TabIndex = 1;
      this.lblHead.Text = "Geschlecht";
      // 
      // lblCopy
      // 
      this.lblCopy.BackColor = System.Drawing.Color.Transparent;
      this.lblCopy.Cursor = System.Windows.Forms.Cursors.Hand;
      this.lblCopy.ForeColor = System.Drawing.Color.SteelBlue;
      this.lblCopy.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblCopy.ImageKeyName = "EDITING.Copy";
      this.lblCopy.Location = new System.Drawing.Point( 468, 41 );
      this.lblCopy.Name = "lblCopy";
      this.lblCopy.Size = new System.Drawing.Size( 18, 18 );
      this.lblCopy.TabIndex = 22;
      this.lblCopy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.toolTip.SetToolTipHeader(this.lblCopy, "Kopieren");
      this.toolTip.SetToolTipText(this.lblCopy, "Alle in dieser Gruppe befindlichen\r\nTexte kopieren");
      this.lblCopy.Click += new System.EventHandler( this.lblCopy_Click );
      // 
      // lblPaste
      // 
      this.lblPaste.BackColor = System.Drawing.Color.Transparent;
      this.lblPaste.Cursor = System.Windows.Forms.Cursors.Hand;
      this.lblPaste.Enabled = false;
      this.lblPaste.ForeColor = System.Drawing.Color.SteelBlue;
      this.lblPaste.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblPaste.ImageKeyName = "EDITING.Paste";
      this.lblPaste.Location = new System.Drawing.Point( 468, 62 );
      this.lblPaste.Name = "lblPaste";
      this.lblPaste.Size = new System.Drawing.Size( 18, 18 );
      this.lblPaste.TabIndex = 23;
      this.lblPaste.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.toolTip.SetToolTipHeader(this.lblPaste, "Einfügen");
      this.toolTip.SetToolTipText(this.lblPaste, "Alle in dieser Gruppe befindlichen\r\nTexte einfügen");
      this.lblPaste.Click += new System.EventHandler( this.lblPaste_Click );
      // 
      // timerClipboard
      // 
      this.timerClipboard.Tick += new System.EventHandler( this.timerClipboard_Tick );
      // 
      // PELMETRATermCasedDefinitionControl
      // 
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.lblPaste);
      this.Controls.Add(this.lblCopy);
      this.Controls.Add(this.panelTop);
      this.Controls.Add(this.lnkClear);
      this.Controls.Add(this.lblAkkP);
      this.Controls.Add(this.lblDatP);
      this.Controls.Add(this.lblGenP);
      this.Controls.Add(this.lblNomP);
      this.Controls.Add(this.lblAkkS);
      this.Controls.Add(this.lblDatS);
      this.Controls.Add(this.lblGenS);
      this.Controls.Add(this.lblNomS);
      this.Controls.Add(this.lblHAkkusativ);
      this.Controls.Add(this.lblHDativ);
      this.Controls.Add(this.lblHGenetiv);
      this.Controls.Add(this.lblHNominativ);
      this.Controls.Add(this.txtAkkP);
      this.Controls.Add(this.txtAkkS);
      this.Controls.Add(this.txtDatP);
      this.Controls.Add(this.txtDatS);
      this.Controls.Add(this.txtGenP);
      this.Controls.Add(this.txtGenS);
      this.Controls.Add(this.txtNomP);
      this.Controls.Add(this.txtNomS);
      this.Name = "PELMETRATermCasedDefinitionControl";
      this.Size = new System.Drawing.Size( 489, 106 );
      this.panelTop.ResumeLayout(false);
      this.panelTop.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
