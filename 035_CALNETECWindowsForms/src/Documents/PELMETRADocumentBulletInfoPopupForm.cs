/*
 * Lets the user pick a bullet or numbering style and an indent for the split label that opened it.
 * The constructor shows the source's current bullet info. After that, a click on a style tile or a
 * change of the indent builds a new bullet info and assigns it to the source's SelectedBulletInfo.
 */
using System;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.TextBoxes;
using WF = System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Documents
{
	/// <summary>
	/// Popup of the bullet split button: one tile per bullet or numbering style and the numbering
	/// indent in millimetres; a choice is handed to the button as its SelectedBulletInfo.
	/// </summary>
	public class PELMETRADocumentBulletInfoPopupForm : PELMETRADropDownPopupFormBase
	{
		private System.ComponentModel.IContainer components = null;
		private E2KRTFBoxBulletInfoFlowLayoutPanel flpStyles;
		private PELMETRAPanel panelIndent;
		private PELMETRASpinner spnIndent;
		private WF.Label lblIndent;

		private IE2KRTFBoxBulletInfoSplitLabel SourceDropDown
		{
			get
			{
				// This is null when the source given to the base is not a bullet split label.
				return _sourceDropDown as IE2KRTFBoxBulletInfoSplitLabel;
			}
		}

		public PELMETRADocumentBulletInfoPopupForm( IE2KRTFBoxBulletInfoSplitLabel ySourceDropDown )
			: base( ySourceDropDown )
		{
			// InitializeComponent must come first, since SetBulletInfo fills spnIndent and the
			// tiles of flpStyles.
			InitializeComponent();
			// The source is read and the tile click hooked only in active run mode.
			if ( CALNETECRunMode.Active )
			{
				SetBulletInfo( SourceDropDown.SelectedBulletInfo );
				flpStyles.LabelClick += new EventHandler( flpStyles_LabelClick );
			}
		}

		/// <summary>
		/// Shows the bullet info without writing it back; without a bullet the indent shows 6 mm.
		/// </summary>
		private void SetBulletInfo( PELMETRARichTextBoxBulletInfo yBulletInfo )
		{
			using ( _uiEvents.PushPopSection() )
			{
				spnIndent.Minimum = 0;
				spnIndent.Maximum = 100;
				if ( yBulletInfo.IsNoBullet )
				{
					spnIndent.Value = 6;
				}
				else
				{
					spnIndent.Value = yBulletInfo.NumberingTabMM;
				}
				foreach ( PELMETRABulletLabel vLabel in flpStyles.Controls )
				{
					// Every tile is set, so a tile that no longer matches both bullet type and
					// number style is cleared.
					vLabel.Selected = ( vLabel.BulletType == yBulletInfo.BulletType ) && ( vLabel.NumberStyle == yBulletInfo.NumberStyle );
				}
			}
		}

		private void flpStyles_LabelClick( object sender, EventArgs e )
		{
			if ( _uiEvents.Enabled )
			{
				PELMETRABulletLabel vLabel = sender as PELMETRABulletLabel;
				if ( vLabel != null )
				{
					// The new info takes the tile's bullet type and number style with the indent
					// now in the spinner.
					SourceDropDown.SelectedBulletInfo = new PELMETRARichTextBoxBulletInfo( vLabel.BulletType, vLabel.NumberStyle, spnIndent.Value );
				}
			}
		}

		/// <summary>
		/// A new indent is applied with the bullet style already selected.
		/// </summary>
		private void spnIndent_ValueChanged( object sender, EventArgs e )
		{
			if ( _uiEvents.Enabled )
			{
				// The info is read, changed and assigned back, so the setter runs again and the
				// bullet style stays as selected.
				PELMETRARichTextBoxBulletInfo vBulletInfo = SourceDropDown.SelectedBulletInfo;
				vBulletInfo.NumberingTabMM = spnIndent.Value;
				SourceDropDown.SelectedBulletInfo = vBulletInfo;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.flpStyles = new E2KRTFBoxBulletInfoFlowLayoutPanel();
			this.panelIndent = new PELMETRAPanel();
			this.spnIndent = new PELMETRASpinner();
			this.lblIndent = new WF.Label();
			this.panelIndent.SuspendLayout();
			( ( System.ComponentModel.ISupportInitialize ) ( this.spnIndent ) ).BeginInit();
			this.SuspendLayout();
			// 
			// flpStyles
			// 
			this.flpStyles.BackColor = SystemColors.Window;
			this.flpStyles.Dock = WF.DockStyle.Fill;
			this.flpStyles.Location = new Point( 1, 1 );
			this.flpStyles.Name = "flpStyles";
			this.flpStyles.Padding = new WF.Padding( 0, 4, 0, 0 );
			this.flpStyles.Size = new Size( 252, 397 );
			this.flpStyles.TabIndex = 0;
			// 
			// panelIndent
			// 
			this.panelIndent.BackColor = SystemColors.Window;
			this.panelIndent.Borders = PELMETRABorderStyle.Top;
			this.panelIndent.Controls.Add( this.spnIndent );
			this.panelIndent.Controls.Add( this.lblIndent );
			this.panelIndent.Dock = WF.DockStyle.Bottom;
			this.panelIndent.Location = new Point( 1, 398 );
			this.panelIndent.Name = "panelIndent";
			this.panelIndent.Padding = new WF.Padding( 2 );
			this.panelIndent.Size = new Size( 252, 25 );
			this.panelIndent.TabIndex = 1;
			// 
			// spnIndent
			// 
			this.spnIndent.Dock = WF.DockStyle.Left;
			this.spnIndent.Location = new Point( 83, 2 );
			this.spnIndent.Name = "spnIndent";
			this.spnIndent.Size = new Size( 56, 21 );
			this.spnIndent.TabIndex = 1;
			this.spnIndent.TextAlign = WF.HorizontalAlignment.Center;
			this.spnIndent.ValueChanged += new EventHandler( this.spnIndent_ValueChanged );
			// 
			// lblIndent
			// 
			this.lblIndent.Dock = WF.DockStyle.Left;
			this.lblIndent.Location = new Point( 2, 2 );
			this.lblIndent.Name = "lblIndent";
			this.lblIndent.Size = new Size( 81, 21 );
			this.lblIndent.TabIndex = 0;
			this.lblIndent.Text = "Einzug: (mm)";
			this.lblIndent.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// PELMETRADocumentBulletInfoPopupForm
			// 
			this.AutoScaleDimensions = new SizeF( 96F, 96F );
			this.BackColor = SystemColors.ControlDark;
			this.ClientSize = new Size( 254, 424 );
			this.Controls.Add( this.flpStyles );
			this.Controls.Add( this.panelIndent );
			this.Name = "PELMETRADocumentBulletInfoPopupForm";
			this.Padding = new WF.Padding( 1 );
			this.Text = "PELMETRADocumentBulletInfoPopupForm";
			this.panelIndent.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize ) ( this.spnIndent ) ).EndInit();
			this.ResumeLayout( false );
		}
	}
}
