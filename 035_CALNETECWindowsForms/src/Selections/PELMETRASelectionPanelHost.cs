/*
 * Shows a list of labels on the left and a stack of fill-docked content controls on the right,
 * with each content control stored under the same name as its label so that selecting a label
 * brings the matching control to the front. A content control is either passed in directly, built
 * at once by a CreateAction delegate, or only recorded by type and created with Activator on the
 * first click of its label. All selection runs through ClickSelectionLabel, which marks only the
 * clicked label as selected, fronts its control and then raises LabelClicked and
 * ContentControlSelected. Adding a control raises ContentControlAdded, and selection by name from
 * another thread is marshalled to the UI thread with Invoke.
 */
namespace CALNETEC.Windows.Forms.Selections
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using CALNETEC.Common;
    using CALNETEC.Common.Delegates;
    using CALNETEC.Common.Exceptions;

    /// <summary>
    /// PELMETRA-Liste, registriert beliebig viele UserControls unter einem Namen.
    /// In der Selektion wird je nach Selektion das entsprechende UserControl angezeigt.
    /// </summary>
    public class PELMETRASelectionPanelHost : E2KGUILayoutChangeAwareControl
    {
        #region Events

        /// <summary>
        /// Key under which LabelClicked handlers are stored in the inherited Events list; each
        /// event has its own key object, so the handlers of the three events never mix.
        /// </summary>
        private object _eventKeyLabelClicked = new object();

        /// <summary>
        /// Listener-Events sind nach außen beobachtbare Ereignisse mit eigenem Namen, 
        /// die anstelle der durch Override erreichbaren OnXXX-Events, von denen dieses Event jedoch intern erzeugt wird.
        /// </summary>
        [Category("PELMETRASelectionPanelHost")]
        public event PELMETRASelectionListLabelEventHandler LabelClicked
        {
            // Handlers are combined in the Events list under the key rather than in a delegate
            // field, so no storage is used while nothing is attached.
            add { Events.AddHandler(this._eventKeyLabelClicked, value); }
            remove { Events.RemoveHandler(this._eventKeyLabelClicked, value); }
        }

        /// <summary>
        /// Prüft, ob Listener-Events durch externen Code verbunden sind.
        /// </summary>
        /// <returns>true, wenn Listener-Ereignisse mit Listeneners verbunden sind, sonst false</returns>
        protected bool IsHookedLabelClicked()
        {
            // The Events list yields null for a key once its last handler has been removed, so
            // this is true only while at least one handler is attached.
            return (Events[this._eventKeyLabelClicked]) != null;
        }

        private void RaiseLabelClicked(object ySender, PELMETRASelectionListLabelEventArgs yArgs)
        {
            // Hole die Ereignis-Behandlungsroutinen für das angegebene Ereignis 
            // aus der ListEventDictionary heraus
            // Deshalb wurde in der Property-accessor vom eventKeyXXXX eine 
            // Funktion Events benutzt ...
            PELMETRASelectionListLabelEventHandler myEventHandler = Events[this._eventKeyLabelClicked] as PELMETRASelectionListLabelEventHandler;

            // Hier können jetzt mehrere Listener angemeldet sein:
            if (myEventHandler != null)
            {
                // alle Listener benachrichtigen
                myEventHandler(ySender, yArgs);
            }
        }



        /// <summary>
        /// Separate key for ContentControlSelected handlers in the Events list.
        /// </summary>
        private object _eventKeyContentControlSelected = new object();

        /// <summary>
        /// Listener-Events sind nach außen beobachtbare Ereignisse mit eigenem Namen, 
        /// die anstelle der durch Override erreichbaren OnXXX-Events, von denen dieses Event jedoch intern erzeugt wird.
        /// </summary>
        [Category("PELMETRASelectionPanelHost")]
        public event PELMETRASelectionPanelControlEventHandler ContentControlSelected
        {
            add { Events.AddHandler(this._eventKeyContentControlSelected, value); }
            remove { Events.RemoveHandler(this._eventKeyContentControlSelected, value); }
        }

        /// <summary>
        /// Prüft, ob Listener-Events durch externen Code verbunden sind.
        /// </summary>
        /// <returns>true, wenn Listener-Ereignisse mit Listeneners verbunden sind, sonst false</returns>
        protected bool IsHookedContentControlSelected()
        {
            return (Events[this._eventKeyContentControlSelected]) != null;
        }

        private void RaiseContentControlSelected(object ySender, PELMETRASelectionPanelControlEventArgs yArgs)
        {
            // Hole die Ereignis-Behandlungsroutinen für das angegebene Ereignis 
            // aus der ListEventDictionary heraus
            // Deshalb wurde in der Property-accessor vom eventKeyXXXX eine 
            // Funktion Events benutzt ...
            PELMETRASelectionPanelControlEventHandler myEventHandler = Events[this._eventKeyContentControlSelected] as PELMETRASelectionPanelControlEventHandler;

            // Hier können jetzt mehrere Listener angemeldet sein:
            if (myEventHandler != null)
            {
                // alle Listener benachrichtigen
                myEventHandler(ySender, yArgs);
            }
        }


        /// <summary>
        /// Separate key for ContentControlAdded handlers in the Events list.
        /// </summary>
        private object _eventKeyContentControlAdded = new object();

        /// <summary>
        /// Listener-Events sind nach außen beobachtbare Ereignisse mit eigenem Namen, 
        /// die anstelle der durch Override erreichbaren OnXXX-Events, von denen dieses Event jedoch intern erzeugt wird.
        /// </summary>
        [Category("PELMETRASelectionPanelHost")]
        public event PELMETRASelectionPanelControlEventHandler ContentControlAdded
        {
            add { Events.AddHandler(this._eventKeyContentControlAdded, value); }
            remove { Events.RemoveHandler(this._eventKeyContentControlAdded, value); }
        }

        /// <summary>
        /// Prüft, ob Listener-Events durch externen Code verbunden sind.
        /// </summary>
        /// <returns>true, wenn Listener-Ereignisse mit Listeneners verbunden sind, sonst false</returns>
        protected bool IsHookedContentControlAdded()
        {
            return (Events[this._eventKeyContentControlAdded]) != null;
        }

        private void RaiseContentControlAdded(object ySender, PELMETRASelectionPanelControlEventArgs yArgs)
        {
            // Hole die Ereignis-Behandlungsroutinen für das angegebene Ereignis 
            // aus der ListEventDictionary heraus
            // Deshalb wurde in der Property-accessor vom eventKeyXXXX eine 
            // Funktion Events benutzt ...
            PELMETRASelectionPanelControlEventHandler myEventHandler = Events[this._eventKeyContentControlAdded] as PELMETRASelectionPanelControlEventHandler;

            // Hier können jetzt mehrere Listener angemeldet sein:
            if (myEventHandler != null)
            {
                // alle Listener benachrichtigen
                myEventHandler(ySender, yArgs);
            }
        }
        #endregion

        /// <summary>
        /// Parameterless factory passed to AddSelectionControl&lt;T&gt;; it is called once, at
        /// registration, to build the content control.
        /// </summary>
        public delegate T CreateAction<T>();


        /// <summary>
        /// Only forwards to the base class; the host adds no layout handling of its own.
        /// </summary>
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            base.OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        /// <summary>
        /// The default 200 matches the DefaultValue attribute and the width that
        /// InitializeComponent gives ctlListe.
        /// </summary>
        private int _leftPanelWidth = 200;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(200)]
        [Category("PELMETRASelectionPanelHost")]
        public int LeftPanelWidth
        {
            get { return _leftPanelWidth; }
            set
            {
                _leftPanelWidth = value;
                // The value is always stored; the list is resized only when it exists, and the
                // splitter and the fill-docked panel take the remaining width.
                if (ctlListe != null)
                    ctlListe.Width = value;
            }
        }


        /// <summary>
        /// When true, mouse buttons other than the left one also select a label; it is read when a
        /// label is added, so changing it later adds or removes no MouseDown hook on existing
        /// labels, while the handlers check it on every event.
        /// </summary>
        private bool _selectOnRightClick;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRASelectionPanelHost")]
        public bool SelectOnRightClick
        {
            get { return _selectOnRightClick; }
            set { _selectOnRightClick = value; }
        }

        /// <summary>
        /// Gives callers direct access to the inner label list; it is hidden from the designer so
        /// it is never serialized.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRASelectionListLabelsControl NativeListPanel
        {
            get { return ctlListe; }
        }

        public PELMETRASelectionPanelHost()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps the names of labels added by AddSelectionControlJIT to the control type to create;
        /// ClickSelectionLabel removes the entry when it creates the control, so each type is built
        /// at most once.
        /// </summary>
        private HashtableEx<string, Type> _htJITControlTypes = new HashtableEx<string, Type>();

        /// <summary>
        /// Same as the full overload, with an empty image key and tooltip text.
        /// </summary>
        public PELMETRASelectionListLabel AddSelectionControl(string yName, string yText, Control yControl)
        {
            return this.AddSelectionControl(yName, yText, "", "", yControl);
        }

        public PELMETRASelectionListLabel AddSelectionControl(string yName, string yText, string yImageKeyPath,
            string yToolTipText, Control yControl)
        {
            PELMETRASelectionListLabel retval;

            retval = ctlListe.PELMETRAAddSelectionLabel(yName, yText, yImageKeyPath, yToolTipText);
            // The label takes the host's ContextMenuStrip as it is at this call; setting the host
            // menu later does not reach labels that were already added.
            retval.ContextMenuStrip = this.ContextMenuStrip;

            retval.MouseClick += new MouseEventHandler(retval_MouseClick);

            // With both hooks attached, a press and the following click each call
            // ClickSelectionLabel, so the label is selected as soon as the button goes down.
            if (_selectOnRightClick && retval.ContextMenuStrip != null)
                retval.MouseDown += new MouseEventHandler(retval_MouseDown);

            // AddControl names the control yName, docks it to fill, adds it behind the others and
            // raises ContentControlAdded; on failure it logs and returns null, while the label
            // stays registered.
            this.AddControl(yName, yControl);

            return retval;
        }

        public PELMETRASelectionListLabel AddSelectionControl<T>(string yName, string yText, string yImageKeyPath,
            string yToolTipText, CreateAction<T> yCreateAction)
            where T : Control
        {
            PELMETRASelectionListLabel retval;

            retval = ctlListe.PELMETRAAddSelectionLabel(yName, yText, yImageKeyPath, yToolTipText);
            retval.ContextMenuStrip = this.ContextMenuStrip;

            retval.MouseClick += new MouseEventHandler(retval_MouseClick);

            if (_selectOnRightClick && retval.ContextMenuStrip != null)
                retval.MouseDown += new MouseEventHandler(retval_MouseDown);

            // The factory runs now, not on first selection; if it throws, the exception is logged
            // and no content control exists under yName.
            this.AddControlByAction<T>(yName, yCreateAction);

            return retval;
        }

        /// <summary>
        /// Only the label is created here; the control of type T is built on the first
        /// ClickSelectionLabel call for yName, so T needs a public parameterless constructor for
        /// Activator.
        /// </summary>
        public PELMETRASelectionListLabel AddSelectionControlJIT<T>(string yName, string yText, string yImageKeyPath,
            string yToolTipText)
            where T : Control
        {
            PELMETRASelectionListLabel retval;

            retval = ctlListe.PELMETRAAddSelectionLabel(yName, yText, yImageKeyPath, yToolTipText);
            retval.ContextMenuStrip = this.ContextMenuStrip;

            retval.MouseClick += new MouseEventHandler(retval_MouseClick);

            if (_selectOnRightClick && retval.ContextMenuStrip != null)
                retval.MouseDown += new MouseEventHandler(retval_MouseDown);

            // entry for later usage in ClickSelectionLabel()
            this._htJITControlTypes[yName] = typeof (T);

            return retval;
        }

        public PELMETRASelectionListLabel this[string yName]
        {
            get { return this.GetSelectionLabel(yName); }
        }

        public PELMETRASelectionListLabel GetFirstSelectedLabel()
        {
            return ctlListe.PELMETRAGetFirstSelectedLabel();
        }

        public PELMETRASelectionListLabel GetSelectionLabel(string yName)
        {
            return ctlListe.PELMETRAGetSelectionLabel(yName);
        }

        public PELMETRASelectionListLabel GetFirstSelectionLabel()
        {
            return ctlListe.PELMETRAGetFirstSelectionLabel();
        }


        /// <summary>
        /// Looks the control up by name in the content panel; for a name registered by
        /// AddSelectionControlJIT this stays null until its label has been clicked once.
        /// </summary>
        public Control GetContainedControl(string yName)
        {
            return panelControls.Controls[yName];
        }

        public void ClickSelectionLabel(PELMETRASelectionListLabel yLabel)
        {
            Control myCtl;

            if (yLabel != null)
            {
                // First selection of a lazily registered label: the control is created, and the
                // entry is then removed so that later clicks reuse the existing control.
                if (_htJITControlTypes.ContainsKey(yLabel.Name))
                {
                    this.AddControlByType(yLabel.Name, _htJITControlTypes[yLabel.Name]);
                    _htJITControlTypes.Remove(yLabel.Name);
                }

                // Can be null, for example when creating or adding the control failed.
                myCtl = panelControls.Controls[yLabel.Name];

                // Alle Labels mit neuem Selected Status versehen und neu anzeigen
                foreach (PELMETRASelectionListLabel myLabel in ctlListe.Controls)
                {
                    // Selection is exclusive: only the label passed in gets true, and every other
                    // label is cleared. The loop casts each child of ctlListe to a label.
                    myLabel.Selected = (yLabel == myLabel);
                    // Invalidate makes each label repaint with its new Selected state.
                    myLabel.Invalidate();
                }

                // Without a control nothing is fronted, but both events below are still raised,
                // and ContentControlSelected then carries a null Control.
                if (myCtl != null)
                {
                    // Passendes Control nach vorne bringen
                    myCtl.BringToFront();
                }

                // LabelClicked always fires before ContentControlSelected, so its handlers run
                // while the new control is already in front.
                this.RaiseLabelClicked(this, new PELMETRASelectionListLabelEventArgs(yLabel));
                this.RaiseContentControlSelected(this, new PELMETRASelectionPanelControlEventArgs(myCtl));
            }
        }

        private Control AddControlByType(string yName, Type yType)
        {
            try
            {
                // A creation failure, or a null result when the type is not a Control, ends in the
                // catch: the error is logged and null is returned.
                Control myControl = Activator.CreateInstance(yType) as Control;
                return this.AddControl(yName, myControl);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
                return null;
            }
        }

        private Control AddControlByAction<T>(string yName, CreateAction<T> yCreateAction) where T : Control
        {
            try
            {
                Control myControl = yCreateAction();
                myControl.Name = yName;
                myControl.Dock = DockStyle.Fill;
                panelControls.Controls.Add(myControl);
                // Index 1000 exceeds the child count, so the control moves to the end of the
                // collection, which is the back of the z-order; a newly added control therefore
                // does not cover the one currently shown.
                panelControls.Controls.SetChildIndex(myControl, 1000);

                this.RaiseContentControlAdded(this, new PELMETRASelectionPanelControlEventArgs(myControl));

                return myControl;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
                return null;
            }
        }

        /// <summary>
        /// Shared by AddSelectionControl and AddControlByType; the control keeps its docking and
        /// name only as set here.
        /// </summary>
        private Control AddControl(string yName, Control yControl)
        {
            try
            {
                Control myControl = yControl;
                myControl.Name = yName;
                myControl.Dock = DockStyle.Fill;
                panelControls.Controls.Add(myControl);
                panelControls.Controls.SetChildIndex(myControl, 1000);

                this.RaiseContentControlAdded(this, new PELMETRASelectionPanelControlEventArgs(myControl));

                return myControl;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
                return null;
            }
        }

        /// <summary>
        /// Entry point for selection by name: off the UI thread it re-enters itself through Invoke,
        /// and on the UI thread it resolves the label through the indexer; a null label makes the
        /// label overload do nothing.
        /// </summary>
        public void ClickSelectionLabel(string yName)
        {
            // InvokeRequired for Multithreading: Erzeugt ggfs. Invoke
            if (this.InvokeRequired)
            {
                this.Invoke(new StringTellerDelegate(this.ClickSelectionLabel), new object[] {yName});
            }
            else
            // Aufruf bereits im Haupt-GUI-Thread
            {
                this.ClickSelectionLabel(this[yName]);
            }
        }

        private void retval_MouseDown(object sender, MouseEventArgs e)
        {
            // The left button always selects; other buttons select only when SelectOnRightClick is
            // set.
            if (_selectOnRightClick || e.Button == MouseButtons.Left)
                this.ClickSelectionLabel((sender as PELMETRASelectionListLabel).Name);
        }

        private void retval_MouseClick(object sender, MouseEventArgs e)
        {
            // Same rule as on MouseDown; the sender is the label this handler was attached to in
            // an AddSelectionControl method.
            if (_selectOnRightClick || e.Button == MouseButtons.Left)
                this.ClickSelectionLabel((sender as PELMETRASelectionListLabel).Name);
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Panel on the right that holds every content control; only the front one is visible
        /// because all of them are docked to fill.
        /// </summary>
        private System.Windows.Forms.Panel panelControls;
        private CALNETEC.Windows.Forms.Selections.PELMETRASelectionListLabelsControl ctlListe;
        private System.Windows.Forms.Splitter splitter1;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelControls = new System.Windows.Forms.Panel();
            this.ctlListe = new PELMETRASelectionListLabelsControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.SuspendLayout();
            // 
            // panelControls
            // 
            this.panelControls.BackColor = System.Drawing.Color.White;
            this.panelControls.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControls.Location = new System.Drawing.Point(203, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Padding = new System.Windows.Forms.Padding(4);
            this.panelControls.Size = new System.Drawing.Size(368, 500);
            this.panelControls.TabIndex = 7;
            // 
            // ctlListe
            // 
            this.ctlListe.AutoScroll = true;
            this.ctlListe.BackColor = System.Drawing.SystemColors.Window;
            this.ctlListe.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlListe.Dock = System.Windows.Forms.DockStyle.Left;
            this.ctlListe.Location = new System.Drawing.Point(0, 0);
            this.ctlListe.Name = "ctlListe";
            this.ctlListe.Size = new System.Drawing.Size(200, 500);
            this.ctlListe.TabIndex = 8;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.AliceBlue;
            this.splitter1.Location = new System.Drawing.Point(200, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 500);
            this.splitter1.TabIndex = 9;
            this.splitter1.TabStop = false;
            // 
            // PELMETRASelectionPanelHost
            // 
            this.Controls.Add(this.panelControls);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.ctlListe);
            this.Name = "PELMETRASelectionPanelHost";
            this.Size = new System.Drawing.Size(571, 500);
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// Carries the content control for ContentControlAdded and ContentControlSelected; the control
    /// is null when ClickSelectionLabel finds none for the label.
    /// </summary>
    [Serializable]
    public class PELMETRASelectionPanelControlEventArgs : EventArgs
    {
        private Control _control;

        public PELMETRASelectionPanelControlEventArgs(Control yControl)
        {
            _control = yControl;
        }

        public Control Control
        {
            get { return _control; }
        }
    }
}
