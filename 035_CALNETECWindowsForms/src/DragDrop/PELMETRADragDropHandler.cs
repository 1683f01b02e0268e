using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ClipBoard;


namespace CALNETEC.Windows.Forms.DragDrop
{
	public class PELMETRADragDropHandler : System.ComponentModel.Component
	{
		#region Declarations...

		/// <summary>
		/// Data format key under which PELMETRAStartDragging stores an initiator object in the
		/// outgoing data when files are downloaded on demand only;
		/// HandleTriggerIE2KDragDropHandlerInitiator reads the object back under the same key on
		/// the drop side.
		/// </summary>
		public const string DATAFORMATNAME_IE2KDragDropHandlerInitiator = "E2KIE2KDragDropHandlerInitiator";

		/// <summary>
		/// Each event has its own key object into the inherited Events list; the keys are instance
		/// fields, so every handler instance keeps its own subscriptions.
		/// </summary>
		private object _eventKeyPELMETRADragDropDownloadFilesOnDemandAfterDrop = new object();
		private object _eventKeyPELMETRADragDropExternalItemsAcceptedData = new object();
		private object _eventKeyPELMETRADragDropGetDraggingHintText = new object();
		private object _eventKeyPELMETRADragDropResetHighLight = new object();
		private object _eventKeyPELMETRADragDropSetHighLight = new object();
		private object _eventKeyPELMETRADragDropStartDragging = new object();
		private object _eventKeyPELMETRADragDropOperationEnded = new object();
		private object _eventKeyPELMETRADragDropHandleExternalDropOrPaste = new object();
		private object _eventKeyPELMETRADragDropHandleDropOrPaste = new object();
		private object _eventKeyPELMETRADragDropAcceptData = new object();
		private object _eventKeyPELMETRADragDropPreserveData = new object();

		/// <summary>
		/// Keys for the native drag, clipboard and effect-notification events, used the same way as
		/// the keys above.
		/// </summary>
		private object _eventKeyDragDropEffectGotKnown = new object();
		private object _eventKeyNativeClipboardCopy = new object();
		private object _eventKeyNativeClipboardPaste = new object();
		private object _eventKeyDragDrop = new object();
		private object _eventKeyDragLeave = new object();
		private object _eventKeyDragEnter = new object();
		private object _eventKeyDragOver = new object();

		/// <summary>
		/// Hint window that is created in both constructors, shown through PELMETRAShowDraggingHint
		/// and released in Dispose.
		/// </summary>
		PELMETRADragDropDraggingHint _dragginHint;

		/// <summary>
		/// Controller that delivers the native DragEnter/DragOver/DragLeave/DragDrop calls for
		/// every control enabled through SetHandleDragDrop; InitializeComponent wires those calls
		/// to the private target handlers.
		/// </summary>
		private NativeDragDropController nativeDragDropController;
		/// <summary>
		/// Container that owns the controller and is disposed together with this handler.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Nesting counter raised around a drag start in the MouseMove handler and lowered in its
		/// finally block; IsDragging reports true while it is above zero.
		/// </summary>
		private int _dragging;
		/// <summary>
		/// Control that started the current drag; set at the start of PELMETRAStartDragging and
		/// cleared in its finally block. The target handlers compare it with their sender so the
		/// highlight can tell a drop onto the source itself from a drop onto another control.
		/// </summary>
		private Control _dragOriginator;
		/// <summary>
		/// Initiators created for on-demand drags; they stay alive until Dispose, which disposes
		/// each of them and empties the list.
		/// </summary>
		private List<PELMETRADragDropHandlerInitiator> _createdInitiators = new List<PELMETRADragDropHandlerInitiator>();

		/// <summary>
		/// Every event below follows the same pattern: handlers are stored under the event's key,
		/// the IsHooked method reports whether any handler is attached, and the Raise method looks
		/// up the combined delegate and calls it only when one exists, so raising with no
		/// subscriber does nothing. This event is raised once per on-demand operation, either after
		/// a clipboard copy or when a drag is dropped outside the application.
		/// </summary>
		[Category("DragDropHandler")]
		public event HandledEventHandler PELMETRADragDropDownloadFilesOnDemandAfterDrop
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropDownloadFilesOnDemandAfterDrop, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropDownloadFilesOnDemandAfterDrop, value); }
		}

		protected bool IsHookedPELMETRADragDropDownloadFilesOnDemandAfterDrop()
		{
			return (Events[_eventKeyPELMETRADragDropDownloadFilesOnDemandAfterDrop] != null);
		}

		private void RaisePELMETRADragDropDownloadFilesOnDemandAfterDrop(object ySender, HandledEventArgs yArgs)
		{
			HandledEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropDownloadFilesOnDemandAfterDrop] as HandledEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised on DragEnter and DragOver when the target's highlight config asks for a dragging
		/// hint; the args start with an empty string, and whatever a handler puts into Selected is
		/// shown as the hint text.
		/// </summary>
		[Category("DragDropHandler")]
		public event PELMETRAStringSelectedEventHandler PELMETRADragDropGetDraggingHintText
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropGetDraggingHintText, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropGetDraggingHintText, value); }
		}

		protected bool IsHookedPELMETRADragDropGetDraggingHintText()
		{
			return (Events[_eventKeyPELMETRADragDropGetDraggingHintText] != null);
		}

		private void RaisePELMETRADragDropGetDraggingHintText(object ySender, PELMETRAStringSelectedEventArgs yArgs)
		{
			PELMETRAStringSelectedEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropGetDraggingHintText] as PELMETRAStringSelectedEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised on DragEnter, DragOver and DragDrop; the first flag of the args is true when the
		/// target control is the same control that started the drag.
		/// </summary>
		[Category("DragDropHandler")]
		public event PELMETRADragDropHighLightDataEventHandler PELMETRADragDropSetHighLight
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropSetHighLight, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropSetHighLight, value); }
		}

		protected bool IsHookedPELMETRADragDropSetHighLight()
		{
			return (Events[_eventKeyPELMETRADragDropSetHighLight] != null);
		}

		private void RaisePELMETRADragDropSetHighLight(object ySender, PELMETRADragDropHighLightDataEventArgs yArgs)
		{
			PELMETRADragDropHighLightDataEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropSetHighLight] as PELMETRADragDropHighLightDataEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised when the cursor leaves a target that is not itself the drag source, after a drop
		/// (with a flag telling whether something was dropped), and in the finally block of
		/// PELMETRAStartDragging.
		/// </summary>
		[Category("DragDropHandler")]
		public event PELMETRADragDropHighLightDataEventHandler PELMETRADragDropResetHighLight
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropResetHighLight, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropResetHighLight, value); }
		}

		protected bool IsHookedPELMETRADragDropResetHighLight()
		{
			return (Events[_eventKeyPELMETRADragDropResetHighLight] != null);
		}

		private void RaisePELMETRADragDropResetHighLight(object ySender, PELMETRADragDropHighLightDataEventArgs yArgs)
		{
			PELMETRADragDropHighLightDataEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropResetHighLight] as PELMETRADragDropHighLightDataEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised before any data is collected; a handler that sets Handled takes over the drag,
		/// and PELMETRAStartDragging then skips PreserveData and DoDragDrop but still clears the
		/// descriptor's IsDragging flag and the originator.
		/// </summary>
		[Category("DragDropHandler")]
		public event HandledEventHandler PELMETRADragDropStartDragging
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropStartDragging, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropStartDragging, value); }
		}

		protected bool IsHookedPELMETRADragDropStartDragging()
		{
			return (Events[_eventKeyPELMETRADragDropStartDragging] != null);
		}

		private void RaisePELMETRADragDropStartDragging(object ySender, HandledEventArgs yArgs)
		{
			HandledEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropStartDragging] as HandledEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// The four native drag events are raised before the built-in handling of each step; when a
		/// subscriber sets Handled, the handler skips its own data checks for that step.
		/// </summary>
		[Category("DragDropHandler")]
		public event NativeDragDropEventHandler NativeDragOver
		{
			add { Events.AddHandler(_eventKeyDragOver, value); }
			remove { Events.RemoveHandler(_eventKeyDragOver, value); }
		}

		protected bool IsHookedDragOver()
		{
			return (Events[_eventKeyDragOver] != null);
		}

		private void RaiseDragOver(object ySender, NativeDragDropEventArgs yArgs)
		{
			NativeDragDropEventHandler eventDelegate = Events[_eventKeyDragOver] as NativeDragDropEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		[Category("DragDropHandler")]
		public event NativeDragDropEventHandler NativeDragEnter
		{
			add { Events.AddHandler(_eventKeyDragEnter, value); }
			remove { Events.RemoveHandler(_eventKeyDragEnter, value); }
		}

		protected bool IsHookedDragEnter()
		{
			return (Events[_eventKeyDragEnter] != null);
		}

		private void RaiseDragEnter(object ySender, NativeDragDropEventArgs yArgs)
		{
			NativeDragDropEventHandler eventDelegate = Events[_eventKeyDragEnter] as NativeDragDropEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		[Category("DragDropHandler")]
		public event NativeDragDropEventHandler NativeDragLeave
		{
			add { Events.AddHandler(_eventKeyDragLeave, value); }
			remove { Events.RemoveHandler(_eventKeyDragLeave, value); }
		}

		protected bool IsHookedDragLeave()
		{
			return (Events[_eventKeyDragLeave] != null);
		}

		private void RaiseDragLeave(object ySender, NativeDragDropEventArgs yArgs)
		{
			NativeDragDropEventHandler eventDelegate = Events[_eventKeyDragLeave] as NativeDragDropEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// On a drop, a subscriber that sets Handled also decides the dropped flag passed to the
		/// highlight reset, because that flag is first taken from Handled.
		/// </summary>
		[Category("DragDropHandler")]
		public event NativeDragDropEventHandler NativeDragDrop
		{
			add { Events.AddHandler(_eventKeyDragDrop, value); }
			remove { Events.RemoveHandler(_eventKeyDragDrop, value); }
		}

		protected bool IsHookedDragDrop()
		{
			return (Events[_eventKeyDragDrop] != null);
		}

		private void RaiseDragDrop(object ySender, NativeDragDropEventArgs yArgs)
		{
			NativeDragDropEventHandler eventDelegate = Events[_eventKeyDragDrop] as NativeDragDropEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised by PELMETRADoClipboardPaste with the current clipboard data object; setting
		/// Handled skips both the handler's own-data paste and the file/Outlook-item paste.
		/// PELMETRACanClipboardPaste does not raise it.
		/// </summary>
		[Category("DragDropHandler")]
		public event NativeClipboardDataObjectEventHandler NativeClipboardPaste
		{
			add { Events.AddHandler(_eventKeyNativeClipboardPaste, value); }
			remove { Events.RemoveHandler(_eventKeyNativeClipboardPaste, value); }
		}

		protected bool IsHookedNativeClipboardPaste()
		{
			return (Events[_eventKeyNativeClipboardPaste] != null);
		}

		private void RaiseNativeClipboardPaste(object ySender, NativeClipboardDataObjectEventArgs yArgs)
		{
			NativeClipboardDataObjectEventHandler eventDelegate = Events[_eventKeyNativeClipboardPaste] as NativeClipboardDataObjectEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised by PELMETRADoClipboardCopy with a new empty DataObject; setting Handled stops the
		/// handler from asking PreserveData and writing the clipboard.
		/// </summary>
		[Category("DragDropHandler")]
		public event NativeClipboardDataObjectEventHandler NativeClipboardCopy
		{
			add { Events.AddHandler(_eventKeyNativeClipboardCopy, value); }
			remove { Events.RemoveHandler(_eventKeyNativeClipboardCopy, value); }
		}

		protected bool IsHookedNativeClipboardCopy()
		{
			return (Events[_eventKeyNativeClipboardCopy] != null);
		}

		private void RaiseNativeClipboardCopy(object ySender, NativeClipboardDataObjectEventArgs yArgs)
		{
			NativeClipboardDataObjectEventHandler eventDelegate = Events[_eventKeyNativeClipboardCopy] as NativeClipboardDataObjectEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised at the end of DragEnter and DragOver, and during DragDrop once the effect is set,
		/// so subscribers see the effect the handler settled on for that step.
		/// </summary>
		[Category("DragDropHandler")]
		public event NativeDragDropEventHandler DragDropEffectGotKnown
		{
			add { Events.AddHandler(_eventKeyDragDropEffectGotKnown, value); }
			remove { Events.RemoveHandler(_eventKeyDragDropEffectGotKnown, value); }
		}

		protected bool IsHookedDragDropEffectGotKnown()
		{
			return (Events[_eventKeyDragDropEffectGotKnown] != null);
		}

		private void RaiseDragDropEffectGotKnown(object ySender, NativeDragDropEventArgs yArgs)
		{
			NativeDragDropEventHandler eventDelegate = Events[_eventKeyDragDropEffectGotKnown] as NativeDragDropEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Asked on the source side by drags and clipboard copies to fill in the items and allowed
		/// effects; nothing is dragged or copied when the args end up with no items or with no
		/// allowed effect.
		/// </summary>
		[Category("PELMETRADragDropHandler")]
		public event PELMETRADragDropPreserveDataEventHandler PELMETRADragDropPreserveData
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropPreserveData, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropPreserveData, value); }
		}

		protected bool IsHookedPELMETRADragDropPreserveData()
		{
			return (Events[_eventKeyPELMETRADragDropPreserveData] != null);
		}

		private void RaisePELMETRADragDropPreserveData(object ySender, PELMETRADragDropPreserveDataEventArgs yArgs)
		{
			PELMETRADragDropPreserveDataEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropPreserveData] as PELMETRADragDropPreserveDataEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Asked on the target side for each drag step and paste that carries the handler's own
		/// data; subscribers state per type name what they allow, and the handler then computes the
		/// Effective value of each entry.
		/// </summary>
		[Category("PELMETRADragDropHandler")]
		public event PELMETRADragDropAcceptDataEventHandler PELMETRADragDropAcceptData
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropAcceptData, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropAcceptData, value); }
		}

		protected bool IsHookedPELMETRADragDropAcceptData()
		{
			return (Events[_eventKeyPELMETRADragDropAcceptData] != null);
		}

		private void RaisePELMETRADragDropAcceptData(object ySender, PELMETRADragDropAcceptDataEventArgs yArgs)
		{
			PELMETRADragDropAcceptDataEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropAcceptData] as PELMETRADragDropAcceptDataEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Asked on DragEnter and DragOver when files or Outlook items arrive and the control
		/// accepts them; the returned AcceptedEffects are ANDed into the current effect, so a
		/// subscriber that accepts nothing turns the effect to None.
		/// </summary>
		[Category("PELMETRADragDropHandler")]
		public event PELMETRADragDropExternalItemsAcceptedDropEventHandler PELMETRADragDropExternalItemsAcceptedData
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropExternalItemsAcceptedData, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropExternalItemsAcceptedData, value); }
		}

		protected bool IsHookedPELMETRADragDropExternalItemsAcceptedData()
		{
			return (Events[_eventKeyPELMETRADragDropExternalItemsAcceptedData] != null);
		}

		private void RaisePELMETRADragDropExternalItemsAcceptedData(object ySender, PELMETRADragDropExternalItemsAcceptedDropEventArgs yArgs)
		{
			PELMETRADragDropExternalItemsAcceptedDropEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropExternalItemsAcceptedData] as PELMETRADragDropExternalItemsAcceptedDropEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Performs the drop or paste of the handler's own data; a ResultEffect other than None
		/// counts as dropped, and Handled or Cancel marks the native operation as handled.
		/// </summary>
		[Category("PELMETRADragDropHandler")]
		public event PELMETRADragDropHandleDropOrPasteEventHandler PELMETRADragDropHandleDropOrPaste
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropHandleDropOrPaste, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropHandleDropOrPaste, value); }
		}

		protected bool IsHookedPELMETRADragDropHandleDropOrPaste()
		{
			return (Events[_eventKeyPELMETRADragDropHandleDropOrPaste] != null);
		}

		private void RaisePELMETRADragDropHandleDropOrPaste(object ySender, PELMETRADragDropHandleDropOrPasteEventArgs yArgs)
		{
			PELMETRADragDropHandleDropOrPasteEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropHandleDropOrPaste] as PELMETRADragDropHandleDropOrPasteEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Performs the drop or paste of external files or Outlook items; on drop, a ResultEffect
		/// other than None counts as dropped. On paste it is raised even when no acceptable item
		/// was found, in which case the item list stays empty.
		/// </summary>
		[Category("PELMETRADragDropHandler")]
		public event PELMETRADragDropHandleExternalDropOrPasteEventHandler PELMETRADragDropHandleExternalDropOrPaste
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropHandleExternalDropOrPaste, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropHandleExternalDropOrPaste, value); }
		}

		protected bool IsHookedPELMETRADragDropHandleExternalDropOrPaste()
		{
			return (Events[_eventKeyPELMETRADragDropHandleExternalDropOrPaste] != null);
		}

		private void RaisePELMETRADragDropHandleExternalDropOrPaste(object ySender, PELMETRADragDropHandleExternalDropOrPasteEventArgs yArgs)
		{
			PELMETRADragDropHandleExternalDropOrPasteEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropHandleExternalDropOrPaste] as PELMETRADragDropHandleExternalDropOrPasteEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Raised from the finally block of PELMETRAStartDragging with the data of the preserve
		/// args, so it fires even when no data was produced or DoDragDrop threw.
		/// </summary>
		[Category("PELMETRADragDropHandler")]
		public event PELMETRADragDropAcceptDataEventHandler PELMETRADragDropOperationEnded
		{
			add { Events.AddHandler(_eventKeyPELMETRADragDropOperationEnded, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRADragDropOperationEnded, value); }
		}

		protected bool IsHookedPELMETRADragDropOperationEnded()
		{
			return (Events[_eventKeyPELMETRADragDropOperationEnded] != null);
		}

		private void RaisePELMETRADragDropOperationEnded(object ySender, PELMETRADragDropAcceptDataEventArgs yArgs)
		{
			PELMETRADragDropAcceptDataEventHandler eventDelegate = Events[_eventKeyPELMETRADragDropOperationEnded] as PELMETRADragDropAcceptDataEventHandler;
			if (eventDelegate != null)
			{
				eventDelegate(ySender, yArgs);
			}
		}

		/// <summary>
		/// Drop-side entry point: if the dropped data carries an initiator under the format key, it
		/// is asked to start the on-demand download. Every exception is swallowed here, including
		/// one from a null data object or a failing initiator, so the drop itself continues.
		/// </summary>
		public static void HandleTriggerIE2KDragDropHandlerInitiator(IDataObject yDataObject)
		{
			try
			{
				IE2KDragDropHandlerInitiator initiator = yDataObject.GetData(DATAFORMATNAME_IE2KDragDropHandlerInitiator) as IE2KDragDropHandlerInitiator;
				if (initiator != null)
				{
					initiator.InitiatePELMETRADragDropDownloadFilesOnDemandAfterDrop();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The returned handler adds itself to the given container, so disposing the container also
		/// disposes the handler.
		/// </summary>
		public static PELMETRADragDropHandler CreateHandlerAndDontForgetToDispose(IContainer container)
		{
			return new PELMETRADragDropHandler(container);
		}

		#endregion

		#region Events...

		/// <summary>
		/// Map from each known control to its descriptor; the mouse, feedback and query handlers
		/// act only on controls that are keys here.
		/// </summary>
		private HashtableEx<Control, ControlDescriptor> _htxControls = new HashtableEx<Control, ControlDescriptor>();

		/// <summary>
		/// Per-control state made of two parts: capability flags that read and write straight
		/// through to the wrapped config, and transient mouse and drag state that the handlers
		/// update while an operation runs.
		/// </summary>
		[Serializable]
		public class ControlDescriptor
		{
			/// <summary>
			/// Replaced by the constructor that takes a config; because the capability properties
			/// write through to this object, one config shared by several descriptors changes for
			/// all of them together.
			/// </summary>
			private PELMETRADragDropConfig _config = new PELMETRADragDropConfig();

			private bool _isDragging;
			private bool _isClipboard;
			private bool _isDraggingAsTarget;
			/// <summary>
			/// Start point of a possible drag; Empty means no start point has been recorded yet.
			/// </summary>
			private Point _lastMousePosition = System.Drawing.Point.Empty;
			/// <summary>
			/// True while the left button is considered held since a recorded MouseDown; MouseMove
			/// only checks the drag distance while it is set.
			/// </summary>
			private bool _leftButtonStatus;
			/// <summary>
			/// Set when DoDragDrop returned None; MouseMove then ignores all moves until the next
			/// MouseDown or MouseUp clears the flag.
			/// </summary>
			private bool _dragAborted;
			/// <summary>
			/// The last effect, last action and control under the cursor are recorded only for
			/// on-demand drags, by GiveFeedback and QueryContinueDrag.
			/// </summary>
			private DragDropEffects _feedbackLastEffect;
			private DragAction _feedbackLastAction;
			private Control _feedbackOverControl;
			/// <summary>
			/// Guards the on-demand download event so it fires at most once between two resets done
			/// by PELMETRAStartDragging.
			/// </summary>
			private bool _downloadOnDemandTriggered;

			public ControlDescriptor(PELMETRADragDropConfig yConfig)
			{
				_config = yConfig;
			}

			public ControlDescriptor()
			{
			}

			public bool CanStartDragDrop { get { return _config.CanStartDragDrop; } set { _config.CanStartDragDrop = value; } }
			public bool HandleDragDrop { get { return _config.HandleDragDrop; } set { _config.HandleDragDrop = value; } }
			public bool CanCopyClipboard { get { return _config.CanCopyClipboard; } set { _config.CanCopyClipboard = value; } }
			public bool HandleClipboard { get { return _config.HandleClipboard; } set { _config.HandleClipboard = value; } }
			public bool HandleModifierKeys { get { return _config.HandleModifierKeys; } set { _config.HandleModifierKeys = value; } }
			public bool AcceptOutlookItems { get { return _config.AcceptOutlookItems; } set { _config.AcceptOutlookItems = value; } }
			public bool AcceptFiles { get { return _config.AcceptFiles; } set { _config.AcceptFiles = value; } }
			public bool DownloadFilesOnDemandOnly { get { return _config.DownloadFilesOnDemandOnly; } set { _config.DownloadFilesOnDemandOnly = value; } }
			public PELMETRADragDropConfig.PELMETRAHighLightConfig Highlight { get { return _config.Highlight; } }

			public bool IsDragging { get { return _isDragging; } set { _isDragging = value; } }
			public bool IsDraggingAsTarget { get { return _isDraggingAsTarget; } set { _isDraggingAsTarget = value; } }
			public Point LastMousePosition { get { return _lastMousePosition; } set { _lastMousePosition = value; } }
			public bool LeftButtonStatus { get { return _leftButtonStatus; } set { _leftButtonStatus = value; } }
			public bool IsClipboard { get { return _isClipboard; } set { _isClipboard = value; } }
			public bool DragAborted { get { return _dragAborted; } set { _dragAborted = value; } }
			public DragDropEffects FeedbackLastEffect { get { return _feedbackLastEffect; } set { _feedbackLastEffect = value; } }
			public DragAction FeedbackLastAction { get { return _feedbackLastAction; } set { _feedbackLastAction = value; } }
			/// <summary>
			/// True when no Windows Forms control of this process was found under the cursor,
			/// because Control.FromChildHandle yields null for windows of other applications.
			/// </summary>
			public bool FeedbackOverOtherApplication { get { return _feedbackOverControl == null; } }
			public Control FeedbackOverControl { get { return _feedbackOverControl; } set { _feedbackOverControl = value; } }
			public bool DownloadOnDemandTriggered { get { return _downloadOnDemandTriggered; } set { _downloadOnDemandTriggered = value; } }
		}

		/// <summary>
		/// Never returns null: an unknown control gets a default descriptor, which is stored in the
		/// map. Because the control is then a key, a later PELMETRAAddControl for it returns early
		/// without hooking its mouse events.
		/// </summary>
		internal ControlDescriptor GetControlDescriptor(Control yControl)
		{
			ControlDescriptor descr = _htxControls[yControl];
			if (descr == null)
			{
				descr = new ControlDescriptor();
				_htxControls[yControl] = descr;
			}
			return descr;
		}

		/// <summary>
		/// Gates the drag start in MouseMove, PELMETRAStartDragging and PELMETRADoClipboardCopy.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		public bool StartDragEnabled
		{
			get { return _startDragEnabled; }
			set { _startDragEnabled = value; }
		}
		private bool _startDragEnabled = true;

		/// <summary>
		/// Gates all four native target handlers as well as PELMETRACanClipboardPaste and
		/// PELMETRADoClipboardPaste.
		/// </summary>
		[Browsable(true)]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(true)]
		public bool HandleDropEnabled
		{
			get { return _handleDropEnabled; }
			set { _handleDropEnabled = value; }
		}
		private bool _handleDropEnabled = true;

		#endregion

		/// <summary>
		/// Nur für die interne verwendung (S. CreateHandlerAndDontForgetToDispose)
		/// </summary>
		/// <param name="container"></param>
		internal PELMETRADragDropHandler(IContainer container)
		{
			// The handler joins the container before anything else, so the container disposes it
			// together with its other components.
			container.Add(this);
			InitializeComponent();
			this._dragginHint = new PELMETRADragDropDraggingHint(this);
		}

		/// <summary>
		/// Nur für die interne verwendung (S. CreateHandlerAndDontForgetToDispose)
		/// </summary>
		internal PELMETRADragDropHandler()
		{
			// A handler built this way belongs to no container, so its creator has to dispose it.
			InitializeComponent();
			this._dragginHint = new PELMETRADragDropDraggingHint(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Order matters: the hint goes first, then every control is unlinked so that no event
			// of a control still points at this handler, and only after that are the controller's
			// container and the event list disposed.
			if (disposing)
			{
				if (this._dragginHint != null)
				{
					this._dragginHint.Dispose();
					this._dragginHint = null;
				}

				// The loop runs over a copy of the keys because EntlinkeControl removes entries
				// from the map while it is being iterated.
				foreach (Control aControl in new List<Control>(this._htxControls.Keys))
				{
					EntlinkeControl(aControl);
				}

				if (components != null)
				{
					components.Dispose();
				}
				this.Events.Dispose();
			}
			// This block lies outside the disposing check, so the initiators are also disposed on
			// a call with disposing set to false; a failing Dispose of one initiator does not stop
			// the others.
			if (this._createdInitiators != null && this._createdInitiators.Count > 0)
			{
				foreach (PELMETRADragDropHandlerInitiator initiator in this._createdInitiators)
				{
					try
					{
						initiator.Dispose();
					}
					catch
					{
					}
				}
				this._createdInitiators.Clear();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Wird vom Systemfunktion zur Initialisierung von benötigten Variabeln benötigt.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			nativeDragDropController = new NativeDragDropController(components);
			nativeDragDropController.DragEnter += new NativeDragDropEventHandler(nativeDragDropController_DragEnter);
			nativeDragDropController.DragOver += new NativeDragDropEventHandler(nativeDragDropController_DragOver);
			nativeDragDropController.DragLeave += new NativeDragDropEventHandler(nativeDragDropController_DragLeave);
			nativeDragDropController.DragDrop += new NativeDragDropEventHandler(nativeDragDropController_DragDrop);
		}

		#endregion

		/// <summary>
		/// Each virtual On method only forwards to its Raise method, so a derived class can
		/// override it to act before or instead of the subscribers.
		/// </summary>
		protected virtual void OnPELMETRADragDropPreserveData(object ySender, PELMETRADragDropPreserveDataEventArgs e)
		{
			RaisePELMETRADragDropPreserveData(ySender, e);
		}

		protected virtual void OnPELMETRADragDropAcceptData(object ySender, PELMETRADragDropAcceptDataEventArgs e)
		{
			RaisePELMETRADragDropAcceptData(ySender, e);
		}

		protected virtual void OnPELMETRADragDropExternalItemsAcceptData(object ySender, PELMETRADragDropExternalItemsAcceptedDropEventArgs e)
		{
			RaisePELMETRADragDropExternalItemsAcceptedData(ySender, e);
		}

		protected virtual void OnPELMETRADragDropHandleDropOrPasteData(object ySender, PELMETRADragDropHandleDropOrPasteEventArgs e)
		{
			RaisePELMETRADragDropHandleDropOrPaste(ySender, e);
		}

		protected virtual void OnPELMETRADragDropHandleExternalDropOrPasteData(object ySender, PELMETRADragDropHandleExternalDropOrPasteEventArgs e)
		{
			RaisePELMETRADragDropHandleExternalDropOrPaste(ySender, e);
		}

		protected virtual void OnPELMETRADragDropDownloadFilesOnDemandAfterDrop(object ySender, HandledEventArgs e)
		{
			RaisePELMETRADragDropDownloadFilesOnDemandAfterDrop(ySender, e);
		}

		protected virtual void OnPELMETRADragDropOperationEnded(object ySender, PELMETRADragDropAcceptDataEventArgs e)
		{
			RaisePELMETRADragDropOperationEnded(ySender, e);
		}

		protected virtual void OnNativeDragOver(object ySender, NativeDragDropEventArgs e)
		{
			RaiseDragOver(ySender, e);
		}

		protected virtual void OnNativeDragEnter(object ySender, NativeDragDropEventArgs e)
		{
			RaiseDragEnter(ySender, e);
		}

		protected virtual void OnNativeDragLeave(object ySender, NativeDragDropEventArgs e)
		{
			RaiseDragLeave(ySender, e);
		}

		protected virtual void OnNativeDragDrop(object ySender, NativeDragDropEventArgs e)
		{
			RaiseDragDrop(ySender, e);
		}

		protected virtual void OnPELMETRADragDropStartDragging(object ySender, HandledEventArgs e)
		{
			RaisePELMETRADragDropStartDragging(ySender, e);
		}

		/// <summary>
		/// Unlike the other On methods, the clipboard copy and paste methods are public, so outside
		/// code can raise these two events directly.
		/// </summary>
		public virtual void OnNativeClipboardCopy(object ySender, NativeClipboardDataObjectEventArgs e)
		{
			RaiseNativeClipboardCopy(ySender, e);
		}

		public virtual void OnNativeClipboardPaste(object ySender, NativeClipboardDataObjectEventArgs e)
		{
			RaiseNativeClipboardPaste(ySender, e);
		}

		protected virtual void OnDragDropEffectGotKnown(object ySender, NativeDragDropEventArgs e)
		{
			RaiseDragDropEffectGotKnown(ySender, e);
		}

		/// <summary>
		/// Unlinks the control; for a control that is not linked this does nothing.
		/// </summary>
		public void PELMETRARemoveControl(Control yControl)
		{
			EntlinkeControl(yControl);
		}

		public void PELMETRAAddControl(Control yControl)
		{
			// Links the control with every capability off, so the mouse handlers are hooked but
			// nothing happens until flags are set on the descriptor returned by the indexer.
			PELMETRAAddControl(yControl, false, false, false, false, false, false);
		}
		public void PELMETRAAddControl(Control yControl, PELMETRADragDropConfig yDDConfig)
		{
			// The descriptor wraps the given config itself, so later changes to that config object
			// affect this control.
			ControlDescriptor descr = new ControlDescriptor(yDDConfig);
			VerlinkeControl(yControl, descr);
		}

		public void PELMETRAAddControl(Control yControl,
			bool yCanStartDragDrop, bool yCanCopyClipboard, 
			bool yHandleDragDrop, bool yHandleClipboard, 
			bool yAcceptOutlookItems, bool yAcceptFiles)
		{
			// HandleModifierKeys and DownloadFilesOnDemandOnly keep whatever value a new config
			// starts with, since these parameters do not cover them.
			ControlDescriptor descr = new ControlDescriptor();
			descr.CanStartDragDrop = yCanStartDragDrop;
			descr.CanCopyClipboard = yCanCopyClipboard;
			descr.HandleDragDrop = yHandleDragDrop;
			descr.HandleClipboard = yHandleClipboard;
			descr.AcceptOutlookItems = yAcceptOutlookItems;
			descr.AcceptFiles = yAcceptFiles;
			VerlinkeControl(yControl, descr);
		}

		public ControlDescriptor this[Control yControl]
		{
			// Passes null as the second argument of the lookup; unlike GetControlDescriptor, this
			// indexer adds no entry for an unknown control.
			get { return _htxControls[yControl, null]; }
		}

		public bool IsDragging
		{
			// True only while MouseMove is inside its drag-start block, which includes the whole
			// blocking DoDragDrop call of PELMETRAStartDragging.
			get { return (this._dragging > 0); }
		}

		public void PELMETRAShowDraggingHint(Control yControl, string yText)
		{
			// DragDrop and DragLeave call this with an empty text to clear the hint.
			this._dragginHint.ShowDraggingHint(yControl, yText);
		}

		/// <summary>
		/// Performs the same acceptance checks as PELMETRADoClipboardPaste without raising the
		/// HandleDropOrPaste events, so it can be used to enable a paste command.
		/// </summary>
		public bool PELMETRACanClipboardPaste(Control yControl)
		{
			// Besides answering the question, the method sets IsClipboard on the descriptor,
			// stores a default descriptor for an unknown control and raises AcceptData; it does
			// not raise NativeClipboardPaste or either HandleDropOrPaste event.
			bool result = false;
			if (!this._handleDropEnabled)
			{
				return false;
			}

			ControlDescriptor descriptor = GetControlDescriptor(yControl);
			descriptor.IsClipboard = true;

			if (!descriptor.HandleClipboard)
			{
				return false;
			}

			try
			{
				NativeClipboardDataObjectEventArgs clipboardPasteArgs = new NativeClipboardDataObjectEventArgs();

				// The clipboard data object is fetched only when either format is present, yet the
				// inner test demands both formats before AcceptData is asked.
				if (PELMETRAClipBoard.ContainsData("PELMETRADragDropDataObject") || PELMETRAClipBoard.ContainsData("PELMETRADragDropDataObjectDescriptor"))
				{
					clipboardPasteArgs.DataObject = PELMETRAClipBoard.GetDataObject();
					if (clipboardPasteArgs.DataObject != null)
					{
						if (clipboardPasteArgs.DataObject.PELMETRAGetDataPresent("PELMETRADragDropDataObject") && (clipboardPasteArgs.DataObject.PELMETRAGetDataPresent("PELMETRADragDropDataObjectDescriptor")))
						{
							PELMETRADragDropAcceptDataEventArgs acceptDataArgs = new PELMETRADragDropAcceptDataEventArgs(clipboardPasteArgs.DataObject, true);
							OnPELMETRADragDropAcceptData(yControl, acceptDataArgs);

							DragDropEffects resultEffect = DragDropEffects.None;
							// A paste can only copy, so each entry's Effective value is its
							// Allowed value masked to Copy. For example, Allowed Copy|Move gives
							// Copy and counts, while Allowed Move alone gives None and does not.
							foreach (string aName in acceptDataArgs.PELMETRADataObjectDesciptor.TypeNames)
							{
								PELMETRADragDropTypeNamedEffects effects = acceptDataArgs[aName];
								if (effects != null)
								{
									effects.Effective = effects.Allowed & DragDropEffects.Copy;
									resultEffect = resultEffect | effects.Effective;
								}
							}
							if (resultEffect != DragDropEffects.None)
							{
								result = true;
								return result;
							}
						}
					}
				}

				// Ausserhalb unseres DragDrop-Zusammenhangs .... prüfen auf Files und OutlookItems....
				if (!clipboardPasteArgs.Handled)
				{
					// Files and Outlook items from outside are checked only if the control accepts
					// at least one of the two kinds.
					if (descriptor.AcceptFiles || descriptor.AcceptOutlookItems)
					{
						PELMETRADragDropOrPasteItemSource src = PELMETRADragDropOrPasteItemSource.Undefiniert;
						NativeDragDropDataObjectWrapper dataWrapper = new NativeDragDropDataObjectWrapper(PELMETRAClipBoard.GetDataObject());
						// Files are checked before Outlook items, and a file check fails whenever
						// Outlook items are present, so mixed content can only qualify as Outlook
						// items.
						if (this.IsFileDragDrop(dataWrapper) && descriptor.AcceptFiles)
						{
							src = PELMETRADragDropOrPasteItemSource.SimpleFile;
						}
						else if (this.IsOutlookItemDragDrop(dataWrapper) && descriptor.AcceptOutlookItems)
						{
							src = PELMETRADragDropOrPasteItemSource.OutlookItem;
						}
						new PELMETRADragDropHandleExternalDropOrPasteEventArgs(true);

						if (src != PELMETRADragDropOrPasteItemSource.Undefiniert)
						{
							result = true;
							return result;
						}
					}
				}

			}
			catch (Exception ex)
			{
				// Any exception is logged and the method returns false.
				DebugLogE.WriteLine("{0}", new ExceptionInfo(ex));
			}
			return result;
		}

		public void PELMETRAStartDragging(Control yControl)
		{
			// Both the handler-wide switch and the control's CanStartDragDrop flag must allow the
			// drag; otherwise the method returns without raising any event.
			if (!this._startDragEnabled)
			{
				return;
			}

			ControlDescriptor descriptor = GetControlDescriptor(yControl);
			if (!descriptor.CanStartDragDrop)
			{
				return;
			}

			// The originator and IsDragging are set before StartDragging is raised, so subscribers
			// and the target handlers already see this control as the source.
			this._dragOriginator = yControl;
			descriptor.IsDragging = true;
			HandledEventArgs e = new HandledEventArgs();
			OnPELMETRADragDropStartDragging(yControl, e);
			if (!e.Handled)
			{
				PELMETRADragDropPreserveDataEventArgs preserveDataArgs = new PELMETRADragDropPreserveDataEventArgs(false);
				try
				{
					OnPELMETRADragDropPreserveData(yControl, preserveDataArgs);

					DragDropEffects resultEffect = DragDropEffects.None;
					// Without items or without any allowed effect, no DoDragDrop happens, but the
					// finally block still raises OperationEnded and resets the highlight.
					if (preserveDataArgs.HasItems && (preserveDataArgs.AllowedEffects != DragDropEffects.None))
					{
						if (descriptor.DownloadFilesOnDemandOnly)
						{
							// For on-demand drags, an initiator is stored in the data object so
							// that a drop inside this application can trigger the download through
							// HandleTriggerIE2KDragDropHandlerInitiator. The trigger flag is
							// cleared here so that QueryContinueDrag can fire the download once
							// during the drag.
							PELMETRADragDropHandlerInitiator initiator = new PELMETRADragDropHandlerInitiator(this, yControl);
							_createdInitiators.Add(initiator);
							preserveDataArgs.Data.NativeDataObject.SetData(DATAFORMATNAME_IE2KDragDropHandlerInitiator, initiator);
							descriptor.DownloadOnDemandTriggered = false;
						}

						// DoDragDrop blocks until the drop or cancel, and the target handlers of
						// this same handler may run during the call.
						resultEffect = yControl.DoDragDrop(preserveDataArgs.Data.NativeDataObject, preserveDataArgs.Data.AllowedEffects);
						// A drag that ended with None leaves the descriptor aborted, so MouseMove
						// does not start another drag while the button is still held.
						descriptor.DragAborted = (resultEffect == DragDropEffects.None);

						foreach (string aName in preserveDataArgs.Data.PELMETRADataObjectDesciptor.TypeNames)
						{
							PELMETRADragDropTypeNamedEffects effects = preserveDataArgs.Data[aName];
							if (effects != null)
							{
								// Each type keeps only the part of its allowed effects that the
								// drop actually used; for example, Allowed Copy|Move with a Move
								// result gives Move, and with a Copy result gives Copy.
								effects.Effective = effects.Allowed & resultEffect;
							}
						}

						descriptor.DownloadOnDemandTriggered = false;
					}
				}
				finally
				{
					// Runs even when PreserveData or DoDragDrop throws, so IsDragging, the
					// highlight and the originator are always reset.
					OnPELMETRADragDropOperationEnded(yControl, preserveDataArgs.Data);
					descriptor.IsDragging = false;
					// The flag is true whenever an originator is still recorded at this point.
					RaisePELMETRADragDropResetHighLight(yControl, new PELMETRADragDropHighLightDataEventArgs((_dragOriginator != null), false));
					_dragOriginator = null;
				}
			}
		}

		/// <summary>
		/// Builds copy-only data from the given objects and puts it on the clipboard without
		/// raising any event and without checking descriptors or StartDragEnabled; the clipboard is
		/// left unchanged when no item results.
		/// </summary>
		public void PELMETRASetClipboardCopyObjects(params object[] yObjects)
		{
			PELMETRADragDropPreserveDataEventArgs preserveDataArgs = new PELMETRADragDropPreserveDataEventArgs(true);
			preserveDataArgs.AddItem(DragDropEffects.Copy, DragDropEffects.Copy, yObjects);
			if (preserveDataArgs.HasItems && (preserveDataArgs.AllowedEffects != DragDropEffects.None))
			{
				PELMETRAClipBoard.SetDataObject(preserveDataArgs.Data.NativeDataObject);
			}
		}

		public void PELMETRADoClipboardCopy(Control yControl)
		{
			// Copying counts as starting an operation, so it is disabled together with dragging by
			// StartDragEnabled.
			if (!this._startDragEnabled)
			{
				return;
			}

			ControlDescriptor descriptor = GetControlDescriptor(yControl);
			descriptor.IsClipboard = true;

			if (descriptor.CanCopyClipboard)
			{
				// The native copy event comes first, with an empty DataObject; only when no
				// subscriber handled it does the handler ask PreserveData for its own data.
				NativeClipboardDataObjectEventArgs clipboardCopyArgs = new NativeClipboardDataObjectEventArgs(new DataObject());
				OnNativeClipboardCopy(yControl, clipboardCopyArgs);
				if (!clipboardCopyArgs.Handled)
				{
					PELMETRADragDropPreserveDataEventArgs preserveDataArgs = new PELMETRADragDropPreserveDataEventArgs(true);
					OnPELMETRADragDropPreserveData(yControl, preserveDataArgs);
					if (preserveDataArgs.HasItems && (preserveDataArgs.AllowedEffects != DragDropEffects.None))
					{
						PELMETRAClipBoard.SetDataObject(preserveDataArgs.Data.NativeDataObject);
						// For on-demand data, the download event is raised right after the
						// clipboard is written, whereas a drag waits for a drop outside the
						// application.
						if (descriptor.DownloadFilesOnDemandOnly)
						{
							HandledEventArgs e = new HandledEventArgs();
							OnPELMETRADragDropDownloadFilesOnDemandAfterDrop(yControl, e);
						}
					}
				}
			}
		}

		public void PELMETRADoClipboardPaste(Control yControl)
		{
			if (!this._handleDropEnabled)
			{
				return;
			}

			ControlDescriptor descriptor = GetControlDescriptor(yControl);
			descriptor.IsClipboard = true;

			if (!descriptor.HandleClipboard)
			{
				return;
			}

			try
			{
				// Reads the clipboard once and offers its data to NativeClipboardPaste before any
				// built-in handling.
				NativeClipboardDataObjectEventArgs clipboardPasteArgs = new NativeClipboardDataObjectEventArgs(PELMETRAClipBoard.GetDataObject());
				OnNativeClipboardPaste(yControl, clipboardPasteArgs);
				// The built-in paste is skipped when a subscriber handled the paste or when the
				// clipboard yielded no data object.
				if ((!clipboardPasteArgs.Handled) && (clipboardPasteArgs.DataObject != null))
				{
					if (clipboardPasteArgs.DataObject.PELMETRAGetDataPresent("PELMETRADragDropDataObject") && (clipboardPasteArgs.DataObject.PELMETRAGetDataPresent("PELMETRADragDropDataObjectDescriptor")))
					{
						PELMETRADragDropAcceptDataEventArgs acceptDataArgs = new PELMETRADragDropAcceptDataEventArgs(clipboardPasteArgs.DataObject, true);
						OnPELMETRADragDropAcceptData(yControl, acceptDataArgs);

						DragDropEffects resultEffect = DragDropEffects.None;
						foreach (string aName in acceptDataArgs.PELMETRADataObjectDesciptor.TypeNames)
						{
							PELMETRADragDropTypeNamedEffects effects = acceptDataArgs[aName];
							if (effects != null)
							{
								// Each type is again limited to Copy, and only a non-None result
								// leads to HandleDropOrPaste.
								effects.Effective = effects.Allowed & DragDropEffects.Copy;
								resultEffect = resultEffect | effects.Effective;
							}
						}
						if (resultEffect != DragDropEffects.None)
						{
							PELMETRADragDropHandleDropOrPasteEventArgs handleDropOrPasteArgs = new PELMETRADragDropHandleDropOrPasteEventArgs(acceptDataArgs);
							OnPELMETRADragDropHandleDropOrPasteData(yControl, handleDropOrPasteArgs);
							// Marking the paste handled here keeps the external file/Outlook-item
							// branch below from running as well.
							clipboardPasteArgs.Handled = handleDropOrPasteArgs.Handled || handleDropOrPasteArgs.Cancel;
						}
					}
				}
				// Ausserhalb unseres DragDrop-Zusammenhangs .... prüfen auf Files und OutlookItems....
				if (!clipboardPasteArgs.Handled)
				{
					if (descriptor.AcceptFiles || descriptor.AcceptOutlookItems)
					{
						PELMETRADragDropOrPasteItemSource src = PELMETRADragDropOrPasteItemSource.Undefiniert;
						// The clipboard is read again at this point, independently of the
						// DataObject held in the paste args.
						NativeDragDropDataObjectWrapper dataWrapper = new NativeDragDropDataObjectWrapper(PELMETRAClipBoard.GetDataObject());
						if (this.IsFileDragDrop(dataWrapper) && descriptor.AcceptFiles)
						{
							src = PELMETRADragDropOrPasteItemSource.SimpleFile;
						}
						else if (this.IsOutlookItemDragDrop(dataWrapper) && descriptor.AcceptOutlookItems)
						{
							src = PELMETRADragDropOrPasteItemSource.OutlookItem;
						}
						PELMETRADragDropHandleExternalDropOrPasteEventArgs handleExternalDropOrPasteArgs = new PELMETRADragDropHandleExternalDropOrPasteEventArgs(true);
						if (src != PELMETRADragDropOrPasteItemSource.Undefiniert)
						{
							foreach (NativeDragDroppedFile aFile in dataWrapper.DragDroppedFiles)
							{
								PELMETRADragDropExternalItem item = new PELMETRADragDropExternalItem(aFile, src);
								handleExternalDropOrPasteArgs.DroppedExternalItems.Add(item);
							}
						}

						// Raised whenever the control accepts files or Outlook items, even when
						// none were found, so subscribers must cope with an empty
						// DroppedExternalItems list.
						OnPELMETRADragDropHandleExternalDropOrPasteData(yControl, handleExternalDropOrPasteArgs);
					}
				}

			}
			catch (Exception ex)
			{
				// Exceptions anywhere in the paste are logged, and the method returns without
				// signalling failure.
				DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
		}

		public DragDropEffects SetEffectLikeModifierKeys(NativeDragDropEventArgs e, DragDropEffects yAllowed, DragDropEffects yDefault)
		{
			// Without a default, a single allowed effect becomes the default, and any combination
			// falls back to Copy. For example, Allowed Copy|Move with default None gives a default
			// of Copy.
			if (yDefault == DragDropEffects.None)
			{
				if (yAllowed == DragDropEffects.Link)
				{
					yDefault = DragDropEffects.Link;
				}
				else if (yAllowed == DragDropEffects.Move)
				{
					yDefault = DragDropEffects.Move;
				}
				else if (yAllowed == DragDropEffects.Copy)
				{
					yDefault = DragDropEffects.Copy;
				}
				else
				{
					yDefault = DragDropEffects.Copy;
				}
			}

			DragDropEffects result = DragDropEffects.None;
			// Shift+Ctrl asks for Link, Shift alone for Move and Ctrl alone for Copy; with no
			// modifier the default is used.
			if (((e.ModifierKeys & Keys.Shift) == Keys.Shift) && ((e.ModifierKeys & Keys.Control) == Keys.Control))
			{
				result = DragDropEffects.Link;
			}
			else if ((e.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				result = DragDropEffects.Move;
			}
			else if ((e.ModifierKeys & Keys.Control) == Keys.Control)
			{
				result = DragDropEffects.Copy;
			}
			else
			{
				result = yDefault;
			}
			// The chosen effect is masked by the allowed effects, so a request that is not allowed
			// yields None. For example, Shift+Ctrl with Allowed Copy|Move gives Link & (Copy|Move)
			// = None, and no modifier with default Copy gives Copy.
			return result & yAllowed;
		}

		private void nativeDragDropController_DragDrop(object ySender, NativeDragDropEventArgs e)
		{
			if (!this._handleDropEnabled)
			{
				return;
			}

			Control sender = ySender as Control;

			ControlDescriptor descriptor = GetControlDescriptor(ySender as Control);
			// The control stops being a drag target once the drop arrives, whether or not it
			// handles drops.
			descriptor.IsDraggingAsTarget = false;

			if (!descriptor.HandleDragDrop)
			{
				return;
			}

			bool dropped = false;
			try
			{
				// The highlight is set again on drop, in case subscribers rely on it during
				// HandleDropOrPaste; it is reset after the drop with the dropped flag.
				RaisePELMETRADragDropSetHighLight(ySender, new PELMETRADragDropHighLightDataEventArgs((this._dragOriginator == sender), false));

				OnNativeDragDrop(ySender, e);
				// If a NativeDragDrop subscriber handled the drop, that alone counts as dropped.
				dropped = e.Handled;
				if (!e.Handled)
				{
					if (e.Data.PELMETRAGetDataPresent("PELMETRADragDropDataObject"))
					{

						// Gibt es Daten für mich ??? ....
						PELMETRADragDropAcceptDataEventArgs acceptDataArgs = new PELMETRADragDropAcceptDataEventArgs(e.Data, false);
						OnPELMETRADragDropAcceptData(ySender, acceptDataArgs);

						// Evtl Effekt anheben
						DragDropEffects resultEffect = DragDropEffects.None;
						foreach (string aName in acceptDataArgs.PELMETRADataObjectDesciptor.TypeNames)
						{
							PELMETRADragDropTypeNamedEffects effects = acceptDataArgs[aName];
							if (effects != null)
							{
								// With modifier handling, the keys held at drop time pick each
								// type's effect through SetEffectLikeModifierKeys; without it,
								// every allowed effect counts.
								if (descriptor.HandleModifierKeys)
								{
									effects.Effective = SetEffectLikeModifierKeys(e, effects.Allowed, effects.Default);
								}
								else
								{
									effects.Effective = effects.Allowed;
								}
								resultEffect = resultEffect | effects.Effective;
							}
						}

						// reagieren, falls Daten übernommen werden ....
						if (resultEffect != DragDropEffects.None)
						{
							PELMETRADragDropHandleDropOrPasteEventArgs handleDropOrPasteArgs = new PELMETRADragDropHandleDropOrPasteEventArgs(acceptDataArgs);
							this.OnPELMETRADragDropHandleDropOrPasteData(ySender, handleDropOrPasteArgs);
							// Dropped reflects the result reported by the drop handler, while
							// Handled or Cancel decides whether the external branch below is
							// skipped.
							dropped = !(handleDropOrPasteArgs.ResultEffect == DragDropEffects.None);
							e.Handled = handleDropOrPasteArgs.Handled || handleDropOrPasteArgs.Cancel;
						}
					}
				}

				if (!e.Handled)
				{
					// Ausserhalb unseres DragDrop-Zusammenhangs .... prüfen auf Files und OutlookItems....
					e.SetEffectLikeModifierLimitToCopy();
					// Subscribers learn the effect before the external-item handling runs.
					OnDragDropEffectGotKnown(ySender, e);
					// External files and Outlook items are taken only when the effect still
					// includes Copy.
					if ((e.Effect & DragDropEffects.Copy) == DragDropEffects.Copy)
					{
						PELMETRADragDropOrPasteItemSource src = PELMETRADragDropOrPasteItemSource.Undefiniert;
						if (this.IsFileDragDrop(e) && descriptor.AcceptFiles)
						{
							src = PELMETRADragDropOrPasteItemSource.SimpleFile;
							// Only file drops trigger a possible on-demand initiator carried in
							// the dropped data; Outlook-item drops do not.
							HandleTriggerIE2KDragDropHandlerInitiator(e.Data);
						}
						else if (this.IsOutlookItemDragDrop(e) && descriptor.AcceptOutlookItems)
						{
							src = PELMETRADragDropOrPasteItemSource.OutlookItem;
						}
						PELMETRADragDropHandleExternalDropOrPasteEventArgs handleExternalDropOrPasteArgs = new PELMETRADragDropHandleExternalDropOrPasteEventArgs(false);
						// Items are added only when the provider reports at least one dropped
						// file; otherwise the external event is still raised, with an empty list.
						if ((src != PELMETRADragDropOrPasteItemSource.Undefiniert) && (e.DroppedFilesProvider.DragDroppedFiles.Length != 0))
						{
							foreach (NativeDragDroppedFile aFile in e.DroppedFilesProvider.DragDroppedFiles)
							{
								PELMETRADragDropExternalItem item = new PELMETRADragDropExternalItem(aFile, src);
								handleExternalDropOrPasteArgs.DroppedExternalItems.Add(item);
							}
						}

						OnPELMETRADragDropHandleExternalDropOrPasteData(ySender, handleExternalDropOrPasteArgs);
						dropped = !(handleExternalDropOrPasteArgs.ResultEffect == DragDropEffects.None);
					}
				}
				else
				{
					// A drop already handled by the handler's own data or by a subscriber still
					// reports its effect.
					OnDragDropEffectGotKnown(ySender, e);
				}
				// The first flag is false here, so the reset after a drop never claims to be for
				// the drag source.
				RaisePELMETRADragDropResetHighLight(ySender, new PELMETRADragDropHighLightDataEventArgs(false, dropped));

				// The hint is cleared by showing empty text.
				if (descriptor.Highlight.ShowDraggingHint)
				{
					this.PELMETRAShowDraggingHint(sender, "");
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(new ExceptionInfo(ex));
			}
		}

		private void nativeDragDropController_DragEnter(object ySender, NativeDragDropEventArgs e)
		{
			if (!this._handleDropEnabled)
			{
				return;
			}
			// The effect starts as everything the source allows, so a control that does not handle
			// drops keeps accepting the drag as the source offers it.
			e.Effect = e.AllowedEffects;

			Control sender = ySender as Control;

			ControlDescriptor descriptor = GetControlDescriptor(ySender as Control);
			descriptor.IsDraggingAsTarget = true;

			if (!descriptor.HandleDragDrop)
			{
				return;
			}
			// From here on the drop is refused unless the handler's own data or an accepted
			// external item raises the effect.
			e.Effect = DragDropEffects.None;

			RaisePELMETRADragDropSetHighLight(ySender, new PELMETRADragDropHighLightDataEventArgs((this._dragOriginator == sender), false));
			if (descriptor.Highlight.ShowDraggingHint)
			{
				PELMETRAStringSelectedEventArgs eDragHintText = new PELMETRAStringSelectedEventArgs("");
				RaisePELMETRADragDropGetDraggingHintText(ySender, eDragHintText);
				this.PELMETRAShowDraggingHint(sender, eDragHintText.Selected);
			}

			OnNativeDragEnter(ySender, e);
			if (!e.Handled)
			{
				if (e.Data.PELMETRAGetDataPresent("PELMETRADragDropDataObject"))
				{
					// Gibt es Daten für mich ???
					PELMETRADragDropAcceptDataEventArgs acceptDataArgs = new PELMETRADragDropAcceptDataEventArgs(e.Data, false);
					OnPELMETRADragDropAcceptData(ySender, acceptDataArgs);

					// Evtl Effekt anheben
					DragDropEffects resultEffect = DragDropEffects.None;
					foreach (string aName in acceptDataArgs.PELMETRADataObjectDesciptor.TypeNames)
					{
						PELMETRADragDropTypeNamedEffects effects = acceptDataArgs[aName];
						if (effects != null)
						{
							if (descriptor.HandleModifierKeys)
							{
								effects.Effective = SetEffectLikeModifierKeys(e, effects.Allowed, effects.Default);
							}
							else
							{
								effects.Effective = effects.Allowed;
							}
							// Per-type effects are ORed together; for example, one type allowing
							// Copy and another allowing Move gives Copy|Move.
							resultEffect = resultEffect | effects.Effective;
						}
					}
					e.Effect = resultEffect;
					// A non-None effect marks the step as handled, which skips the external check
					// below.
					e.Handled = !(e.Effect == DragDropEffects.None);
				}
			}

			if (!e.Handled)
			{
				if ((this.IsFileDragDrop(e) && descriptor.AcceptFiles) || (this.IsOutlookItemDragDrop(e) && descriptor.AcceptOutlookItems))
				{
					// For external items the handler sets the effect first and then masks it with
					// what the ExternalItemsAcceptedData subscribers accept.
					e.SetEffectLikeModifierLimitToCopy();
					PELMETRADragDropExternalItemsAcceptedDropEventArgs externalItemsAcceptedArgs = new PELMETRADragDropExternalItemsAcceptedDropEventArgs(e.AllowedEffects, e.Data, false);
					this.OnPELMETRADragDropExternalItemsAcceptData(ySender, externalItemsAcceptedArgs);
					e.Effect = e.Effect & externalItemsAcceptedArgs.AcceptedEffects;
				}
			}
			// Raised on every path that gets past the HandleDragDrop check, so subscribers always
			// see the final effect of the step.
			OnDragDropEffectGotKnown(ySender, e);
		}
		
		/// <summary>
		/// Same steps as DragEnter, repeated on each mouse movement over the target, so the effect
		/// follows changing modifier keys when HandleModifierKeys is set.
		/// </summary>
		private void nativeDragDropController_DragOver(object ySender, NativeDragDropEventArgs e)
		{
			if (!this._handleDropEnabled)
			{
				return;
			}
			e.Effect = e.AllowedEffects;

			Control sender = ySender as Control;

			ControlDescriptor descriptor = GetControlDescriptor(ySender as Control);
			descriptor.IsDraggingAsTarget = true;

			if (!descriptor.HandleDragDrop)
			{
				return;
			}
			e.Effect = DragDropEffects.None;

			RaisePELMETRADragDropSetHighLight(ySender, new PELMETRADragDropHighLightDataEventArgs((this._dragOriginator == sender), false));
			if (descriptor.Highlight.ShowDraggingHint)
			{
				PELMETRAStringSelectedEventArgs eDragHintText = new PELMETRAStringSelectedEventArgs("");
				RaisePELMETRADragDropGetDraggingHintText(ySender, eDragHintText);
				this.PELMETRAShowDraggingHint(sender, eDragHintText.Selected);
			}

			OnNativeDragOver(ySender, e);
			if (!e.Handled)
			{
				if (e.Data.PELMETRAGetDataPresent("PELMETRADragDropDataObject"))
				{
					// Gibt es Daten für mich ???
					PELMETRADragDropAcceptDataEventArgs acceptOnlyTargetDataArgs = new PELMETRADragDropAcceptDataEventArgs(e.Data, false);
					this.OnPELMETRADragDropAcceptData(ySender, acceptOnlyTargetDataArgs);

					// The effects of these args decide the drag-over effect.
					PELMETRADragDropAcceptDataEventArgs acceptDataArgs = new PELMETRADragDropAcceptDataEventArgs(e.Data, false);
					this.OnPELMETRADragDropAcceptData(ySender, acceptDataArgs);

					// Evtl Effekt anheben
					DragDropEffects resultEffect = DragDropEffects.None;
					foreach (string aName in acceptDataArgs.PELMETRADataObjectDesciptor.TypeNames)
					{
						PELMETRADragDropTypeNamedEffects effects = acceptDataArgs[aName];
						if (effects != null)
						{
							if (descriptor.HandleModifierKeys)
							{
								effects.Effective = SetEffectLikeModifierKeys(e, effects.Allowed, effects.Default);
							}
							else
							{
								effects.Effective = effects.Allowed;
							}
							resultEffect = resultEffect | effects.Effective;
						}
					}
					e.Effect = resultEffect;
					e.Handled = !(e.Effect == DragDropEffects.None);
				}
			}
			if (!e.Handled)
			{
				if ((this.IsFileDragDrop(e) && descriptor.AcceptFiles) || (this.IsOutlookItemDragDrop(e) && descriptor.AcceptOutlookItems))
				{
					e.SetEffectLikeModifierLimitToCopy();
					PELMETRADragDropExternalItemsAcceptedDropEventArgs externalItemsAcceptedArgs = new PELMETRADragDropExternalItemsAcceptedDropEventArgs(e.AllowedEffects, e.Data, false);
					this.OnPELMETRADragDropExternalItemsAcceptData(ySender, externalItemsAcceptedArgs);
					e.Effect = e.Effect & externalItemsAcceptedArgs.AcceptedEffects;
				}
			}
			// As on DragEnter, subscribers see the final effect after every step that gets past
			// the HandleDragDrop check.
			OnDragDropEffectGotKnown(ySender, e);
		}

		private void nativeDragDropController_DragLeave(object ySender, NativeDragDropEventArgs e)
		{
			if (!this._handleDropEnabled)
			{
				return;
			}

			Control sender = ySender as Control;

			ControlDescriptor descriptor = GetControlDescriptor(ySender as Control);
			// Leaving clears the target flag even for controls that do not handle drops.
			descriptor.IsDraggingAsTarget = false;

			if (!descriptor.HandleDragDrop)
			{
				return;
			}

			// While this control is itself the drag source, its highlight is kept when the cursor
			// leaves; the end of PELMETRAStartDragging resets it.
			if (!descriptor.IsDragging)
			{
				RaisePELMETRADragDropResetHighLight(ySender, new PELMETRADragDropHighLightDataEventArgs());
			}
			// The hint is cleared with empty text when the cursor leaves.
			if (descriptor.Highlight.ShowDraggingHint)
			{
				this.PELMETRAShowDraggingHint(sender, "");
			}
		}

		#region Mouse Event Handler

		private void SetLeftMouseDownStatus(object sender, bool yLeftButtonDown)
		{
			this._htxControls[(Control)sender].LeftButtonStatus = yLeftButtonDown;
		}

		private bool GetLeftMouseDownStatus(object sender)
		{
			return this._htxControls[(Control)sender].LeftButtonStatus;
		}

		private void yControl_MouseDown(object sender, MouseEventArgs e)
		{
			// Only linked controls are handled; any MouseDown clears an earlier aborted drag so
			// that a new drag can start.
			if ((sender is Control) && (_htxControls.ContainsKey((Control)sender)))
			{
				ControlDescriptor descriptor = _htxControls[(Control)sender];
				descriptor.DragAborted = false;
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					// The start point is taken only on the first left press while no press is
					// recorded, so repeated MouseDown events keep the original start point.
					if (!descriptor.LeftButtonStatus)
					{
						System.Drawing.Point currentMousePos = new Point(e.X, e.Y);
						descriptor.LastMousePosition = currentMousePos;
					}
					descriptor.LeftButtonStatus = true;
				}
				else
				{
					descriptor.LeftButtonStatus = false;
				}
			}
		}

		private void yControl_MouseUp(object sender, MouseEventArgs e)
		{
			if ((sender is Control) && (_htxControls.ContainsKey((Control)sender)))
			{
				ControlDescriptor descriptor = _htxControls[(Control)sender];
				// Releasing the button forgets the start point and the aborted state.
				descriptor.LastMousePosition = System.Drawing.Point.Empty;
				descriptor.LeftButtonStatus = false;
				descriptor.DragAborted = false;
			}
		}

		private void yControl_MouseMove(object sender, MouseEventArgs e)
		{
			if ((sender is Control) && (_htxControls.ContainsKey((Control)sender)))
			{
				ControlDescriptor descriptor = _htxControls[(Control)sender];
				// After an aborted drag, moves are ignored until the next MouseDown or MouseUp.
				if (descriptor.DragAborted)
				{
					return;
				}
				// Moving without the left button forgets the start point, so no drag can start
				// from a stale press.
				if (e.Button != System.Windows.Forms.MouseButtons.Left)
				{
					descriptor.LastMousePosition = System.Drawing.Point.Empty;
					descriptor.LeftButtonStatus = false;
				}
				if (descriptor.LeftButtonStatus)
				{
					bool endDrag = false;
					System.Drawing.Point lastMousePos = descriptor.LastMousePosition;

					// Distances from the recorded start point; for example, with a drag size of
					// 4x4, a start at (10,10) and the cursor at (15,10), the horizontal distance
					// is 5 > 4 and a drag starts.
					int iDragDistH = Math.Abs(e.X - lastMousePos.X);
					int iDragDistV = Math.Abs(e.Y - lastMousePos.Y);

					bool lbMouseOverIndentSymbol = false;
					PELMETRAListView lvw = sender as PELMETRAListView;
					// In tree-style list views, pressing on an item's indentation area never
					// starts a drag.
					if ((lvw != null) && (lvw.ListStyle == PELMETRAListViewStyle.TreeListView))
					{
						PELMETRAListViewItem item = lvw.PELMETRAGetMouseOverItem();
						if (item != null)
						{
							lbMouseOverIndentSymbol = item.IsPointInIndentation(e.Location);
						}
					}

					if (!lbMouseOverIndentSymbol)
					{
						if ((iDragDistH > SystemInformation.DragSize.Width) || (iDragDistV > SystemInformation.DragSize.Height))
						{
							// The counter stays raised for the whole blocking drag, which is what
							// IsDragging reports.
							this._dragging++;
							try
							{
								if (this._startDragEnabled)
								{
									bool lEndDrag = true;
									// For list views the drag starts only when an item lies at the
									// current mouse position; for every other control it starts as
									// soon as the distance is exceeded.
									ListView lvw2 = sender as ListView;
									if (lvw2 != null)
									{
										lEndDrag = false;

										System.Drawing.Point ptTest = new System.Drawing.Point(e.X, e.Y);
										lvw2.PointToClient(ptTest);
										if (lvw2.GetItemAt(ptTest.X, ptTest.Y) != null)
										{
											CALNETEC.Windows.Forms.E2KGUIManager.DebugLog.AddIfActive("PELMETRADragDrop", "DragDrop-Entfernung zurückgegelegt, über einem Item begonnen: von ({0}/{1}) nach ({2}/{3}) -> DragDrop starten.", lastMousePos.X, lastMousePos.Y, e.X, e.Y);
											lEndDrag = true;
										}
										else
										{
											CALNETEC.Windows.Forms.E2KGUIManager.DebugLog.AddIfActive("PELMETRADragDrop", "DragDrop-Entfernung zurückgegelegt, jedoch wurde über keinem Item begonnen({0}/{1}) -> kein DragDrop!!!", e.X, e.Y);
										}
									}

									if (lEndDrag)
									{
										endDrag = true;
										this.PELMETRAStartDragging(sender as Control);
									}

								}
							}
							finally
							{
								this._dragging--;
							}
						}
						// After a drag attempt the start point and button state are cleared; when
						// the list view check refused to start, both are kept and later moves test
						// again.
						if (endDrag)
						{
							// Clearing the start point and button state after a drag means the
							// next left MouseDown takes a fresh start point.
							descriptor.LastMousePosition = System.Drawing.Point.Empty;
							descriptor.LeftButtonStatus = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Hover Feedback; wird weder bei Strg gedrückt noch nach einem Abgebrochenen Drag & Drop
		/// ausgelöst
		/// Zu beachten ist; dass ein FilesOnDemand bei DragDrop faktisch eine Clipboard-Operation ist 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void yControl_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			if ((sender is Control) && (_htxControls.ContainsKey((Control)sender)))
			{
				ControlDescriptor descriptor = _htxControls[(Control)sender];

				// DragDrop von FilesOnDemand wurde initiiert...
				if (descriptor.DownloadFilesOnDemandOnly)
				{
					IntPtr hOverWidnow = E2KGUIManager.GetWindowHandleFromPoint(Control.MousePosition);
					descriptor.FeedbackOverControl = Control.FromChildHandle(hOverWidnow);
					if (descriptor.FeedbackOverOtherApplication)
					{
						if (descriptor.FeedbackLastEffect != e.Effect)
						{
							E2KGUIManager.DebugLog.AddIfActive("PELMETRADragDrop", "{0}.GiveFeedBack,OutSide, Effect={1}...", (sender as Control).Name, e.Effect);
						}
						descriptor.FeedbackLastEffect = e.Effect;
					}
					else
					{
						descriptor.FeedbackLastEffect = DragDropEffects.None;
					}
				}
			}
		}

		/// <summary>
		/// For on-demand drags, a drop over another application whose last reported effect included
		/// Copy or Move triggers the download event; drops onto this application's own controls are
		/// left to the drop side.
		/// </summary>
		private void yControl_QueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
		{
			if ((sender is Control) && (_htxControls.ContainsKey((Control)sender)))
			{
				ControlDescriptor descriptor = _htxControls[(Control)sender];

				// DragDrop von FilesOnDemand wurde initiiert...
				if (descriptor.DownloadFilesOnDemandOnly)
				{
					IntPtr hOverWidnow = E2KGUIManager.GetWindowHandleFromPoint(Control.MousePosition);
					descriptor.FeedbackOverControl = Control.FromChildHandle(hOverWidnow);
					if (descriptor.FeedbackOverOtherApplication)
					{
						if (e.Action == DragAction.Drop)
						{
							if ((descriptor.FeedbackLastEffect & DragDropEffects.Copy) == DragDropEffects.Copy
								|| (descriptor.FeedbackLastEffect & DragDropEffects.Move) == DragDropEffects.Move)
							{
								E2KGUIManager.DebugLog.AddIfActive("PELMETRADragDrop", "{0}.QueryContinueDrag,Outside Action=={1}, LastEffect={2}...", (sender as Control).Name, e.Action, descriptor.FeedbackLastEffect);
								OnDragDropInitiateDownloadFilesOnDemand(sender);
							}
						}
					}
					// The last action is recorded on every query of an on-demand drag, not only on
					// a drop.
					descriptor.FeedbackLastAction = e.Action;
				}
			}
		}

		internal void OnDragDropInitiateDownloadFilesOnDemand(object ySender)
		{
			// Only linked controls whose descriptor enables on-demand download can raise the
			// download event here.
			if ((ySender is Control) && (_htxControls.ContainsKey((Control)ySender)))
			{
				ControlDescriptor descriptor = _htxControls[(Control)ySender];
				if (descriptor != null)
				{
					// DownloadOnDemandTriggered makes the download event fire at most once per
					// drag; PELMETRAStartDragging resets it before and after DoDragDrop.
					if (descriptor.DownloadFilesOnDemandOnly && (!descriptor.DownloadOnDemandTriggered))
					{
						descriptor.DownloadOnDemandTriggered = true;
						HandledEventArgs e = new HandledEventArgs();
						OnPELMETRADragDropDownloadFilesOnDemandAfterDrop(ySender, e);
					}
				}
			}
		}
		#endregion



		#region Verlinkung
		/// <summary>
		/// The first registration wins: linking a control that is already in the map does nothing
		/// and keeps its existing descriptor.
		/// </summary>
		private void VerlinkeControl(Control yControl, ControlDescriptor yDescriptor)
		{
			if (_htxControls.ContainsKey(yControl))
			{
				return;
			}
			_htxControls[yControl] = yDescriptor;

			// Native drop handling is enabled first, then the mouse and drag feedback events are
			// hooked; EntlinkeControl undoes exactly these steps.
			this.nativeDragDropController.SetHandleDragDrop(yControl, true);

			yControl.MouseDown += new MouseEventHandler(yControl_MouseDown);
			yControl.MouseMove += new MouseEventHandler(yControl_MouseMove);
			yControl.MouseUp += new MouseEventHandler(yControl_MouseUp);
			yControl.QueryContinueDrag += new QueryContinueDragEventHandler(yControl_QueryContinueDrag);
			yControl.GiveFeedback += new GiveFeedbackEventHandler(yControl_GiveFeedback);
		}
		#endregion

		#region Entlinkung
		private void EntlinkeControl(Control yControl)
		{
			// Unknown controls are ignored, so unlinking twice is harmless.
			if (!_htxControls.ContainsKey(yControl))
			{
				return;
			}
			_htxControls.Remove(yControl);

			this.nativeDragDropController.SetHandleDragDrop(yControl, false);

			// Removing with new delegate instances works because delegates compare equal when they
			// have the same target and method.
			yControl.MouseDown -= new MouseEventHandler(yControl_MouseDown);
			yControl.MouseMove -= new MouseEventHandler(yControl_MouseMove);
			yControl.MouseUp -= new MouseEventHandler(yControl_MouseUp);
			yControl.QueryContinueDrag -= new System.Windows.Forms.QueryContinueDragEventHandler(yControl_QueryContinueDrag);
			yControl.GiveFeedback -= new System.Windows.Forms.GiveFeedbackEventHandler(yControl_GiveFeedback);


		}
		#endregion

		#region Drag and Drop Aux Logic and Event Handler
		/// <summary>
		/// A drag counts as a file drag only when it has files and no Outlook items, so mixed
		/// content is handled as Outlook items; this overload reads the provider of the native
		/// event args.
		/// </summary>
		private bool IsFileDragDrop(NativeDragDropEventArgs yArgs)
		{
			return yArgs.DroppedFilesProvider.HasFiles && !yArgs.DroppedFilesProvider.HasOutlookItems;
		}

		private bool IsOutlookItemDragDrop(NativeDragDropEventArgs yArgs)
		{
			return yArgs.DroppedFilesProvider.HasOutlookItems;
		}

		/// <summary>
		/// Same checks as the two overloads above, applied to a provider such as the clipboard
		/// wrapper used by the paste methods.
		/// </summary>
		private bool IsFileDragDrop(INativeDragDroppedFilesProvider yProvider)
		{
			return yProvider.HasFiles && !yProvider.HasOutlookItems;
		}

		private bool IsOutlookItemDragDrop(INativeDragDroppedFilesProvider yProvider)
		{
			return yProvider.HasOutlookItems;
		}

		#endregion
	}
}
