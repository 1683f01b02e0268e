/*
 * Pairs two WinForms ErrorProviders, one for errors and one for warnings, behind a single
 * component. Container, icon alignment, padding, clearing and designer initialization are applied
 * to both. Each SetError or SetWarning call first picks icon placement for the control and then
 * sets the message. Placement comes from the control itself if it implements
 * IE2KErrorAlignmentProvider, otherwise from the per-control table, otherwise from defaults by
 * control type. Icons are assigned in the constructor and can be swapped by image name. Dispose
 * releases both icons and empties the table.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;

using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Errors
{
    public class PELMETRAErrorProvider : Component, ISupportInitialize
    {
        private ErrorProvider errors;
        private IContainer components;
        private ErrorProvider warnings;

        /// <summary>
        /// Per-control placement overrides, consulted only for controls that do not implement
        /// IE2KErrorAlignmentProvider.
        /// </summary>
        private HashtableEx<Control, PELMETRAErrorAlignmentHolder> _htxPreferences = new HashtableEx<Control, PELMETRAErrorAlignmentHolder>();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HashtableEx<Control, PELMETRAErrorAlignmentHolder> HTXPrefs
        {
            get
            {
                // Recreated on demand because Dispose sets the field to null.
                if (_htxPreferences == null)
                {
                    _htxPreferences = new HashtableEx<Control, PELMETRAErrorAlignmentHolder>();
                }

                return _htxPreferences;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ErrorProvider Errors
        {
            get
            {
                return errors;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ErrorProvider Warnings
        {
            get
            {
                return warnings;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContainerControl ContainerControl
        {
            get
            {
                // Only errors is read; the setter keeps both providers on the same container, so
                // they agree.
                return this.errors.ContainerControl;
            }
            set
            {
                errors.ContainerControl = value;
                warnings.ContainerControl = value;
            }
        }

        public void Clear()
        {
            errors.Clear();
            warnings.Clear();
        }

        /// <summary>
        /// The old icon is disposed first, and Clear then drops every error this provider shows.
        /// Messages set before the swap must be set again.
        /// </summary>
        public void SetErrorIconByImageName(string yImageName)
        {
            if (errors.Icon != null)
            {
                errors.Icon.Dispose();
                errors.Clear();
            }

            errors.Icon = ImageListStatifier.GetEnsuredIcon(yImageName);
        }

        public void SetWarningIconByImageName(string yImageName)
        {
            if (warnings.Icon != null)
            {
                warnings.Icon.Dispose();
                warnings.Clear();
            }

            warnings.Icon = ImageListStatifier.GetEnsuredIcon(yImageName);
        }

        /// <summary>
        /// The value holds only until the next SetError or SetWarning for this control, since every
        /// branch of SetErrorOrWarningOnErrorProvider reassigns alignment and padding. To keep a
        /// custom placement, add it to HTXPrefs instead. The same holds for SetIconPadding.
        /// </summary>
        public void SetIconAlignment(Control control, ErrorIconAlignment value)
        {
            errors.SetIconAlignment(control, value);
            warnings.SetIconAlignment(control, value);
        }

        public void SetIconPadding(Control control, int padding)
        {
            errors.SetIconPadding(control, padding);
            warnings.SetIconPadding(control, padding);
        }

        /// <summary>
        /// Registering with the container lets a designer-hosted instance be disposed along with
        /// its form.
        /// </summary>
        public PELMETRAErrorProvider(IContainer yContainer) : this()
        {
            yContainer.Add(this);
        }

        public PELMETRAErrorProvider() : base()
        {
            this.InitializeComponent();

            // Icons are set only when CALNETECRunMode.Active is true; otherwise each provider
            // keeps its default icon.
            if (CALNETECRunMode.Active)
            {
                this.errors.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.RESULTS.SmallError);
                this.warnings.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.RESULTS.SmallWarning);
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errors = new System.Windows.Forms.ErrorProvider(this.components);
            this.warnings = new System.Windows.Forms.ErrorProvider(this.components);
        }

        /// <summary>
        /// Icons are disposed and the providers cleared on every call, including finalizer-path
        /// calls where disposing is false. The component container is disposed only when disposing
        /// is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.errors != null)
            {
                this.errors.Icon.Dispose();
                this.errors.Clear();
            }

            if (this.warnings != null)
            {
                this.warnings.Icon.Dispose();
                this.warnings.Clear();
            }

            if (_htxPreferences != null)
            {
                _htxPreferences.Clear();
                _htxPreferences = null;
            }

            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// An empty message removes the icon but leaves alignment and padding in place.
        /// </summary>
        public void ResetError(Control c)
        {
            this.errors.SetError(c, "");
        }

        public void ResetWarning(Control c)
        {
            this.warnings.SetError(c, "");
        }

        public void SetError(Control c, string yText)
        {
            this.SetErrorOrWarningOnErrorProvider(errors, c, yText);
        }

        public void SetWarning(Control c, string yText)
        {
            this.SetErrorOrWarningOnErrorProvider(warnings, c, yText);
        }

        /// <summary>
        /// Placement precedence: the control's own interface, then HTXPrefs, then control type. For
        /// example, a single-line, right-aligned TextBox gets MiddleLeft with padding -16, so the
        /// icon stays clear of the right-aligned text. A multiline TextBox gets the Top variant
        /// instead. Negative padding draws the icon over the control's edge instead of beside it.
        /// </summary>
        private void SetErrorOrWarningOnErrorProvider(ErrorProvider yErrorProvider, Control c, string yText)
        {
            if (((object)c) is IE2KErrorAlignmentProvider)
            {
                var zAlign = ErrorIconAlignment.MiddleRight;
                var zPadding = -16;
                (c as IE2KErrorAlignmentProvider).PELMETRAGetAlignment(out zAlign, out zPadding);
                yErrorProvider.SetIconAlignment(c, zAlign);
                yErrorProvider.SetIconPadding(c, zPadding);
            }
            else if (HTXPrefs.ContainsKey(c))
            {
                var zPrefs = HTXPrefs[c];
                yErrorProvider.SetIconAlignment(c, zPrefs.Align);
                yErrorProvider.SetIconPadding(c, zPrefs.Padding);
            }
            else if (c is TextBox)
            {
                // The icon goes on the side opposite the text alignment.
                if ((c as TextBox).TextAlign == HorizontalAlignment.Right)
                {
                    if ((c as TextBox).Multiline)
                    {
                        yErrorProvider.SetIconAlignment(c, ErrorIconAlignment.TopLeft);
                    }
                    else
                    {
                        yErrorProvider.SetIconAlignment(c, ErrorIconAlignment.MiddleLeft);
                    }
                }
                else
                {
                    if ((c as TextBox).Multiline)
                    {
                        yErrorProvider.SetIconAlignment(c, ErrorIconAlignment.TopRight);
                    }
                    else
                    {
                        yErrorProvider.SetIconAlignment(c, ErrorIconAlignment.MiddleRight);
                    }
                }

                yErrorProvider.SetIconPadding(c, -16);
            }
            else if (c is System.Windows.Forms.ComboBox || c is PELMETRADropDownBase)
            {
                // Combo boxes and PELMETRADropDownBase controls share MiddleRight with padding
                // -32.
                yErrorProvider.SetIconAlignment(c, ErrorIconAlignment.MiddleRight);
                yErrorProvider.SetIconPadding(c, -32);
            }
            else if (c is CheckBox)
            {
                yErrorProvider.SetIconAlignment(c, ErrorIconAlignment.MiddleRight);
                // Check boxes get zero padding, so the icon sits just outside the control.
                yErrorProvider.SetIconPadding(c, 0);
            }
            else
            {
                // Any other control gets MiddleRight with padding -16, the same as a left-aligned
                // single-line TextBox.
                yErrorProvider.SetIconAlignment(c, ErrorIconAlignment.MiddleRight);
                yErrorProvider.SetIconPadding(c, -16);
            }

            // The message is set last, so the icon first appears with the placement chosen above.
            yErrorProvider.SetError(c, yText);
        }

        #region ISupportInitialize Members

        /// <summary>
        /// Forwarded to both providers so designer initialization brackets them together.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            ((ISupportInitialize)this.errors).BeginInit();
            ((ISupportInitialize)this.warnings).BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            ((ISupportInitialize)this.errors).EndInit();
            ((ISupportInitialize)this.warnings).EndInit();
        }

        #endregion
    }

    /// <summary>
    /// Holds one control's placement for HTXPrefs. It is read-only after construction. The field
    /// initializers never take effect, since the only constructor overwrites both.
    /// </summary>
    [Serializable]
    public class PELMETRAErrorAlignmentHolder
    {
        private ErrorIconAlignment _align = ErrorIconAlignment.MiddleRight;
        private int _padding = -16;

        public PELMETRAErrorAlignmentHolder(ErrorIconAlignment yAlign, int yPadding)
        {
            _align = yAlign;
            _padding = yPadding;
        }

        public ErrorIconAlignment Align
        {
            get
            {
                return _align;
            }
        }

        public int Padding
        {
            get
            {
                return _padding;
            }
        }
    }
}
