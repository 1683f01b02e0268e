using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.Splitters;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms
{
    public partial class PELMETRABorderedControlWithSplitter : PELMETRABorderedControl, CALNETEC.Windows.Forms.Splitters.IE2KSplitterHost
    {
        /// <summary>
        /// Key object for the SplitterMoved entry in the Events list; each event needs its own
        /// instance so add, remove and raise hit the same handler chain.
        /// </summary>
        private object _eventKeySplitterMoved = new object();
        /// <summary>
        /// Wird gefeuert, wenn der Splitter bewegt wird
        /// </summary>
        public event EventHandler SplitterMoving
        {
            // Handlers live in the control's EventHandlerList under a private key, so the key
            // field must be the same for add, remove and raise.
            add { Events.AddHandler(_eventKeySplitterMoving, value); }
            remove { Events.RemoveHandler(_eventKeySplitterMoving, value); }
        }
        /// <summary>
        /// Sind Splitter Moving Events Hooked
        /// </summary>
        /// <returns></returns>
        protected bool IsHookedSplitterMoving()
        {
            // True only while at least one handler is attached.
            return (Events[_eventKeySplitterMoving] != null);
        }

        private object _eventKeySplitterMoving = new object();
        /// <summary>
        /// Splitterbewegung 
        /// </summary>
        /// <param name="ySender"></param>
        /// <param name="yArgs"></param>
        private void RaiseSplitterMoving(Object ySender, EventArgs yArgs)
        {
            // Reading the list once into a local means a handler removed during the call does not
            // change the delegate being invoked here.
            EventHandler handler = Events[_eventKeySplitterMoving] as EventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }

        /// <summary>
        /// Wird gefeuert, wenn der Splitter bewegt worden ist
        /// </summary>
        public event PELMETRASplitterEventHandler SplitterMoved
        {
            add { Events.AddHandler(_eventKeySplitterMoved, value); }
            remove { Events.RemoveHandler(_eventKeySplitterMoved, value); }
        }
        /// <summary>
        /// Sind Splitter Moved Events Hooked
        /// </summary>
        /// <returns></returns>
        protected bool IsHookedSplitterMoved()
        {
            return (Events[_eventKeySplitterMoved] != null);
        }
        /// <summary>
        /// Wird gefeuert wenn der Splitter bewegt worden ist
        /// </summary>
        /// <param name="yArgs"></param>
        private void RaiseSplitterMoved(Object ySender, PELMETRASplitterEventArgs yArgs)
        {
            // A handler stored under this key with another delegate type would yield null from the
            // cast and be skipped silently.
            PELMETRASplitterEventHandler handler = Events[_eventKeySplitterMoved] as PELMETRASplitterEventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }
        /// <summary>
        /// Darf der Splitter bewegt werden
        /// </summary>
        /// <returns>Bewegung erlaubt</returns>
        bool CALNETEC.Windows.Forms.Splitters.IE2KSplitterHost.OnIsSplitterAllowed()
        {
            return OnIsSplitterAllowed();
        }
        /// <summary>
        /// Wird aufgerufen wenn der Splitter bewegt werden darf
        /// </summary>
        /// <returns>Bewegung erlaubt</returns>
        protected virtual bool OnIsSplitterAllowed()
        {
            // Moves are allowed unless a subclass overrides this.
            return true;
        }

        #region Splitter
        /// <summary>
        /// Splitter Activ
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASplitterHosted")]
        [DefaultValue(false)]
        public bool SplitterActive
        {
            // Every splitter property goes through NativeSplitter, so the first access from any of
            // them wires the splitter to this control.
            get { return NativeSplitter.SplitterActive; }
            set { NativeSplitter.SplitterActive = value; }
        }
        /// <summary>
        /// Size Limits
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRASplitterHosted")]
        [DefaultValue(false)]
        public bool SplitterCheckMinSize
        {
            get { return NativeSplitter.SplitterCheckMinSize; }
            set { NativeSplitter.SplitterCheckMinSize = value; }
        }
        /// <summary>
        /// Dock Style für den Splitter
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DockStyle SplitterDock
        {
            get { return NativeSplitter.SplitterDock; }
            set { NativeSplitter.SplitterDock = value; }
        }
        /// <summary>
        /// Farbe für den Splitterr
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color SplitterColor
        {
            get { return NativeSplitter.SplitterBackColor; }
            set { NativeSplitter.SplitterBackColor = value; }
        }
        /// <summary>
        /// Die Breite des Splitter Bewegungs Bereichs
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SplitterSize
        {
            get { return NativeSplitter.SplitterSize; }
            set { NativeSplitter.SplitterSize = value; }
        }
        /// <summary>
        /// Der Splitter
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRASplitter NativeSplitter
        {
            get
            {
                // A null ParentControl marks the splitter as not yet wired; setting it here keeps
                // the event subscriptions from being added twice.
                if (splitter.ParentControl == null)
                {
                    splitter.ParentControl = this;
                    // Splitter events are rerouted through the virtual On methods so subclasses
                    // can react before outside handlers run.
                    splitter.SplitterMoving += new EventHandler(splitter_SplitterMoving);
                    splitter.SplitterMoved += new Splitters.PELMETRASplitterEventHandler(splitter_SplitterMoved);
                }
                return splitter;
            }
        }

        /// <summary>
        /// Der Splitter wurde bewegt!
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSplitterMoved(PELMETRASplitterEventArgs e)
        {
            // The event is raised with this control as sender, not the inner splitter.
            RaiseSplitterMoved(this, e);
        }
        /// <summary>
        /// Der Splitter wird gerade bewegt!
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSplitterMoving(EventArgs e)
        {
            RaiseSplitterMoving(this, e);
        }
        /// <summary>
        /// Der Splitter wurde bewegt!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitter_SplitterMoved(object sender, PELMETRASplitterEventArgs e)
        {
            OnSplitterMoved(e);
        }
        /// <summary>
        /// Der Splitter wird gerade bewegt!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitter_SplitterMoving(object sender, EventArgs e)
        {
            OnSplitterMoving(e);
        }
        #endregion
    }
}
