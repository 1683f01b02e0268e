/*
 * Owns one XPPopupMenu, listens to its popup and click events, and turns each into one
 * HandleMenuOperation event whose XPPopupMenuOperationArgs carry an operation type, the menu and
 * the item. For the cancelable notifications (before the menu or a parent item pops up), the
 * handler's Cancel is copied back to the menu, and DoEnablePopupMenu false cancels them outright.
 * A bar item click raises BarItemClicked at once and then starts a 50 ms one-shot timer that
 * raises BarItemClickedAsynchron for the same item. Every menu whose events were wired is kept in
 * a hashtable so that Dispose can unwire and dispose it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Timers;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Tools.XPMenus;

namespace CALNETEC.Windows.Forms.XPPopupMenus
{
	/// <summary>
	/// Event data for HandleMenuOperation; the inherited Cancel is read back by the controller only
	/// for the two before-popup operation types.
	/// </summary>
	[Serializable]
	public class XPPopupMenuOperationArgs : System.ComponentModel.CancelEventArgs
	{

		XPPopupMenuOperationTyp		_operationTyp	= XPPopupMenuOperationTyp.BeforePopupMenu;
		BarItem						_item			= null;

		XPPopupMenu					_popupMenu		= null;

		public XPPopupMenuOperationArgs(XPPopupMenu yPopupMenu, XPPopupMenuOperationTyp yOperationTyp, BarItem yItem)
		{
			_popupMenu		= yPopupMenu;
			_operationTyp	= yOperationTyp;
			_item			= yItem;
		}

		public XPPopupMenuOperationArgs()
		{
		}

		public XPPopupMenuOperationTyp OperationTyp
		{
			get
			{
				return _operationTyp;
			}
			set
			{
				_operationTyp	= value;
			}
		}
		public BarItem Item
		{
			get
			{
				return _item;
			}
			set
			{
				_item	= value;
			}
		}

		/// <summary>
		/// True only for a non-null item that is not a ParentBarItem, so IsBarItem and
		/// IsParentBarItem are never both true, and a null item makes both false.
		/// </summary>
		public bool IsBarItem
		{
			get
			{
				if (IsParentBarItem)
					return false;
				else
					return _item != null;
			}
		}
		public bool IsParentBarItem
		{
			get
			{
				return _item is ParentBarItem;
			}
		}
		public ParentBarItem AsParentBarItem
		{
			get
			{
				return _item as ParentBarItem;
			}
		}

		public XPPopupMenu PopupMenu
		{
			get
			{
				return _popupMenu;
			}
		}

		/// <summary>
		/// Gives an empty string rather than null when the args carry no item, as for
		/// BeforePopupMenu.
		/// </summary>
		public string ItemID
		{
			get
			{
				if (_item != null)
					return _item.ID;
				return "";
			}
		}

	}

	/// <summary>
	/// Exposes a popup menu's activity as one event, attaches the menu to controls through
	/// popupMenusManager, and gates the menu with DoEnablePopupMenu.
	/// </summary>
	public class XPPopupMenuController : System.ComponentModel.Component, IXPPopupMenuHandler
	{

		/// <summary>
		/// Key object identifying this event in the component's Events list; handlers are stored
		/// there rather than in a delegate field.
		/// </summary>
		private object _eventKeyHandleMenuOperation = new object();
		public event XPPopupMenuOperationHandler HandleMenuOperation
		{
			add
			{
				Events.AddHandler( _eventKeyHandleMenuOperation, value );
			}
			remove
			{
				Events.RemoveHandler( _eventKeyHandleMenuOperation, value );
			}
		}
		protected bool IsHookedHandleMenuOperation()
		{
			return (Events[ _eventKeyHandleMenuOperation ] != null);
		}
		/// <summary>
		/// Calls every subscribed handler synchronously on the calling thread; with no subscriber
		/// nothing runs and a cancelable args keeps Cancel false.
		/// </summary>
		private void RaiseHandleMenuOperation( object ySender, XPPopupMenuOperationArgs yArgs )
		{
			XPPopupMenuOperationHandler invocationList = Events[ _eventKeyHandleMenuOperation ] as XPPopupMenuOperationHandler;
			if (invocationList != null)
			{
				invocationList( ySender, yArgs );
			}
		}
		protected virtual void OnHandleMenuOperation( object ySender, XPPopupMenuOperationArgs yArgs )
		{
			XPPopupMenuOperationHandler invocationList = Events[ _eventKeyHandleMenuOperation ] as XPPopupMenuOperationHandler;
			if (invocationList != null)
			{
				invocationList( ySender, yArgs );
			}
		}

		#region Member Declaration

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Created in SetupControllerAndTimer and set to null by Dispose, which is why
		/// AssignContexMenu and RemoveContexMenu check it.
		/// </summary>
		public PopupMenusManager	popupMenusManager;

		private XPPopupMenu _popupMenu = null;
		/// <summary>
		/// Used as a set of wired menus: the keys matter, the values are always null.
		/// </summary>
		private System.Collections.Hashtable _htOldLinkedPopupMenusForDispose	= new System.Collections.Hashtable();

		/// <summary>
		/// Together with _lastBarItemClicked, carries a click from _popupMenu_AnyBarItemClick to
		/// the delayed BarItemClickedAsynchron event.
		/// </summary>
		System.Timers.Timer _timerOnBarItemClick	= null;
		BarItem				_lastBarItemClicked		= null;

		private bool _enablePopupMenu = true;
		private bool _enableDoubleClick = true;
		private bool _enableEnterKey = true;

		#endregion
		#region Konstruktoren / Destruktoren

		public XPPopupMenuController()
		{
			InitializeComponent();
			SetupControllerAndTimer();
		}

		public XPPopupMenuController(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			SetupControllerAndTimer();
		}

		/// <summary>
		/// AutoReset false makes the 50 ms timer one-shot, so each Start raises Elapsed once.
		/// </summary>
		void SetupControllerAndTimer()
		{

			popupMenusManager	= new CALNETEC.Windows.Forms.Tools.XPMenus.PopupMenusManager();

			_timerOnBarItemClick	= new System.Timers.Timer(50);
			_timerOnBarItemClick.AutoReset	= false;
			_timerOnBarItemClick.Elapsed	+= new ElapsedEventHandler(_timerOnBarItemClick_Elapsed);

		}

		/// <summary>
		/// Also runs when disposing is false; DoEnablePopupMenu is set false first, which disables
		/// the current menu's parent item before the menus are torn down.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}


			DoEnablePopupMenu	= false;
			_lastBarItemClicked	= null;


			if (_htOldLinkedPopupMenusForDispose != null)
			{
				// The keys are copied because EntlinkePopupMenuEvents removes each menu from the
				// hashtable, which would break an enumeration of the live key collection.
				foreach (XPPopupMenu xpPopupMenu in new ArrayList(_htOldLinkedPopupMenusForDispose.Keys))
				{
					xpPopupMenu.Dispose();
					EntlinkePopupMenuEvents(xpPopupMenu);
				}
				_htOldLinkedPopupMenusForDispose.Clear();
			}
			if (popupMenusManager != null)
			{
				popupMenusManager.Dispose();
				popupMenusManager	= null;
			}


			if (_timerOnBarItemClick != null)
			{
				// The handler is removed before Close so that a pending tick does not reach the
				// half-disposed controller.
				_timerOnBarItemClick.Elapsed	-= new ElapsedEventHandler(_timerOnBarItemClick_Elapsed);
				_timerOnBarItemClick.Close();
				_timerOnBarItemClick.Dispose();
				_timerOnBarItemClick	= null;
			}


			Events.Dispose();

			base.Dispose(disposing);
		}
		#endregion



		/// <summary>
		/// No SynchronizingObject is set, so this runs on a thread-pool thread and
		/// BarItemClickedAsynchron handlers run off the UI thread. Clearing the item afterwards
		/// means that a tick with no new click raises nothing.
		/// </summary>
		private void _timerOnBarItemClick_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (_lastBarItemClicked != null)
			{
				RaiseHandleMenuOperation(this, new XPPopupMenuOperationArgs(_popupMenu, XPPopupMenuOperationTyp.BarItemClickedAsynchron, _lastBarItemClicked));
			}
			_lastBarItemClicked	= null;
		}

		#region Properties / Delegates

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true), Category("PopupMenu")]
		public bool DoEnablePopupMenu
		{
			get{ return _enablePopupMenu; }
			set
			{
				_enablePopupMenu = value;
				XAblePopupMenu();
			}
		}

		/// <summary>
		/// Applies the flag only when a menu with a ParentBarItem exists; the event handlers also
		/// read _enablePopupMenu on every event.
		/// </summary>
		private void XAblePopupMenu()
		{
			if (_popupMenu != null)
				if (_popupMenu.ParentBarItem != null)
					_popupMenu.ParentBarItem.Enabled	= _enablePopupMenu;
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true), Category("Behavior")]
		public bool EnableDoubleClick
		{
			get{ return _enableDoubleClick; }
			set{ _enableDoubleClick = value; }
		}
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true), Category("Behavior")]
		public bool EnableEnterKey
		{
			get{ return _enableEnterKey; }
			set{ _enableEnterKey = value; }
		}

		/// <summary>
		/// Factory used by EnsurePopupMenu; a subclass can override it to supply its own menu type.
		/// </summary>
		protected virtual XPPopupMenu CreatePopupMenu()
		{
			return new XPPopupMenu();
		}

		/// <summary>
		/// Reading this creates and wires a menu on first use, so it is never null unless
		/// CreatePopupMenu returns null.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XPPopupMenu PopupMenuEnsured
		{
			get
			{
				if (_popupMenu == null)
					EnsurePopupMenu();
				return _popupMenu;
			}
		}

		public virtual void EnsurePopupMenu()
		{
			if (_popupMenu == null)
			{
				XPPopupMenu pm = CreatePopupMenu();
				SetPopupMenu(pm);
			}

		}


		[Browsable(false)]
		public bool IsPopupMenuDefined
		{
			get
			{
				return _popupMenu != null;
			}
		}

		/// <summary>
		/// Passing the current menu does nothing. A replaced menu is unwired and disposed, so the
		/// caller must not reuse it; passing null disposes the current menu and leaves none.
		/// </summary>
		public void SetPopupMenu(XPPopupMenu yXPPopupMenu)
		{
			if (yXPPopupMenu != _popupMenu)
			{
				if (_popupMenu != null)
				{
					EntlinkePopupMenuEvents(_popupMenu);
					_popupMenu.Dispose();
				}
				_popupMenu	= yXPPopupMenu;
				VerlinkePopupMenuEvents(_popupMenu);
			}
		}

		#endregion

		/// <summary>
		/// Passes the current menu as it is, null if none has been set, without creating one.
		/// </summary>
		public void AssignContexMenu(Control yControl)
		{
			if (popupMenusManager != null)
				popupMenusManager.SetXPContextMenu(yControl, _popupMenu);
		}
		public void RemoveContexMenu(Control yControl)
		{
			if (popupMenusManager != null)
				popupMenusManager.SetXPContextMenu(yControl, null);
		}

		/// <summary>
		/// The hashtable guard makes wiring idempotent, so a menu never gets duplicate handlers.
		/// PopupClosed is hooked only if the menu already has a ParentBarItem at this point.
		/// </summary>
		private void VerlinkePopupMenuEvents(XPPopupMenu yMenu)
		{
			if (yMenu == null)
				return;
			if (_htOldLinkedPopupMenusForDispose.ContainsKey(yMenu))
				return;

			_htOldLinkedPopupMenusForDispose[yMenu]	= null;

			yMenu.BeforePopup					+= new CancelMouseEventHandler(_popupMenu_BeforePopup);

			yMenu.AnyParentBarItemBeforePopup	+= new CancelEventHandler(_popupMenu_AnyParentBarItemBeforePopup);
			yMenu.AnyParentBarItemClick			+= new EventHandler(_popupMenu_AnyParentBarItemClick);

			yMenu.AnyBarItemClick				+= new EventHandler(_popupMenu_AnyBarItemClick);

			if (yMenu.ParentBarItem != null)
				yMenu.ParentBarItem.PopupClosed			+= new EventHandler(ParentBarItem_PopupClosed);

		}

		/// <summary>
		/// Removal with new delegate instances works because delegates compare equal by target and
		/// method.
		/// </summary>
		private void EntlinkePopupMenuEvents(XPPopupMenu yMenu)
		{
			if (yMenu == null)
				return;
			if (!_htOldLinkedPopupMenusForDispose.ContainsKey(yMenu))
				return;

			_htOldLinkedPopupMenusForDispose.Remove(yMenu);

			yMenu.BeforePopup					-= new CancelMouseEventHandler(_popupMenu_BeforePopup);

			yMenu.AnyParentBarItemBeforePopup	-= new CancelEventHandler(_popupMenu_AnyParentBarItemBeforePopup);
			yMenu.AnyParentBarItemClick			-= new EventHandler(_popupMenu_AnyParentBarItemClick);

			yMenu.AnyBarItemClick				-= new EventHandler(_popupMenu_AnyBarItemClick);

			if (yMenu.ParentBarItem != null)
				yMenu.ParentBarItem.PopupClosed			-= new EventHandler(ParentBarItem_PopupClosed);

		}


		/// <summary>
		/// Cancels the popup when no menu is set or the controller is disabled; otherwise the
		/// subscribers' Cancel decides.
		/// </summary>
		private void _popupMenu_BeforePopup(object sender, CancelMouseEventArgs e)
		{

			if (_popupMenu != null)
			{
				if (_enablePopupMenu)
				{
					XPPopupMenuOperationArgs args	= new XPPopupMenuOperationArgs(_popupMenu, XPPopupMenuOperationTyp.BeforePopupMenu, null);
					RaiseHandleMenuOperation(this, args);
					e.Cancel	= args.Cancel;
				}
				else
					e.Cancel	= true;
			}
			else
				e.Cancel	= true;

		}

		/// <summary>
		/// If the sender is not a ParentBarItem, e.Cancel is left as the menu passed it.
		/// </summary>
		private void _popupMenu_AnyParentBarItemBeforePopup(object sender, CancelEventArgs e)
		{
			if (_popupMenu != null)
			{
				if (_enablePopupMenu)
				{
					ParentBarItem pItem	= sender as ParentBarItem;
					if (pItem != null)
					{
						XPPopupMenuOperationArgs args	= new XPPopupMenuOperationArgs(_popupMenu, XPPopupMenuOperationTyp.ParentBarItemBeforePopup, pItem);
						RaiseHandleMenuOperation(this, args);
						e.Cancel	= args.Cancel;
					}
				}
				else
					e.Cancel	= true;
			}
			else
				e.Cancel	= true;
		}

		/// <summary>
		/// Click notifications are not cancelable, so when the controller is disabled the event is
		/// simply dropped.
		/// </summary>
		private void _popupMenu_AnyParentBarItemClick(object sender, EventArgs e)
		{
			if (_popupMenu != null)
			{
				if (_enablePopupMenu)
				{
					ParentBarItem pItem	= sender as ParentBarItem;
					if (pItem != null)
					{
						RaiseHandleMenuOperation(this, new XPPopupMenuOperationArgs(_popupMenu, XPPopupMenuOperationTyp.ParentBarItemClicked, pItem));
					}
				}
			}
		}

		/// <summary>
		/// Raised whether or not the controller is enabled, and with a null PopupMenu in the args
		/// if no menu is set.
		/// </summary>
		private void ParentBarItem_PopupClosed(object sender, System.EventArgs e)
		{
			ParentBarItem pItem	= sender as ParentBarItem;
			if (pItem != null)
			{
				RaiseHandleMenuOperation(this, new XPPopupMenuOperationArgs(_popupMenu, XPPopupMenuOperationTyp.ParentBarItemPopupClosed, pItem));
			}
		}

		/// <summary>
		/// Example: clicking item A raises BarItemClicked for A synchronously, then about 50 ms
		/// later BarItemClickedAsynchron for A. If B is clicked before the timer fires, the pending
		/// item becomes B and one asynchronous event reports B. Exceptions from starting the timer
		/// are logged and not rethrown.
		/// </summary>
		private void _popupMenu_AnyBarItemClick(object sender, EventArgs e)
		{
			if (_popupMenu != null)
			{
				if (DoEnablePopupMenu)
				{
					BarItem item	= sender as BarItem;
					if (item != null)
					{
						RaiseHandleMenuOperation(this, new XPPopupMenuOperationArgs(_popupMenu, XPPopupMenuOperationTyp.BarItemClicked, item));
					}
					try
					{
						_lastBarItemClicked	= sender as BarItem;
						if (_timerOnBarItemClick != null)
						{
							_timerOnBarItemClick.Start();
						}
					}
					catch (Exception ex)
					{
						DebugLogI.WriteLine("PopupMenuController:AnyBarItemClick\r\n{0}", new ExceptionInfo(ex));
					}
				}
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
