/*
 * Three serializable style classes hold appearance settings and copy them onto a WinForms Label,
 * Button or LinkLabel when their ApplyToControl is called. Each extends a shared base style, which
 * supplies TextAlign, Margin, MinimumSize and MaximumSize. Each subclass adds settings for its own
 * control, such as border style, image placement, flat style or link behavior. Values are copied
 * only at the moment ApplyToControl runs, so changing a style afterwards does not alter a control
 * that was already styled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    /// <summary>
    /// Defines the Label Styles
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutControlLabelStyle : PELMETRAFlowLayoutItemControlBaseStyle
    {
        /// <summary>
        /// Has no initializer, so a new label style uses the enum's default value of zero,
        /// BorderStyle.None, until it is set.
        /// </summary>
        private BorderStyle _borderStyle;

        /// <summary>
        /// ctor
        /// </summary>
        public PELMETRAFlowLayoutControlLabelStyle()
            : base()
        {
        }

        /// <summary>
        /// Applies this Style to the Control.
        /// </summary>
        /// <param name="yLabel"></param>
        public virtual void ApplyToControl(Label yLabel)
        {
            // A null label throws a NullReferenceException on this first assignment, before any
            // property has been written.
            yLabel.TextAlign = this.TextAlign;
            yLabel.BorderStyle = this.BorderStyle;
            yLabel.Margin = this.Margin;
            yLabel.MinimumSize = this.MinimumSize;
            yLabel.MaximumSize = this.MaximumSize;
        }

        /// <summary>
        /// Bordertyle
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
            }
        }
    }

    /// <summary>
    /// Defines the Button Style
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutControlButtonStyle : PELMETRAFlowLayoutItemControlBaseStyle
    {
        /// <summary>
        /// These defaults differ from a plain Button's own defaults: the image sits at the middle
        /// left and before the text, with the standard flat style and visual-style back color.
        /// </summary>
        private ContentAlignment _imageAlign = ContentAlignment.MiddleLeft;
        private TextImageRelation _textImageRelation = TextImageRelation.ImageBeforeText;
        private FlatStyle _flatStyle = FlatStyle.Standard;
        private bool _useVisualStyleBackColor = true;

        /// <summary>
        /// ctor
        /// </summary>
        public PELMETRAFlowLayoutControlButtonStyle()
        {
            // AutoSize comes from the base style and is not among the properties that
            // ApplyToControl copies onto the button.
            this.AutoSize = true;
        }

        /// <summary>
        /// Applies this Style to the Control.
        /// </summary>
        /// <param name="yButton"></param>
        public virtual void ApplyToControl(Button yButton)
        {
            yButton.TextAlign = this.TextAlign;
            yButton.ImageAlign = this.ImageAlign;
            yButton.TextImageRelation = this.TextImageRelation;
            // With true, the button draws its background through visual styles rather than from
            // its BackColor.
            yButton.UseVisualStyleBackColor = this.UseVisualStyleBackColor;
            yButton.FlatStyle = this.FlatStyle;
            yButton.Margin = this.Margin;
            yButton.MinimumSize = this.MinimumSize;
            yButton.MaximumSize = this.MaximumSize;
        }

        /// <summary>
        /// ImageAlign
        /// </summary>
        public ContentAlignment ImageAlign
        {
            get
            {
                return _imageAlign;
            }
            set
            {
                _imageAlign = value;
            }
        }

        /// <summary>
        /// TextImageRelation
        /// </summary>
        public TextImageRelation TextImageRelation
        {
            get
            {
                return _textImageRelation;
            }
            set
            {
                _textImageRelation = value;
            }
        }

        /// <summary>
        /// FlatStyle
        /// </summary>
        public FlatStyle FlatStyle
        {
            get
            {
                return _flatStyle;
            }
            set
            {
                _flatStyle = value;
            }
        }

        /// <summary>
        /// UseVisualStyleBackColor
        /// </summary>
        public bool UseVisualStyleBackColor
        {
            get
            {
                return _useVisualStyleBackColor;
            }
            set
            {
                _useVisualStyleBackColor = value;
            }
        }
    }

    /// <summary>
    /// Defines the LinkLabel Style
    /// </summary>
    [Serializable]
    public class PELMETRAFlowLayoutControlLinkLabelStyle : PELMETRAFlowLayoutItemControlBaseStyle
    {
        /// <summary>
        /// Defaults to BorderStyle.None, as in the label style, because it has no initializer.
        /// </summary>
        private BorderStyle _borderStyle;
        /// <summary>
        /// With HoverUnderline as the default, a styled link is underlined only while the pointer
        /// is over it.
        /// </summary>
        private LinkBehavior _linkBehavior = LinkBehavior.HoverUnderline;

        /// <summary>
        /// ctor
        /// </summary>
        public PELMETRAFlowLayoutControlLinkLabelStyle()
            : base()
        {
        }

        /// <summary>
        /// Applies this Style to the Control.
        /// </summary>
        /// <param name="yLinkLabel"></param>
        public virtual void ApplyToControl(LinkLabel yLinkLabel)
        {
            // Writes the same settings as the label style plus LinkBehavior; a null link label
            // throws here before anything is set.
            yLinkLabel.TextAlign = this.TextAlign;
            yLinkLabel.BorderStyle = this.BorderStyle;
            yLinkLabel.LinkBehavior = this.LinkBehavior;
            yLinkLabel.Margin = this.Margin;
            yLinkLabel.MinimumSize = this.MinimumSize;
            yLinkLabel.MaximumSize = this.MaximumSize;
        }

        /// <summary>
        /// Bordertyle
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
            }
        }

        /// <summary>
        /// LinkBehavior
        /// </summary>
        public LinkBehavior LinkBehavior
        {
            get
            {
                return _linkBehavior;
            }
            set
            {
                _linkBehavior = value;
            }
        }
    }
}
