/*
 * Makes the drop-down box act as a combo box whose popup is a list box filled from the box's
 * Items. DropDownStyle decides whether a popup exists at all: Simple creates none. When the list
 * gets focus, DropDownList preselects by index and DropDown by matching text. A pick in the list
 * is written back to the box, the commit event is raised, and the popup closes itself.
 */
namespace CALNETEC.Windows.Forms.DropDowns
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Linq;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.Controls;
    using CALNETEC.Windows.Forms.Forms;
    using CALNETEC.Windows.Forms.UIEditors;

    public class PELMETRADropDownBoxComboBox : PELMETRADropDownBoxComboBoxBase
    {
        #region " Interface "

        #region " Binding / List "

        /// <summary>
        /// The getter gives null for an empty list and otherwise Items itself. The setter clears on
        /// null or loads the given items, then clears the selection with index -1.
        /// </summary>
        public IList DataSource
        {
            get
            {
                if (this.Items.Count == 0) { return null; }
                else
                {
                    return this.Items;
                }
            }
            set
            {
                if (value == null) { this.Items.Clear(); }
                else { this.Items.SetRange(value.Cast<object>()); }
                this.SingleSelectItem(-1, true);
            }
        }

        #endregion " Binding / List "

        #endregion " Interface "

        #region " Members "

        #endregion " Members "

        #region " Virtuals "

        protected override PELMETRADropDownBoxPopupFormBase OnPELMETRADropDownCreateForm()
        {
            // With Simple there is no popup, so PELMETRAShowDropDown returns false.
            if (this._dropDownStyle == ComboBoxStyle.Simple) { return null; }

            return new PELMETRADropDownBoxComboBoxPopupForm(this);
        }

        #endregion " Virtuals "

        #region " Properties "

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRADropDownBox")]
        [DefaultValue(ComboBoxStyle.DropDown)]
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return this._dropDownStyle;
            }
            set
            {
                // Setting the style runs XShowDropDownStyle so it takes effect at once.
                this._dropDownStyle = value;
                this.XShowDropDownStyle();
            }
        }

        #endregion " Properties "

        #region " Code "

        #region "Code::Constructors "

        public PELMETRADropDownBoxComboBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // PELMETRADropDownComboBox
            //
            this.Name = "PELMETRADropDownComboBox";
            this.Size = new System.Drawing.Size(153, 19);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion "Code::Constructors "

        #region " Definitions "

        public class PELMETRADropDownBoxComboBoxPopupForm : PELMETRADropDownBoxPopupFormBase
        {
            /// <summary>
            /// The owning combo box, or null when the source box is another type.
            /// </summary>
            private PELMETRADropDownBoxComboBox DD
            {
                get
                {
                    return this._sourceDropDown as PELMETRADropDownBoxComboBox;
                }
            }

            private PELMETRAListBox listBox;

            public PELMETRADropDownBoxComboBoxPopupForm(PELMETRADropDownBoxComboBox yDD) : base(yDD)
            {
                this.Padding = new Padding(1);
                this.Borders = PELMETRABorderStyle.All;
                this.BorderColor = SystemColors.Highlight;

                this.listBox = new PELMETRAListBox();
                this.listBox.HoverSelection = true;
                // Items are copied once here, so the list shows them as they were when the popup
                // opened.
                this.listBox.Items.AddRange(DD.Items.ToArray());
                this.listBox.SelectedIndex = -1;
                this.listBox.Font = this.Font;
                this.listBox.BorderStyle = BorderStyle.None;
                this.listBox.GotFocus += new EventHandler(listBox_GotFocus);
                this.listBox.SingleItemSelected += new EventHandler(listBox_SingleItemSelected);
                this.listBox.IntegralHeight = false;
                // The list shows between 1 and 24 rows. With ItemHeight 13, 30 items give 13 × 24
                // = 312 plus Padding.Vertical 2 = 314; an empty list still gets one row, 15.
                Int32 x_MaxItem = 24;
                Int32 x_ItemCount = this.listBox.Items.Count;
                if (this.listBox.Items.Count <= 1) { x_ItemCount = 1; }
                Int32 x_NewHeight = this.listBox.ItemHeight * System.Math.Min(x_ItemCount, x_MaxItem);
                this.E2XControlAddDocked(this.listBox, DockStyle.Fill);

                // The popup matches the combo box's width, and its size is written back into the
                // box's layout.
                this.Size = new Size((DD).Width, x_NewHeight + this.Padding.Vertical);

                DD.DropDownFormLayout.DropDownSize = this.Size;
            }

            /// <summary>
            /// Preselects the current choice when the list gets focus: by index for DropDownList,
            /// by text for DropDown, and nothing for Simple.
            /// </summary>
            void listBox_GotFocus(object sender, EventArgs e)
            {
                if (DD._dropDownStyle == ComboBoxStyle.DropDownList)
                {
                    this.listBox.SingleSelectItem(DD.SelectedIndex, true);
                }
                else if (DD._dropDownStyle == ComboBoxStyle.DropDown)
                {
                    this.listBox.SingleSelectItemByText(DD.Text);
                }
            }

            /// <summary>
            /// The selection is set before SelectionChangeCommitted is raised, so handlers see the
            /// new item; the popup then closes itself.
            /// </summary>
            void listBox_SingleItemSelected(object sender, EventArgs e)
            {
                DD.SingleSelectItem(this.listBox.SelectedIndex, true);
                DD.OnSelectionChangeCommitted(EventArgs.Empty);
                this.PELMETRACloseForm(true);
            }
        }

        #endregion " Definitions "

        #endregion " Code "
    }
}
