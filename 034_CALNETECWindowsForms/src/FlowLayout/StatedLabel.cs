/*
 * Combines a state-image label, a one-pixel bordered spacer and a text label into one bordered
 * control: the add order in InitializeComponent docks lblState leftmost, then lblSpacer, while
 * lblClient fills the rest (locations 0, 24 and 25). StateImage shows or hides the state label and
 * spacer together, and SpacerWidth reports the width they take. Clicks on either label and enter
 * or leave on lblClient are raised again as this control's own events, so users subscribe on the
 * control rather than on the inner labels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;



namespace CALNETEC.Windows.Forms.FlowLayout
{
	/// <summary>
	/// Beschreibung für StatedLabel.
	/// </summary>
	public class StatedLabel : CALNETEC.Common.PELMETRAUserControl
	{
		#region private fields
		private System.Windows.Forms.Label lblSpacer;
		private System.Windows.Forms.Label lblClient;
		private System.Windows.Forms.Label lblState;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public StatedLabel()
		{
			InitializeComponent();
			// Enter and leave come only from lblClient, clicks from lblClient and lblState;
			// lblSpacer forwards nothing.
			this.lblClient.MouseEnter	+= new EventHandler				(this.lbl_MouseEnter	);
			this.lblClient.MouseLeave	+= new EventHandler				(this.lbl_MouseLeave	);
			this.lblClient.MouseClick	+= new MouseEventHandler	(this.lbl_MouseClick	);
			this.lblState.MouseClick	+= new MouseEventHandler	(this.lbl_MouseClick	);
		}
		#endregion

		#region interne Herleitung von Ereignissen
		/*
		 * Damit man alle Ereignisse an die äußere Klasse durchleiten kann, müssen die über
		 * die internen Objekte erkannt und als eigenes Ereignis über die äußere Klasse 
		 * generiert werden. Hier der Beginn....
		 */
		private void lbl_MouseClick(object sender, MouseEventArgs e)
		{
			// Passes the original MouseEventArgs, whose coordinates are relative to the inner
			// label rather than to this control.
			this.OnMouseClick(e);
		}

		private void lbl_MouseLeave(object sender, EventArgs e)
		{
			// The inner label is not passed on, so handlers see this control as the sender.
			this.OnMouseLeave(EventArgs.Empty);
		}

		private void lbl_MouseEnter(object sender, EventArgs e)
		{
			this.OnMouseEnter(EventArgs.Empty);
		}
		#endregion
		#region generierter Code
		
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblState = new System.Windows.Forms.Label();
			this.lblClient = new System.Windows.Forms.Label();
			this.lblSpacer = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblState
			// 
			this.lblState.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblState.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.lblState.ImageIndex = 0;
			this.lblState.Location = new System.Drawing.Point(0, 1);
			this.lblState.Name = "lblState";
			this.lblState.Size = new System.Drawing.Size(24, 20);
			this.lblState.TabIndex = 1;
			// 
			// lblClient
			// 
			this.lblClient.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblClient.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.lblClient.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblClient.ImageIndex = 0;
			this.lblClient.Location = new System.Drawing.Point(25, 1);
			this.lblClient.Name = "lblClient";
			this.lblClient.Size = new System.Drawing.Size(123, 20);
			this.lblClient.TabIndex = 2;
			this.lblClient.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblSpacer
			// 
			this.lblSpacer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblSpacer.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblSpacer.ImageIndex = 0;
			this.lblSpacer.Location = new System.Drawing.Point(24, 1);
			this.lblSpacer.Name = "lblSpacer";
			this.lblSpacer.Size = new System.Drawing.Size(1, 20);
			this.lblSpacer.TabIndex = 3;
			// 
			// StatedLabel
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.lblClient);
			this.Controls.Add(this.lblSpacer);
			this.Controls.Add(this.lblState);
			this.Name = "StatedLabel";
			this.Size = new System.Drawing.Size(148, 22);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		#region public properties and methods

		#region Properties
		#region generierter Code
		/// <summary>
		/// Abfragen auf internen Objektzustand vermeiden
		/// </summary>		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Label		LabelClient
		{
			// Hands out the inner label itself, so callers can change any of its properties, not
			// only those wrapped below.
			get{return this.lblClient;}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Label		LabelState
		{
			get{return this.lblState;}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContentAlignment		ImageAlign
		{
			get{return this.lblClient.ImageAlign;}
			set{this.lblClient.ImageAlign = value;}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ContentAlignment		TextAlign
		{
			get{return this.lblClient.TextAlign;}
			set{this.lblClient.TextAlign = value;}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string			LabelText
		{
			get{return this.lblClient.Text;}
			set{this.lblClient.Text = value;}
		}
		#endregion

		/// <summary>
		/// Bild neben dem Text
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Image	Image
		{
			get{return this.lblClient.Image;}
			set
			{
				this.lblClient.Image = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image	StateImage
		{
			get{return this.lblState.Image;}
			set
			{
				this.lblState.Image = value;
				// Both are shown or hidden together so the spacer never appears without a state
				// image.
				if (value == null)
				{
					this.lblState	.Visible = false;
					this.lblSpacer.Visible = false;
				}
				else
				{
					this.lblState	.Visible = true;
					this.lblSpacer.Visible = true;
				}
			}
		}

		public int SpacerWidth
		{
			get {
				// With the designer sizes a set state image gives 24 + 1 = 25; without one the
				// result is 0.
				if (StateImage == null)
					return 0;

				return lblState.Width + lblSpacer.Width;
			}
		}
		#endregion

		#endregion
	}
}
