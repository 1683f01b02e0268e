using System;
#if DOTNETCORE
using System.Reflection.Emit;
#endif
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms.CheckBoxes
{
    public class PELMETRACheckBox : System.Windows.Forms.CheckBox, IReadOnlyControllable, IE2KBoldFontConsumer
    {
        [Category("PELMETRACheckBox")]
        public event PELMETRACheckedEventHandler BeforeCheckChanged
        {
            add { this.Events.AddHandler(_eventKeyBeforeCheckChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyBeforeCheckChanged, value); }
        }
        protected bool IsHookedBeforeCheckChanged()
        {
            return this.Events[_eventKeyBeforeCheckChanged] != null;
        }
        private object _eventKeyBeforeCheckChanged = new object();
        private void RaiseBeforeCheckChanged(object ySender, PELMETRACheckedEventArgs yArgs)
        {
            PELMETRACheckedEventHandler thePELMETRACheckedEventHandler = this.Events[_eventKeyBeforeCheckChanged] as PELMETRACheckedEventHandler;
            if (thePELMETRACheckedEventHandler != null)
                thePELMETRACheckedEventHandler(ySender, yArgs);
        }

#region Fields
		private bool _readOnly = false;
		private StatusStack _uiEvents = new StatusStack();
		private bool _interactiveChange = false;
		private System.Drawing.Color _originalForeColor = System.Drawing.Color.Empty;
		private string _imageKeyName = "";
		private bool _bold = false;
		private PELMETRABorderStyle _borders = PELMETRABorderStyle.None;
		private bool _available = true;
		private string _textChecked = "";
		private string _textUnChecked = "";
		private string _textIndeterminate = "";
		private System.Drawing.Color _borderColor = SystemColors.ControlDark;
#endregion // Fields

#region Constructor
		public PELMETRACheckBox() : base()
		{
			this._originalForeColor = this.ForeColor;
		}
#endregion // Constructor

#region Dispose
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
#endregion // Dispose

#region Methods
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.DrawBorders(e);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
        protected virtual void DrawBorders(PaintEventArgs e)
        {
            if ( this._borderColor != Color.Empty && this._borders != PELMETRABorderStyle.None )
            {
                PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, this.ClientRectangle, this._borders, this._borderColor);
            }
        }

        /// <summary>
        /// PerformClick (wie PerformClick nur ohne Änderung in "Interaktiv" und "Nicht-Interaktiv")
        /// </summary>
        public void PerformClick()
        {
            _interactiveChange = false;
            base.OnClick(EventArgs.Empty);
        }
        protected override void OnClick(EventArgs e)
        {
            _interactiveChange = true;
            base.OnClick(e);
        }
        private void ResetValue()
        {
            using (this._uiEvents.PushPopSection())
            {
                if (this.ThreeState)
                {
                    switch (this.CheckState)
                    {
                        case System.Windows.Forms.CheckState.Checked:
                            this.CheckState = System.Windows.Forms.CheckState.Unchecked;
                            break;
                        case System.Windows.Forms.CheckState.Unchecked:
                            this.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                            break;
                        case System.Windows.Forms.CheckState.Indeterminate:
                            this.CheckState = System.Windows.Forms.CheckState.Checked;
                            break;
                    }
                }
                else
                {
                    this.Checked = !(this.Checked);
                }
                this.XShowText();
            }
        }
        /// <summary>
        /// protected override void OnCheckStateChanged(EventArgs e)
        /// </summary>
        protected override void OnCheckStateChanged(EventArgs e)
        {
            if (this._uiEvents.Enabled)
            {
                if (this._interactiveChange && this._readOnly)
                {
                    this.ResetValue();
                    this._interactiveChange = false;
                    return;
                }
                PELMETRACheckedEventArgs theValidateEventArgs = new PELMETRACheckedEventArgs(_interactiveChange);
                RaiseBeforeCheckChanged(this, theValidateEventArgs);
                if (theValidateEventArgs.Cancel)
                {
                    this.ResetValue();
                    this._interactiveChange = false;
                    return;
                }
                this._interactiveChange = false;
                this.XShowText();
                base.OnCheckStateChanged(e);
            }
        }
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            if (this._uiEvents.Enabled)
            {
                this._originalForeColor = this.ForeColor;
            }
        }
        /// <summary>
        /// private void XAbleControl()
        /// </summary>
        private void XAbleControl()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.XAbleControl));
                return;
            }
            if (CALNETECRunMode.Active)
            {
                using (this._uiEvents.PushPopSection())
                {
                    if (this._readOnly)
                    {
                        this.ForeColor = SystemColors.GrayText;
                    }
                    else
                    {
                        this.ForeColor = this._originalForeColor;
                    }
                }
            }
        }
        private void XShowText()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.XShowText));
                return;
            }
            if (CALNETECRunMode.Active)
            {
                using (this._uiEvents.PushPopSection())
                {
                    switch (this.CheckState)
                    {
                        case System.Windows.Forms.CheckState.Checked:
                            {
                                if (this._textChecked != "")
                                {
                                    this.Text = this._textChecked;
                                }
                                break;
                            }
                        case System.Windows.Forms.CheckState.Unchecked:
                            {
                                if (this._textUnChecked != "")
                                {
                                    this.Text = this._textUnChecked;
                                }
                                break;
                            }
                        case System.Windows.Forms.CheckState.Indeterminate:
                            {
                                if (this._textIndeterminate != "")
                                {
                                    this.Text = this._textIndeterminate;
                                }
                                break;
                            }
                    }
                }
            }
        }
#endregion // Methods
#region Properties
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRABorderStyle.None)]
        [Category("PELMETRACheckBox")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PELMETRABorderStyle Borders
        {
            get { return _borders; }
            set
            {
                _borders = value;
                this.Invalidate();
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "ControlDark")]
        [Category("PELMETRACheckBox")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// public bool ReadOnly
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get { return this._readOnly; }
            set
            {
                this._readOnly = value;
                this.XAbleControl();
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRACheckBox")]
        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRACheckBox")]
        [Description("Hier kann ein ImageKeyname angegeben werden->Image")]
        public string ImageKeyName
        {
            get { return _imageKeyName; }
            set
            {
                _imageKeyName = value;
                if (ImageListStatifier.HasRegisteredImageListStores)
                {
                    this.Image = ImageListStatifier.GetEnsuredImage(value);
                }
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRACheckBox")]
        [Description("Hier kann ein TextChecked angegeben werden(default == Text)")]
        public string TextChecked
        {
            get { return _textChecked; }
            set
            {
                _textChecked = value;
                this.XShowText();
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRACheckBox")]
        [Description("Hier kann ein TextUnChecked angegeben werden(default == Text)")]
        public string TextUnChecked
        {
            get { return _textUnChecked; }
            set
            {
                _textUnChecked = value;
                this.XShowText();
            }
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRACheckBox")]
        [Description("Hier kann ein TextIndeterminate angegeben werden(default == Text)")]
        public string TextIndeterminate
        {
            get { return _textIndeterminate; }
            set
            {
                _textIndeterminate = value;
                this.XShowText();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        // Do not serialize
        public bool Available
        {
            get { return this._available; }
            set
            {
                this._available = value;
                this.Visible = value;
            }
        }
#endregion
    }
}
