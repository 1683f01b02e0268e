/*
 * A tool-strip drop-down that shows the selected flag's caption and image and raises
 * PELMETRASelectionChanged when the flag changes. Its items come from a PELMETRAFlagMenuItem built
 * with small icons. Every way of selecting, clicking an item or setting SelectedFlag, goes through
 * PELMETRASetSelectedFlag. That method stores the flag, refreshes the caption and image from the
 * item carrying that tag, and re-applies which removal entry is shown. The same availability is
 * applied again whenever the drop-down opens.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Flags;
using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Flags
{
    /// <summary>
    /// Tool-strip drop-down that takes its items from a PELMETRAFlagMenuItem and raises
    /// PELMETRASelectionChanged when the selected flag really changes.
    /// </summary>
    public class PELMETRAFlagMenuToolStripDropDown : PELMETRAToolStripDropDownButton 
    {

        public event PELMETRAFlagImageEventHandler PELMETRASelectionChanged
        {
            add
            {
                this.Events.AddHandler(_eventKeyPELMETRASelectionChanged, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyPELMETRASelectionChanged, value);
            }
        }

        /// <summary>
        /// Per-instance key under which the handler list in Events stores selection-changed
        /// delegates.
        /// </summary>
        private object _eventKeyPELMETRASelectionChanged = new object();

        protected bool IsHookedPELMETRASelectionChanged()
        {
            return (this.Events[_eventKeyPELMETRASelectionChanged] != null);
        }

        private void RaisePELMETRASelectionChanged(object ySender, PELMETRAFlagImageEventArgs yArgs)
        {
            PELMETRAFlagImageEventHandler s = (PELMETRAFlagImageEventHandler)(this.Events[_eventKeyPELMETRASelectionChanged]);
            if ((s != null))
            {
                s(ySender, yArgs);
            }
        }

        #region "Member"

            /// <summary>
            /// Starts as None, so setting None as the first selection counts as no change and
            /// raises no event.
            /// </summary>
            private PELMETRAFlagImage _selectedFlag = PELMETRAFlagImage.None;
            private PELMETRAFlagMenuStyle _clearFlagStyle = PELMETRAFlagMenuStyle.Clear;

            private string _nothingSelectedText = "";

        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAFlagMenuStyle ClearFlagStyle
        {
            get
            {
                return this._clearFlagStyle;
            }

            set
            {
                this._clearFlagStyle = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NothingSelectedText
        {
            get
            {
                return this._nothingSelectedText;
            }

            set
            {
                this._nothingSelectedText = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAFlagImage SelectedFlag
        {
            get
            {
                return _selectedFlag;
            }

            // The setter goes through PELMETRASetSelectedFlag, so setting the property in code
            // also raises the event when the value differs.
            set
            {
                this.PELMETRASetSelectedFlag(value);
            }
        }

        /// <summary>
        /// The items are taken from a new flag menu with an empty prefix, so captions are the plain
        /// colour words. NothingSelectedText is set before Text copies it, and ClearFlagStyle
        /// before XAbleMenuItems reads it.
        /// </summary>
        public PELMETRAFlagMenuToolStripDropDown(string yName,  PELMETRAFlagMenuStyle yStyle = PELMETRAFlagMenuStyle.Clear, string yNothingSelectedText = "")
        {

            this.DropDownItems.AddRange(new PELMETRAFlagMenuItem("", yStyle, true).GetItemsArray());

            this.NothingSelectedText = yNothingSelectedText;
            this.ClearFlagStyle = yStyle;

            this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.AutoSize = false;
            this.Width = 118;
            this.Text = this._nothingSelectedText;
            this.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.TextAlign = ContentAlignment.MiddleLeft;
            this.ImageAlign = ContentAlignment.MiddleLeft;

            this.XAbleMenuItems();

        }

        /// <summary>
        /// Needs items named NAME_CLEARFLAG and NAME_NOFLAG in DropDownItems, because the string
        /// indexer gives null for a missing name. Clear style shows only the clear entry, None
        /// style only "Keine", and any other style shows neither.
        /// </summary>
        public void XAbleMenuItems()
        {
            this.DropDownItems[PELMETRAFlagMenuItem.NAME_CLEARFLAG].Available = (this._clearFlagStyle == PELMETRAFlagMenuStyle.Clear);
            this.DropDownItems[PELMETRAFlagMenuItem.NAME_NOFLAG].Available = (this._clearFlagStyle == PELMETRAFlagMenuStyle.None);
        }

        /// <summary>
        /// Running the step again on open makes a ClearFlagStyle change made after construction
        /// visible.
        /// </summary>
        protected override void OnDropDownOpened(System.EventArgs e)
        {
            base.OnDropDownOpened(e);
            this.XAbleMenuItems();
        }

        /// <summary>
        /// An empty name, or a name no item has, falls back to the nothing-selected text and no
        /// image.
        /// </summary>
        private void SetImageAndText(string yMenuItemName = "")
        {

            PELMETRAMenuItem nMenuItem = null;
            if (yMenuItemName != "")
            {
                nMenuItem = this.DropDownItems[yMenuItemName] as PELMETRAMenuItem;

            }

            if (nMenuItem != null)
            {
                this.Text = nMenuItem.Text;
                this.ImageKeyName = nMenuItem.ImageKeyPath;
            }
            else
            {
                this.Text = this._nothingSelectedText;
                this.ImageKeyName = "";
            }

        }

        private void SetImageAndText(PELMETRAFlagImage yFlag)
        {

            // Finds the item by its Tag instead of its name. When no item carries the flag, the
            // caption falls back to NothingSelectedText and the image is cleared.
            PELMETRAMenuItem nMenuItem = this.PELMETRAGetItemByTag(yFlag, true);
            if(nMenuItem != null)
            {
                this.Text = nMenuItem.Text;
                this.ImageKeyName = nMenuItem.ImageKeyPath;
            }
            else
            {
                this.Text = this._nothingSelectedText;
                this.ImageKeyName = "";
            }

        }

        private void SetImageAndText(PELMETRAMenuItem mi)
        {

            if (mi != null)
            {
                this.Text = mi.Text;
                this.ImageKeyName = mi.ImageKeyPath;
            }
            else
            {
                this.Text = this._nothingSelectedText;
                this.ImageKeyName = "";
            }

        }

        private void PELMETRASetSelectedFlag(PELMETRAFlagImage yFlag)
        {

            // The change is worked out before the field is overwritten. With Red selected, picking
            // Red again only refreshes caption and availability, while picking Green also raises
            // the event with Green.
            bool nIsChanged = !(this._selectedFlag == yFlag);

            this._selectedFlag = yFlag;

            this.SetImageAndText( yFlag);

            this.XAbleMenuItems();

            if (nIsChanged)
            {
                this.RaisePELMETRASelectionChanged(this, new PELMETRAFlagImageEventArgs(yFlag));
            }

        }

        /// <summary>
        /// The base handling runs first, then the clicked item's tag becomes the new selection.
        /// </summary>
        protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
        {
            base.OnDropDownItemClicked(e);

            // Casts Tag directly, so every clickable item here must carry a PELMETRAFlagImage; the
            // flag menu sets one on each item it adds.
            PELMETRAFlagImage nFlag = (PELMETRAFlagImage)e.ClickedItem.Tag; 

            this.PELMETRASetSelectedFlag(nFlag);
        }

    }


}
