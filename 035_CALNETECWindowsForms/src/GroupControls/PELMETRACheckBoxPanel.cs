#region Using Directives
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.GroupBoxes;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.GroupControls {
	/// <summary>
	/// DisableContent is 0 and is the default.
	/// </summary>
	[Serializable]
	public enum PELMETRACheckContentMethodStyle {
		DisableContent,
		CollapseGroup
	}

	/// <summary>
	/// Expand Methods
	/// </summary>
	[Serializable]
	public enum PELMETRAExpandMethodStyle {
		/// <summary>
		/// Last Size before last collapsing will be restored.
		/// DoAutoSize = false.
		/// </summary>
		RestoreLastExpandedSize,
		/// <summary>
		/// Expands to the Size of DoAutoSizeContent.
		/// DoAutoSize = false.
		/// </summary>
		UseAutoSizeContent,
		/// <summary>
		/// Expands the Group to the Form ClientBounds that Top, Bottom, Left and Right are in deviation to the original top of the Group constant.
		/// </summary>
		ExpandToRestHeight,
		//DoAutoSizeContent (with AutoSize=false) and OnContentChanged (if DoAutoSize=true and AutoSize=true)
		SingleExpand, //Same Strategy when DockStyle is below Top.
		/// <summary>
		/// The members have implicit values by position, so inserting one renumbers every member
		/// after it.
		/// </summary>
		UseDockStyleFill,
		DoNothing
	}

	/// <summary>
	/// Lets code skip reactions while initialization is InProgress.
	/// </summary>
	[Serializable]
	public enum PELMETRAInitializingState {
		Undefined,
		InProgress,
		Finished
	}

	/// <summary>
	/// Static description of a control group. With UseJITContent set, the content is created only
	/// when needed.
	/// </summary>
	public interface IE2KControlGroupDefinition {
		String ClassName { get; }
		String Caption { get; }
		String ImageKeyName { get; }
		String ToolTipText { get; }
		String ToolTipHeader { get; }
		Size PreferredSize { get; }
		Boolean UseJITContent { get; }
	}

	/// <summary>
	/// Full data lifecycle for a data control: clear, read, write, save, and validate, which raises
	/// errors or warnings to a listener.
	/// </summary>
	public interface IE2KDataControlFullImplementation : IE2KErrorProvider, IE2KGUIEventAwareControl {
		bool IsDataChanged { get; }
		PELMETRABaseForm PELMETRAParentForm { get; }
		/// <summary>
		/// PELMETRAAutoValidateDelayMS gives a delay in milliseconds before automatic validation
		/// runs.
		/// </summary>
		PELMETRAAutoValidateMode PELMETRAAutoValidateChanges { get; set; }
		int PELMETRAAutoValidateDelayMS { get; set; }

		/// <summary>
		/// The overloads add an operation name and name-value pairs for the change notification.
		/// </summary>
		void PELMETRASetDataChanged();
		void PELMETRASetDataChanged( string yOperationName );
		void PELMETRASetDataChanged( string yOperationName, params PELMETRANameObjectPair[] yNops );
		void PELMETRASetDataChanged( PELMETRANotificationEventArgs e );
		/// <summary>
		/// Clears the changed flag. Pass true to validate afterwards as well.
		/// </summary>
		void PELMETRAResetDataChanged( bool yCallValidate = false );

		void PELMETRAClearData();
		void PELMETRAReadData();
		void PELMETRAWriteData();
		void PELMETRASaveData();

		/// <summary>
		/// The overload without a listener returns only true or false, while the other also reports
		/// each error to the listener.
		/// </summary>
		bool PELMETRAValidateData();
		void PELMETRARaiseContentValidated( CheckErrorListener yListener );
		bool PELMETRAValidateData( CheckErrorListener yListener );
		/// <summary>
		/// yFormat is a format string and yParams fill it. SetError and SetWarning are the two
		/// fixed-type forms of this method.
		/// </summary>
		void PELMETRASetErrorOrWarning( CheckErrorTyp yTyp, CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams );
		void PELMETRASetError( CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams );
		void PELMETRASetWarning( CheckErrorListener yListener, Control yControl, string yFormat, params string[] yParams );
		void PELMETRAClearErrors();

		bool IsParentFormActive();
	}

}

namespace CALNETEC.Windows.Forms.GroupBoxes {

	/// <summary>
	/// Delegate zur Behandlung von Checkbox-Änderungen.
	/// </summary>
	public delegate void PELMETRACheckChangeEventHandler( object sender, PELMETRACheckChangeEventArgs e );

	/// <summary>
	/// Delegate zur Behandlung von Checkbox-Änderungen.
	/// </summary>
	public delegate void PELMETRACheckChangingEventHandler( object sender, PELMETRACheckChangingEventArgs e );

	/// <summary>
	/// Supplies the caption for a group frame drawn around the control.
	/// </summary>
	public interface IE2KGroupFrameProviderExtendee {
		string GroupFrameCaption { get; }
	}

}
