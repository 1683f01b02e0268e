/*
 * A WinForms Button shows one PELMETRAFlowLayoutItem inside a PELMETRAFlowLayoutItemPanel and
 * exposes itself through IE2KFlowLayoutItemPanelControl. The constructor stores the item, copies
 * its name and applies a style, then calls RefreshItem. RefreshItem copies the text and enabled
 * state, reapplies the style, picks an image and recomputes the size. Each mouse and drag override
 * first runs the Button's own handling and then passes the same event to the parent panel, with
 * this control as sender. Selection and drag behaviour is therefore decided by the panel, not
 * here.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common.Exceptions;
namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    /// <summary>
    /// 直接繼承的swf.button
    /// </summary>
    public class PELMETRAFlowLayoutItemButton : Button, IE2KFlowLayoutItemPanelControl
    {
        /// <summary>
        /// The item this button displays. RefreshItem, RefreshImageOnly and CalculateSize all read
        /// it, so it must be set before any of them runs.
        /// </summary>
        private PELMETRAFlowLayoutItem _item;
        /// <summary>
        /// This instance is replaced in the constructor by the supplied default style. It only
        /// matters if Style is read before that assignment.
        /// </summary>
        private PELMETRAFlowLayoutControlButtonStyle _style = new PELMETRAFlowLayoutControlButtonStyle();
        public PELMETRAFlowLayoutItemButton(PELMETRAFlowLayoutItem yItem, PELMETRAFlowLayoutControlButtonStyle yDefaultStyle)
        {
            // yItem must be non-null, because its Name is read on the next line and RefreshItem
            // reads the stored item.
            Item = yItem;
            base.Name = yItem.Name;
            Style = yDefaultStyle;
            // Drop must be enabled on the child itself so that it receives the drag events that
            // are forwarded to the panel below.
            base.AllowDrop = true;
            RefreshItem();
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Null when the control is not placed directly on a PELMETRAFlowLayoutItemPanel, so every
        /// forwarding handler below assumes that parent.
        /// </summary>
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
            // Drag enter and drag leave are the only forwards wrapped in a handler. An exception
            // from the panel is written to the debug log and does not escape the event.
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
            Text = _item.Text;
            Enabled = _item.Enabled;
            // The style is applied before RefreshImageOnly, so CalculateSize measures with any
            // Font the style sets.
            Style.ApplyToControl(this);
            RefreshImageOnly();
        }
        public virtual void RefreshImageOnly()
        {
            // An image key takes priority over a direct image. When neither is set, the current
            // Image is left as it was and is not cleared.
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
        public bool IsSelectable()
        {
            return true;
        }
        public virtual void CalculateSize()
        {
            // A fixed size comes from Style.Width and Style.Height. It is used only when AutoSize
            // is off and the size is not 0 by 0, because Size.IsEmpty is true only for 0 by 0.
            Size myProposedSize = new Size(Style.Width, Style.Height);
            if (Style.AutoSize || myProposedSize.IsEmpty)
            {
                // Auto size measures the item text. With an image it adds a small-icon width plus
                // icon padding and raises the height to fit the icon, then adds ScaleWidth(4).
                // Example: text 60x15, a 16x16 icon and padding 4x4 give width 60+16+4=80 plus the
                // extra, and height max(15,20)=20.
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
        /// <summary>
        /// Does nothing, so the button keeps whatever colours the style applied when the panel asks
        /// for hover, press or selection colours.
        /// </summary>
        public virtual void SetBackColor(bool yMouseOver, bool yMouseDown)
        {
        }
        /// <summary>
        /// Assigning a style applies it to this button at once, before any RefreshItem.
        /// </summary>
        public PELMETRAFlowLayoutControlButtonStyle Style { get { return _style; } set { _style = value; Style.ApplyToControl(this); } }
        public PELMETRAFlowLayoutItem Item { get { return _item; } set { _item = value; } }
        /// <summary>
        /// The interface sees the button style through its base style type.
        /// </summary>
        PELMETRAFlowLayoutItemControlBaseStyle IE2KFlowLayoutItemPanelControl.Style => Style;
        string IE2KFlowLayoutItemPanelControl.Name { get { return base.Name; } set { base.Name = value; } }
        System.Drawing.Image IE2KFlowLayoutItemPanelControl.Image { get { return base.Image; } set { base.Image = value; } }
        System.Drawing.ContentAlignment IE2KFlowLayoutItemPanelControl.ImageAlign { get { return base.ImageAlign; } set { base.ImageAlign = value; } }
    }
}
