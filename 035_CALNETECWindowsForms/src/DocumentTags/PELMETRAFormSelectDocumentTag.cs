/*
 * Shows a tool window in which the user picks a document tag from the sections and descriptors of
 * a tag context, which are handed to the embedded selection control. The argument constructor
 * first runs the parameterless one. Then, only in run mode, it stores the caption and image key,
 * configures the control and loads the tag context; the caption and icon are applied later, when
 * the form is shown. The vertical splitter position lives in PELMETRASettings.HTSettings under one
 * key: it is seeded from the form width, written back on closing and pushed into the control after
 * the form state is applied. The data-form methods are empty hooks for subclasses, and validation
 * is marshalled onto the UI thread.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ToolWindows;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DocumentTags {
	public partial class PELMETRAFormSelectDocumentTag : PELMETRAFormCollapsibleToolWindow, IE2KDataForm {
		#region IE2KDataForm
		#region NotificationDelegate
		/// <summary>
		/// Matches the signature of PELMETRAValidateData(e), so that call can be re-issued on the
		/// UI thread through Invoke.
		/// </summary>
		private delegate bool PELMETRAValidateDataDelegate(PELMETRANotificationEventArgs e);
		#endregion
		#region Abstracts and virtuals
		/// <summary>
		/// Empty hooks that subclasses override to move data between the form and its source; the
		/// clear and read hooks run inside a UI-events section, the write hook does not.
		/// </summary>
		protected virtual void OnPELMETRAClearData() { }
		protected virtual void OnPELMETRAReadData() { }
		protected virtual void OnPELMETRAWriteData() { }
		protected virtual void OnPELMETRASaveData() { }
		protected virtual void OnPELMETRACancelEdit() { }
		#endregion
		#region Events
		protected override void OnPELMETRAEventNotification(PELMETRANotificationEventArgs e) {
			PELMETRAValidateData(e); // do not writeback data because form not yet fully initialized
		}
		#endregion
		#region Methods
		/// <summary>
		/// Default validation passes only when the listener holds no last error; overrides add
		/// their own checks to yListener before deciding.
		/// </summary>
		protected virtual bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e) {
			return yListener.LastError == null;
		}
		public void PELMETRAClearData() {
			// The using block disposes the section pushed on _uiEvents even if the hook throws.
			using (_uiEvents.PushPopSection()) {
				OnPELMETRAClearData();
			}
		}
		public void PELMETRAReadData() {
			using (_uiEvents.PushPopSection()) {
				OnPELMETRAReadData();
			}
		}
		public void PELMETRAWriteData() {
			OnPELMETRAWriteData(); // not within the section
		}
		/// <summary>
		/// Routes a validation notification through the overridable notification handler, so
		/// subclasses that override OnPELMETRAEventNotification also see data changes.
		/// </summary>
		public void PELMETRASetDataChanged() {
			OnPELMETRAEventNotification(PELMETRANotificationEventArgs.Validate(this));
		}
		public bool PELMETRAValidateData() { return PELMETRAValidateData(PELMETRANotificationEventArgs.Validate(this)); }
		protected bool PELMETRAValidateData(PELMETRANotificationEventArgs e) {
			// A disposed or disposing form reports invalid without running any checks; a call from
			// another thread re-enters this method on the UI thread via Invoke and returns that
			// result.
			if (IsDisposed || Disposing) { return false; }
			if (InvokeRequired) { return (bool)Invoke(new PELMETRAValidateDataDelegate(PELMETRAValidateData), e); }
			var listener = new CheckErrorListener();
			bool xOK = OnPELMETRAValidateData(listener, e);
			if (listener.Errors.Length > 0) {
				string xErrorMsg = listener.Errors[0].Message;
			} else if (listener.Warnings.Length > 0) {
				string xErrorMsg = listener.Warnings[0].Message;
			}
			return xOK;
		}
		#endregion
		#endregion
		private Guid _tagContextID = Guid.Empty;
		#region Unkown
		private PELMETRADocumentTagContext _tagContext;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PELMETRADocumentTagContext TagContext {
			get { return _tagContext; }
			set { _tagContext = value; }
		}
		private string _caption = "";
		private string _imageKeyName = "";
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid TagContextID {
			get { return _tagContextID; }
			set { _tagContextID = value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int VSplitterPosition { get { return (int)PELMETRASettings.HTSettings["VSPLITTERPOS"]; } set { PELMETRASettings.HTSettings["VSPLITTERPOS"] = value; } }
		/// <summary>
		/// Sections and descriptors must be set up before their lists are passed to the control; a
		/// null context is stored but leaves the control untouched.
		/// </summary>
		protected virtual void SetDocumentTagContext(Guid yTagContextID, PELMETRADocumentTagContext yTagContext) {
			_tagContextID = yTagContextID;
			_tagContext = yTagContext;
			if (_tagContext != null) {
				_tagContext.PELMETRASetupTagSectionsAndDescriptors();
				ctlTagSelection.TagContextID = yTagContextID;
				ctlTagSelection.SetDocumentTaglist(_tagContextID, _tagContext.TagSectionList, _tagContext.TagDescriptorList);
			}
		}
		/// <summary>
		/// The extra setup happens only when CALNETECRunMode is active, so designer-time
		/// construction gets just the base form.
		/// </summary>
		public PELMETRAFormSelectDocumentTag(Guid yTagContextID, PELMETRADocumentTagContext yTagContext, string yCaption, string yImageKeyName)
			: this() {
			if (CALNETECRunMode.Active) {
				_caption = yCaption;
				_imageKeyName = yImageKeyName;
				ctlTagSelection.ShowMergeAsText = true;
				ctlTagSelection.MergeAsText = true;
				ctlTagSelection.HeaderStyle = PELMETRALabelStripDisplayStyle.ImageAndText;
				SetDocumentTagContext(yTagContextID, yTagContext);
			}
		}
		#endregion
		#region Constructors and Destructors
		public PELMETRAFormSelectDocumentTag() {
			InitializeComponent();
			if (CALNETECRunMode.Active) {
				if (ctlTagSelection != null) {
					// Seeds the shared splitter setting with a third of the form width, for
					// example a width of 600 gives 200.
					VSplitterPosition = this.Width / 3;
				}
			}
		}
		#endregion

		protected override bool GetDefaultUseInactiveColor() { return false; }

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			// Uses the values stored by the argument constructor; after the parameterless
			// constructor both are empty strings.
			PELMETRASetCaptionAndIcon(_caption, _imageKeyName);
		}

		/// <summary>
		/// Saves the splitter position on closing so the next instance, which reads it in
		/// OnPELMETRAAfterApplyFormState, restores it.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			base.OnClosing(e);
			if (CALNETECRunMode.Active) {
				if (ctlTagSelection != null) {
					VSplitterPosition = ctlTagSelection.VSplitterPosition;
				}
			}
		}

		protected override void OnPELMETRAAfterApplyFormState() {
			base.OnPELMETRAAfterApplyFormState();
			if (CALNETECRunMode.Active) {
				if (ctlTagSelection != null) {
					ctlTagSelection.VSplitterPosition = VSplitterPosition;
				}
			}
		}
	}
}
