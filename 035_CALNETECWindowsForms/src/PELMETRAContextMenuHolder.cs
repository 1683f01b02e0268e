using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Control that owns context menus through a PELMETRAContextMenuController: the popup, click
    /// and operation events of every menu added with AddPELMETRAContextMenuToController arrive at
    /// the virtual On... methods, and OnE2KXAbleMenuItems lets all menus enable or disable their
    /// items.
    /// </summary>
    public class PELMETRAContextMenuHolder : PELMETRAFoundationControl
    {
        private IContainer components = new System.ComponentModel.Container();
        private PELMETRAContextMenuController contexMenuController;

        #region Events

        private object _eventKeyPELMETRAHandleMenuOperation = new object();
        private object _eventKeyPELMETRAContextMenuBeforePopup = new object();
        private object _eventKeyPELMETRAContextMenuItemClicked = new object();

        [Category("PELMETRAContextMenuHolder")]
        public event PELMETRAContextMenuHandleOperationEventHandler PELMETRAHandleMenuOperation
        {
            add { Events.AddHandler(_eventKeyPELMETRAHandleMenuOperation, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAHandleMenuOperation, value); }
        }

        [Category("PELMETRAContextMenuHolder")]
        public event PELMETRAContextMenuBeforePopupEventHandler PELMETRAContextMenuBeforePopup
        {
            add { Events.AddHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
        }

        [Category("PELMETRAContextMenuHolder")]
        public event PELMETRAContextMenuItemClickedEventHandler PELMETRAContextMenuItemClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
        }

        #endregion

        public PELMETRAContextMenuHolder()
        {
            this.contexMenuController = new PELMETRAContextMenuController(components);
            this.contexMenuController.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(this.contexMenuController_PELMETRAHandleMenuOperation);
            this.contexMenuController.PELMETRAContextMenuBeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(this.contexMenuController_PELMETRAContextMenuBeforePopup);
            this.contexMenuController.PELMETRAContextMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(this.contexMenuController_PELMETRAContextMenuItemClicked);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuController PELMETRAContextMenuController
        {
            get { return this.contexMenuController; }
        }

        public void AddPELMETRAContextMenuToController(PELMETRAContextMenuStrip yContextMenu)
        {
            this.contexMenuController.AddPELMETRAContextMenu(yContextMenu);
        }

        #region Overridables

        public virtual void OnPELMETRAHandleMenuOperation(PELMETRAContextMenuHandleOperationEventArgs e)
        {
            if (Events[_eventKeyPELMETRAHandleMenuOperation] is PELMETRAContextMenuHandleOperationEventHandler eventDelegate)
                eventDelegate(this, e);
        }

        /// <summary>
        /// After the listeners, the menus enable or disable their items when the args ask for it
        /// and the popup was not cancelled.
        /// </summary>
        public virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            if (Events[_eventKeyPELMETRAContextMenuBeforePopup] is PELMETRAContextMenuBeforePopupEventHandler eventDelegate)
                eventDelegate(this, e);

            if (!e.Cancel && e.CallE2KXAbleMenuItems)
            {
                this.OnE2KXAbleMenuItems(new PELMETRAMenuItemEventArgs(e.ContextMenu, null));
            }
        }

        public virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            if (Events[_eventKeyPELMETRAContextMenuItemClicked] is PELMETRAContextMenuItemClickedEventHandler eventDelegate)
                eventDelegate(this, e);
        }

        public virtual void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            this.contexMenuController.OnE2KXAbleMenuItemsOnAllMenus(e);
        }

        #endregion

        private void contexMenuController_PELMETRAContextMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            this.OnPELMETRAContextMenuItemClicked(e);
        }

        private void contexMenuController_PELMETRAContextMenuBeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            this.OnPELMETRAContextMenuBeforePopup(e);
        }

        private void contexMenuController_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
        {
            this.OnPELMETRAHandleMenuOperation(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }
    }
}
