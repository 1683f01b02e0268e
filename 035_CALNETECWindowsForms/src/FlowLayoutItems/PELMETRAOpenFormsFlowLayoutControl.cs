/*
 * Shows one flat button per registered form in a flow layout and keeps the buttons in step with
 * the forms' lifetimes. RegisterForm builds an item under a new GUID key, tags it with the form
 * and hooks the form's Activated and FormClosed events. Activation then selects the matching
 * button, and closing unhooks the events and removes the button again. _htxOpenItemIDsByForms is
 * the shared link from a form to its item key, while each item's Tag links back to its form. A
 * click on a button, or the context menu, activates or closes forms through the thread-safe
 * helpers of PELMETRABaseForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    public class PELMETRAOpenFormsFlowLayoutItemControl : PELMETRAFlowLayoutItemPanel
    {
        /// <summary>
        /// Maps each registered form to the GUID string used as its item ID. It is the only way
        /// back from a form event to its button, and it also keeps the same form from being
        /// registered twice.
        /// </summary>
        private HashtableEx<Form, string> _htxOpenItemIDsByForms = new HashtableEx<Form, string>();

        public PELMETRAOpenFormsFlowLayoutItemControl()
        {
            InitializeComponent();

            // The context menu and its handler are attached only when CALNETECRunMode.Active is
            // set; otherwise the control has no item menu.
            if (CALNETECRunMode.Active)
            {
                // Attach member-specific Context-Menu
                PELMETRAItemsContextMenu = new PELMETRAOpenFormsFlowLayoutControlMenu();
                this.PELMETRAItemsContextMenu.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(this.PELMETRAItemsContextMenu_PELMETRAHandleMenuOperation);
            }
        }

        protected override void OnPELMETRAItemClick(PELMETRAFlowLayoutItemEventArgs e)
        {
            base.OnPELMETRAItemClick(e);

            // Items whose Tag holds no Form get only the base click handling.
            if (e.Item.Tag is Form)
            {
                OnActivateForm(e.Item);
            }
        }

        #region Context-Menu
        /// <summary>
        /// Item under the pointer when the menu opened, kept from BeforePopup until the menu click
        /// is handled. MouseOverItem can change once the pointer moves into the menu, so it is not
        /// read again at click time.
        /// </summary>
        private PELMETRAFlowLayoutItem _lastMouseOverItem;

        private void PELMETRAItemsContextMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
        {
            PELMETRAOpenFormsFlowLayoutControlMenu cm = e.ContextMenu as PELMETRAOpenFormsFlowLayoutControlMenu;

            switch (e.OperationTyp)
            {
                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
                    // Activate and Close need an item under the pointer, while Close All only
                    // needs at least one item. For example, right-clicking empty space with three
                    // buttons shown enables only Close All.
                    cm.biActivate.Enabled = MouseOverItem != null;
                    cm.biClose.Enabled = MouseOverItem != null;
                    cm.biCloseAll.Enabled = Items.Length > 0;

                    _lastMouseOverItem = MouseOverItem;

                    break;

                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
                    switch (e.ClickedMenuItem.Name)
                    {
                        case PELMETRAOpenFormsFlowLayoutControlMenu.NAME_ACTIVATE:
                            if (_lastMouseOverItem != null)
                            {
                                OnActivateForm(_lastMouseOverItem);
                            }
                            break;

                        case PELMETRAOpenFormsFlowLayoutControlMenu.NAME_CLOSE:
                            if (_lastMouseOverItem != null)
                            {
                                OnCloseForm(_lastMouseOverItem);
                            }
                            break;

                        case PELMETRAOpenFormsFlowLayoutControlMenu.NAME_CLOSEALL:
                            OnCloseAllForms();
                            break;
                    }

                    // Cleared after any menu click, so a later popup never works on a stale item.
                    _lastMouseOverItem = null;
                    break;
            }
        }
        #endregion Context-Menu

        public void RegisterForm(Form yForm, string yCaption)
        {
            // A form that is already registered is ignored, so repeated calls add no second button
            // and no second set of event handlers.
            if (!_htxOpenItemIDsByForms.ContainsKey(yForm))
            {
                // Erzeuge eindeutigen Key
                string newItemKey = Guid.NewGuid().ToString();

                // The image is null when the icon conversion fails, and the item is then created
                // with that null image.
                Image im = CreateImageFromIcon(yForm.Icon);

                PELMETRAFlowLayoutItem newItem = new PELMETRAFlowLayoutItem(PELMETRAFlowLayoutItemTyp.FlatButton, newItemKey, yCaption, yCaption, im, true, true);

                // These handlers stay attached until the form closes, when yForm_FormClosed
                // removes them again.
                yForm.FormClosed += new FormClosedEventHandler(yForm_FormClosed);
                yForm.Activated += new EventHandler(yForm_Activated);

                _htxOpenItemIDsByForms[yForm] = newItemKey;

                // The Tag carries the form to the click and menu handlers, while the map carries
                // it from form events to the item ID.
                newItem.Tag = yForm;
                this.PELMETRAAddItem(newItem);
            }
        }

        private void yForm_Activated(object sender, EventArgs e)
        {
            // Finds the entry whose key is the activated form by reference and selects its button;
            // a form that is not in the map changes nothing.
            foreach (Form yKey in _htxOpenItemIDsByForms.Keys)
            {
                if (yKey == sender)
                {
                    string yKey2 = _htxOpenItemIDsByForms[yKey];

                    PELMETRASelectItemByID(yKey2);
                    break;
                }
            }
        }

        private void yForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (Form yKey in _htxOpenItemIDsByForms.Keys)
            {
                if (yKey == sender)
                {
                    // Unhooking ends the link made in RegisterForm, so the closed form no longer
                    // calls into this control.
                    yKey.FormClosed -= new FormClosedEventHandler(yForm_FormClosed);
                    yKey.Activated -= new EventHandler(yForm_Activated);

                    string yKey2 = _htxOpenItemIDsByForms[yKey];

                    // The loop breaks right after Remove, so the Keys enumeration is not continued
                    // over the map it has just changed.
                    _htxOpenItemIDsByForms.Remove(yKey);
                    PELMETRARemoveItemByID(yKey2);
                    break;
                }
            }
        }

        private Image CreateImageFromIcon(Icon yIcon)
        {
            try
            {
                // Asks for a 16x16 version of the form icon, turns its handle into a bitmap and
                // disposes the temporary icon. Any exception is logged and the method returns
                // null.
                Icon ico = new Icon(yIcon, new Size(16, 16));
                Image yImage = Bitmap.FromHicon(ico.Handle);
                ico.Dispose();

                return yImage;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
            return null;
        }

        private void OnActivateForm(PELMETRAFlowLayoutItem yItem)
        {
            Form yForm = yItem.Tag as Form;
            if (yForm != null)
            {
                PELMETRABaseForm.PELMETRAActivateThreadSafe(yForm);
            }
        }

        private void OnCloseForm(PELMETRAFlowLayoutItem yItem)
        {
            Form yForm = yItem.Tag as Form;
            if (yForm != null)
            {
                PELMETRABaseForm.PELMETRACloseThreadSafe(yForm);
            }
        }

        private void OnCloseAllForms()
        {
            // The forms are collected first because each close can run yForm_FormClosed, which
            // removes that form's item while Items would still be walked.
            List<Form> yForms = new List<Form>();

            foreach (PELMETRAFlowLayoutItem item in Items)
            {
                yForms.Add(item.Tag as Form);
            }

            foreach (Form yForm in yForms)
            {
                PELMETRABaseForm.PELMETRACloseThreadSafe(yForm);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code

        #endregion Windows Form Designer generated code
    }

    /// <summary>
    /// Context menu for the open-forms control with three entries. Their names are the lookup keys
    /// for biActivate, biClose and biCloseAll and the cases the control's menu handler switches on.
    /// </summary>
    public class PELMETRAOpenFormsFlowLayoutControlMenu : PELMETRAContextMenuStrip
    {
        public const string NAME_ACTIVATE = "ACTIVATE";
        public const string NAME_CLOSE = "CLOSE";
        public const string NAME_CLOSEALL = "CLOSEALL";

        public PELMETRAOpenFormsFlowLayoutControlMenu(System.ComponentModel.IContainer container) : base(container)
        {
            InitializeMenuItems();
        }

        public PELMETRAOpenFormsFlowLayoutControlMenu() {
            InitializeMenuItems();
        }

        private void InitializeMenuItems()
        {
            // Close and Close All each get a separator. The German captions read Switch to, Close
            // and Close All.
            PELMETRAAddItem(NAME_ACTIVATE, "Wechseln zu", Shortcut.None, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FILE.Open, PELMETRASeparator.No);
            PELMETRAAddItem(NAME_CLOSE, "Schließen", Shortcut.None, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FILE.Close, PELMETRASeparator.Yes);
            PELMETRAAddItem(NAME_CLOSEALL, "Alle Schließen", Shortcut.None, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.FILE.CloseAll, PELMETRASeparator.Yes);
        }

        public PELMETRAMenuItem biActivate
        {
            get { return this[NAME_ACTIVATE]; }
        }

        public PELMETRAMenuItem biClose
        {
            get { return this[NAME_CLOSE]; }
        }

        public PELMETRAMenuItem biCloseAll
        {
            get { return this[NAME_CLOSEALL]; }
        }
    }
}
