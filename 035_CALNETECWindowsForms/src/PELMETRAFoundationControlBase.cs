/*
 * Sets the design-time default font and tracks whether a native window handle exists. The designer
 * part assigns GetDefaultFont only when not at run time and DEFAULT_FONT_TAHOMA is true, and
 * subclasses can override that font. HandleExists is true from OnHandleCreated until
 * OnHandleDestroyed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    public partial class PELMETRAFoundationControlBase : PELMETRAUserControl
    {
        #region Members
        protected virtual Font GetDefaultFont()
        {
            // Builds a new Font object on each call.
            return (new Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))));
        }
        #endregion

        #region Removed Properties
        /// <summary>
        /// Handle exists
        /// </summary>
        bool _handleExists = false;
        /// <summary>
        /// Handle Exists
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool HandleExists
        {
            get { return _handleExists; }
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get { return base.Font; }
            // Only the designer attributes change; reading and writing behave as in the base.
            set { base.Font = value; }
        }
        #endregion

        public PELMETRAFoundationControlBase()
        {
            InitializeComponent();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Set before calling base, so HandleCreated handlers already see true.
            _handleExists = true;
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Cleared before calling base, so HandleDestroyed handlers already see false.
            _handleExists = false;
            base.OnHandleDestroyed(e);
        }
    }
}
