/*
 * A Button that owns an XPPopupMenu wired through an XPPopupMenuController. A click on the right
 * 18-pixel strip, where a small image label sits, or anywhere when PopupOnButtonClick is set,
 * opens the menu below the button. Other clicks run the current default bar item, and fall back to
 * normal mouse-click handling only when there is none. Menu operations from the controller go
 * first to the overridable OnHandleMenuOperation and then to HandleMenuOperation subscribers.
 * ComboboxWithXPPopupMenu uses this as a selection box: items carry tags, a clicked item becomes
 * the default item whose text and image the button shows, and SelectionChangedCommitted reports
 * the change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Shared;
using CALNETEC.Windows.Forms.Tools.XPMenus;

namespace CALNETEC.Windows.Forms.XPPopupMenus
{
	public class ButtonWithXPPopupMenu : System.Windows.Forms.Button
	{
		#region declaration
		private System.ComponentModel.IContainer components;
		private XPPopupMenuController popupMenuController;
		private bool _popupOnButtonClick;
		#endregion

		#region event XPPopupMenuOperation
		/// <summary>
		/// Handlers are stored in the component's Events list under a private key object rather
		/// than in a delegate field.
		/// </summary>
		public event XPPopupMenuOperationHandler HandleMenuOperation
		{
			add		{	this.Events.AddHandler		(_eventKeyHandleMenuOperation, value);	}			
			remove	{	this.Events.RemoveHandler	(_eventKeyHandleMenuOperation, value);	}
		}
			
		//--------------------------

		protected bool IsHookedHandleMenuOperation()
		{
			return (this.Events[_eventKeyHandleMenuOperation] != null);	
		}

		/// <summary>
		/// Does nothing when no handler is subscribed.
		/// </summary>
		private void RaiseHandleMenuOperation(object ySender, XPPopupMenuOperationArgs yArgs)
		{
			XPPopupMenuOperationHandler will = this.Events[_eventKeyHandleMenuOperation] as XPPopupMenuOperationHandler;
			
			if (will != null)
				will(ySender, yArgs);
		} 
		#endregion

		private object					_eventKeyHandleMenuOperation	= new object();
		/// <summary>
		/// Each click path runs inside a PushPopSection using block on this stack.
		/// </summary>
		private StatusStack				_uiEvents						= new StatusStack();
		private XPPopupMenu				_popupMenu						= new XPPopupMenu();
		private System.Windows.Forms.Label lblImage;
		/// <summary>
		/// When true, SetDefaultItem shows the default item's image as the button's
		/// BackgroundImage.
		/// </summary>
		private bool					_showDefaultBarItemImageOnButton= true;
		private BarItem					_defaultItem;

		/// <summary>
		/// InitializeComponent must run first because it creates popupMenuController. The
		/// controller is then given the menu instance created by the field initializer.
		/// </summary>
		public ButtonWithXPPopupMenu()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			popupMenuController.HandleMenuOperation	+= new XPPopupMenuOperationHandler(popupMenuController_HandleMenuOperation);
			popupMenuController.SetPopupMenu(_popupMenu);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ButtonWithXPPopupMenu));
			this.popupMenuController = new XPPopupMenuController(this.components);
			this.lblImage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblImage
			// 
			this.lblImage.BackColor = System.Drawing.Color.Transparent;
			this.lblImage.Image = ((System.Drawing.Image)(resources.GetObject("lblImage.Image")));
			this.lblImage.Location = new System.Drawing.Point(0, 0);
			this.lblImage.Name = "lblImage";
			this.lblImage.Size = new System.Drawing.Size(16, 16);
			this.lblImage.TabIndex = 0;
			this.lblImage.Click += new System.EventHandler(this.lblImage_Click);
			// 
			// ButtonWithXPPopupMenu
			// 
			this.Controls.Add(this.lblImage);
			this.Padding = new System.Windows.Forms.Padding(0, 0, 18, 0);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The controller and menu are disposed explicitly and nulled, so code that uses _popupMenu
		/// afterwards sees null.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				
				if (popupMenuController != null)
					popupMenuController.Dispose();
				popupMenuController = null;
				
				if (_popupMenu != null)
					_popupMenu.Dispose();
				_popupMenu = null;
			}
		}

		/// <summary>
		/// Keeps the image label inside the 18-pixel strip reserved by the right padding,
		/// vertically centred. Example: a 100x24 button with the 16x16 label places it at (82, 4).
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			lblImage.Location = new Point(this.Width-18, (this.Height-lblImage.Height)/2); 
		}

		/// <summary>
		/// The subclass hook runs before outside subscribers, so it can set Cancel or change the
		/// selection first. Subscribers receive this button as sender, not the controller.
		/// </summary>
		private void popupMenuController_HandleMenuOperation(object sender, XPPopupMenuOperationArgs e)
		{
			OnHandleMenuOperation(e);
			RaiseHandleMenuOperation(this,e);
		}
		
		protected virtual void OnHandleMenuOperation(XPPopupMenuOperationArgs e)
		{
		}

		[Browsable(true)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Behavior")]
		public bool PopupOnButtonClick
		{
			get		{	return _popupOnButtonClick;			}
			set		{	_popupOnButtonClick = value;		}
		}

		[Browsable(true)]
		[DefaultValue(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Behavior")]
		public bool ShowDefaultBarItemImageOnButton
		{
			get		{	return _showDefaultBarItemImageOnButton;	}
			// Reapplies the current default item so the background image updates at once.
			set		{	_showDefaultBarItemImageOnButton = value; SetDefaultItem(_defaultItem); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XPPopupMenu PopupMenu
		{
			get	{ return _popupMenu; }
			// Goes through SetPopupMenu so the controller keeps reporting operations for the menu
			// that is actually shown.
			set	{ SetPopupMenu(value); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarItem DefaultItem
		{
			get	{ return _defaultItem; }
		}

		private void lblImage_Click(object sender, System.EventArgs e)
		{						
			ShowPopup();
		}

		//------------------------------------------------------------------------------
		protected override void OnMouseClick(MouseEventArgs e)
		{						
			using (_uiEvents.PushPopSection())
			{
				// On a 100-pixel-wide button, clicks at x 82 and above fall in the arrow strip and
				// open the menu.
				if (this.PopupOnButtonClick || e.Location.X >= this.Width-18)
				{
					ShowPopup();
					return;
				}

				if (this.DefaultItem != null)
				{
					this.DefaultItem.PerformClick();
					return;
				}

				
				// Reached only when no popup was shown and there is no default item.
				base.OnMouseClick (e);
			}
		}

		//------------------------------------------------------------------------------
		private void ShowPopup()
		{						
			// The menu opens at x 4 and y equal to the button's height, with the button passed in,
			// so it appears under the button's bottom edge.
			_popupMenu.Show(this, new Point(4,this.Height));
		}

		//------------------------------------------------------------------------------
		public void PerformClick()
		{						
			using (_uiEvents.PushPopSection())
			{
				this.PerformDefaultItemClick();
			}
		}

		//------------------------------------------------------------------------------
		public void PerformDefaultItemClick()
		{						
			using (_uiEvents.PushPopSection())
			{
				if (this.DefaultItem != null)
					this.DefaultItem.PerformClick();
			}
		}

		//------------------------------------------------------------------------------
		public void SetDefaultItem(BarItem yBarItem)
		{
			// A null item keeps the previous Text but clears BackgroundImage. An image is used
			// only when the item has an ImageList and a non-negative ImageIndex.
			_defaultItem = yBarItem;
			if (yBarItem != null)
				this.Text = yBarItem.Text;

			if (_showDefaultBarItemImageOnButton && yBarItem != null && yBarItem.ImageList != null && yBarItem.ImageIndex >= 0)
			{				
				this.BackgroundImageLayout = ImageLayout.None;
				this.BackgroundImage = yBarItem.ImageList.Images[yBarItem.ImageIndex];
			}
			else
				this.BackgroundImage = null;
		}

		//------------------------------------------------------------------------------
		public void ClearDefaultItem()
		{						
			// Text and BackgroundImage are left as they are.
			_defaultItem = null;
		}
		
		//------------------------------------------------------------------------------
		public void ClearAllItemsInRoot ()
		{
			if (_popupMenu != null)
				_popupMenu.ClearAllItemsInRoot ();
		}

		//------------------------------------------------------------------------------
		public void SetDefaultItemByID(string yBarItemID)
		{
			// Searches the menu tree from its root ParentBarItem.
			BarItem tBarItem = XPPopupMenu.FindBarItemByID(PopupMenu.ParentBarItem, yBarItemID);
			this.SetDefaultItem(tBarItem);
		}
		
		//------------------------------------------------------------------------------
		public BarItem AddBarItem(string yBarItemID, string yText, Shortcut yShortcut, string yImageKeyPath, BISeparator ySeparator)
		{
			return PopupMenu.AddBarItem(yBarItemID, yText, yShortcut, yImageKeyPath, ySeparator);
		}

		//------------------------------------------------------------------------------
		public BarItem AddDefaultBarItem(string yBarItemID, string yText, Shortcut yShortcut, string yImageKeyPath, BISeparator ySeparator)
		{
			BarItem tBarItem = PopupMenu.AddBarItem(yBarItemID, yText, yShortcut, yImageKeyPath, ySeparator);
			
			this.SetDefaultItem(tBarItem);
			return tBarItem;
		}

		//------------------------------------------------------------------
		public void SetPopupMenu(XPPopupMenu yPopupMenu)
		{
			// The previous menu is not disposed here.
			_popupMenu = yPopupMenu;
			popupMenuController.SetPopupMenu(yPopupMenu);
		}
	}


	//------------------------------------------------------------------
	public class ComboboxWithXPPopupMenu : ButtonWithXPPopupMenu
	{
		
		#region event SelectionChangedCommitted
		public event EventHandler SelectionChangedCommitted
		{
			add		{	this.Events.AddHandler		(_eventKeySelectionChangedCommitted, value);	}			
			remove	{	this.Events.RemoveHandler	(_eventKeySelectionChangedCommitted, value);	}
		}

		protected bool IsHookedSelectionChangedCommitted()
		{
			return (this.Events[_eventKeySelectionChangedCommitted] != null);	
		}

		private void RaiseSelectionChangedCommitted(object ySender, EventArgs yArgs)
		{
			EventHandler will = this.Events[_eventKeySelectionChangedCommitted] as EventHandler;
			
			if (will != null)
				will(ySender, yArgs);
		}
		#endregion

		private object				_eventKeySelectionChangedCommitted = new object();
		private HashtableEx<object, string>
									_htxItems = new HashtableEx<object, string>();

		/// <summary>
		/// Every click opens the menu, and the item image goes to Image rather than
		/// BackgroundImage. The control stays disabled until the first tagged item is added.
		/// </summary>
		public ComboboxWithXPPopupMenu()
		{	
			this.ImageAlign			= ContentAlignment.MiddleLeft;
			this.TextAlign			= ContentAlignment.MiddleLeft;
			this.TextImageRelation	= TextImageRelation.ImageBeforeText;
			this.PopupOnButtonClick	= true;
			this.ShowDefaultBarItemImageOnButton = false;
			this.Enabled			= (_htxItems.Count > 0);
		}

		//------------------------------------------------------------------
		public void AddTaggedItem(string yBarItemID, string yName, string yImageKeyPath, BISeparator ySeparator, object yTag)
		{
			// The displayed name gets two leading spaces, and that padded text becomes the button
			// Text when the item is selected. The tag is mapped to the item ID so
			// SetSelectedItemTag can find it, and Enabled is recomputed after each addition.
			base.AddBarItem(yBarItemID, "  "+yName, Shortcut.None, yImageKeyPath, ySeparator).Tag = yTag;
			_htxItems[yTag] = yBarItemID;
			this.Enabled	= (_htxItems.Count > 0);
		}

		//------------------------------------------------------------------
		public void AddTaggedItem(string yBarItemID, string yName, string yImageKeyPath, object yTag)
		{
			this.AddTaggedItem(yBarItemID, yName, yImageKeyPath, BISeparator.No, yTag);
		}

		//------------------------------------------------------------------
		public void ClearSelection()
		{
			SetSelectItemByItemID("");
		}

		//------------------------------------------------------------------
		public void SetSelectedItemTag(object yTag)
		{
			// The lookup uses "" as its fallback, which SetSelectItemByItemID treats as clearing
			// the selection.
			SetSelectItemByItemID(_htxItems[yTag, ""]);
		}

		//------------------------------------------------------------------
		private void SetSelectItemByItemID(string yBarItemID)
		{
			// An empty ID, or one not found in the menu, falls through to clearing the text, image
			// and default item.
			if (yBarItemID != "")
			{
				BarItem	tBarItem = this.PopupMenu[yBarItemID];
				
				if (tBarItem != null)
				{
					SetDefaultItemByID(yBarItemID);
					// The image is shown only when the item has an ImageList and a non-negative
					// ImageIndex, as in SetDefaultItem; otherwise the button has none. The event
					// fires only for a found item; clearing raises nothing.
					this.Image			= (tBarItem.ImageList != null && tBarItem.ImageIndex >= 0) ? tBarItem.ImageList.Images[tBarItem.ImageIndex] : null;
					RaiseSelectionChangedCommitted(this, EventArgs.Empty);
					return;
				}
			}
			
			this.Text				= "";
			this.Image				= null;
			ClearDefaultItem();
		}

		//------------------------------------------------------------------
		public object GetSelectedItemTag(object yDefault)
		{
			// Returns yDefault when nothing is selected; otherwise returns the selected item's
			// tag, which may itself be null.
			if (this.DefaultItem != null)
				return this.DefaultItem.Tag;
			else
				return yDefault;
		}

		//------------------------------------------------------------------------------
		protected override void OnHandleMenuOperation(XPPopupMenuOperationArgs e)
		{
			// BeforePopupMenu is cancelled while there are no tagged items. For BarItemClicked, a
			// found item raises SelectionChangedCommitted inside SetSelectItemByItemID, and the
			// check below raises it here when the selection ended up empty.
			switch (e.OperationTyp)
			{
				case XPPopupMenuOperationTyp.BeforePopupMenu:
					if (_htxItems.Count == 0)
						e.Cancel = true;
					break;
				case XPPopupMenuOperationTyp.BarItemClicked:
					string tBarItemID = e.ItemID;
					SetSelectItemByItemID(tBarItemID);
					if (this.DefaultItem == null)
						RaiseSelectionChangedCommitted (this, EventArgs.Empty);
					break;
			}
		}
	}
}
