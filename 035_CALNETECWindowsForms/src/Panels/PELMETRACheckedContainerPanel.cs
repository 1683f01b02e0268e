using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.Panels {
    public partial class PELMETRACheckedContainerPanel : PELMETRAPanel, ISupportInitialize {

        public PELMETRACheckedContainerPanel() {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// Each instance has its own key object, used to find its handlers in the component's
        /// Events list.
        /// </summary>
        private object _eventKeyCheckChanged = new object();

        [Category("PELMETRACheckedPanel")]
        public event EventHandler CheckChanged {
            add { Events.AddHandler(_eventKeyCheckChanged, value); }
            remove { Events.RemoveHandler(_eventKeyCheckChanged, value); }
        }

        /// <summary>
        /// Returns true only while at least one CheckChanged handler is still attached.
        /// </summary>
        protected bool IsHookedCheckChanged() {
            return Events[_eventKeyCheckChanged] != null;
        }

        private void RaiseCheckChanged(object ySender, EventArgs yArgs) {
            // Events returns the combined delegate for the key, or null if no handler was ever
            // added or all were removed; in that case nothing is called.
            EventHandler mHandler = Events[_eventKeyCheckChanged] as EventHandler;
            if (mHandler != null) {
                mHandler(ySender, yArgs);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gives callers the checkbox itself, so checkbox settings these properties do not cover
        /// can still be changed.
        /// </summary>
        [Browsable(false)]
        public CheckBox Header { get { return chkHeader; } }

        [Browsable(true), DefaultValue(false)]
        [Category("PELMETRACheckedPanel")]
        [Description("Wird automatisch eingeschaltet, wenn CheckStyle=Hide")]
        public override bool AutoSize {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        private string _caption = string.Empty;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("")]
        [Category("PELMETRACheckedPanel")]
        public string Caption {
            get { return _caption; }
            set {
                // The paint handler measures chkHeader.Text, so a new caption also moves the start
                // of the right spacer line.
                _caption = value;
                chkHeader.Text = value;
                Invalidate(true);
            }
        }
        
        private Color _captionBackColor = Color.Transparent;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(typeof(Color), "Transparent")]
        [Category("PELMETRACheckedPanel")]
        public Color CaptionBackColor {
            get { return _captionBackColor; }
            set {
                _captionBackColor = value;
                chkHeader.BackColor = value;
            }
        }

        private int _captionLeft = 10;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(0)]
        [Category("PELMETRACheckedPanel")]
        public int CaptionLeft {
            get { return _captionLeft; }
            set {
                _captionLeft = value;
                // The left padding places both spacer lines. For example, with 10 the left line
                // runs from x=2 to 10*2/3=6 (integer division), and for a caption 50 pixels wide
                // the right line starts at 10+20+50+8=88.
                chkHeader.Padding = new Padding(value, 0, 0, 0);
                Invalidate(true);
            }
        }

        private int _captionRight = 8;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(8)]
        [Category("PELMETRACheckedPanel")]
        public int CaptionRight {
            get { return _captionRight; }
            set { 
                _captionRight = value;
                Invalidate(true);
            }
        }

        private PELMETRACheckedPanelStyle _checkStyle = PELMETRACheckedPanelStyle.Disable;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(PELMETRACheckedPanelStyle.Disable)]
        [Category("PELMETRACheckedPanel")]
        public PELMETRACheckedPanelStyle CheckStyle {
            get { return _checkStyle; }
            set {
                _checkStyle = value;
                // AutoSize is turned on only for Hide, and any other style turns it off, which
                // replaces an AutoSize value set earlier.
                AutoSize = (_checkStyle == PELMETRACheckedPanelStyle.Hide);
            }
        }

        private bool _showSpacerLine = true;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true)]
        [Category("PELMETRACheckedPanel")]
        public bool ShowSpacerLine {
            get { return _showSpacerLine; }
            set {
                _showSpacerLine = value;
                Invalidate(true);
            }
        }

        private Color _spacerLineColor = Color.Gainsboro;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(typeof(Color), "Gainsboro")]
        [Category("PELMETRACheckedPanel")]
        public Color SpacerLineColor {
            get { return _spacerLineColor; }
            set {
                _spacerLineColor = value;
                Invalidate(true);
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        [Category("PELMETRACheckedPanel")]
        public bool Checked {
            get { return chkHeader.Checked; }
            set {
                // Setting the checkbox raises its CheckedChanged, so in run mode subscribers get
                // CheckChanged.
                chkHeader.Checked = value;
                if (CALNETECRunMode.Active) {
                    // A change made in code does not fire the checkbox Click, so the child
                    // controls are updated here.
                    XShowElements();
                }
            }
        }

        #endregion

    }
}
