/*
 * Defines the argument types for GUI messages passed between named senders and receivers, and the
 * manager that broadcasts them. Every argument type derives from E2KGUIEventArgs, which holds a
 * sender string, a receiver string, a channel Guid (Guid.Empty when none is given) and an optional
 * tag object. Subclasses add their own payload, such as info text, a dirty flag, drag-drop
 * details, navigation item IDs, an item operation or a form. A caller builds one of these objects
 * and passes it to E2KGUIEventsManager.RaiseGUIEvent. That method drops the event while the GUI is
 * closing, logs it, and invokes the handlers subscribed to GUIEventOccurred.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.EditForms;

namespace CALNETEC.Windows.Forms.GUIEvents
{
	/// <summary>
	/// Base message type that the manager raises. It also carries an arbitrary Tag, which callers
	/// read back through the typed helpers below.
	/// </summary>
	[Serializable]
	public class E2KGUIEventArgs : EventArgs, IE2KTaggedObject
	{
		/// <summary>
		/// Factory for a navigation-operation message. It sits on the base type but returns the
		/// derived E2KGUIEventItemNavigationOperationArgs, forwarding every argument unchanged.
		/// </summary>
		public static E2KGUIEventItemNavigationOperationArgs ItemOperationArgs(string ySender, string yReciever, Guid yChannelID, Guid yClientID, E2KGUIEventItemNavigationOperation yOperation, Guid yItemID)
		{
			return new E2KGUIEventItemNavigationOperationArgs(ySender, yReciever, yChannelID, yClientID, yOperation, yItemID);
		}

		/// <summary>
		/// Each shorter constructor chains to the four-argument one, filling in Guid.Empty for a
		/// missing channel and null for a missing tag.
		/// </summary>
		public E2KGUIEventArgs(string ySender, string yReciever) : this(ySender, yReciever, Guid.Empty, null)
		{
		}

		public E2KGUIEventArgs(string ySender, string yReciever, object yTag) : this(ySender, yReciever, Guid.Empty, yTag)
		{
		}

		public E2KGUIEventArgs(string ySender, string yReciever, Guid yChannelID) : this(ySender, yReciever, yChannelID, null)
		{
		}

		/// <summary>
		/// Values are stored as given, so a null sender or receiver replaces the "" field defaults.
		/// </summary>
		public E2KGUIEventArgs(string ySender, string yReciever, Guid yChannelID, object yTag)
		{
			this._sender = ySender;
			this._reciever = yReciever;
			this._channelID = yChannelID;
			this._tag = yTag;
		}

		public string Reciever
		{
			get
			{
				return this._reciever;
			}
			set
			{
				this._reciever = value;
			}
		}

		public string Sender
		{
			get
			{
				return this._sender;
			}
			set
			{
				this._sender = value;
			}
		}

		public Guid ChannelID
		{
			get
			{
				return this._channelID;
			}
			set
			{
				this._channelID = value;
			}
		}

		public object Tag
		{
			get
			{
				return this._tag;
			}
			set
			{
				this._tag = value;
			}
		}

		/// <summary>
		/// Tag conversion is delegated to PELMETRATaggedObject, so these accessors follow its rules
		/// when the tag is null or of another type.
		/// </summary>
		public Guid TagAsID
		{
			get
			{
				return PELMETRATaggedObject.GetTagAsID(this.Tag);
			}
		}

		public string TagAsString
		{
			get
			{
				return PELMETRATaggedObject.GetTagAsString(this.Tag);
			}
		}

		/// <summary>
		/// Passes default(T) as the fallback, so a tag that cannot be read as T yields default(T).
		/// </summary>
		public T GetTagAs<T>()
		{
			return PELMETRATaggedObject.GetTagAs<T>(this.Tag, default(T));
		}

		public T GetTagAs<T>(T yDefault)
		{
			return PELMETRATaggedObject.GetTagAs<T>(this.Tag, yDefault);
		}

		/// <summary>
		/// Builds a log-friendly summary. For sender "A", receiver "B" and no channel, it gives
		/// "'A'-&gt;'B' Channel:'00000000-0000-0000-0000-000000000000'". Subclasses may append to
		/// it.
		/// </summary>
		public virtual string DisplayValue()
		{
			string str = string.Format("'{0}'->'{1}'", this._sender, this._reciever);
			str += string.Format(" Channel:'{0}'", this._channelID.ToString());
			return str;
		}

		/// <summary>
		/// Only a PELMETRABaseForm has a channel ID; any other form, or null, gives Guid.Empty.
		/// </summary>
		public Guid GetChannelIDByForm(Form yForm)
		{
			PELMETRABaseForm baseForm = yForm as PELMETRABaseForm;
			if (baseForm != null)
			{
				return baseForm.PELMETRAFormID;
			}
			return Guid.Empty;
		}

		private object _tag;

		private string _sender = "";

		private string _reciever = "";

		private Guid _channelID = Guid.Empty;
	}

	/// <summary>
	/// Message carrying a text. It uses the base (sender, receiver, tag) constructor, so its
	/// channel is always Guid.Empty.
	/// </summary>
	[Serializable]
	public class E2KGUIEventInfoArgs : E2KGUIEventArgs
	{
		public E2KGUIEventInfoArgs(string ySender, string yReciever, string yInfoText, object yTag = null) : base(ySender, yReciever, yTag)
		{
			this._infoText = yInfoText;
		}

		public string InfoText
		{
			get
			{
				return this._infoText;
			}
		}

		private string _infoText = "";
	}

	/// <summary>
	/// Message carrying a text plus a Dirty flag. The flag starts true and can be changed after
	/// construction.
	/// </summary>
	[Serializable]
	public class E2KGUIEventDirtyInfoArgs : E2KGUIEventArgs
	{
		public E2KGUIEventDirtyInfoArgs(string ySender, string yReciever, string yInfoText, object yTag = null) : base(ySender, yReciever, yTag)
		{
			this._infoText = yInfoText;
		}

		public string InfoText
		{
			get
			{
				return this._infoText;
			}
		}

		public bool Dirty
		{
			get
			{
				return this._dirty;
			}
			set
			{
				this._dirty = value;
			}
		}

		private string _infoText = "";

		private bool _dirty = true;
	}

	/// <summary>
	/// Describes a drag-drop step for a control. It has no channel or tag.
	/// </summary>
	[Serializable]
	public class E2KGUIEventDragDropArgs : E2KGUIEventArgs
	{
		public E2KGUIEventDragDropArgs(string ySender, string yReciever, PELMETRADragDropGUIEventType yEventType, Control yControl) : base(ySender, yReciever)
		{
			this._eventType = yEventType;
			this._control = yControl;
		}

		public PELMETRADragDropGUIEventType EventType
		{
			get
			{
				return this._eventType;
			}
		}

		public Control Control
		{
			get
			{
				return this._control;
			}
		}

		private PELMETRADragDropGUIEventType _eventType;

		private Control _control;
	}

	/// <summary>
	/// Wraps a drag-drop result and sends it on a specific channel.
	/// </summary>
	[Serializable]
	public class E2KGUIEventDragDropResultEventArgs : E2KGUIEventArgs
	{
		public E2KGUIEventDragDropResultEventArgs(string ySender, string yReciever, Guid yChannelID, PELMETRADragDropResultEventArgs yDragDropResult) : base(ySender, yReciever, yChannelID)
		{
			this._dragDropResult = yDragDropResult;
		}

		public PELMETRADragDropResultEventArgs DragDropResult
		{
			get
			{
				return this._dragDropResult;
			}
		}

		private PELMETRADragDropResultEventArgs _dragDropResult;
	}

	/// <summary>
	/// Reports the selected item and its top, previous, next and bottom neighbours as Guids. All of
	/// them stay settable after construction.
	/// </summary>
	[Serializable]
	public class E2KGUIEventItemNavigationFeedbackArgs : E2KGUIEventArgs
	{
		public E2KGUIEventItemNavigationFeedbackArgs(string ySender, string yReciever, Guid yChannelID, Guid ySelectedItemID, Guid yTopItemID, Guid yPreviousItemID, Guid yNextItemID, Guid yBottomItemID) : base(ySender, yReciever, yChannelID)
		{
			this._selectedItemID = ySelectedItemID;
			this._topItemID = yTopItemID;
			this._previousItemID = yPreviousItemID;
			this._nextItemID = yNextItemID;
			this._bottomItemID = yBottomItemID;
		}

		public Guid SelectedItemID
		{
			get
			{
				return this._selectedItemID;
			}
			set
			{
				this._selectedItemID = value;
			}
		}

		public Guid TopItemID
		{
			get
			{
				return this._topItemID;
			}
			set
			{
				this._topItemID = value;
			}
		}

		public Guid PreviousItemID
		{
			get
			{
				return this._previousItemID;
			}
			set
			{
				this._previousItemID = value;
			}
		}

		public Guid NextItemID
		{
			get
			{
				return this._nextItemID;
			}
			set
			{
				this._nextItemID = value;
			}
		}

		public Guid BottomItemID
		{
			get
			{
				return this._bottomItemID;
			}
			set
			{
				this._bottomItemID = value;
			}
		}

		private Guid _selectedItemID = Guid.Empty;

		private Guid _topItemID = Guid.Empty;

		private Guid _previousItemID = Guid.Empty;

		private Guid _nextItemID = Guid.Empty;

		private Guid _bottomItemID = Guid.Empty;
	}

	/// <summary>
	/// Requests a navigation operation on an item. ClientID is kept separately from the ChannelID
	/// in the base.
	/// </summary>
	[Serializable]
	public class E2KGUIEventItemNavigationOperationArgs : E2KGUIEventArgs
	{
		public E2KGUIEventItemNavigationOperationArgs(string ySender, string yReciever, Guid yChannelID, Guid yClientID, E2KGUIEventItemNavigationOperation yOperation, Guid yItemID) : base(ySender, yReciever, yChannelID)
		{
			this._itemID = yItemID;
			this._clientID = yClientID;
			this._operation = yOperation;
		}

		public Guid ItemID
		{
			get
			{
				return this._itemID;
			}
		}

		public Guid ClientID
		{
			get
			{
				return this._clientID;
			}
		}

		public E2KGUIEventItemNavigationOperation Operation
		{
			get
			{
				return this._operation;
			}
		}

		/// <summary>
		/// Appends the operation name and the item Guid to the base text, giving for example
		/// "...Channel:'...' &lt;operation&gt;: '&lt;item guid&gt;'".
		/// </summary>
		public override string DisplayValue()
		{
			return base.DisplayValue() + string.Format(" {0}: '{1}'", this.Operation.ToString(), this.ItemID);
		}

		private E2KGUIEventItemNavigationOperation _operation;

		private Guid _clientID = Guid.Empty;

		private Guid _itemID = Guid.Empty;
	}

	/// <summary>
	/// Message about a form. DelayMS is stored as given and defaults to 0.
	/// </summary>
	[Serializable]
	public class E2KGUIEventFormArgs : E2KGUIEventArgs
	{
		public E2KGUIEventFormArgs(string ySender, string yReciever, PELMETRAFormGUIEventType yEventType, Form yForm, int yDelayMS = 0) : base(ySender, yReciever)
		{
			this._eventType = yEventType;
			this._form = yForm;
			this._delayMS = yDelayMS;
		}

		public PELMETRAFormGUIEventType EventType
		{
			get
			{
				return this._eventType;
			}
		}

		public Form Form
		{
			get
			{
				return this._form;
			}
		}

		public int DelayMS
		{
			get
			{
				return this._delayMS;
			}
		}

		private PELMETRAFormGUIEventType _eventType;

		private Form _form;

		private int _delayMS;
	}

	/// <summary>
	/// Adds no data of its own; it only gives item operations from list controls a distinct type,
	/// and it always sets a channel.
	/// </summary>
	[Serializable]
	public class E2KGUIEventListControlItemOperationArgs : E2KGUIEventItemOperationArgs
	{
		public E2KGUIEventListControlItemOperationArgs(string ySender, string yReciever, Guid yChannelID, Guid yItemID, E2KGUIEventItemOperation yOperation) : base(ySender, yReciever, yChannelID, yItemID, yOperation)
		{
		}
	}

	/// <summary>
	/// Item operation message. Its two constructors differ only in whether a channel is set;
	/// without one, the channel is Guid.Empty.
	/// </summary>
	[Serializable]
	public class E2KGUIEventItemOperationArgs : E2KGUIEventArgs
	{
		public E2KGUIEventItemOperationArgs(string ySender, string yReciever, Guid yItemID, E2KGUIEventItemOperation yOperation) : base(ySender, yReciever)
		{
			this._operation = yOperation;
			this._itemID = yItemID;
		}

		public E2KGUIEventItemOperationArgs(string ySender, string yReciever, Guid yChannelID, Guid yItemID, E2KGUIEventItemOperation yOperation) : base(ySender, yReciever, yChannelID)
		{
			this._operation = yOperation;
			this._itemID = yItemID;
		}

		public Guid ItemID
		{
			get
			{
				return this._itemID;
			}
		}

		public E2KGUIEventItemOperation Operation
		{
			get
			{
				return this._operation;
			}
		}

		private E2KGUIEventItemOperation _operation;

		private Guid _itemID = Guid.Empty;
	}

	/// <summary>
	/// The category doubles as the sender, and the receiver is fixed to "MAINFORM". The message is
	/// built by formatting yMessage with args.
	/// </summary>
	[Serializable]
	public class E2KGUIEventDialogQuestionArgs : E2KGUIEventArgs
	{
		public E2KGUIEventDialogQuestionArgs(string yCategory, string yMessage, params object[] args) : base(yCategory, "MAINFORM")
		{
			this._category = yCategory;
			this._message = PELMETRAStringHelpers.Format(yMessage, args);
		}

		public string Message
		{
			get
			{
				return this._message;
			}
		}

		public string Category
		{
			get
			{
				return this._category;
			}
		}

		private string _category = "";

		private string _message = "";
	}

	/// <summary>
	/// Single dispatch point for GUI messages. Subscribers register on GUIEventOccurred.
	/// </summary>
	public sealed class E2KGUIEventsManager
	{
		public event E2KGUIEventHandler GUIEventOccurred;

		public void RaiseGUIEvent(E2KGUIEventArgs e)
		{
			// Events raised during shutdown are discarded before they are logged or delivered.
			if (E2KGUIManager.GUIIsClosing)
			{
				return;
			}
			E2KGUIManager.DebugLog.AddIfActive("E2KGUIEvents", "RaiseGUIEvent: {0}, '{1}'->'{2}' Channel: {3}", new object[]
			{
				e.GetType().Name,
				e.Sender,
				e.Reciever,
				e.ChannelID
			});
			// The delegate is null when nothing has subscribed. Handlers run synchronously in
			// subscription order on the raising thread, and an exception in one of them stops the
			// rest and reaches the caller.
			if (this.GUIEventOccurred != null)
			{
				this.GUIEventOccurred(e);
			}
		}
	}
}
