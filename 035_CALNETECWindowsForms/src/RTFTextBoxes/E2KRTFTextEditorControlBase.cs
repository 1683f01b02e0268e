using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	/// <summary>
	/// Base of the RTF editor and viewer controls: a rich-text box with a label strip host above it
	/// and a status strip below it, both bound to the box. Subclasses choose by the GetDefault
	/// methods whether the strips show and add their label strips in OnPELMETRASetupLabelStrips.
	/// </summary>
	public class E2KRTFTextEditorControlBase : PELMETRABorderedControl
	{
		protected PELMETRARichTextBoxExtended rtfBox;
		protected E2KRTFBoxLabelStripHost lshHost;
		protected E2KRTFBoxStatusStrip stsStatus;
		protected ErrorProvider errorProvider;
		protected PELMETRAEventNotificationController cmEventNotifier;
		private IContainer components;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRARichTextBoxExtended RTFBOX { get { return rtfBox; } }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public E2KRTFBoxLabelStripHost LABELSTRIPS { get { return lshHost; } }

		protected virtual Padding GetDefaultExtraRTFBoxPadding() { return Padding.Empty; }
		protected virtual bool GetDefaultLabelStripVisible() { return false; }
		protected virtual bool GetDefaultStatusStripVisible() { return false; }

		public E2KRTFTextEditorControlBase() : base()
		{
			InitializeComponent();
			// The extra padding lies inside the borders, around the strips and the box.
			BorderExtraPadding = GetDefaultExtraRTFBoxPadding();
			PELMETRAApplyPadding(false);
			lshHost.Visible = GetDefaultLabelStripVisible();
			stsStatus.Visible = GetDefaultStatusStripVisible();
			if (CALNETECRunMode.Active)
			{
				lshHost.SetRTFBox(rtfBox);
				stsStatus.SetRTFBox(rtfBox);
				rtfBox.E2KRTFBoxAssignTextOccurred += rtfBox_E2KRTFBoxAssignTextOccurred;
				lshHost.PELMETRALabelClicked += lshHost_PELMETRALabelClicked;
				cmEventNotifier.SetParentForDebug(this, PELMETRANotificationStartFromType.Immediately);
				cmEventNotifier.PELMETRAEventOccurred += cmEventNotifier_PELMETRAEventOccurred;
				OnPELMETRASetupLabelStrips();
			}
		}

		public void PELMETRAClearText()
		{
			rtfBox.Clear();
		}

		/// <summary>
		/// Called once at run time, after the box is bound to the label strip host; subclasses add
		/// their label strips here.
		/// </summary>
		protected virtual void OnPELMETRASetupLabelStrips()
		{
		}

		protected virtual void OnPELMETRALabelClicked(PELMETRALabelStripHostEventArgs e)
		{
		}

		protected virtual void OnE2KRTFBoxAssignTextOccurred(E2KRTFBoxAssignTextEventArgs e)
		{
		}

		private void rtfBox_E2KRTFBoxAssignTextOccurred(object sender, E2KRTFBoxAssignTextEventArgs e)
		{
			OnE2KRTFBoxAssignTextOccurred(e);
		}

		private void lshHost_PELMETRALabelClicked(object sender, PELMETRALabelStripHostEventArgs e)
		{
			OnPELMETRALabelClicked(e);
		}

		/// <summary>
		/// Changes of the controls set for notification are reported as this control's data change.
		/// </summary>
		private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
		{
			if (_uiEvents.Enabled)
			{
				OnPELMETRADataChangedNotification(e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.rtfBox = new PELMETRARichTextBoxExtended();
			this.lshHost = new E2KRTFBoxLabelStripHost();
			this.stsStatus = new E2KRTFBoxStatusStrip();
			this.errorProvider = new ErrorProvider(this.components);
			this.cmEventNotifier = new PELMETRAEventNotificationController(this.components);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// rtfBox
			// 
			this.rtfBox.Dock = DockStyle.Fill;
			this.rtfBox.Name = "rtfBox";
			this.rtfBox.TabIndex = 1;
			// 
			// lshHost
			// 
			this.lshHost.Dock = DockStyle.Top;
			this.lshHost.Name = "lshHost";
			this.lshHost.TabIndex = 0;
			// 
			// stsStatus
			// 
			this.stsStatus.Dock = DockStyle.Bottom;
			this.stsStatus.Name = "stsStatus";
			this.stsStatus.TabIndex = 2;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// E2KRTFTextEditorControlBase
			// 
			this.Controls.Add(this.rtfBox);
			this.Controls.Add(this.stsStatus);
			this.Controls.Add(this.lshHost);
			this.Name = "E2KRTFTextEditorControlBase";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
