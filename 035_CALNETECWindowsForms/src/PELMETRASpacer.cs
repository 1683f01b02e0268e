/*
 * A thin panel whose height is pinned to SpacerHeight and that shows one 3D-bordered, 1-pixel-high
 * label docked to its top as a separator line.
 */
namespace CALNETEC.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for Spacer.
	/// </summary>
	public class PELMETRASpacer : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Label line;

		#region SpacerHeight
		private int _spacerHeight = 5;

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(5)]
		[Category("Darstellung")]
		public int SpacerHeight
		{
			get { return _spacerHeight; }
			set
			{
				_spacerHeight = value;
				this.OnResize(new System.EventArgs());
			}
		}
		#endregion

		#region OnResize
		/// <summary>
		/// Every resize forces Height back to SpacerHeight and sets the padding to half of it by
		/// integer division; with the default 5 the padding is 2. The SpacerHeight setter calls
		/// this directly to apply a new value.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			this.DockPadding.All = _spacerHeight / 2;
			this.Height = _spacerHeight;
			base.OnResize (e);
		}
		#endregion

		// --------------------------------------------------
		// Construktor

		public PELMETRASpacer()
		{
			InitializeComponent();
		}

		// --------------------------------------------------
		
		private void InitializeComponent()
		{
			this.line = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// line
			// 
			this.line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.line.Dock = System.Windows.Forms.DockStyle.Top;
			this.line.Location = new System.Drawing.Point(2, 2);
			this.line.Name = "line";
			this.line.Size = new System.Drawing.Size(724, 1);
			this.line.TabIndex = 0;
			// 
			// Spacer
			// 
			this.Controls.Add(this.line);
			this.DockPadding.All = 2;
			this.Name = "Spacer";
			this.Size = new System.Drawing.Size(728, 5);
			this.ResumeLayout(false);
		}
		
	}
}
