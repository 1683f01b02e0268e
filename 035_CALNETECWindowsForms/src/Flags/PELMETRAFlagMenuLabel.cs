/*
 * A label with a flag-colour drop-down whose menu is rebuilt from three settings: prefix text,
 * clear-flag style and small icons. At run time the constructor loads the defaults and builds the
 * menu once. Each setter then calls EnsurePopupMenu, which throws away the old
 * PELMETRAFlagMenuItem, installs a fresh one and makes "no flag" the default item again. The
 * overridden PELMETRASetDefaultItem sends a choice of the clear entry to the "no flag" entry, so
 * the label never keeps "clear" as its default.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Flags;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Flags
{
    public class PELMETRAFlagMenuLabel : PELMETRALabelWithMenu
    {

        #region "Member"

            /// <summary>
            /// The menu is owned here, and EnsurePopupMenu disposes it before each replacement.
            /// </summary>
            private PELMETRAFlagMenuItem _menu;
            private string _itemPrefixText = "";
            private PELMETRAFlagMenuStyle _clearFlagStyle;

            private bool _smallIcons = true;

        #endregion

        /// <summary>
        /// Subclasses can override these defaults. The constructor uses them, and so do the
        /// ShouldSerialize and Reset pairs, so the designer leaves out a property that still equals
        /// its default.
        /// </summary>
        protected virtual string GetDefaultItemPrefixText()
        {
            return "";
        }

        protected virtual PELMETRAFlagMenuStyle GetDefaultClearFlagStyle()
        {
            return PELMETRAFlagMenuStyle.Clear;
        }

        private bool GetDefaultSmallIcons()
        {
            return true;
        }

        protected override bool GetDefaultDropDownOnButtonClick()
        {
            return true;
        }

        protected override bool GetDefaultSetDefaultItemOnMenuClick()
        {
            return true;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAFlagMenuButton")]
        public string ItemPrefixText
        {
            get
            {
                return this._itemPrefixText;
            }

            set
            {
                this._itemPrefixText = value;
                // Any change rebuilds the whole menu and resets the default item to "no flag", so
                // a choice made before is lost.
                this.EnsurePopupMenu();
            }
        }

        /// <summary>
        /// The designer finds ShouldSerialize and Reset methods by property name, so these private
        /// methods still take part in serialization.
        /// </summary>
        private bool ShouldSerializeItemPrefixText()
        {
            return (this.ItemPrefixText != GetDefaultItemPrefixText());
        }

        private void ResetItemPrefixText()
        {
            this.ItemPrefixText = GetDefaultItemPrefixText();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAFlagMenuLabel")]
        public PELMETRAFlagMenuStyle ClearFlagStyle
        {
            get
            {
                return this._clearFlagStyle;
            }

            set
            {
                this._clearFlagStyle = value;
                this.EnsurePopupMenu();
            }
        }

        private bool ShouldSerializeClearFlagStyle()
        {
            return !(this.ClearFlagStyle == GetDefaultClearFlagStyle());
        }

        private void ResetClearFlagStyle()
        {
            this.ClearFlagStyle = GetDefaultClearFlagStyle();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAFlagMenuLabel")]
        public bool SmallIcons
        {
            get
            {
                return this._smallIcons;
            }

            set
            {
                this._smallIcons = value;
                this.EnsurePopupMenu();
            }
        }

        private bool ShouldSerializeSmallIcons()
        {
            return !(this.SmallIcons == GetDefaultSmallIcons());
        }

        private void ResetClearSmallIcons()
        {
            this.SmallIcons = GetDefaultSmallIcons();
        }

        public PELMETRAFlagMenuLabel()
        {
            // Outside run mode nothing is built, and the fields keep their initial values. The
            // fields are set directly, not through the setters, so the menu is built once instead
            // of three times.
            if (CALNETECRunMode.Active)
            {
                this.DropDownOnButtonClick = true;
                this.SetDefaultItemOnMenuClick = true;
                this._clearFlagStyle = GetDefaultClearFlagStyle();
                this._itemPrefixText = GetDefaultItemPrefixText();
                this._smallIcons = GetDefaultSmallIcons();
                this.EnsurePopupMenu();
            }
        }

        /// <summary>
        /// The rebuild is skipped outside run mode. The default is set after
        /// PELMETRASetDropDownMenu, because the item named NAME_NOFLAG has to be in the installed
        /// menu for the lookup by name.
        /// </summary>
        private void EnsurePopupMenu()
        {
            if (CALNETECRunMode.Active)
            {
                if ((this._menu != null))
                {
                    this._menu.Dispose();
                }

                this._menu = new PELMETRAFlagMenuItem(this._itemPrefixText, this._clearFlagStyle, this._smallIcons);

                this.PELMETRASetDropDownMenu(this._menu, false);
                this.PELMETRASetDefaultItemByName(PELMETRAFlagMenuItem.NAME_NOFLAG);
            }
        }

        /// <summary>
        /// When the clear entry would become the default, the "no flag" entry is chosen instead and
        /// the base call is skipped. A null item and all other items go to the base unchanged.
        /// </summary>
        public override void PELMETRASetDefaultItem(PELMETRAMenuItem yItem)
        {
            // wenn Flag löschen, setzen wir das Standard-Item auf die Menüposition: kein Flag

            if (yItem != null)
            {
                if (yItem.Name == PELMETRAFlagMenuItem.NAME_CLEARFLAG)
                {
                    this.PELMETRASetDefaultItemByName(PELMETRAFlagMenuItem.NAME_NOFLAG);
                    return;
                }
            }
            base.PELMETRASetDefaultItem(yItem);
        }

    }
}
