/*
 * A WinForms LinkLabel shows one PELMETRAFlowLayoutItem in a PELMETRAFlowLayoutItemPanel and
 * passes each mouse and drag event to that panel after its own handling. RefreshItem applies the
 * item's enabled state and the style, then sizes the control. It next pads the item text past any
 * image on the same side, using the label's shared padding helper. Finally it limits the link area
 * to the last characters, the length of the item text. Background colours follow the same hover,
 * press and selection rules as the label, but items whose type is LinkLabel report themselves as
 * not selectable.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    /// <summary>
    /// 直接繼承的swf.LinkLabel
    /// </summary>
    public class PELMETRAFlowLayoutItemLinkLabel : LinkLabel, IE2KFlowLayoutItemPanelControl
    {
        /// <summary>
        /// The displayed item. It must be set before RefreshItem, because every refresh and sizing
        /// step reads it.
        /// </summary>
        private PELMETRAFlowLayoutItem _item;
        private PELMETRAFlowLayoutControlLinkLabelStyle _style = new PELMETRAFlowLayoutControlLinkLabelStyle();
        public PELMETRAFlowLayoutItemLinkLabel(PELMETRAFlowLayoutItem yItem, PELMETRAFlowLayoutControlLinkLabelStyle yDefaultStyle)
        {
            // Set before the item and style so that the padding helper, which acts only when
            // ImageAlign equals TextAlign, can match left-middle text.
            ImageAlign = ContentAlignment.MiddleLeft;
            Item = yItem;
            base.Name = yItem.Name;
            Style = yDefaultStyle;
            // Needed for the control to receive the drag events it forwards to the panel.
            base.AllowDrop = true;
            RefreshItem();
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        private PELMETRAFlowLayoutItemPanel ParentPanel => Parent as PELMETRAFlowLayoutItemPanel;
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_MouseUp(this, e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_MouseDown(this, e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_MouseMove(this, e);
        }
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_DragOver(this, e);
        }
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_DragDrop(this, e);
        }
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // Only the drag enter and drag leave forwards catch exceptions, and those are written
            // to the debug log.
            try
            {
                ParentPanel.OnPELMETRAFlowLayoutControl_DragEnter(this, e);
            }
            catch (Exception ex)
            {
                CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            try
            {
                ParentPanel.OnPELMETRAFlowLayoutControl_DragLeave(this, e);
            }
            catch (Exception ex)
            {
                CALNETEC.Common.DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_MouseLeave(this, e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_MouseEnter(this, e);
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_MouseClick(this, e);
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ParentPanel.OnPELMETRAFlowLayoutControl_MouseDoubleClick(this, e);
        }
        public virtual void RefreshItem()
        {
            // Text is not copied here. The padding helper writes it from the item text after the
            // style, image and size are in place.
            Enabled = _item.Enabled;
            Style.ApplyToControl(this);
            RefreshImageOnly();
            // CalculateSize has already run inside RefreshImageOnly, so when the helper sets a
            // width, that width replaces the measured one.
            PELMETRAFlowLayoutItemLabel.PELMETRAPadTextWithImageWidth(this, _item.Text);
            // The link starts at Text.Length minus the item text length and spans the item text
            // length. Example: "Open" padded to "    Open" gives LinkArea(8-4, 4) = (4, 4), so the
            // leading spaces are not part of the link.
            base.LinkArea = new LinkArea(Text.Length - _item.Text.Length, _item.Text.Length);
        }
        public virtual void RefreshImageOnly()
        {
            // An image key beats a direct image, and with neither the old image stays. ImageAlign
            // is not changed here, having been set in the constructor.
            if (_item.ImageKeyName != "")
            {
                Image = ImageListStatifier.GetEnsuredImage(_item.ImageKeyName);
            }
            else if (_item.Image != null)
            {
                Image = _item.Image;
            }
            CalculateSize();
        }
        public void PerformClick()
        {
            // Raises Click through OnClick, without any mouse input.
            OnClick(EventArgs.Empty);
        }
        public bool IsSelectable()
        {
            //正常Label不能被選取
            if (_item.ItemTyp == PELMETRAFlowLayoutItemTyp.LinkLabel)
            {
                return false;
            }
            return true;
        }
        public virtual void CalculateSize()
        {
            // The fixed style size is used unless AutoSize is on or both values are 0. Otherwise
            // the width is the text width, plus a small icon and padding if there is an image,
            // plus ScaleWidth(4).
            Size myProposedSize = new Size(Style.Width, Style.Height);
            if (Style.AutoSize || myProposedSize.IsEmpty)
            {
                myProposedSize = TextRenderer.MeasureText(_item.Text, Font);
                if (Image != null)
                {
                    myProposedSize.Width += SystemInformation.SmallIconSize.Width + Style.IconPadding.Width;
                    myProposedSize.Height = Math.Max(myProposedSize.Height, SystemInformation.SmallIconSize.Height + Style.IconPadding.Height);
                }
                myProposedSize.Width += PELMETRAFlowLayoutItemPanel.ScaleWidth(4);   //增加寬度
            }
            Size = myProposedSize;
        }
        public virtual void SetBackColor(bool yMouseOver, bool yMouseDown)
        {
            // Same colour rules as the label. A non-selectable item gets the normal pair, hover
            // takes the pressed or hover pair before selection is checked, and otherwise the
            // selected or normal pair is applied.
            if (!IsSelectable())
            {
                _style.ItemColor.ApplyToControlOrParent(this, true);
                return;
            }
            if (yMouseOver)
            {
                if (yMouseDown)
                {
                    _style.MouseDownItemColor.ApplyToControlIfNotEmpty(this);
                }
                else
                {
                    _style.MouseOverItemColor.ApplyToControlIfNotEmpty(this);
                }
                return;
            }
            if (Item.Selected)
            {
                _style.SelectedItemColor.ApplyToControlIfNotEmpty(this);
            }
            else
            {
                _style.ItemColor.ApplyToControlOrParent(this, true);
            }
        }
        /// <summary>
        /// Assigning a style applies it to this control at once.
        /// </summary>
        public PELMETRAFlowLayoutControlLinkLabelStyle Style { get { return _style; } set { _style = value; Style.ApplyToControl(this); } }
        public PELMETRAFlowLayoutItem Item { get { return _item; } set { _item = value; } }
        PELMETRAFlowLayoutItemControlBaseStyle IE2KFlowLayoutItemPanelControl.Style => Style;
        string IE2KFlowLayoutItemPanelControl.Name { get { return base.Name; } set { base.Name = value; } }
        System.Drawing.Image IE2KFlowLayoutItemPanelControl.Image { get { return base.Image; } set { base.Image = value; } }
        System.Drawing.ContentAlignment IE2KFlowLayoutItemPanelControl.ImageAlign { get { return base.ImageAlign; } set { base.ImageAlign = value; } }
    }

}
