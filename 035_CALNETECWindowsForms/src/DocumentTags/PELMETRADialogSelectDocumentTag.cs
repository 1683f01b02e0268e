/*
 * Modal picker that lets the user choose one document tag from a tag context. The public
 * constructor builds the layout, feeds the context's section and descriptor lists into the
 * embedded selection control, and runs validation. Selecting a tag in the control stores it and
 * revalidates, while a double-click stores it and closes through PELMETRASaveChangesAndHide.
 * Validation reports an error as long as no descriptor is stored, and callers read the choice from
 * SelectedTagDescriptor once the dialog returns.
 */
#region USING

using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Dialogs;

#endregion USING

namespace CALNETEC.Windows.Forms.DocumentTags
{
	//================================================================================
	// PELMETRADialogSelectDocumentTag 
	//--------------------------------------------------------------------------------
	/// <summary>
	/// .
	/// </summary>
	public class PELMETRADialogSelectDocumentTag : PELMETRADialogWithValidation
	{
		#region Fields (3) 

		/// <summary>
		/// Last descriptor reported by the selection control; null until the user picks one, and
		/// overwritten by every selection or double-click event.
		/// </summary>
		private PELMETRADocumentTagDescriptor _selectedTagDescriptor;
		private PELMETRADocumentTagContext _documentTagManager;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelBase;
		private PELMETRADocumentTagSelectionControl ctlTagSelection;

		#endregion Fields 
		#region Recognizers (1) 

		/// <summary>
		/// .
		/// </summary>
		private PELMETRADialogSelectDocumentTag()
		{
			InitializeComponent();
			// Icon and event wiring happen only when CALNETECRunMode.Active is true, so outside
			// that mode no handler stores a selection.
			if (Common.CALNETECRunMode.Active)
			{
				Icon = ImageListStatifier.GetEnsuredIcon(
					CALNETEC.Windows.Forms.Images.PELMETRAImageNames.TEXT.TagsList);
				ctlTagSelection.DocumentTagDescriptorSelected +=
					ctlTagSelection_DocumentTagDescriptorSelected;
				// A double-click on a tag sets the descriptor and closes the dialog at once.
				ctlTagSelection.DocumentTagDescriptorDoubleClicked +=
					ctlTagSelection_DocumentTagDescriptorDoubleClicked;
			}
		}

		#endregion Recognizers 
		#region Constructors (1) 

		public PELMETRADialogSelectDocumentTag(PELMETRADocumentTagContext yDocumentTagManager)
			: this()
		{
			_documentTagManager = yDocumentTagManager;
			// Must come after this(), which creates ctlTagSelection in InitializeComponent; the
			// context's internal lists are passed directly, not the array copies its properties
			// return.
			ctlTagSelection.SetDocumentTaglist(
				_documentTagManager._tagSectionList,
				_documentTagManager._tagDescriptorList);
			// Validating here records the missing-selection error before the user acts, because
			// _selectedTagDescriptor is still null.
			PELMETRAValidateData();
		}

		#endregion Constructors 
		#region Properties (1) 

		/// <summary>
		/// Gets the property SelectedTagDescriptor's value.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRADocumentTagDescriptor SelectedTagDescriptor
		{
			get { return _selectedTagDescriptor; }
		}

		#endregion Properties 

		#region Methods (5) 

		// Protected Methods (2) 

		/// <summary>
		/// .
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// .
		/// </summary>
		/// <param name="yListener"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		protected override bool OnPELMETRAValidateData(
			Common.Exceptions.CheckErrorListener yListener,
			PELMETRANotificationEventArgs e)
		{
			if (SelectedTagDescriptor == null)
				yListener.AddError("Ein Tag muss ausgewählt werden!");
			return base.OnPELMETRAValidateData(yListener, e);
		}

		// Private Methods (3) 

		private void ctlTagSelection_DocumentTagDescriptorDoubleClicked
			(object sender, PELMETRADocumentTagDescriptorEventArgs e)
		{
			_selectedTagDescriptor = e.Descriptor;
			// A double-click whose event carries no descriptor still clears the stored selection
			// but leaves the dialog open.
			if (_selectedTagDescriptor != null)
				PELMETRASaveChangesAndHide();
		}

		private void ctlTagSelection_DocumentTagDescriptorSelected
			(object sender, PELMETRADocumentTagDescriptorEventArgs e)
		{
			_selectedTagDescriptor = e.Descriptor;
			PELMETRAValidateData();
		}

		private void InitializeComponent()
		{
			this.panelBase = new System.Windows.Forms.Panel();
			this.ctlTagSelection = new PELMETRADocumentTagSelectionControl();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.ctlTagSelection);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(8);
			this.panelBase.Size = new System.Drawing.Size(472, 322);
			this.panelBase.TabIndex = 1;
			// 
			// ctlTagSelection
			// 
			this.ctlTagSelection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlTagSelection.Location = new System.Drawing.Point(8, 8);
			this.ctlTagSelection.Name = "ctlTagSelection";
			this.ctlTagSelection.Size = new System.Drawing.Size(456, 306);
			this.ctlTagSelection.TabIndex = 0;
			// 
			// PELMETRADialogSelectDocumentTag
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(472, 354);
			this.Controls.Add(this.panelBase);
			this.Name = "PELMETRADialogSelectDocumentTag";
			this.Text = "PELMETRADialogSelectDocumentTag";
			this.Controls.SetChildIndex(this.panelBase, 0);
			this.panelBase.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Methods 
	}
}
