/*
 * Wraps one PELMETRASplitter created in InitializeComponent and exposes the splitter's settings as
 * properties of this panel, each forwarding through NativeSplitter. The splitter is attached
 * lazily: the first NativeSplitter access sets its ParentControl to this panel and subscribes to
 * its moving and moved events. Until then no splitter event reaches this panel's subscribers.
 * Moves flow from the splitter through the virtual OnSplitterMoving and OnSplitterMoved into this
 * panel's events. The explicit IE2KSplitterHost member forwards to a virtual method that returns
 * true unless a subclass overrides it.
 */
using CALNETEC.Windows.Forms.Splitters;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Panel that hosts one PELMETRASplitter and re-raises its move events with this panel as
    /// sender, so subscribers never need the splitter itself.
    /// </summary>
    public class PELMETRAPanelWithSplitter
        : PELMETRAPanel, IE2KSplitterHost
    {
        #region --> Events

        /// <summary>
        /// Handlers are kept in the inherited Events list under a private key rather than in a
        /// field.
        /// </summary>
        public event EventHandler SplitterMoving
        {
            add { this.Events.AddHandler(_eventKeySplitterMoving, value); }
            remove { this.Events.RemoveHandler(_eventKeySplitterMoving, value); }
        }
        protected bool IsHookedSplitterMoving()
        {
            return (this.Events[_eventKeySplitterMoving] != null);
        }
        /// <summary>
        /// Receives the splitter's event and routes it through the overridable OnSplitterMoving.
        /// </summary>
        void splitter_SplitterMoving(object sender, EventArgs e)
        {
            this.OnSplitterMoving(e);
        }
        /// <summary>
        /// Invokes the stored delegate, if any, with the sender passed in, which OnSplitterMoving
        /// sets to this panel.
        /// </summary>
        private void RaiseSplitterMoving(object ySender, EventArgs yArgs)
        {
            EventHandler l_EventDelegate =
                (this.Events[_eventKeySplitterMoving] as EventHandler);
            if (l_EventDelegate != null)
            {
                l_EventDelegate(ySender, yArgs);
            }
        }
        /// <summary>
        /// Key identifying the SplitterMoving handlers in Events.
        /// </summary>
        private object _eventKeySplitterMoving = new object();

        public event PELMETRASplitterEventHandler SplitterMoved
        {
            add { this.Events.AddHandler(_eventKeySplitterMoved, value); }
            remove { this.Events.RemoveHandler(_eventKeySplitterMoved, value); }
        }
        protected bool IsHookedSplitterMoved()
        {
            return (this.Events[_eventKeySplitterMoved] != null);
        }
        /// <summary>
        /// Receives the splitter's event args and routes them unchanged through OnSplitterMoved.
        /// </summary>
        void splitter_SplitterMoved(object sender, PELMETRASplitterEventArgs e)
        {
            this.OnSplitterMoved(e);
        }
        private void RaiseSplitterMoved(object ySender, PELMETRASplitterEventArgs yArgs)
        {
            PELMETRASplitterEventHandler l_EventDelegate =
                (this.Events[_eventKeySplitterMoved] as PELMETRASplitterEventHandler);
            if (l_EventDelegate != null)
            {
                l_EventDelegate(ySender, yArgs);
            }
        }
        /// <summary>
        /// Key identifying the SplitterMoved handlers in Events.
        /// </summary>
        private object _eventKeySplitterMoved = new object();
        #endregion

        #region --> ctor, init, invalidate

        /// <summary>
        /// The container is passed to the splitter's constructor, and the field holds the one
        /// splitter this panel wraps.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PELMETRASplitter splitter;

        public PELMETRAPanelWithSplitter()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitter = new PELMETRASplitter(this.components);
            this.SuspendLayout();
            this.Name = "PELMETRAPanelWithSplitter";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region --> Properties

        /// <summary>
        /// The explicit interface member hands off to a protected virtual method, so subclasses can
        /// decide by overriding it.
        /// </summary>
        bool IE2KSplitterHost.OnIsSplitterAllowed()
        {
            return this.OnIsSplitterAllowed();
        }

        /// <summary>
        /// Returns true here, so the host allows the splitter unless a subclass overrides this.
        /// </summary>
        protected virtual bool OnIsSplitterAllowed()
        {
            return true;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASplitterHosted")]
        [DefaultValue(false)]
        public bool SplitterActive
        {
            get
            {
                // Reading goes through NativeSplitter too, so even a getter attaches the splitter
                // on first use.
                return this.NativeSplitter.SplitterActive;
            }
            set
            {
                this.NativeSplitter.SplitterActive = value;
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASplitterHosted")]
        [DefaultValue(false)]
        public bool SplitterCheckMinSize
        {
            get
            {
                return this.NativeSplitter.SplitterCheckMinSize;
            }
            set
            {
                this.NativeSplitter.SplitterCheckMinSize = value;
            }
        }

        /// <summary>
        /// Internal and hidden from the designer, so only code in this assembly can change the
        /// splitter's color.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal Color SplitterBackColor
        {
            get
            {
                return this.NativeSplitter.SplitterBackColor;
            }
            set
            {
                this.NativeSplitter.SplitterBackColor = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SplitterSize
        {
            get
            {
                return this.NativeSplitter.SplitterSize;
            }
            set
            {
                this.NativeSplitter.SplitterSize = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DockStyle SplitterDock
        {
            get
            {
                return this.NativeSplitter.SplitterDock;
            }
            set
            {
                this.NativeSplitter.SplitterDock = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRASplitter NativeSplitter
        {
            get
            {
                // A null ParentControl marks the first access; afterwards it is set, so the event
                // handlers are subscribed only once.
                if (splitter.ParentControl == null)
                {
                    this.splitter.ParentControl = this;
                    this.splitter.SplitterMoving += this.splitter_SplitterMoving;
                    this.splitter.SplitterMoved += this.splitter_SplitterMoved;
                }
                return splitter;
            }
        }

        #endregion

        #region --> Methoden

        /// <summary>
        /// Overridable hook; the base version raises SplitterMoved with this panel as sender and
        /// the splitter's args.
        /// </summary>
        protected virtual void OnSplitterMoved(PELMETRASplitterEventArgs e)
        {
            this.RaiseSplitterMoved(this, e);
        }
        /// <summary>
        /// Overridable hook; the base version raises SplitterMoving with this panel as sender.
        /// </summary>
        protected virtual void OnSplitterMoving(EventArgs e)
        {
            this.RaiseSplitterMoving(this, e);
        }

        #endregion
    }
}
