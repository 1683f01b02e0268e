/*
 * Group box with a caption check box where every check change is offered to
 * PELMETRABeforeCheckChange before PELMETRACheckChanged is raised. That covers a click on the box,
 * a click on the caption area or a call from code. Clicks on the caption area toggle through
 * PELMETRASetChecked unless the panel is ReadOnly. The caption is kept unpadded in Text and shown
 * behind ReservedSpacesCount spaces in base.Text, so the check box at the left does not cover it.
 * Former read-only states of the children are not remembered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.GroupBoxes
{
    /// <summary>
    /// Group box with a caption check box whose changes can be vetoed through
    /// PELMETRABeforeCheckChange; ReadOnly is pushed straight to the children.
    /// </summary>
    public class PELMETRACheckedGroupBoxPanel : GroupBox, IReadOnlyControllable
    {
        /// <summary>
        /// While a PushPopSection of _uiEvents is open, chkBox_CheckedChanged does nothing; the
        /// veto path relies on this when it flips the box back.
        /// </summary>
        private StatusStack _uiEvents = new StatusStack();
        private CheckBox chkBox;
        /// <summary>
        /// Number of spaces put in front of the caption in base.Text so the check box placed at x 8
        /// does not hide its first characters.
        /// </summary>
        private int _reservedSpacesCount = 5;

        private bool _readOnly;

        #region Events
        private object _eventKeyPELMETRACheckChanged = new object();
        private object _eventKeyPELMETRABeforeCheckChange = new object();

        [Category("PELMETRACheckedGroupBoxPanel")]
        public event PELMETRACheckChangingEventHandler PELMETRABeforeCheckChange { add { this.Events.AddHandler(_eventKeyPELMETRABeforeCheckChange, value); } remove { this.Events.RemoveHandler(_eventKeyPELMETRABeforeCheckChange, value); } }

        protected bool IsHookedPELMETRABeforeCheckChange() { return this.Events[_eventKeyPELMETRABeforeCheckChange] != null; }

        private void RaisePELMETRABeforeCheckChange(object ySender, PELMETRACheckChangingEventArgs yArgs)
        {
            PELMETRACheckChangingEventHandler handler = this.Events[_eventKeyPELMETRABeforeCheckChange] as PELMETRACheckChangingEventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }

        [Category("PELMETRACheckedGroupBoxPanel")]
        public event PELMETRACheckChangeEventHandler PELMETRACheckChanged { add { this.Events.AddHandler(_eventKeyPELMETRACheckChanged, value); } remove { this.Events.RemoveHandler(_eventKeyPELMETRACheckChanged, value); } }

        protected bool IsHookedPELMETRACheckChanged() { return this.Events[_eventKeyPELMETRACheckChanged] != null; }

        private void RaisePELMETRACheckChanged(object ySender, PELMETRACheckChangeEventArgs yArgs)
        {
            PELMETRACheckChangeEventHandler handler = this.Events[_eventKeyPELMETRACheckChanged] as PELMETRACheckChangeEventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }
        #endregion Events

        public PELMETRACheckedGroupBoxPanel()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.chkBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkBox
            // 
            this.chkBox.AutoSize = true;
            this.chkBox.BackColor = SystemColors.Control;
            this.chkBox.Location = new Point(8, 0);
            this.chkBox.Name = "chkBox";
            this.chkBox.Size = new Size(18, 15);
            this.chkBox.TabIndex = 0;
            this.chkBox.UseVisualStyleBackColor = false;
            this.chkBox.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // 
            // PELMETRACheckedGroupBoxPanel
            // 
            this.Controls.Add(this.chkBox);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>The Status of the embedded CheckBox for the GroupBox-Panel is
        /// determined even when the click did not touch the checkbox.</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // ReadOnly blocks toggling by a click on the group box surface.
            if (!ReadOnly)
            {
                // this.Text here is the unpadded caption. The hit area starts at the top-left
                // corner, is as high as the check box and is 8 pixels plus the caption's measured
                // width wide. With a caption measuring 60 pixels, a click at x 50 within that
                // height toggles, one at x 70 does not.
                Rectangle shrnkrct = new Rectangle(0, 0, 8 + TextRenderer.MeasureText(this.Text, this.Font).Width, chkBox.Height);

                if (shrnkrct.Contains(e.Location))
                {
                    // Going through PELMETRASetChecked lets BeforeCheckChange handlers veto the
                    // click.
                    PELMETRASetChecked(!Checked);
                }
            }
        }

        #region Events clean-up and surpress feedback-loop

        private void chkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                // The box has already changed when this runs, so handlers are asked after the fact
                // and a veto is undone below.
                PELMETRACheckChangingEventArgs args = new PELMETRACheckChangingEventArgs(chkBox.Checked);
                this.OnPELMETRABeforeCheckChange(args);

                if (args.Cancel)
                {
                    using (_uiEvents.PushPopSection())
                    {
                        // A veto flips the box back inside a _uiEvents section, so the flip does
                        // not re-enter this handler. CheckChanged is still raised afterwards and
                        // carries the restored state.
                        this.Checked = !this.Checked;
                    }
                }

                PELMETRACheckChangeEventArgs args2 = new PELMETRACheckChangeEventArgs(chkBox.Checked);
                this.OnPELMETRACheckChanged(args2);
            }
        }
        #endregion Events

        #region G E T T E R / S E T T E R / M E T H O D S

        [Category("PELMETRACheckedGroupBoxPanel"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { this.PELMETRASetReadOnly(value); }
        }

        [Category("PELMETRACheckedGroupBoxPanel"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public bool Checked
        {
            get
            {
                // Checked has no field of its own; it is the box state itself.
                return this.chkBox.Checked;
            }
            set
            {
                this.chkBox.Checked = value;
            }
        }

        private string _text = "";

        [Category("PELMETRACheckedGroupBoxPanel"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("")]
        public new string Text
        {
            get { return _text; }
            set
            {
                if (this._text != value)
                {
                    this._text = value;
                    // base.Text holds the padded caption. For example, with 5 reserved spaces,
                    // Text "Optionen" is stored as five spaces followed by Optionen.
                    base.Text = new string(' ', this.ReservedSpacesCount) + this._text;
                }
            }
        }

        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                // The font is passed on to the check box as well.
                this.chkBox.Font = value;
            }
        }

        /// <summary>
        /// Verdammt, die ersten paar Zeichen des Caption im CheckGroupBox-Panel werden
        /// durch das Checkbox überlappt. Aktuell angezeigte Schriftart ist des Anwenders anderer Wunsch,
        /// deshalb müssen auf sein Zeichen andere Zeichen angehängt werden.
        /// </summary>
        [DefaultValue(5), Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ReservedSpacesCount
        {
            get { return _reservedSpacesCount; }
            set
            {
                if (this._reservedSpacesCount != value)
                {
                    this._reservedSpacesCount = value;
                    this.Text = this.Text;
                }
            }
        }

        #endregion G E T T E R / S E T T E R / M E T H O D S

        public void PELMETRASetChecked(bool yChecked)
        {
            PELMETRACheckChangingEventArgs args = new PELMETRACheckChangingEventArgs(yChecked);
            this.OnPELMETRABeforeCheckChange(args);

            // Setting chkBox.Checked then fires chkBox_CheckedChanged when the value differs. That
            // handler asks BeforeCheckChange handlers a second time before raising CheckChanged.
            if (!args.Cancel)
                this.chkBox.Checked = yChecked;
        }

        /// <summary>
        /// Occures before the state of the bitmask is about to be changed.
        /// </summary>
        protected virtual void OnPELMETRABeforeCheckChange(PELMETRACheckChangingEventArgs e)
        {
            this.RaisePELMETRABeforeCheckChange(this, e);
        }

        /// <summary>
        /// Occures after the state of the bitmask has been changed.
        /// </summary>
        protected virtual void OnPELMETRACheckChanged(PELMETRACheckChangeEventArgs e)
        {
            this.RaisePELMETRACheckChanged(this, e);
        }

        public void PELMETRASetReadOnly(bool yReadOnly)
        {
            this._readOnly = yReadOnly;

            // Only direct children are handled, and the first matching type wins.
            // IReadOnlyControllable controls, text boxes and up-down boxes get ReadOnly; combo
            // boxes, check boxes and buttons get disabled; any other control is left as is. The
            // caption check box is a CheckBox, so it is disabled too.
            foreach (Control c in this.Controls)
            {
                IReadOnlyControllable c2 = c as IReadOnlyControllable;
                if (c2 != null)
                    c2.ReadOnly = yReadOnly;
                else if (c is TextBoxBase)
                    (c as TextBoxBase).ReadOnly = yReadOnly;
                else if (c is UpDownBase)
                    (c as UpDownBase).ReadOnly = yReadOnly;
                else if (c is ComboBox)
                    (c as ComboBox).Enabled = !yReadOnly;
                else if (c is CheckBox)
                    (c as CheckBox).Enabled = !yReadOnly;
                else if (c is ButtonBase)
                    (c as ButtonBase).Enabled = !yReadOnly;
            }
        }
    }
}
