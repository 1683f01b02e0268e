/*
 * A drop-down popup in which the user picks a text or fill color for the split button that opened
 * it. The constructor reads the button's SelectionType to choose the top label's text, image and
 * palette, builds one clickable swatch label per color, then marks the swatch equal to the
 * button's current color. Clicking a swatch stores it in _selected, repaints the swatch panel so
 * its Paint handler frames it in orange, and writes the color back to the button's SelectedColor,
 * which raises the button's change event. Clicking the top label clears the mark and sends a
 * system color instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using WF = System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Documents
{
	public class PELMETRADocumentColorPopupForm : PELMETRADropDownPopupFormBase
	{
		/// <summary>
		/// Swatch currently framed; null means no frame is drawn, as after the top label is clicked
		/// or when no swatch equals the button's color.
		/// </summary>
		private WF.Label _selected;
		private System.ComponentModel.IContainer components;
		private WF.Panel panelBase;
		private PELMETRALabel lblAutomatisch;
		private WF.FlowLayoutPanel flpStandardColors;
		private WF.Label label1;

		/// <summary>
		/// The base keeps the drop-down under its base type; the as-cast gives it back as the color
		/// button, or null if it is of another type.
		/// </summary>
		private IE2KDocumentColorSplitButton SourceDropDown
		{
			get
			{
				return _sourceDropDown as IE2KDocumentColorSplitButton;
			}
		}

		public PELMETRADocumentColorPopupForm( IE2KDocumentColorSplitButton ySourceDropDown )
			: base( ( IE2KDropDownBase ) ySourceDropDown )
		{
			InitializeComponent();
			// Everything that reads the source button runs only in this mode; otherwise the form
			// keeps the InitializeComponent defaults and the swatch panel stays empty.
			if ( CALNETECRunMode.Active )
			{
				if ( SourceDropDown.SelectionType == PELMETRADocumentColorSplitButton.ColorSelectionType.ForeColor )
				{
					lblAutomatisch.Text = "       Automatisch";
					lblAutomatisch.Image = ImageListStatifier.GetEnsuredImage( PELMETRAImageNames.FORMAT.StandardForeColor );
				}
				else
				{
					lblAutomatisch.Text = "       Keine Füllung";
					lblAutomatisch.Image = ImageListStatifier.GetEnsuredImage( PELMETRAImageNames.FORMAT.StandardBackColor );
				}
				// FillColors must come before SetColor, because SetColor searches the swatches
				// that FillColors adds.
				FillColors();
				SetColor( SourceDropDown.SelectedColor );
			}
		}

		/// <summary>
		/// Takes the first swatch whose BackColor equals yColor. Color equality also compares how a
		/// color was made, so a color built from ARGB values does not match a named swatch with the
		/// same channels, and then nothing is marked. No repaint is requested here, since the form
		/// is not yet shown.
		/// </summary>
		private void SetColor( Color yColor )
		{
			using ( _uiEvents.PushPopSection() )
			{
				foreach ( WF.Label d in flpStandardColors.Controls )
				{
					if ( d.BackColor == yColor )
					{
						_selected = d;
						return;
					}
				}
			}
		}

		private void FillColors()
		{
			List<ColorInfo> colors = new List<ColorInfo>();
			HashtableEx<int, bool> seen = new HashtableEx<int, bool>();
			// Edge length of each square swatch in pixels: 15 for the long text-color list, 28 for
			// the fifteen fill colors.
			int size = 15;
			if ( SourceDropDown.SelectionType == PELMETRADocumentColorSplitButton.ColorSelectionType.ForeColor )
			{
				// Skips Transparent and system colors and keeps only the first name met for each
				// ARGB value, so aliases with equal values, such as Aqua and Cyan, give one
				// swatch.
				foreach ( KnownColor known in Enum.GetValues( typeof( KnownColor ) ) )
				{
					if ( known != KnownColor.Transparent )
					{
						Color c = Color.FromKnownColor( known );
						if ( !c.IsSystemColor && !seen.ContainsKey( c.ToArgb() ) )
						{
							seen[ c.ToArgb() ] = true;
							colors.Add( new ColorInfo( c ) );
						}
					}
				}
				// ColorInfo sorts by ToArgb ascending; reversing makes it descending. For opaque
				// colors this runs from White (0xFFFFFFFF, which is -1) down to Black (0xFF000000,
				// which is -16777216), so white comes first and black last.
				colors.Sort();
				colors.Reverse();
			}
			else
			{
				// The fill palette is fixed: these fifteen colors appear in exactly this order,
				// unsorted.
				colors.Add( new ColorInfo( Color.Yellow ) );
				colors.Add( new ColorInfo( Color.Lime ) );
				colors.Add( new ColorInfo( Color.Cyan ) );
				colors.Add( new ColorInfo( Color.Magenta ) );
				colors.Add( new ColorInfo( Color.Blue ) );
				colors.Add( new ColorInfo( Color.Red ) );
				colors.Add( new ColorInfo( Color.Navy ) );
				colors.Add( new ColorInfo( Color.Teal ) );
				colors.Add( new ColorInfo( Color.Green ) );
				colors.Add( new ColorInfo( Color.Purple ) );
				colors.Add( new ColorInfo( Color.Maroon ) );
				colors.Add( new ColorInfo( Color.Olive ) );
				colors.Add( new ColorInfo( Color.Gray ) );
				colors.Add( new ColorInfo( Color.LightGray ) );
				colors.Add( new ColorInfo( Color.Black ) );
				size = 28;
			}

			foreach ( ColorInfo info in colors )
			{
				Color color = info.Color;
				WF.Label l;
				l = new System.Windows.Forms.Label();
				l.BorderStyle = WF.BorderStyle.Fixed3D;
				toolTip.SetToolTipHeaderAndText( l, "FARBE:", color.Name );
				// All swatches share one handler, which finds the clicked swatch through sender.
				l.Click += new EventHandler( l_Click );
				l.Size = new Size( size, size );
				l.Margin = new WF.Padding( 2 );
				l.BackColor = color;
				flpStandardColors.Controls.Add( l );
				// Only writes a debug line for colors with a channel at 255 or 128; it does not
				// change the swatches.
				if ( color.R == 255 || color.G == 255 || color.B == 255 || color.R == 128 || color.G == 128 || color.B == 128 )
				{
					DebugLog.WriteLine( "{0} [{1}|{2}|{3}]", new object[] { color.Name, color.R, color.G, color.B } );
				}
			}
		}

		/// <summary>
		/// Invalidating moves the orange frame to the new swatch; setting SelectedColor then raises
		/// the button's SelectedColorChanged with the swatch's color.
		/// </summary>
		private void l_Click( object sender, EventArgs e )
		{
			_selected = ( WF.Label ) sender;
			flpStandardColors.Invalidate();
			SourceDropDown.SelectedColor = _selected.BackColor;
		}

		/// <summary>
		/// Paints on the panel behind its child labels, so the frame shows only in the 2-pixel
		/// margins. Bounds are in panel coordinates: a swatch at (5,5) sized 15 gives rectangles at
		/// (3,3) sized 19 and at (2,2) sized 21.
		/// </summary>
		private void flpStandardColors_Paint( object sender, WF.PaintEventArgs e )
		{
			if ( _selected != null )
			{
				Rectangle bounds = _selected.Bounds;
				bounds.Inflate( 2, 2 );
				PELMETRAGraphics.DrawRectangle( e.Graphics, Color.Orange, bounds );
				bounds.Inflate( 1, 1 );
				PELMETRAGraphics.DrawRectangle( e.Graphics, Color.Orange, bounds );
			}
		}

		/// <summary>
		/// Clears the mark, then sends WindowText for a text-color button or Window for a fill
		/// button.
		/// </summary>
		private void lblAutomatisch_Click( object sender, EventArgs e )
		{
			_selected = null;
			flpStandardColors.Invalidate();
			if ( SourceDropDown.SelectionType == PELMETRADocumentColorSplitButton.ColorSelectionType.ForeColor )
			{
				SourceDropDown.SelectedColor = SystemColors.WindowText;
				return;
			}
			SourceDropDown.SelectedColor = SystemColors.Window;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The form's 1-pixel padding around the Fill-docked white panel lets the ControlDark form
		/// background show as a thin border. The top label's text set here is replaced in the
		/// constructor when the run mode is active.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelBase = new WF.Panel();
			this.flpStandardColors = new WF.FlowLayoutPanel();
			this.label1 = new WF.Label();
			this.lblAutomatisch = new PELMETRALabel();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.BackColor = SystemColors.Window;
			this.panelBase.Controls.Add( this.flpStandardColors );
			this.panelBase.Controls.Add( this.label1 );
			this.panelBase.Controls.Add( this.lblAutomatisch );
			this.panelBase.Dock = WF.DockStyle.Fill;
			this.panelBase.Location = new Point( 1, 1 );
			this.panelBase.Name = "panelBase";
			this.panelBase.Size = new Size( 197, 391 );
			this.panelBase.TabIndex = 0;
			// 
			// flpStandardColors
			// 
			this.flpStandardColors.AutoScroll = true;
			this.flpStandardColors.Dock = WF.DockStyle.Fill;
			this.flpStandardColors.Location = new Point( 0, 44 );
			this.flpStandardColors.Name = "flpStandardColors";
			this.flpStandardColors.Padding = new WF.Padding( 3 );
			this.flpStandardColors.Size = new Size( 197, 347 );
			this.flpStandardColors.TabIndex = 1;
			this.flpStandardColors.Paint += new WF.PaintEventHandler( this.flpStandardColors_Paint );
			// 
			// label1
			// 
			this.label1.BackColor = SystemColors.Control;
			this.label1.Dock = WF.DockStyle.Top;
			this.label1.Location = new Point( 0, 24 );
			this.label1.Name = "label1";
			this.label1.Size = new Size( 197, 20 );
			this.label1.TabIndex = 2;
			this.label1.Text = "Standardfarben";
			this.label1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblAutomatisch
			// 
			this.lblAutomatisch.Dock = WF.DockStyle.Top;
			this.lblAutomatisch.EnableMouseHighLighting = true;
			this.lblAutomatisch.ImageAlign = ContentAlignment.MiddleLeft;
			this.lblAutomatisch.Location = new Point( 0, 0 );
			this.lblAutomatisch.Name = "lblAutomatisch";
			this.lblAutomatisch.Size = new Size( 197, 24 );
			this.lblAutomatisch.TabIndex = 0;
			this.lblAutomatisch.Text = "        Automatisch";
			this.lblAutomatisch.TextAlign = ContentAlignment.MiddleLeft;
			this.lblAutomatisch.Click += new EventHandler( this.lblAutomatisch_Click );
			// 
			// PELMETRADocumentColorPopupForm
			// 
			this.AutoScaleDimensions = new SizeF( 96F, 96F );
			this.BackColor = SystemColors.ControlDark;
			this.ClientSize = new Size( 199, 393 );
			this.Controls.Add( this.panelBase );
			this.Name = "PELMETRADocumentColorPopupForm";
			this.Padding = new WF.Padding( 1 );
			this.Text = "PELMETRADocumentForeColorPopupForm";
			this.panelBase.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Wraps a Color only so that a list of colors can be sorted by ARGB value.
		/// </summary>
		public class ColorInfo : IComparable<ColorInfo>
		{
			private Color _color = Color.Empty;

			public ColorInfo( Color yColor )
			{
				_color = yColor;
			}

			public Color Color
			{
				get
				{
					return _color;
				}
			}

			/// <summary>
			/// other must not be null. Compares the signed ToArgb values, so the alpha byte decides
			/// first, then red, green and blue.
			/// </summary>
			public int CompareTo( ColorInfo other )
			{
				return Color.ToArgb().CompareTo( other.Color.ToArgb() );
			}
		}
	}
}
