/*
 * Implements a modeless find-and-replace window and the routine that carries out its requests on a
 * text box. The form turns the search term, replacement and check boxes into SearchMode flags and
 * raises SearchRequired; a subscriber is expected to pass the event args to the static
 * PerformSuche along with its target TextBoxBase. PerformSuche replaces the current selection only
 * when it still equals the text found last time, then asks FindInText for the next match.
 * FindInText cuts a window before or after the caret, builds a Regex (directly or via
 * GetRegExFromPattern) and returns the first or last match. Replace-all and wrap-around both work
 * by PerformSuche calling itself.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Suche
{
	public class FrmEditSuchbegriff : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set only through SetReplaceMode, which also shows or hides the replacement row and swaps
		/// the button panels to match.
		/// </summary>
		private bool _replacemode = false;
		/// <summary>
		/// When true, XAbleButtons disables every replace-related button, but finding still works.
		/// </summary>
		private bool _readOnlyMode = false;

		private System.Windows.Forms.Button btWeitersuchen;
		private System.Windows.Forms.TextBox txtBegriff;
		private System.ComponentModel.IContainer components;
		private CALNETEC.Windows.Forms.XPCheckBox chkReverse;
		private System.Windows.Forms.Button btCancel;
		private CALNETEC.Windows.Forms.XPCheckBox chkCaseSensitive;
		/// <summary>
		/// Each item's tag is a SearchMode value that GUIStartSuche ORs into the request flags.
		/// </summary>
		private CALNETEC.Windows.Forms.ListViewDropDown lddSuchmethode;
		private System.Windows.Forms.Panel panLower;
		private System.Windows.Forms.Button btSwitchErsetzen;
		private System.Windows.Forms.Panel panUpper;
		private System.Windows.Forms.Panel panButtons;
		private System.Windows.Forms.Panel panButtonsUpper;
		private System.Windows.Forms.Panel panButtonsSuchMode;
		private System.Windows.Forms.Panel panButtonsReplaceMode;
		private System.Windows.Forms.Button btReplaceAll;
		private System.Windows.Forms.Panel panButtonsLower;
		private System.Windows.Forms.Button btReplace;
		private System.Windows.Forms.Panel panReplaceMode;
		private System.Windows.Forms.TextBox txtReplacement;
		private System.Windows.Forms.Label lbSuchtext;
		private System.Windows.Forms.Label lbReplacementtext;
		private System.Windows.Forms.ImageList imageList;
		/// <summary>
		/// Enables the ^p, ^n, ^r and ^t escape sequences in both the search and replacement text.
		/// </summary>
		private XPCheckBox chkExtend;
		/// <summary>EventKey für Event SearchRequired</summary>
		private object _eventKeySearch = new object();


		/// <summary>
		/// InitializeComponent must run first because the rest of the constructor reads the
		/// controls it creates.
		/// </summary>
		public FrmEditSuchbegriff()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();

			CALNETEC.Common.AnnotatedList l;
			l = new CALNETEC.Common.AnnotatedList(); ;
			// The simple-pattern entry is tagged SearchMode.None, so choosing it adds no flag and
			// FindInText falls back to GetRegExFromPattern.
			l.Add(new CALNETEC.Common.AnnotatedListItem("Einfaches Suchmuster", "\"*\" für kein bis mehrere und \"?\" für ein beliebiges Zeichen", SearchMode.None));
			// The description shows the runtime version reported by Environment.Version at
			// construction time.
			l.Add(new CALNETEC.Common.AnnotatedListItem("Regulärer Ausdruck", string.Format("Reguläre Ausdrücke lt. MS .NET Framework {0}", System.Environment.Version), SearchMode.RegexSearch));
			this.lddSuchmethode.DataSource = l;
			this.lddSuchmethode.SetSelectedTag(SearchMode.None);
			// Brings the buttons in line with the still-empty search box, which leaves the find
			// and replace buttons disabled.
			XAbleButtons();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmEditSuchbegriff));
			this.btWeitersuchen = new System.Windows.Forms.Button();
			this.txtBegriff = new System.Windows.Forms.TextBox();
			this.chkReverse = new CALNETEC.Windows.Forms.XPCheckBox();
			this.btCancel = new System.Windows.Forms.Button();
			this.chkCaseSensitive = new CALNETEC.Windows.Forms.XPCheckBox();
			this.lddSuchmethode = new CALNETEC.Windows.Forms.ListViewDropDown();
			this.panLower = new System.Windows.Forms.Panel();
			this.panUpper = new System.Windows.Forms.Panel();
			this.lbSuchtext = new System.Windows.Forms.Label();
			this.btSwitchErsetzen = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panButtons = new System.Windows.Forms.Panel();
			this.panButtonsLower = new System.Windows.Forms.Panel();
			this.panButtonsReplaceMode = new System.Windows.Forms.Panel();
			this.btReplace = new System.Windows.Forms.Button();
			this.btReplaceAll = new System.Windows.Forms.Button();
			this.panButtonsSuchMode = new System.Windows.Forms.Panel();
			this.panButtonsUpper = new System.Windows.Forms.Panel();
			this.panReplaceMode = new System.Windows.Forms.Panel();
			this.txtReplacement = new System.Windows.Forms.TextBox();
			this.lbReplacementtext = new System.Windows.Forms.Label();
			this.chkExtend = new CALNETEC.Windows.Forms.XPCheckBox();
			((System.ComponentModel.ISupportInitialize)(this.lddSuchmethode)).BeginInit();
			this.panLower.SuspendLayout();
			this.panUpper.SuspendLayout();
			this.panButtons.SuspendLayout();
			this.panButtonsLower.SuspendLayout();
			this.panButtonsReplaceMode.SuspendLayout();
			this.panButtonsSuchMode.SuspendLayout();
			this.panButtonsUpper.SuspendLayout();
			this.panReplaceMode.SuspendLayout();
			this.SuspendLayout();
			// 
			// btWeitersuchen
			// 
			this.btWeitersuchen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btWeitersuchen.Enabled = false;
			this.btWeitersuchen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btWeitersuchen.Location = new System.Drawing.Point(0, 8);
			this.btWeitersuchen.Name = "btWeitersuchen";
			this.btWeitersuchen.Size = new System.Drawing.Size(104, 24);
			this.btWeitersuchen.TabIndex = 0;
			this.btWeitersuchen.Text = "Weitersuchen";
			this.btWeitersuchen.Click += new System.EventHandler(this.btWeitersuchen_Click);
			// 
			// txtBegriff
			// 
			this.txtBegriff.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtBegriff.Location = new System.Drawing.Point(96, 8);
			this.txtBegriff.Name = "txtBegriff";
			this.txtBegriff.Size = new System.Drawing.Size(208, 20);
			this.txtBegriff.TabIndex = 1;
			this.txtBegriff.TextChanged += new System.EventHandler(this.txtBegriff_TextChanged);
			this.txtBegriff.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBegriff_KeyDown);
			// 
			// chkReverse
			// 
			this.chkReverse.AutoSize = true;
			this.chkReverse.BackColor = System.Drawing.Color.Transparent;
			this.chkReverse.Location = new System.Drawing.Point(8, 11);
			this.chkReverse.Name = "chkReverse";
			this.chkReverse.Size = new System.Drawing.Size(105, 17);
			this.chkReverse.TabIndex = 0;
			this.chkReverse.Text = "Aufwärts suchen";
			this.chkReverse.UseVisualStyleBackColor = false;
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(0, 8);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(104, 23);
			this.btCancel.TabIndex = 0;
			this.btCancel.Text = "Abbrechen";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// chkCaseSensitive
			// 
			this.chkCaseSensitive.AutoSize = true;
			this.chkCaseSensitive.BackColor = System.Drawing.Color.Transparent;
			this.chkCaseSensitive.Location = new System.Drawing.Point(8, 34);
			this.chkCaseSensitive.Name = "chkCaseSensitive";
			this.chkCaseSensitive.Size = new System.Drawing.Size(180, 17);
			this.chkCaseSensitive.TabIndex = 2;
			this.chkCaseSensitive.Text = "Groß-/Kleinschreibung beachten";
			this.chkCaseSensitive.UseVisualStyleBackColor = false;
			// 
			// lddSuchmethode
			// 
			this.lddSuchmethode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lddSuchmethode.FlatStyle = CALNETEC.Windows.Forms.Tools.ComboFlatStyle.Flat;
			this.lddSuchmethode.Location = new System.Drawing.Point(128, 8);
			this.lddSuchmethode.Name = "lddSuchmethode";
			this.lddSuchmethode.Size = new System.Drawing.Size(176, 21);
			this.lddSuchmethode.TabIndex = 1;
			// 
			// panLower
			// 
			this.panLower.Controls.Add(this.chkExtend);
			this.panLower.Controls.Add(this.chkReverse);
			this.panLower.Controls.Add(this.chkCaseSensitive);
			this.panLower.Controls.Add(this.lddSuchmethode);
			this.panLower.Dock = System.Windows.Forms.DockStyle.Top;
			this.panLower.Location = new System.Drawing.Point(0, 72);
			this.panLower.Name = "panLower";
			this.panLower.Size = new System.Drawing.Size(314, 64);
			this.panLower.TabIndex = 2;
			// 
			// panUpper
			// 
			this.panUpper.Controls.Add(this.lbSuchtext);
			this.panUpper.Controls.Add(this.txtBegriff);
			this.panUpper.Dock = System.Windows.Forms.DockStyle.Top;
			this.panUpper.Location = new System.Drawing.Point(0, 0);
			this.panUpper.Name = "panUpper";
			this.panUpper.Size = new System.Drawing.Size(314, 32);
			this.panUpper.TabIndex = 0;
			// 
			// lbSuchtext
			// 
			this.lbSuchtext.AutoSize = true;
			this.lbSuchtext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSuchtext.Location = new System.Drawing.Point(8, 11);
			this.lbSuchtext.Name = "lbSuchtext";
			this.lbSuchtext.Size = new System.Drawing.Size(74, 13);
			this.lbSuchtext.TabIndex = 0;
			this.lbSuchtext.Text = "Suchen nach:";
			this.lbSuchtext.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btSwitchErsetzen
			// 
			this.btSwitchErsetzen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSwitchErsetzen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSwitchErsetzen.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btSwitchErsetzen.ImageIndex = 0;
			this.btSwitchErsetzen.ImageList = this.imageList;
			this.btSwitchErsetzen.Location = new System.Drawing.Point(0, 8);
			this.btSwitchErsetzen.Name = "btSwitchErsetzen";
			this.btSwitchErsetzen.Size = new System.Drawing.Size(104, 24);
			this.btSwitchErsetzen.TabIndex = 0;
			this.btSwitchErsetzen.Text = "Ersetzen...";
			this.btSwitchErsetzen.Click += new System.EventHandler(this.btSwitchErsetzen_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			// 
			// panButtons
			// 
			this.panButtons.Controls.Add(this.panButtonsLower);
			this.panButtons.Controls.Add(this.panButtonsReplaceMode);
			this.panButtons.Controls.Add(this.panButtonsSuchMode);
			this.panButtons.Controls.Add(this.panButtonsUpper);
			this.panButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.panButtons.Location = new System.Drawing.Point(314, 0);
			this.panButtons.Name = "panButtons";
			this.panButtons.Size = new System.Drawing.Size(112, 136);
			this.panButtons.TabIndex = 3;
			// 
			// panButtonsLower
			// 
			this.panButtonsLower.Controls.Add(this.btCancel);
			this.panButtonsLower.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panButtonsLower.Location = new System.Drawing.Point(0, 128);
			this.panButtonsLower.Name = "panButtonsLower";
			this.panButtonsLower.Size = new System.Drawing.Size(112, 8);
			this.panButtonsLower.TabIndex = 0;
			// 
			// panButtonsReplaceMode
			// 
			this.panButtonsReplaceMode.Controls.Add(this.btReplace);
			this.panButtonsReplaceMode.Controls.Add(this.btReplaceAll);
			this.panButtonsReplaceMode.Dock = System.Windows.Forms.DockStyle.Top;
			this.panButtonsReplaceMode.Location = new System.Drawing.Point(0, 64);
			this.panButtonsReplaceMode.Name = "panButtonsReplaceMode";
			this.panButtonsReplaceMode.Size = new System.Drawing.Size(112, 64);
			this.panButtonsReplaceMode.TabIndex = 3;
			this.panButtonsReplaceMode.Visible = false;
			// 
			// btReplace
			// 
			this.btReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btReplace.Enabled = false;
			this.btReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btReplace.Location = new System.Drawing.Point(0, 8);
			this.btReplace.Name = "btReplace";
			this.btReplace.Size = new System.Drawing.Size(104, 24);
			this.btReplace.TabIndex = 0;
			this.btReplace.Text = "Ersetzen";
			this.btReplace.Click += new System.EventHandler(this.btReplace_Click);
			// 
			// btReplaceAll
			// 
			this.btReplaceAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btReplaceAll.Enabled = false;
			this.btReplaceAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btReplaceAll.Location = new System.Drawing.Point(0, 40);
			this.btReplaceAll.Name = "btReplaceAll";
			this.btReplaceAll.Size = new System.Drawing.Size(104, 24);
			this.btReplaceAll.TabIndex = 1;
			this.btReplaceAll.Text = "Alle ersetzen";
			this.btReplaceAll.Click += new System.EventHandler(this.btReplaceAll_Click);
			// 
			// panButtonsSuchMode
			// 
			this.panButtonsSuchMode.Controls.Add(this.btSwitchErsetzen);
			this.panButtonsSuchMode.Dock = System.Windows.Forms.DockStyle.Top;
			this.panButtonsSuchMode.Location = new System.Drawing.Point(0, 32);
			this.panButtonsSuchMode.Name = "panButtonsSuchMode";
			this.panButtonsSuchMode.Size = new System.Drawing.Size(112, 32);
			this.panButtonsSuchMode.TabIndex = 1;
			// 
			// panButtonsUpper
			// 
			this.panButtonsUpper.Controls.Add(this.btWeitersuchen);
			this.panButtonsUpper.Dock = System.Windows.Forms.DockStyle.Top;
			this.panButtonsUpper.Location = new System.Drawing.Point(0, 0);
			this.panButtonsUpper.Name = "panButtonsUpper";
			this.panButtonsUpper.Size = new System.Drawing.Size(112, 32);
			this.panButtonsUpper.TabIndex = 0;
			// 
			// panReplaceMode
			// 
			this.panReplaceMode.Controls.Add(this.txtReplacement);
			this.panReplaceMode.Controls.Add(this.lbReplacementtext);
			this.panReplaceMode.Dock = System.Windows.Forms.DockStyle.Top;
			this.panReplaceMode.Location = new System.Drawing.Point(0, 32);
			this.panReplaceMode.Name = "panReplaceMode";
			this.panReplaceMode.Size = new System.Drawing.Size(314, 40);
			this.panReplaceMode.TabIndex = 1;
			this.panReplaceMode.Visible = false;
			// 
			// txtReplacement
			// 
			this.txtReplacement.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtReplacement.Location = new System.Drawing.Point(96, 8);
			this.txtReplacement.Name = "txtReplacement";
			this.txtReplacement.Size = new System.Drawing.Size(208, 20);
			this.txtReplacement.TabIndex = 1;
			// 
			// lbReplacementtext
			// 
			this.lbReplacementtext.AutoSize = true;
			this.lbReplacementtext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbReplacementtext.Location = new System.Drawing.Point(8, 11);
			this.lbReplacementtext.Name = "lbReplacementtext";
			this.lbReplacementtext.Size = new System.Drawing.Size(81, 13);
			this.lbReplacementtext.TabIndex = 0;
			this.lbReplacementtext.Text = "Ersetzen durch:";
			this.lbReplacementtext.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkExtend
			// 
			this.chkExtend.AutoSize = true;
			this.chkExtend.BackColor = System.Drawing.Color.Transparent;
			this.chkExtend.Location = new System.Drawing.Point(237, 34);
			this.chkExtend.Name = "chkExtend";
			this.chkExtend.Size = new System.Drawing.Size(67, 17);
			this.chkExtend.TabIndex = 3;
			this.chkExtend.Text = "Erweitert";
			this.chkExtend.UseVisualStyleBackColor = false;
			// 
			// FrmEditSuchbegriff
			// 
			this.ClientSize = new System.Drawing.Size(426, 136);
			this.Controls.Add(this.panLower);
			this.Controls.Add(this.panReplaceMode);
			this.Controls.Add(this.panUpper);
			this.Controls.Add(this.panButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmEditSuchbegriff";
			this.ShowInTaskbar = false;
            this.Text = "Suchen";
            this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.lddSuchmethode)).EndInit();
			this.panLower.ResumeLayout(false);
			this.panLower.PerformLayout();
			this.panUpper.ResumeLayout(false);
			this.panUpper.PerformLayout();
			this.panButtons.ResumeLayout(false);
			this.panButtonsLower.ResumeLayout(false);
			this.panButtonsReplaceMode.ResumeLayout(false);
			this.panButtonsSuchMode.ResumeLayout(false);
			this.panButtonsUpper.ResumeLayout(false);
			this.panReplaceMode.ResumeLayout(false);
			this.panReplaceMode.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		#region Extern nutzbare Eigenschaften
		/// <summary>
		/// The setter re-evaluates the buttons at once, so the dialog can be switched while open.
		/// </summary>
		public bool ReadOnlyMode
		{
			set
			{
				_readOnlyMode = value;
				XAbleButtons();
			}
			get
			{
				return _readOnlyMode;
			}
		}

		/// <summary>
		/// Writing this changes the text box, and its TextChanged handler then re-enables or
		/// disables the buttons.
		/// </summary>
		public string SuchBegriff
		{
			set
			{
				txtBegriff.Text = value;
			}
			get
			{
				return txtBegriff.Text;
			}
		}

		/// <summary>
		/// Returned raw; the ^ escapes are expanded only in GUIStartSuche, not here.
		/// </summary>
		public string Replacement
		{
			set
			{
				txtReplacement.Text = value;
			}
			get
			{
				return txtReplacement.Text;
			}
		}

		/// <summary>
		/// The setter goes through SetReplaceMode, so it may be called from a thread other than the
		/// form's.
		/// </summary>
		public bool ReplaceMode
		{
			set
			{
				SetReplaceMode(value);
			}
			get
			{
				return _replacemode;
			}
		}
		#endregion

		#region Events
		/// <summary>Aufsummierung der EventHandler für Event SearchRequired</summary>
		public event CALNETEC.Windows.Forms.Suche.SearchAndReplaceEventHandler SearchRequired
		{
			add
			{
				// Handlers live in the component's Events list under _eventKeySearch, not in a
				// delegate field.
				this.Events.AddHandler(_eventKeySearch, value);
			}
			remove
			{
				this.Events.RemoveHandler(_eventKeySearch, value);
			}
		}

		protected virtual void OnSearchRequired(IWin32Window yParent, string ySuchBegriff, string yReplacement, CALNETEC.Windows.Forms.Suche.SearchMode ySuchMode)
		{
			// The lookup yields null when nobody has subscribed, and then the request is silently
			// dropped.
			CALNETEC.Windows.Forms.Suche.SearchAndReplaceEventHandler d = (CALNETEC.Windows.Forms.Suche.SearchAndReplaceEventHandler)this.Events[_eventKeySearch];
			if(d != null)
			{
				// yParent travels with the args so that message boxes shown later by PerformSuche
				// can be owned by this dialog.
				d(this, new SearchAndReplaceEventArgs(yParent, ySuchBegriff, yReplacement, ySuchMode));
			}
		}
		#endregion

		#region Methoden für den Zugriff auf GUI-Elemente
		private void SetReplaceMode(bool yReplaceMode)
		{
			// Controls may only be touched on their creating thread, so a call from another thread
			// re-enters this method through Invoke.
			if(this.InvokeRequired)
			{
				this.Invoke(new CALNETEC.Common.Delegates.BoolTellerDelegate(this.SetReplaceMode), new object[] {yReplaceMode});
			}
			else
			{
				_replacemode = yReplaceMode;
                // The two button panels are complementary: in replace mode the Ersetzen/Alle
                // ersetzen panel shows and the switch button's panel is hidden.
                panButtonsReplaceMode.Visible = _replacemode;
                panButtonsSuchMode.Visible = !_replacemode;
				panReplaceMode.Visible = _replacemode;
			}
		}

		/// <summary>
		/// Rules: an empty term disables find and both replace buttons. A non-empty term enables
		/// find, and enables replace only when not read-only. Example: term "abc" in read-only mode
		/// enables just Weitersuchen.
		/// </summary>
		private void XAbleButtons()
		{
			if((txtBegriff.Text == "")) //Kein Suchbegriff -> alles deaktiviert
			{
				btWeitersuchen.Enabled = false;
				btReplace.Enabled = false;
				btReplaceAll.Enabled = false;
			}
			else
			{
				btWeitersuchen.Enabled = true;
				btReplace.Enabled = !_readOnlyMode;
				btReplaceAll.Enabled = !_readOnlyMode;
			}
			// The switch button depends only on read-only mode and not on whether a term was
			// entered.
			btSwitchErsetzen.Enabled = !_readOnlyMode;
		}
		#endregion

		#region Event-Handler
		private void btWeitersuchen_Click(object sender, System.EventArgs e)
		{
			GUIStartSuche(false, false);
		}

		/// <summary>
		/// The button also carries DialogResult.Cancel, which matters when the form is shown
		/// modally.
		/// </summary>
		private void btCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void txtBegriff_TextChanged(object sender, System.EventArgs e)
		{
			XAbleButtons();
		}

		private void txtBegriff_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter is routed through the find button, so pressing it in the term box acts like
			// clicking Weitersuchen.
			if((e.KeyCode == Keys.Enter) || (e.KeyCode == Keys.Return))
			{
				e.Handled = true;
				btWeitersuchen.PerformClick();
			}
		}

		private void btSwitchErsetzen_Click(object sender, System.EventArgs e)
		{
			// Goes through the property so the panels are rearranged together with the flag.
			ReplaceMode = !ReplaceMode;
		}

		private void btReplace_Click(object sender, System.EventArgs e)
		{
			// Sends Replace without ReplaceAll. PerformSuche replaces only if the selection still
			// equals the last found text, so the first click just finds.
			GUIStartSuche(true, false);
		}

		private void btReplaceAll_Click(object sender, System.EventArgs e)
		{
			// Replace-all is irreversible across the whole text, so it needs an explicit OK before
			// the request is raised.
			if(MessageBox.Show(this, "Sind Sie sicher, alle Vorkommnisse ersetzen zu wollen?", "Wirklich alle ersetzen?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
			{
				GUIStartSuche(true, true);
			}
		}
		#endregion

		#region Private Methoden: Suchemachine

        /// <summary>
        /// Startet die Suche
        /// </summary>
        /// <param name="yReplaceMode">wenn true wird eine Ersetzung vorgenommen</param>
        /// <param name="yAlle">wenn true werden alle Vorkommen ersetzt</param>
        private void GUIStartSuche(bool yReplaceMode, bool yAlle)
        {
            // The flags are accumulated bitwise. Example: reverse and case-sensitive checked with
            // the regex method selected gives Reverse | CaseSensitive | RegexSearch.
            CALNETEC.Windows.Forms.Suche.SearchMode mode = SearchMode.None;
            if(this.chkReverse.Checked)
            {
                mode = mode | SearchMode.Reverse;
            }
            if(this.chkCaseSensitive.Checked)
            {
                mode = mode | SearchMode.CaseSensitive;
            }
            // GetSelectedTag is given SearchMode.None as its default, and the result is ORed in
            // either way, so a missing choice changes nothing.
            SearchMode searchmode = (CALNETEC.Windows.Forms.Suche.SearchMode)lddSuchmethode.GetSelectedTag(SearchMode.None);
            mode = mode | searchmode;
            if(yReplaceMode)
            {
                mode = mode | SearchMode.Replace;
            }
            if(yAlle)
            {
                mode = mode | SearchMode.ReplaceAll;
            }
            string s = this.SuchBegriff;
            string r = this.Replacement;
            // Expansion happens before the event, so the receiver sees real control characters.
            // Example: "a^pb" becomes "a", CR, LF, "b". In regex mode these become literal
            // characters in the pattern.
            if(this.chkExtend.Checked)
            {
                s = s.Replace("^p", "\r\n");
                s = s.Replace("^n", "\n");
                s = s.Replace("^r", "\r");
                s = s.Replace("^t", "\t");
                r = r.Replace("^p", "\r\n");
                r = r.Replace("^n", "\n");
                r = r.Replace("^r", "\r");
                r = r.Replace("^t", "\t");
            }
            // The dialog itself is passed as parent so that later "not found" prompts appear in
            // front of it.
            OnSearchRequired(this, s, r, mode);
        }
        #endregion

		#region statische Suchemaschine und Hilfsmittel dazu
		/// <summary>Speichert pro TextBox den letzten gefundenen Text zur Überprüfung auf Replace</summary>
		private static Hashtable _htLastFoundText = new Hashtable();
		
		/// <summary>
		/// Entries are keyed by the handle's integer value. Null means nothing has been found in
		/// that control yet, which blocks the replace step.
		/// </summary>
		private static string GetLastFoundText(Control yControl)
		{
			return _htLastFoundText[yControl.Handle.ToInt32()] as string;
		}

		private static void SetLastFoundText(Control yControl, string yLastFoundText)
		{
			// Overwrites any earlier entry for the same handle, so only the most recent match per
			// control is remembered.
			_htLastFoundText[yControl.Handle.ToInt32()] = yLastFoundText;
		}
		/// <summary>delegate zur asynchronen Suche im Text</summary>
		private delegate void PerformSucheDelegate(SearchAndReplaceEventArgs yArgs, TextBoxBase yTextBox);
		/// <summary>Performiert eine Suche/Ersetzung auf dem übergebenen TextBox-Control, gegebenenfalls wird über den TextBox-Control ein message-Fenster geöffnet</summary>
		/// <param name="yTextBox">Das TextBox-Control auf dem die Änderung vorgenommen werden soll, muss dem Thread gehören, in dem diese Methode aufgerufen wird, ansonsten Rekursion</param>
		/// <param name="yArgs">Definiert die Suche durch die EventArgs-Objekte</param>
		public static void PerformSuche(SearchAndReplaceEventArgs yArgs, TextBoxBase yTextBox)
		{
			// Same thread rule as SetReplaceMode: the text box is edited only on its own thread,
			// so other callers are marshalled through Invoke.
			if(yTextBox.InvokeRequired)
			{
				yTextBox.Invoke(new PerformSucheDelegate(PerformSuche), new object[] {yArgs, yTextBox});
			}
			else
			{
				//lokale Objekte
				int foundoffset = -1;
				int foundlength = 0;
				bool badpattern = false;
				//aktuelle Auswahl ermitteln
				string lastfoundtext = GetLastFoundText(yTextBox);
				// Replacement needs three things: something was found before, the user has not
				// moved the selection away from it, and the request is a replace. Otherwise this
				// call only searches.
				if((lastfoundtext != null)
					&& (lastfoundtext == yTextBox.SelectedText)
					&& (yArgs.IsReplace)
					)
				{
					//Replace: vorherige Suchausdruck wurde ersetzt, Selectionsende für Replace wichtig
					int selectend = yTextBox.SelectionStart;
					// Assigning SelectedText swaps the matched text for the replacement. The next
					// line then selects the inserted replacement so the forward search begins
					// after it.
					yTextBox.SelectedText = yArgs.Replacement;
					//Auswahl nicht nutzbar wegen IAnnotatableTextBox-Aufrufe
					yTextBox.Select(selectend, yArgs.Replacement.Length);
				}
				//Auswahl laden
				int selectiostart = yTextBox.SelectionStart;
				int selectionlength = yTextBox.SelectionLength;
				//Auswahl wegen der Suche zurechtstutzen
				if(yArgs.IsReverseSearch)
				{
					//rückwärts -> keine markierung
					selectionlength = 0;
				}
				else
				{
					//vorwärts suchen -> vorgriff
					selectiostart = selectiostart + selectionlength;
					selectionlength = 0;
				}
				// Forward search skips the current selection so the same or just-replaced text is
				// not matched again. Example: selection 10 length 3 becomes caret 13 length 0.
				// Reverse keeps the caret at the selection start.
				yTextBox.Select(selectiostart, selectionlength);
				//die Suche
				if(FindInText(yArgs, yTextBox.Text, selectiostart, selectionlength, out foundoffset, out foundlength, out badpattern))
				{
					//Ergebnis: text gefunden -> markieren
					yTextBox.Select(foundoffset, foundlength);
					// Stores the text just selected so the next replace request can confirm the
					// selection is still this match.
					SetLastFoundText(yTextBox, yTextBox.SelectedText);
					// Replace-all repeats find-and-replace one occurrence per nested call. It
					// stops when nothing more is found, and the not-found branch may then offer to
					// wrap.
					if((yArgs.IsReplace)
						&& (yArgs.IsReplaceAll))
					{
						//weitermachen mit Alle ersetzen
						PerformSuche(yArgs, yTextBox);
					}
				}
				else
				{
					//Ergebnis: nicht gefunden 
					if(badpattern)
					{
						// A regex that failed to build is reported separately from "not found",
						// and no wrap is offered.
						MessageBox.Show(yArgs.GetMessageboxParent(yTextBox.FindForm()), "Der angegebene Suchausdruck konnte nicht interpretiert werden !", "Suchausdruck ungültig", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else if(((yArgs.IsReverseSearch) && (selectiostart < yTextBox.Text.Length))
						|| ((!yArgs.IsReverseSearch) && ((selectiostart + selectionlength) > 0)))
					{
						//nicht in der Mitte angefangen, Frage: von Beginn wiederholen ?
						if(MessageBox.Show(yArgs.GetMessageboxParent(yTextBox.FindForm()), "Der angegebene Text konnte nicht gefunden werden !\r\nSoll die Suche vom " + ((yArgs.IsReverseSearch) ? "Ende" : "Beginn") + " an fortgesetzt werden?", "Nicht gefunden", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
						{
							// Resets the caret to the text start, or to the text end when
							// searching in reverse, then searches again. Declining leaves the
							// selection at the trimmed start.
							selectiostart = 0;
							if(yArgs.IsReverseSearch)
							{
								selectiostart = yTextBox.Text.Length;
							}
							selectionlength = 0;
							yTextBox.Select(selectiostart, selectionlength);
							//von beginn an noch einmal versuchen
							PerformSuche(yArgs, yTextBox);
						}
					}
					else
					{
						// Reached when the search began at position 0 going forward, or at the
						// text end going backward, so the whole text was covered and wrapping
						// would not help.
						MessageBox.Show(yArgs.GetMessageboxParent(yTextBox.FindForm()), "Der angegebene Text konnte nicht gefunden werden !", "Nicht gefunden", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
		}
		/// <summary> Führt eine Suche oder ein Ersetzen durch im übergebenen text durch </summary>
		/// <param name="yArgs">in dieser Struktur ist festgelegt, ob zu suchen oder zu ersetzen ist</param>
		/// <param name="yText">Der zu wirkende Text (Sourcetext bzw. Text in dem gesucht und ersetzt wird)</param>
		/// <param name="yCurrentSelectionStart">Die Startposition des aktuell selektierten Text-Bereiches im source-Text.
		/// Wird bei einem Weitersuchen im Text verwendet, wobei die Suche hinter dem aktuell selektierten Bereich bei yFoundOffset
		/// weitergeführt wird.</param>
		/// <param name="yCurrentSelectionLength">die Länge des aktuell selektierten Textbereiches im Sourcetext. Ist die Länge
		/// größer 0, so wird nicht erneut der entsprechende Bereich durchsucht. Die Suche begint dann direkt hinter dem selektierten
		/// Text. Hintergrund ist die Erwartung, daß der aktuell selektierte Text schon das gesuchte Kriterium erfüllt. Für den
		/// Replaceall-Modus ist es notwendig, daß der Length-Parameter 0 ist, deshalb muss hier auch sichergestellt werden, daß bei einer
		/// Ersetzung der jeweils nächste gefunden Bereich nicht schon der vorher bereits ersetzte Bereich ist.</param>
		/// <param name="yFoundOffset">Falls etwas gefunden wurde enthält diese Ausgabe-Variable den Startoffset des gefundenen Textes.
		/// Wurde nichts gefunden enthält sie den Wert -1.</param>
		/// <param name="yFoundLength">Falls etwas gefunden wurde enthält diese Ausgabe-Variable die Länge des gefundenen Textes.
		/// Wurde nichts gefunden enthält sie den Wert 0.</param>
		private static bool FindInText(SearchAndReplaceEventArgs yArgs, string yText, int yCurrentSelectionStart, int yCurrentSelectionLength, out int yFoundOffset, out int yFoundLength, out bool yBadRegex)
		{
			//Ausgabevariable initialisiert
			bool returncode = false;
			//Parameter prüfen
			int suchbereichstart = yCurrentSelectionStart;
			// Clamps the caret into the text. For empty text the start becomes -1, the window
			// length later comes out non-positive, and no search runs.
			if(suchbereichstart < 0)
			{
				suchbereichstart = 0;
			}
			if(suchbereichstart >= yText.Length)
			{
				suchbereichstart = yText.Length - 1;
			}
			//Suchbereich bestimmen
			int suchbereichende = yText.Length - 1;
			// A reset search ignores the caret and scans the whole text.
			if(yArgs.IsResetSearch)
			{
				//Gesamtbereich durchsuchen
				suchbereichstart = 0;
				suchbereichende = yText.Length - 1;
			}
			else
			{
				//Teilbereich durchsuchen
				if(yArgs.IsReverseSearch)
				{
					suchbereichstart = 0;
					// The reverse window ends before the character at the caret. Example: caret 4
					// gives chars 0..3, length 4.
					suchbereichende = yCurrentSelectionStart - 1;
				}
				else
				{
					// Forward windows start after any selection. PerformSuche always passes length
					// 0, so this equals the caret.
					suchbereichstart = yCurrentSelectionStart + yCurrentSelectionLength;
					suchbereichende = yText.Length - 1;
				}
				//Suchbereich wegen Vorgriff überprüfen/korrigieren
				if(suchbereichstart < 0)
				{
					suchbereichstart = 0;
				}
				// Guards the end of the window against a caret or selection reaching past the
				// text.
				if(suchbereichende >= yText.Length)
				{
					suchbereichende = yText.Length - 1;
				}
			}
			//RegEx konstruieren
			System.Text.RegularExpressions.RegexOptions suchoptions = System.Text.RegularExpressions.RegexOptions.None;
			//mehrzeilige Suche erschwert Umschreibung von Pattern in Regulären Ausdruck
			suchoptions |= System.Text.RegularExpressions.RegexOptions.Multiline;
			//CaseSensitive ?
			if(!yArgs.IsCaseSensitiveSearch)
			{
				// Case-insensitive matching is the default; the CaseSensitive flag turns it off.
				suchoptions |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			}
			//standart in diese Funktion: suche vorwärts in Bereich 
			System.Text.RegularExpressions.Regex suchreg = null;
			yBadRegex = false;
			// An empty term leaves suchreg null, so the method returns false without flagging a
			// bad pattern.
			if(yArgs.SuchBegriff != "")
			{
				try
				{
					if(yArgs.IsRegexSearch)
					{
						//yArgs.Searchbegriff wurde als Regulärer Ausdruck formuliert
						suchreg = new System.Text.RegularExpressions.Regex(yArgs.SuchBegriff, suchoptions);
					}
					else
					{
						//yArgs.Searchbegriff wurde als einfaches Pattern angegeben: Umwandeln in Regulären Ausdruck
						suchreg = new System.Text.RegularExpressions.Regex(GetRegExFromPattern(yArgs.SuchBegriff), suchoptions);
					}
					yBadRegex = false;
				}
				catch(Exception e)
				{
					CALNETEC.Common.DebugLog.WriteLine("Fehler beim Erzeugen des Regex aus Pattern \"{0}\":\r\n{1}", yArgs.SuchBegriff, new CALNETEC.Common.Exceptions.ExceptionInfo(e));
					// Any failure to build the Regex, such as an invalid regex syntax, is logged
					// and reported through yBadRegex rather than thrown.
					yBadRegex = true;
				}
			}
			//Suche starten
			yFoundOffset = -1;
			yFoundLength = 0;
			if(suchreg != null)
			{
				// Window bounds are inclusive. Example: text length 10 and forward start 4 gives
				// end 9 and length 6, which covers chars 4 through 9.
				int suchlaenge = suchbereichende - suchbereichstart + 1;
				if(suchlaenge > 0)
				{
					// Matching runs on the substring only, so a match cannot extend past the
					// window. With Multiline, ^ also matches at the window's first character.
					string tempstring = yText.Substring(suchbereichstart, suchlaenge);
					//hier ist die übergebene Suchrichtung berücksichtigt
					System.Text.RegularExpressions.MatchCollection foundmatches = suchreg.Matches(tempstring);
					//ermitteln die Treffer im Such-Richtungsbereich "hinten"
					System.Text.RegularExpressions.Match hintensten = null;
					//ermitteln die Treffer im Such-Richtungsbereich "vorne"
					System.Text.RegularExpressions.Match vorndranste = null;
					//beide Ergebnisse können nicht gleichzeitig belegt sein
					foreach(System.Text.RegularExpressions.Match mt in foundmatches)
					{
						// Tracks the smallest and largest match index in one pass. The first is
						// used for forward search and the last for reverse.
						if((hintensten == null)
							|| (mt.Index > hintensten.Index))
						{
							hintensten = mt;
						}
						if((vorndranste == null)
							|| (mt.Index < vorndranste.Index))
						{
							vorndranste = mt;
						}
					}
					//Ermittlung des richtigen Ergebnisses
					System.Text.RegularExpressions.Match gesuchterausdruck = null;
					if(yArgs.IsReverseSearch)
					{
						//rückwärts -> hintensten ist also gefundener Ausdruck
						gesuchterausdruck = hintensten;
					}
					else
					{
						//vorwäts -> vorderster ist richtig
						gesuchterausdruck = vorndranste;
					}
					if(gesuchterausdruck != null)
					{
						//Bereich zurückgeben und zurück
						yFoundOffset = gesuchterausdruck.Index + suchbereichstart;
						yFoundLength = gesuchterausdruck.Length;
						returncode = true;
					}
				}
			}
			return returncode;
		}

		/// <summary>Konvertiert das übergebene Suchmuster in einen Regulären Ausdruck</summary>
		private static string GetRegExFromPattern(string ySuchPattern)
		{
			// Letters and digits pass through, * becomes .*, ? becomes ., and everything else is
			// escaped. Example: "a*b?.txt" becomes a.*b.\.txt. Since Singleline is not set, the
			// wildcards do not match a newline.
			System.Text.StringBuilder ergebnis = new System.Text.StringBuilder();
			string source = ySuchPattern;
			//konvertiere
			for(int i = 0; i < source.Length; i++)
			{
				char act = source[i];
				// Char.IsLetterOrDigit also accepts non-ASCII letters and digits, and these are
				// copied unescaped.
				if(Char.IsLetterOrDigit(act))
				{
					//Textzeichen
					ergebnis.Append(act);
				}
				else
				{
					switch(act)
					{
						case '*': ergebnis.Append(".*"); break;
						case '?': ergebnis.Append("."); break;
						// Regex.Escape turns metacharacters such as . ( + into literals, so only *
						// and ? act as wildcards.
						default: ergebnis.Append(System.Text.RegularExpressions.Regex.Escape(act.ToString())); break; //in Regex ist jedes Zeichen ein reguläres
					}
				}
			}
			return ergebnis.ToString();
		}
		#endregion
    }
}
