/*
 * A WinForms Label shows one PELMETRAFlowLayoutItem in a PELMETRAFlowLayoutItemPanel and passes
 * every mouse and drag event to that panel after its own handling. RefreshItem copies the item
 * text and enabled state and applies the style. RefreshImageOnly then picks an image, sizes the
 * control and rewrites the text with spaces so that an image on the same side does not cover it.
 * That padding step is the public static PELMETRAPadTextWithImageWidth, which the link label also
 * calls. SetBackColor chooses a colour pair from hover, press and selection state, but this class
 * reports itself as not selectable.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    /// <summary>
    /// 直接繼承的swf.Label
    /// </summary>
    public class PELMETRAFlowLayoutItemLabel : Label, IE2KFlowLayoutItemPanelControl
    {
        /// <summary>
        /// Must be set before RefreshItem, CalculateSize or SetBackColor runs, because all of them
        /// read it.
        /// </summary>
        private PELMETRAFlowLayoutItem _item;
        private PELMETRAFlowLayoutControlLabelStyle _style = new PELMETRAFlowLayoutControlLabelStyle();
        public PELMETRAFlowLayoutItemLabel(PELMETRAFlowLayoutItem yItem, PELMETRAFlowLayoutControlLabelStyle yDefaultStyle)
        {
            // yItem must be non-null, because its Name is read next and RefreshItem reads the
            // stored item.
            Item = yItem;
            base.Name = yItem.Name;
            Style = yDefaultStyle;
            // Needed for the label to receive the drag events it forwards.
            base.AllowDrop = true;
            RefreshItem();
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Null when the parent is not a PELMETRAFlowLayoutItemPanel; the forwarding handlers assume
        /// that parent.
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
            // Only the drag enter and drag leave forwards catch exceptions. Those exceptions are
            // written to the debug log and are not thrown out of the event.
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
        public void PerformClick()
        {
            // Raises Click directly through OnClick, without any mouse input.
            OnClick(EventArgs.Empty);
        }
        public virtual bool IsSelectable()
        {
            //正常Label不能被選取
            return false;
        }
        public virtual void RefreshItem()
        {
            Text = _item.Text;
            Enabled = _item.Enabled;
            Style.ApplyToControl(this);
            RefreshImageOnly();
        }
        public virtual void RefreshImageOnly()
        {
            if (_item.ImageKeyName != "")
            {
                // Both image sources also force the image to the left middle, so the padding step,
                // which acts only when ImageAlign equals TextAlign, can shift left-aligned text.
                // With no image source, the previous Image and alignment remain.
                ImageAlign = ContentAlignment.MiddleLeft;
                Image = ImageListStatifier.GetEnsuredImage(_item.ImageKeyName);
            }
            else if (_item.Image != null)
            {
                ImageAlign = ContentAlignment.MiddleLeft;
                Image = _item.Image;
            }
            // Sizing runs first on the raw item text. The padding helper then may reset the width,
            // and it always rewrites Text.
            CalculateSize();
            // Trimming first removes padding added by an earlier call, so calling RefreshImageOnly
            // on its own does not pad twice.
            PELMETRAPadTextWithImageWidth(this, Text.Trim());
        }
        public static void PELMETRAPadTextWithImageWidth(Label yLabel, string yText)
        {
            // Pads the text with spaces so that it starts after, or ends before, an image that
            // shares its alignment, and sets the label width to fit. When an image is present but
            // the alignments differ, no width is set and the text is written back unchanged.
            string myWorkText = yText;
            if (yLabel.Image != null)
            {
                if (yLabel.ImageAlign == yLabel.TextAlign)
                {
                    // Width of one space: 100 spaces are measured and divided by 100, which
                    // averages out the extra width of measuring a single string. Example: 400 px /
                    // 100 gives 4 px per space, using integer division.
                    int mySingle = TextRenderer.MeasureText("".PadRight(100), yLabel.Font).Width / 100;
                    int myImgWidth = yLabel.Image.Size.Width;
                    // Number of spaces needed to cover the image, rounded up. A 16 px image with 5
                    // px spaces gives ceil(3.2) = 4.
                    int myUnits = Convert.ToInt32(Math.Ceiling(1.0 * myImgWidth / mySingle));
                    int myPadHorizontal = yLabel.Padding.Horizontal;
                    int myImgTextWidth = TextRenderer.MeasureText(yText.Trim(), yLabel.Font).Width;
                    // The width is the larger of the image width and the width of those spaces,
                    // plus the unpadded text and the horizontal padding. Example: max(16, 4*5=20)
                    // + 60 + 0 = 80.
                    yLabel.Width = Math.Max(myImgWidth, mySingle * myUnits) + myImgTextWidth + myPadHorizontal;
                    switch (yLabel.TextAlign)
                    {
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.BottomLeft:
                            // Left alignments get the spaces in front through PadLeftML with
                            // myUnits, and trailing spaces are trimmed. Right alignments get them
                            // after through PadRightML. Centre alignments match no case and keep
                            // the text as passed.
                            myWorkText = StringHelpers.PadLeftML(yText.TrimStart(), myUnits, ' ').TrimEnd();
                            break;
                        case ContentAlignment.TopRight:
                        case ContentAlignment.MiddleRight:
                        case ContentAlignment.BottomRight:
                            myWorkText = StringHelpers.PadRightML(yText.TrimEnd(), myUnits, ' ');
                            break;
                    }
                }
            }
            else
            {
                // Without an image, the width is just the trimmed text plus padding, and it
                // replaces the width CalculateSize set.
                int myTextWith = TextRenderer.MeasureText(yText.Trim(), yLabel.Font).Width;
                yLabel.Width = myTextWith + yLabel.Padding.Horizontal;
            }
            yLabel.Text = myWorkText;
        }
        public virtual void CalculateSize()
        {
            // The fixed style size is used unless AutoSize is on or both values are 0. Otherwise
            // the width is the text width, plus a small icon and padding when an image is present,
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
            // When the control is not selectable, the normal pair is restored through
            // ApplyToControlOrParent and hover and press are ignored.
            if (!IsSelectable())
            {
                _style.ItemColor.ApplyToControlOrParent(this, true);
                return;
            }
            // Hover outranks selection. While the cursor is over the control, a press picks the
            // pressed pair, otherwise the hover pair, and the selected state is not checked.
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
            // Away from hover, a selected item gets the selected pair and any other item gets the
            // normal pair.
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
        /// Assigning a style applies it to this label at once.
        /// </summary>
        public PELMETRAFlowLayoutControlLabelStyle Style { get { return _style; } set { _style = value; Style.ApplyToControl(this); } }
        public PELMETRAFlowLayoutItem Item { get { return _item; } set { _item = value; } }
        PELMETRAFlowLayoutItemControlBaseStyle IE2KFlowLayoutItemPanelControl.Style => Style;
        string IE2KFlowLayoutItemPanelControl.Name { get { return base.Name; } set { base.Name = value; } }
        System.Drawing.Image IE2KFlowLayoutItemPanelControl.Image { get { return base.Image; } set { base.Image = value; } }
        System.Drawing.ContentAlignment IE2KFlowLayoutItemPanelControl.ImageAlign { get { return base.ImageAlign; } set { base.ImageAlign = value; } }
    }
}
