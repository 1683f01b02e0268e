using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Previews
{
    partial class PELMETRAPreviewTreeListViewControl : CALNETEC.Common.PELMETRAUserControl
    {
        private CALNETEC.Windows.Forms.ListViews.PELMETRAListView lvwInfos;
        private PELMETRAPreviewControlContextMenu ctxListe;

        // Der Schlüssel für das Ereignis
        private object _eventKeyPELMETRAHandleMenuOperation = new object();
        private object _eventKeyPELMETRAContextMenuBeforePopup = new object();
        private object _eventKeyPELMETRAContextMenuItemClicked = new object();
        #region *** Events und Methoden für das Ereignis PELMETRAHandleMenuOperation ***

        /// <summary>
        /// Flexibles Ereignis / PELMETRAHandleMenuOperation. 
        /// Vom Control hergestellte Details (im Normalfall StringInfos) werden hiermit dem Hauptobjekt zur Bearbeitung freigegeben
        /// </summary>
        [Category("PELMETRAContextMenu")]
        public event PELMETRAContextMenuHandleOperationEventHandler PELMETRAHandleMenuOperation
        {
            add { Events.AddHandler(this._eventKeyPELMETRAHandleMenuOperation, value); }
            remove { Events.RemoveHandler(this._eventKeyPELMETRAHandleMenuOperation, value); }
        }
        /// <summary>
        /// Liefert true, wenn ein angeschlossener Subscriber vorhanden ist
        /// </summary>
        protected bool IsHookedPELMETRAHandleMenuOperation()
        {
            return (Events[this._eventKeyPELMETRAHandleMenuOperation] != null);
        }

        /// <summary>
        /// Hochreichen eines Events
        /// </summary>
        private void RaisePELMETRAHandleMenuOperation(Object ySender, PELMETRAContextMenuHandleOperationEventArgs yArgs)
        {
            PELMETRAContextMenuHandleOperationEventHandler clickHandler = (Events[this._eventKeyPELMETRAHandleMenuOperation] as PELMETRAContextMenuHandleOperationEventHandler);
            if (clickHandler != null)
            {
                clickHandler(ySender, yArgs);
            }
        }
        #endregion

        #region *** Events und Methoden für das Ereignis PELMETRAContextMenuItemClicked ***

        /// <summary>
        /// Hochreichen von (SendTo.-) ItemClicked. 
        /// Diese beinhaltet die Standardmäßigen Behandlungen, eigene Funktionen gehören in die Ereignisbehandlung vom Events.PELMETRAHandleMenuOperation
        /// </summary>
        [Category("PELMETRAContextMenu")]
        public event PELMETRAContextMenuItemClickedEventHandler PELMETRAContextMenuItemClicked
        {
            add { Events.AddHandler(this._eventKeyPELMETRAContextMenuItemClicked, value); }
            remove { Events.RemoveHandler(this._eventKeyPELMETRAContextMenuItemClicked, value); }
        }
        /// <summary>
        /// Liefert true, wenn ein angeschlossener Subscriber vorhanden ist
        /// </summary>
        protected bool IsHookedPELMETRAContextMenuItemClicked()
        {
            return (Events[this._eventKeyPELMETRAContextMenuItemClicked] != null);
        }

        /// <summary>
        /// Hochreichen eines Events
        /// </summary>
        private void RaisePELMETRAContextMenuItemClicked(Object ySender, PELMETRAContextMenuItemClickedEventArgs yArgs)
        {
            PELMETRAContextMenuItemClickedEventHandler clickHandler = (Events[this._eventKeyPELMETRAContextMenuItemClicked] as PELMETRAContextMenuItemClickedEventHandler);
            if (clickHandler != null)
            {
                clickHandler(ySender, yArgs);
            }
        }
        #endregion

        #region *** Events und Methoden für das Ereignis PELMETRAContextMenuBeforePopup ***

        /// <summary>
        /// Hochreichen von BeforePopup. 
        /// Diese beinhaltet die Standardmäßigen Behandlungen, eigene Funktionen gehören in die Ereignisbehandlung vom Events.PELMETRAHandleMenuOperation
        /// </summary>
        [Category("PELMETRAContextMenu")]
        public event PELMETRAContextMenuBeforePopupEventHandler PELMETRAContextMenuBeforePopup
        {
            add { Events.AddHandler(this._eventKeyPELMETRAContextMenuBeforePopup, value); }
            remove { Events.RemoveHandler(this._eventKeyPELMETRAContextMenuBeforePopup, value); }
        }
        /// <summary>
        /// Liefert true, wenn ein angeschlossener Subscriber vorhanden ist
        /// </summary>
        protected bool IsHookedPELMETRAContextMenuBeforePopup()
        {
            return (Events[this._eventKeyPELMETRAContextMenuBeforePopup] != null);
        }

        /// <summary>
        /// Hochreichen eines Events
        /// </summary>
        private void RaisePELMETRAContextMenuBeforePopup(Object ySender, PELMETRAContextMenuBeforePopupEventArgs yArgs)
        {
            PELMETRAContextMenuBeforePopupEventHandler clickHandler = (Events[this._eventKeyPELMETRAContextMenuBeforePopup] as PELMETRAContextMenuBeforePopupEventHandler);
            if (clickHandler != null)
            {
                clickHandler(ySender, yArgs);
            }
        }
        #endregion

        /// <summary>
        /// Zugriff auf die ListView
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CALNETEC.Windows.Forms.ListViews.PELMETRAListView NativeListView
        {
            get { return this.lvwInfos; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAPreviewControlContextMenu PELMETRAContextMenu
        {
            get { return ctxListe; }
        }

        #region *** Zugriff auf die ListView ***

        /// <summary>
        /// Leert die Liste
        /// </summary>
        public void PELMETRAClearList()
        {
            lvwInfos.PELMETRAClearList();
        }
        /// <summary>
        /// Klappt die Items auf bzw. zu
        /// </summary>
        /// <param name="yExpanded"></param>
        /// <param name="yRecurseUntilIndentCount">-1= alle Sub-TreeView-Items, ansonsten gezielt eine Tiefe</param>
        public void PELMETRAExpandAllItems(bool yExpanded, int yRecurseUntilIndentCount)
        {
            lvwInfos.PELMETRAExpandAllItems(yExpanded, yRecurseUntilIndentCount);
        }
        public void PELMETRAShowAllItemsExpandedState()
        {
            lvwInfos.PELMETRAShowAllItemsExpandedState();
        }

        #region *** PELMETRAAddItem ***

        /// <summary>
        /// Registriert ein ListItem
        /// </summary>
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItem(PELMETRAPreviewTreeListViewItem yItem)
        {
            return lvwInfos.PELMETRAAddListViewItem(yItem) as PELMETRAPreviewTreeListViewItem;
        }
        /// <summary>
        /// Registriert die angegebene Information
        /// </summary>
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItem(string yName, string yValue)
        {
            return PELMETRAAddItem(new CALNETEC.Common.PELMETRANameValuePair(yName, yValue));
        }
        /// <summary>
        /// Registriert die angegebene Information
        /// </summary>
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItem(CALNETEC.Common.IE2KNameValuePair yNVP)
        {
            return lvwInfos.PELMETRAAddListViewItem(new PELMETRAPreviewTreeListViewItem(yNVP)) as PELMETRAPreviewTreeListViewItem;
        }
        /// <summary>
        /// Registriert die angegebene Information
        /// </summary>
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItemTo(PELMETRAPreviewTreeListViewItem yLVI, string yName, string yValue)
        {
            PELMETRAPreviewTreeListViewItem Parent = yLVI as PELMETRAPreviewTreeListViewItem;
            return Parent.ItemAdd(new PELMETRAPreviewTreeListViewItem(new CALNETEC.Common.PELMETRANameValuePair(yName, yValue))) as PELMETRAPreviewTreeListViewItem;
        }
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItemTo(PELMETRAPreviewTreeListViewItem yLVI, CALNETEC.Common.IE2KNameValuePair yNVP)
        {
            return yLVI.PELMETRAAddItem(yNVP);
        }
        /// <summary>
        /// Registriert die angegebene Information
        /// </summary>
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItemTo(string yParentName, string yName, string yValue)
        {
            PELMETRAPreviewTreeListViewItem parent = lvwInfos.PELMETRAGetItemByNameRecursive(yParentName) as PELMETRAPreviewTreeListViewItem;
            if (parent != null)
            {
                return parent.ItemAdd(new PELMETRAPreviewTreeListViewItem(new CALNETEC.Common.PELMETRANameValuePair(yName, yValue))) as PELMETRAPreviewTreeListViewItem;
            }
            return null;
        }
        /// <summary>
        /// Registriert die angegebene Information
        /// </summary>
        public PELMETRAPreviewTreeListViewItem PELMETRAAddItemTo(string yParentName, CALNETEC.Common.IE2KNameValuePair yNVP)
        {
            PELMETRAPreviewTreeListViewItem parent = lvwInfos.PELMETRAGetItemByNameRecursive(yParentName) as PELMETRAPreviewTreeListViewItem;
            if (parent != null)
            {
                return parent.PELMETRAAddItem(yNVP);
            }
            return null;
        }
        #endregion
        #endregion
    }
}
