/*
 * Gathers several context menus of one control and raises their operation, popup and click events
 * again as its own, so one handler serves all of them. Menus enter through AddPELMETRAContextMenu,
 * which subscribes to each menu once. The private relay handlers pass each event on with the menu
 * that raised it as sender. OnE2KXAbleMenuItemsOnAllMenus sends one request to every menu held.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Menus
{
	/// <summary>
	/// Collects the context menus of one control (including its children) and passes their
	/// popup, click and operation events on as its own, so that the control handles them in one place.
	/// </summary>
	public class PELMETRAContextMenuController : Component
	{
		#region EventHandlers

		/// <summary>
		/// A per-instance key into the Component's Events list; the accessors and the Raise method
		/// must use the same key.
		/// </summary>
		object _eventKeyPELMETRAHandleMenuOperation = new object();
		[Category("PELMETRAContextMenuController")]
		public event PELMETRAContextMenuHandleOperationEventHandler PELMETRAHandleMenuOperation
		{
			add { Events.AddHandler(_eventKeyPELMETRAHandleMenuOperation, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAHandleMenuOperation, value); }
		}
		private void RaisePELMETRAHandleMenuOperation(object ySender, PELMETRAContextMenuHandleOperationEventArgs yArgs)
		{
			// The as-cast yields null when nobody has subscribed, so raising without handlers does
			// nothing.
			PELMETRAContextMenuHandleOperationEventHandler handler = Events[_eventKeyPELMETRAHandleMenuOperation] as PELMETRAContextMenuHandleOperationEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		object _eventKeyPELMETRAContextMenuBeforePopup = new object();
		[Category("PELMETRAContextMenuController")]
		public event PELMETRAContextMenuBeforePopupEventHandler PELMETRAContextMenuBeforePopup
		{
			add { Events.AddHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
		}
		private void RaisePELMETRAContextMenuBeforePopup(object ySender, PELMETRAContextMenuBeforePopupEventArgs yArgs)
		{
			PELMETRAContextMenuBeforePopupEventHandler handler = Events[_eventKeyPELMETRAContextMenuBeforePopup] as PELMETRAContextMenuBeforePopupEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		object _eventKeyPELMETRAContextMenuItemClicked = new object();
		[Category("PELMETRAContextMenuController")]
		public event PELMETRAContextMenuItemClickedEventHandler PELMETRAContextMenuItemClicked
		{
			add { Events.AddHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
			remove { Events.RemoveHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
		}
		private void RaisePELMETRAContextMenuItemClicked(object ySender, PELMETRAContextMenuItemClickedEventArgs yArgs)
		{
			PELMETRAContextMenuItemClickedEventHandler handler = Events[_eventKeyPELMETRAContextMenuItemClicked] as PELMETRAContextMenuItemClickedEventHandler;
			if (handler != null) handler(ySender, yArgs);
		}

		#endregion

		private List<PELMETRAContextMenuStrip> _contextMenus = new List<PELMETRAContextMenuStrip>();

		/// <summary>
		/// Adding itself to the container makes the container dispose this controller with its
		/// other components. The container must not be null.
		/// </summary>
		public PELMETRAContextMenuController(IContainer container)
		{
			container.Add(this);
		}

		/// <summary>
		/// Takes a menu under control; a menu that is already held is not hooked a second time.
		/// </summary>
		public void AddPELMETRAContextMenu(PELMETRAContextMenuStrip yContextMenu)
		{
			// The Contains check stops a second subscription, which would deliver every event of
			// that menu twice; null is ignored.
			if (yContextMenu == null || _contextMenus.Contains(yContextMenu))
				return;

			_contextMenus.Add(yContextMenu);
			yContextMenu.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(contextMenu_PELMETRAHandleMenuOperation);
			yContextMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(contextMenu_PELMETRABeforePopup);
			yContextMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(contextMenu_PELMETRAMenuItemClicked);
		}

		/// <summary>
		/// Lets every held menu enable/disable (X-able) its items.
		/// </summary>
		public void OnE2KXAbleMenuItemsOnAllMenus(PELMETRAMenuItemEventArgs e)
		{
			// Menus are visited in the order they were added.
			foreach (PELMETRAContextMenuStrip contextMenu in _contextMenus)
				contextMenu.OnE2KXAbleMenuItems(e);
		}

		private void contextMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
		{
			// Passes the original sender through, so handlers can tell which menu raised the
			// event.
			RaisePELMETRAHandleMenuOperation(sender, e);
		}

		private void contextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
		{
			RaisePELMETRAContextMenuBeforePopup(sender, e);
		}

		private void contextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
		{
			RaisePELMETRAContextMenuItemClicked(sender, e);
		}
	}
}
