/*
 * Extends the base rich-text editor with a ruler panel attached to the inherited rich text box,
 * and shows the label and status strips by default with no extra box padding. The ruler settings
 * exposed to the designer read and write the panel directly. Each time text is assigned, the
 * ruler's unit is reset to match the text format.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	public class E2KRTFTextEditorControl : E2KRTFTextEditorControlBase
	{
		private E2KRTFBoxRulerPanel panelRuler;
		private System.ComponentModel.IContainer components;

		public E2KRTFBoxRulerPanel RULERPANEL {  get {return panelRuler;} }
		
		protected override Padding GetDefaultExtraRTFBoxPadding() { return Padding.Empty;  }
		protected override bool GetDefaultLabelStripVisible() { return true; }
		protected override bool GetDefaultStatusStripVisible() { return  true; }
		
		/// <summary>
		/// Gets and sets pass straight to panelRuler, which InitializeComponent creates in the
		/// constructor.
		/// </summary>
		[Browsable(true), Category("E2KRTFTextEditorControl")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(E2KRTFHorizontalRulerType.None)]
		public E2KRTFHorizontalRulerType HorizontalRulerType { get {return panelRuler.HorizontalRulerType; } set { panelRuler.HorizontalRulerType=value; }  }

		[Browsable(true), Category("E2KRTFTextEditorControl")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(false)]
		public bool ShowMousePosition { get {return panelRuler.ShowMousePosition; } set { panelRuler.ShowMousePosition=value; }  }
		

		public E2KRTFTextEditorControl() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The base handler runs first. Then plain text gets a ruler in font character size, and
		/// any other format gets millimetres. A value set earlier through HorizontalRulerType is
		/// replaced on every assignment.
		/// </summary>
		protected override void OnE2KRTFBoxAssignTextOccurred(E2KRTFBoxAssignTextEventArgs e)
		{
			base.OnE2KRTFBoxAssignTextOccurred (e);
			if (e.TextFormat==E2KRTFBoxTextFormat.PlainText)
			{
				panelRuler.HorizontalRulerType=E2KRTFHorizontalRulerType.FontCharSize;
			}
			else
			{
				panelRuler.HorizontalRulerType=E2KRTFHorizontalRulerType.Millimeter;
			}
		}

		private void panelRuler_HRulerMouseClick(object sender, PELMETRAHorizontalRulerEventArgs e)
		{
			if (e.MouseArgs.Button == MouseButtons.Left)
			{
			}
		}

		private void panelRuler_HRulerMouseDoubleClick(object sender, PELMETRAHorizontalRulerEventArgs e)
		{
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The owned components are released only on explicit disposal, not when called from a
			// finalizer.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelRuler = new E2KRTFBoxRulerPanel();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelRuler)).BeginInit();
			this.SuspendLayout();
			// 
			// rtfBox
			// 
			this.rtfBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
			this.panelRuler.SetAttachManagedRTFBox(this.rtfBox, true);
			this.rtfBox.Dock = DockStyle.None;
			this.cmEventNotifier.SetEventNotification(this.rtfBox, true);
			this.rtfBox.Location = new System.Drawing.Point(20, 38);
			this.rtfBox.Size = new System.Drawing.Size(634, 244);
			// 
			// lshHost
			// 
			this.lshHost.LabelsLayout.Borders = PELMETRABorderStyle.All;
			this.lshHost.Size = new System.Drawing.Size(669, 23);
			// 
			// stsStatus
			// 
			this.stsStatus.Location = new System.Drawing.Point(0, 302);
			this.stsStatus.Size = new System.Drawing.Size(669, 17);
			// 
			// panelRuler
			// 
			this.panelRuler.Dock = DockStyle.Fill;
			this.panelRuler.Location = new System.Drawing.Point(0, 23);
			this.panelRuler.Name = "panelRuler";
			this.panelRuler.Size = new System.Drawing.Size(669, 279);
			this.panelRuler.TabIndex = 3;
			this.panelRuler.HRulerMouseClick += new CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventHandler(this.panelRuler_HRulerMouseClick);
			this.panelRuler.HRulerMouseDoubleClick += new CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventHandler(this.panelRuler_HRulerMouseDoubleClick);
			// 
			// E2KRTFTextEditorControl
			// 
			this.Controls.Add(this.panelRuler);
			this.Name = "E2KRTFTextEditorControl";
			this.Size = new System.Drawing.Size(669, 319);
			this.Controls.SetChildIndex(this.stsStatus, 0);
			this.Controls.SetChildIndex(this.lshHost, 0);
			this.Controls.SetChildIndex(this.panelRuler, 0);
			this.Controls.SetChildIndex(this.rtfBox, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelRuler)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
