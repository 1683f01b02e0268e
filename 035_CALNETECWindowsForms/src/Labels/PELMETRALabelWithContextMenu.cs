/*
 * A label that owns a lazily built context menu and forwards the menu's three custom events to
 * virtual methods that subclasses override. The menu is created on the first read of
 * PELMETRAContextMenu, built with a private component container, and set as the label's
 * ContextMenuStrip. With DropDownOnButtonClick set, a left click also opens the menu below the
 * label. Disposing the label disposes the container the menu was created with.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Labels {
    public class PELMETRALabelWithContextMenu : PELMETRALabel {
        public PELMETRALabelWithContextMenu() {
        }
        #region IContainer-Requirements

        /// <summary>
        /// Passed to the context menu's constructor and disposed in Dispose(bool).
        /// </summary>
        IContainer components = new System.ComponentModel.Container();
        #endregion
        #region Properties

        private bool _dropDownOnButtonClick;
        /// <summary>
        /// Subclasses can override this to change the default that the ShouldSerialize and Reset
        /// methods compare against.
        /// </summary>
        protected virtual bool GetDefaultDropDownOnButtonClick() {
            return false;
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelWithContextMenu")]
        public bool DropDownOnButtonClick {
            get { return _dropDownOnButtonClick; }
            set { _dropDownOnButtonClick = value; }
        }
        /// <summary>
        /// The Windows Forms designer finds this pair by name. The property is written to designer
        /// code only when it differs from GetDefaultDropDownOnButtonClick, and Reset restores that
        /// default.
        /// </summary>
        private bool ShouldSerializeDropDownOnButtonClick() {
            return (DropDownOnButtonClick != GetDefaultDropDownOnButtonClick());
        }
        private void ResetDropDownOnButtonClick() {
            DropDownOnButtonClick = GetDefaultDropDownOnButtonClick();
        }

        private CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip _contextMenu;
        [Browsable(false)]
        public CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip PELMETRAContextMenu {
            get {
                // The menu is built once and later reads return the same instance, so each of the
                // three handlers is attached only once.
                if (_contextMenu == null) {
                    _contextMenu = new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip(components);
                    _contextMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(_contextMenu_PELMETRABeforePopup);
                    _contextMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(_contextMenu_PELMETRAMenuItemClicked);
                    _contextMenu.PELMETRAHandleMenuOperation += new Menus.PELMETRAContextMenuHandleOperationEventHandler(_contextMenu_PELMETRAHandleMenuOperation);
                    // Assigning ContextMenuStrip makes the standard right-click show this same
                    // menu.
                    ContextMenuStrip = _contextMenu;
                }
                return _contextMenu;
            }
        }
        #endregion

        #region Overridables

        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);
            if ((e.Button==MouseButtons.Left) && (_dropDownOnButtonClick)){
                // The menu opens at x 4 and y equal to the label height, in label coordinates,
                // just under the bottom edge; e.g. a 20-pixel-high label opens it at (4, 20).
                // Reading PELMETRAContextMenu here creates the menu on first use.
                this.PELMETRAContextMenu.Show(this, new Point(4,this.Height),ToolStripDropDownDirection.Default);

            }
        }
        #endregion
        #region Запросы на события
        /// <summary>
        /// Empty hooks. The private handlers below call them with the menu's event args, so
        /// subclasses react by overriding them.
        /// </summary>
        public virtual void OnPELMETRAMenuItemClicked(CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e) {
        }
        public virtual  void OnPELMETRAHandleMenuOperation(CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuHandleOperationEventArgs e) {

        }
        /// <summary>
        /// This receives PELMETRAContextMenuBeforePopupEventArgs, which therefore derives from
        /// CancelEventArgs.
        /// </summary>
        public virtual void OnPELMETRABeforePopup(System.ComponentModel.CancelEventArgs e) {
        }

        #endregion
        #region Ereignisse
        private void _contextMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e) {
            OnPELMETRAHandleMenuOperation(e);
        }

        private void _contextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e) {
            OnPELMETRABeforePopup(e);
        }

        private void _contextMenu_PELMETRAMenuItemClicked(object sender, CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuItemClickedEventArgs e) {
            this.OnPELMETRAMenuItemClicked(e);
        }

        #endregion
        /// <summary>
        /// The container is disposed only on explicit disposal; the finalizer path leaves managed
        /// objects alone.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
