/*
 * Extends the standard tool strip button in three ways: it looks up its image by key in
 * ImageListStatifier, paints an optional overlay icon over its normal image, and keeps an optional
 * separator item in the same ToolStrip. The key setters load the image at once when image stores
 * are registered, while OnPaint fetches the overlay image by key on every paint. The separator is
 * placed through the helpers in PELMETRAToolStripExtensions, so the button needs an Owner before a
 * separator can be inserted. Once a separator is placed, its Available state follows the button's.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    public class PELMETRAToolStripButton : ToolStripButton, IE2KToolStripButton
    {
        private string _textBeforeAutoStretch = "";
        private string _imageKeyName = "";
        private string _overlayImageKeyName = "";
        private bool _autoStretch;
        private ToolStripSeparator _separator;

        /// <summary>
        /// Default overlay area is a 16x16 box whose top-left corner is at (11, 13) in item
        /// coordinates. The getter below applies the configured offset on each read, so the stored
        /// value itself stays unshifted.
        /// </summary>
        private Rectangle _overlayImageRectangle = new Rectangle(11, 13, 16, 16);

        private bool _showOverlayImage;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string OverlayImageKeyName
        {
            get { return _overlayImageKeyName; }
            set { _overlayImageKeyName = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowOverlayImage
        {
            get { return _showOverlayImage; }
            set { _showOverlayImage = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle OverlayImageRectangle
        {
            // Shift runs on every read with E2KGUIManager.GUISettings.OverlayImageOffset. Reading
            // back a rectangle that was just set therefore gives the result of Shift, not the
            // stored value.
            get { return this._overlayImageRectangle.Shift(E2KGUIManager.GUISettings.OverlayImageOffset); }
            set { _overlayImageRectangle = value; }
        }

        protected override void OnAvailableChanged(EventArgs e)
        {
            base.OnAvailableChanged(e);
            // Hiding or showing the button does the same to its separator, so the divider does not
            // stay visible next to a hidden button.
            if (this._separator != null)
                this._separator.Available = this.Available;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Optionale Trennlinie nach oder auf der rechten Seite des Menüeintrags
        /// </summary>
        public ToolStripSeparator Separator
        {
            get { return _separator; }
            set
            {
                // The old separator is taken out of its ToolStrip and disposed; assigning null
                // only does this step.
                if (_separator != null)
                    _separator.RemoveFromParent(true);
                _separator = value;
                // The new separator is inserted at this button's current index, so it lands
                // directly before the button. Nothing is inserted when the button has no Owner
                // yet.
                if (_separator != null)
                    _separator.InsertToParentBefore(this);
            }
        }

        public string ImageKeyName
        {
            get
            {
                return _imageKeyName;
            }
            set
            {
                _imageKeyName = value;
                // With an empty key, or with no registered image stores, the current Image is left
                // as it is rather than cleared.
                if (_imageKeyName != "" && ImageListStatifier.HasRegisteredImageListStores)
                    this.Image = ImageListStatifier.GetEnsuredImage(_imageKeyName);
            }
        }

        public string TextBeforeAutoStretch
        {
            get
            {
                return _textBeforeAutoStretch;
            }
        }

        public bool AutoStretch
        {
            get
            {
                return _autoStretch;
            }
            set
            {
                _autoStretch = value;
                // Only switching AutoStretch on takes a snapshot of Text. Switching it off keeps
                // the last snapshot, and switching it on again overwrites it with whatever Text
                // holds at that moment.
                if (value == true)
                    _textBeforeAutoStretch = this.Text;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Drawn after base.OnPaint so the overlay sits on top of the button's own image. The
            // lookup by key runs on every paint.
            if (ShowOverlayImage && OverlayImageKeyName != "")
            {
                var _ximage = ImageListStatifier.GetEnsuredImage(OverlayImageKeyName);
                if (_ximage != null)
                {
                    // When enabled, the overlay is clipped to the rectangle. When disabled,
                    // ControlPaint.DrawImageDisabled places it at the rectangle's X and Y only,
                    // with BackColor as the background.
                    if (this.Enabled)
                        e.Graphics.DrawImageUnscaledAndClipped(_ximage, this.OverlayImageRectangle);
                    else
                        ControlPaint.DrawImageDisabled(e.Graphics, _ximage, this.OverlayImageRectangle.X, this.OverlayImageRectangle.Y, this.BackColor);
                }
            }
        }

        public ToolStripSeparator PELMETRAAddSeparator()
        {
            // The separator is named after this button, for example "btnSave.Separator". It goes
            // through the Separator setter, which replaces and disposes any earlier one.
            this.Separator = this.CreateSeparator();
            return this.Separator;
        }

        /// <summary>
        /// Setting ImageKeyName already loads the image when the key is not empty and stores are
        /// registered; DisplayStyle decides whether the image, the text or both are shown.
        /// </summary>
        public PELMETRAToolStripButton(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyName, string yToolTipText)
            : this()
        {
            this.Name = yName;
            this.Text = yText;
            this.DisplayStyle = yDisplayStyle;
            ImageKeyName = yImageKeyName;
            if (yImageKeyName != "" && ImageListStatifier.HasRegisteredImageListStores)
                this.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            this.ToolTipText = yToolTipText;
        }

        public PELMETRAToolStripButton()
        { }

        protected override void Dispose(bool disposing)
        {
            // Only the reference is dropped; the separator item is neither removed from its
            // ToolStrip nor disposed here.
            _separator = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Unlike the ImageKeyName setter, this method sets Image to null when the key is empty or
        /// no stores are registered. It also always overwrites Tag, with null when no tag is
        /// passed.
        /// </summary>
        public void PELMETRASetImageAndText(string yText, string yImageKeyName, Object yTagOptional = null)
        {
            this.Tag = yTagOptional;
            this.Text = yText;
            ImageKeyName = yImageKeyName;
            if (yImageKeyName != "" && ImageListStatifier.HasRegisteredImageListStores)
                this.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            else
                this.Image = null;
        }
    }
}
