/*
 * A Label acts as a button and shows two images. The state image is held in the Label's own Image,
 * so the Label draws it at ImageAlign. The item image is kept in a private field behind a new
 * Image property and painted by OnPaint just to the right of the state image. RefreshImageOnly
 * loads both images from the item, and CalculateSize widens the control for them and records their
 * combined width in _imgWidth. RefreshImageOnly then prefixes the text with enough spaces to clear
 * that width.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    /// <summary>
    /// 直接繼承的swf.Label,有Button作用，繼承ClickLabel的功能
    /// </summary>
    public class PELMETRAFlowLayoutItemStatedButton : Label, IE2KFlowLayoutItemPanelControl
    {
        /// <summary>
        /// Holds the item image. Only OnPaint draws it, never the Label's own rendering.
        /// </summary>
        private Image _stateImage;
        private PELMETRAFlowLayoutItem _item;
        /// <summary>
        /// Hides Label.Image. Code using this type sees the item image, but code holding the
        /// control as a Label or Control reads base.Image, which is the state image.
        /// </summary>
        public new Image Image
        {
            get => _stateImage;
            set => _stateImage = value;
        }
        /// <summary>
        /// Stored in the Label's own Image, so the Label paints it at ImageAlign.
        /// </summary>
        public Image StateImage
        {
            get => base.Image;
            set => base.Image = value;
        }
        private PELMETRAFlowLayoutControlLabelStyle _style = new PELMETRAFlowLayoutControlLabelStyle();
        public PELMETRAFlowLayoutItemStatedButton(PELMETRAFlowLayoutItem yItem, PELMETRAFlowLayoutControlLabelStyle yDefaultStyle)
        {
            // Set first so that the Label places the state image at the left middle, and so that
            // the padding check in RefreshImageOnly can match TextAlign.
            ImageAlign = ContentAlignment.MiddleLeft;
            Item = yItem;
            base.Name = yItem.Name;
            Style = yDefaultStyle;
            base.AllowDrop = true;
            // Runs last, after the item and style are stored, because it reads both.
            RefreshItem();
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Clears the reference to the item image after the base disposal.
            _stateImage = null;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Image == null)
            {
                return;
            }

            // The item image is drawn after the state image. Its x is the state image width, or 0
            // if there is none, plus half the icon padding width. Example: a 16 px state image
            // with padding 4 gives x = 16 + 2 = 18.
            Size myPB = new Size(0, 0);
            if (StateImage != null)
            {
                myPB.Width = StateImage.Width;
            }
            myPB.Width += Style.IconPadding.Width / 2;//圖示邊界(Width)

            // Centres the icon vertically using the icon height, e.g. (24 - 16 - 4)/2 = 2.
            myPB.Height += (Height - Image.Height - Style.IconPadding.Height) / 2;//圖示邊界(Height)

            // Drawn at natural size after base painting, so it lies on top of the background and
            // the Label's content.
            e.Graphics.DrawImage(Image, myPB.Width, myPB.Height);

        }
        public void SetStateImage(string yStateImageKeyPath)
        {
            // An empty key leaves the current state image and size untouched. Otherwise the image
            // is loaded and the size recomputed, but the text padding done in RefreshImageOnly is
            // not redone.
            if (yStateImageKeyPath != "")
            {
                StateImage = ImageListStatifier.GetEnsuredImage(yStateImageKeyPath);
                CalculateSize();
            }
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
            Style.ApplyToControl(this);

            RefreshImageOnly();
            // Forces a repaint so that OnPaint draws the item image that may have changed.
            Refresh();
        }
        public virtual void RefreshImageOnly()
        {
            // Unlike the other item controls, each missing source clears its image, so stale item
            // and state images do not survive a refresh.
            if (_item.ImageKeyName != "")
            {
                Image = ImageListStatifier.GetEnsuredImage(_item.ImageKeyName);
            }
            else if (_item.Image != null)
            {
                Image = _item.Image;
            }
            else
            {
                Image = null;
            }
            if (_item.StateImageKeyName != "")
            {
                StateImage = ImageListStatifier.GetEnsuredImage(_item.StateImageKeyName);
            }
            else
            {
                StateImage = null;
            }

            // Must run before the padding step, because it sets _imgWidth.
            CalculateSize();
            // Leading spaces are added only when image and text share an alignment and some image
            // width was recorded. With a fixed style size, _imgWidth stays 0 and no padding
            // happens. Example: 4 px per space and _imgWidth = 16 + 4 + 16 = 36 give ceil(9) = 9
            // spaces.
            if (ImageAlign == TextAlign && _imgWidth > 0)
            {
                int mySingle = TextRenderer.MeasureText("".PadRight(100), Font).Width / 100;
                int myUnits = Convert.ToInt32(Math.Ceiling(1.0 * _imgWidth / mySingle));
                // Padding starts from the item text, not the current Text, so repeated refreshes
                // do not stack spaces.
                Text = _item.Text.PadLeft(_item.Text.Length + myUnits);
            }
        }
        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }
        public bool IsSelectable()
        {
            return true;
        }
        /// <summary>
        /// Total width reserved for both images by the last CalculateSize. It is reset to 0 on each
        /// call.
        /// </summary>
        private int _imgWidth = 0;
        public virtual void CalculateSize()
        {
            _imgWidth = 0;
            Size myProposedSize = new Size(Style.Width, Style.Height);
            if (Style.AutoSize || myProposedSize.IsEmpty)
            {
                myProposedSize = TextRenderer.MeasureText(_item.Text, Font);
                if (Image != null)
                {
                    // The item image counts as a small icon plus padding, not its own width. The
                    // state image counts at its real width and adds no height.
                    _imgWidth += SystemInformation.SmallIconSize.Width + Style.IconPadding.Width;
                    myProposedSize.Width += SystemInformation.SmallIconSize.Width + Style.IconPadding.Width;
                    myProposedSize.Height = Math.Max(myProposedSize.Height, SystemInformation.SmallIconSize.Height + Style.IconPadding.Height);
                }
                if (StateImage != null)
                {
                    _imgWidth += StateImage.Width;
                    myProposedSize.Width += StateImage.Width;
                }
                myProposedSize.Width += PELMETRAFlowLayoutItemPanel.ScaleWidth(4);   //增加寬度
            }
            Size = myProposedSize;
        }
        public virtual void SetBackColor(bool yMouseOver, bool yMouseDown)
        {
            // IsSelectable always returns true here, so the hover, press and selection rules
            // always apply.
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
        public PELMETRAFlowLayoutControlLabelStyle Style { get { return _style; } set { _style = value; Style.ApplyToControl(this); } }
        public PELMETRAFlowLayoutItem Item { get { return _item; } set { _item = value; } }
        PELMETRAFlowLayoutItemControlBaseStyle IE2KFlowLayoutItemPanelControl.Style => Style;
        string IE2KFlowLayoutItemPanelControl.Name { get { return base.Name; } set { base.Name = value; } }
        System.Drawing.ContentAlignment IE2KFlowLayoutItemPanelControl.ImageAlign { get { return base.ImageAlign; } set { base.ImageAlign = value; } }
    }
}
