using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.StatusStrips
{
    /// <summary>
    /// Erweiterung des StatusStrips als CALNETEC GUI Element. (z.B. zwecks Zeitpunkt, Tastatur-Sperre) PELMETRAPanel
    /// </summary>
    /// <since>Version 2.0.7342</since>
    public class PELMETRAStatusStrip : PELMETRAPanel, IE2KGUILayoutSetAwareControl
    {
        #region PELMETRA Ereignisse und Events
        /// <summary>
        /// EventHandler der die Änderungen der Element-Auswahl zurückgibt.
        /// </summary>
        [Category("PELMETRAStatusStrip")]
        public event PELMETRAStatusStripLabelEventHandler LabelSelectionChange
        {
            // Handlers live in the inherited Events list, keyed by the identity of this object, so
            // every event needs its own key instance.
            add { Events.AddHandler(_eventKeyLabelSelectionChange, value); }
            remove { Events.RemoveHandler(_eventKeyLabelSelectionChange, value); }
        }
        /// <summary>
        /// The key only has to be unique within this instance's Events list; a new object per
        /// instance is enough for that.
        /// </summary>
        private object _eventKeyLabelSelectionChange = new object();

        /// <summary>
        /// Ermittelt ob der EventHandler mit einer Behandlungsroutine verbunden ist.
        /// </summary>
        /// <returns>True für einen oder mehrere Verbundene EventHandler, bei denen diese Routine aufgerufen werden kann. 
        ///          False, wenn der Event-Handler nicht verbunden ist oder bei keinem verbundenen EventHandler diese 
        ///          Routine aufgerufen werden kann.<br>
        ///          HINWEIS:<br>
        ///          Der EventHandler eines Deaktivierten-Controls, kann u.a. nicht aufgerufen werden, de facto ist zwar eine 
        ///          Ereignisbehandlung verbunden, diese steht aber noch in "Warteschlange" und kann zu diesem Zeitpunkt 
        ///          nicht abgegeben werden.
        /// </returns>
        /// <since>Version 1.8.7279</since>
        protected bool IsHookedLabelSelectionChange()
        {
            // Null means no handler has ever been added, or all were removed again.
            return Events[_eventKeyLabelSelectionChange] != null;
        }

        /// <summary>
        /// Ereignistrigger
        /// </summary>
        /// <param name="ySender">Objektverweis auf das auslösende Ereignisobjekt</param>
        /// <param name="yArgs">PELMETRA-Ereignisargument</param>
        /// <since>Version 1.8.7279</since>
        private void RaiseLabelSelectionChange(object ySender, PELMETRAStatusStripLabelEventArgs yArgs)
        {
            PELMETRAStatusStripLabelEventHandler yPELMETRAStatusStripLabelEH;
            // The list returns the combined delegate of all subscribers, or null when none is
            // attached, so the cast yields null rather than throwing.
            yPELMETRAStatusStripLabelEH = Events[_eventKeyLabelSelectionChange] as PELMETRAStatusStripLabelEventHandler;
            if (yPELMETRAStatusStripLabelEH != null)
            {
                // Subscribers run synchronously on the calling thread, in the order they were
                // added.
                yPELMETRAStatusStripLabelEH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Mausklick auf das Label
        /// </summary>
        /// <since>Version 1.8.7229</since>
        [Category("PELMETRAStatusStrip")]
        public event PELMETRAStatusStripLabelMouseEventHandler LabelClicked
        {
            add { Events.AddHandler(_eventKeyLabelClicked, value); }
            remove { Events.RemoveHandler(_eventKeyLabelClicked, value); }
        }
        private object _eventKeyLabelClicked = new object();

        /// <summary>
        /// Ermittelt ob der EventHandler mit einer Behandlungsroutine verbunden ist.
        /// </summary>
        /// <returns>True für einen oder mehrere Verbundene EventHandler, bei denen diese Routine aufgerufen werden kann. 
        ///          False, wenn der Event-Handler nicht verbunden ist oder bei keinem verbundenen EventHandler diese 
        ///          Routine aufgerufen werden kann.<br>
        ///          HINWEIS:<br>
        ///          Der EventHandler eines Deaktivierten-Controls, kann u.a. nicht aufgerufen werden, de facto ist zwar eine 
        ///          Ereignisbehandlung verbunden, diese steht aber noch in "Warteschlange" und kann zu diesem Zeitpunkt 
        ///          nicht abgegeben werden.
        /// </returns>
        /// <since>Version 1.8.7229</since>
        protected bool IsHookedLabelClicked()
        {
            return Events[_eventKeyLabelClicked] != null;
        }

        /// <summary>
        /// Ereignistrigger
        /// </summary>
        /// <param name="ySender">Objektverweis auf das auslösende Ereignisobjekt</param>
        /// <param name="yArgs">PELMETRA-Ereignisargument</param>
        /// <since>Version 1.8.7229</since>
        private void RaiseLabelClicked(object ySender, PELMETRAStatusStripLabelMouseEventArgs yArgs)
        {
            PELMETRAStatusStripLabelMouseEventHandler yPELMETRAStatusStripLabelEH;
            // Same lookup as for the selection event, with the click key.
            yPELMETRAStatusStripLabelEH = Events[_eventKeyLabelClicked] as PELMETRAStatusStripLabelMouseEventHandler;
            if (yPELMETRAStatusStripLabelEH != null)
            {
                yPELMETRAStatusStripLabelEH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Mausteppelklick auf das Label
        /// </summary>
        /// <since>Version 1.8.7229</since>
        [Category("PELMETRAStatusStrip")]
        public event PELMETRAStatusStripLabelMouseEventHandler LabelDoubleClicked
        {
            add { Events.AddHandler(_eventKeyLabelDoubleClicked, value); }
            remove { Events.RemoveHandler(_eventKeyLabelDoubleClicked, value); }
        }
        private object _eventKeyLabelDoubleClicked = new object();

        /// <summary>
        /// Ermittelt ob der EventHandler mit einer Behandlungsroutine verbunden ist.
        /// </summary>
        /// <returns>True für einen oder mehrere Verbundene EventHandler, bei denen diese Routine aufgerufen werden kann. 
        ///          False, wenn der Event-Handler nicht verbunden ist oder bei keinem verbundenen EventHandler diese 
        ///          Routine aufgerufen werden kann.<br>
        ///          HINWEIS:<br>
        ///          Der EventHandler eines Deaktivierten-Controls, kann u.a. nicht aufgerufen werden, de facto ist zwar eine 
        ///          Ereignisbehandlung verbunden, diese steht aber noch in "Warteschlange" und kann zu diesem Zeitpunkt 
        ///          nicht abgegeben werden.
        /// </returns>
        /// <since>Version 1.8.7229</since>
        protected bool IsHookedLabelDoubleClicked()
        {
            return Events[_eventKeyLabelDoubleClicked] != null;
        }

        /// <summary>
        /// Ereignistrigger
        /// </summary>
        /// <param name="ySender">Objektverweis auf das auslösende Ereignisobjekt</param>
        /// <param name="yArgs">PELMETRA-Ereignisargument</param>
        /// <since>Version 1.8.7229</since>
        private void RaiseLabelDoubleClicked(object ySender, PELMETRAStatusStripLabelMouseEventArgs yArgs)
        {
            PELMETRAStatusStripLabelMouseEventHandler yPELMETRAStatusStripLabelEH;
            // Same lookup as for the selection event, with the double-click key.
            yPELMETRAStatusStripLabelEH = Events[_eventKeyLabelDoubleClicked] as PELMETRAStatusStripLabelMouseEventHandler;
            if (yPELMETRAStatusStripLabelEH != null)
            {
                yPELMETRAStatusStripLabelEH(ySender, yArgs);
            }
        }

        /// <summary>
        /// PELMETRA Ereignishandler, der den Ausnahmefehler-Refresh-Timer repräsentiert
        /// </summary>
        /// <since>Version 2.2.8043</since>
        [Category("PELMETRAStatusStrip")]
        public event EventHandler PELMETRARefreshTimerTick
        {
            add { Events.AddHandler(_eventKeyPELMETRARefreshTimerTick, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRARefreshTimerTick, value); }
        }
        private object _eventKeyPELMETRARefreshTimerTick = new object();

        /// <summary>
        /// Ermittelt ob der EventHandler mit einer Behandlungsroutine verbunden ist.
        /// </summary>
        /// <returns>True für einen oder mehrere Verbundene EventHandler, bei denen diese Routine aufgerufen werden kann. 
        ///          False, wenn der Event-Handler nicht verbunden ist oder bei keinem verbundenen EventHandler diese 
        ///          Routine aufgerufen werden kann.<br>
        ///          HINWEIS:<br>
        ///          Der EventHandler eines Deaktivierten-Controls, kann u.a. nicht aufgerufen werden, de facto ist zwar eine 
        ///          Ereignisbehandlung verbunden, diese steht aber noch in "Warteschlange" und kann zu diesem Zeitpunkt 
        ///          nicht abgegeben werden.
        /// </returns>
        /// <since>Version 2.2.8043</since>
        protected bool IsHookedPELMETRARefreshTimerTick()
        {
            return Events[_eventKeyPELMETRARefreshTimerTick] != null;
        }

        /// <summary>
        /// Ereignistrigger
        /// </summary>
        /// <param name="ySender">Objektverweis auf das auslösende Ereignisobjekt</param>
        /// <param name="yArgs">PELMETRA-Ereignisargument</param>
        /// <since>Version 2.2.8043</since>
        private void RaisePELMETRARefreshTimerTick(object ySender, EventArgs yArgs)
        {
            EventHandler yEH;
            // Raised at the end of every label refresh, both timer-driven and manual, not only on
            // timer ticks.
            yEH = Events[_eventKeyPELMETRARefreshTimerTick] as EventHandler;
            if (yEH != null)
            {
                yEH(ySender, yArgs);
            }
        }

        #endregion

        /// <summary>
        /// Ruft die für dieses PELMETRA-GUI-Element zugeordnete PELMETRA-GUI-Usersettings-Gruppe (E2KGUILayoutSet) auf.
        /// </summary>
        /// <param name="yRefreshType"></param>
        /// <since>Version 1.8.7256</since>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Public entry point; derived classes change the behaviour through the virtual
            // overload, which can also take an explicit layout set.
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        /// <summary>
        /// PELMETRA GUILayout Initialisierung
        /// </summary>
        /// <since>Version 1.8.7256</since>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelStripLayoutSet yCS = null)
        {
            if (yCS == null)
            {
                // With no set passed in, the currently active global layout set supplies the strip
                // colours.
                yCS = E2KGUILayout.CurrentSet.Menus.StatusStrips;
            }
            // Setting ForeColor and BackColor triggers the overrides below, which pass both
            // colours on to every contained label.
            ForeColor = yCS.Strip.Normal.ForeColor;
            BackColor = yCS.Strip.Normal.BackColor;
        }

        #region PELMETRA Properties:

        /// <summary>
        /// Gibt das Label mit dem angegebenen Namen zurück
        /// </summary>
        /// <param name="yName">Name des gewünschten Elements</param>
        /// <returns>PELMETRA-Element mit dem angegebenen Namen</returns>
        /// <since>Version 1.7.5912</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel this[string yName]
        {
            // Returns null when no child has this name; RemoveLabel relies on that null.
            get { return PELMETRAGetControl<PELMETRALabel>(yName); }
        }

        /// <summary>
        /// Gibt alle PELMETRAStatusStripLabels-Elemente zurück.
        /// </summary>
        /// <since>Version 1.8.7277</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<PELMETRAStatusStripLabel> PELMETRAStatusStripLabels
        {
            get
            {
                // Builds a new list on each call, so callers can add or remove labels while they
                // iterate over the result.
                List<PELMETRAStatusStripLabel> yList = new List<PELMETRAStatusStripLabel>();
                // Only direct children are searched, in z-order; other controls added through
                // AddControl are skipped.
                foreach (Control yC in Controls)
                {
                    PELMETRAStatusStripLabel yS = yC as PELMETRAStatusStripLabel;
                    if (yS != null)
                    {
                        yList.Add(yS);
                    }
                }
                return yList;
            }
        }

        /// <summary>
        /// Gibt alle PELMETRA-Elemente zurück.
        /// </summary>
        /// <since>Version 1.8.7277</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<PELMETRALabel> PELMETRALabels
        {
            get
            {
                List<PELMETRALabel> yList = new List<PELMETRALabel>();
                // Includes status strip labels and any other PELMETRALabel children, since both
                // derive from PELMETRALabel.
                foreach (Control yC in Controls)
                {
                    PELMETRALabel yS = yC as PELMETRALabel;
                    if (yS != null)
                    {
                        yList.Add(yS);
                    }
                }
                return yList;
            }
        }

        /// <summary>
        /// Autorefresh Timerintervall, mit dem automatisch die Statusanzeigen aktualisiert werden
        /// </summary>
        /// <remarks>
        /// Die Standardeinstellung dieses Timers ist 1 Sekunde
        /// </remarks>
        /// <since>Version 1.8.7246</since>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(1000), Category("PELMETRAStatusStrip"), Description("Timer Interval für den automatischen Refresh")]
        public int AutoRefreshInterval
        {
            get
            {
                return _autoRefreshInterval;
            }
            set
            {
                // The value is stored even before the timer exists; InitializeComponent sets the
                // timer to 1000 directly, which matches this field's default.
                _autoRefreshInterval = value;
                // Guards against the setter running while the timer is not yet created.
                if (timerRefreshStatusStrip != null)
                {
                    timerRefreshStatusStrip.Interval = _autoRefreshInterval;
                }
            }
        }
        private int _autoRefreshInterval = 1000;

        /// <summary>
        /// Aktiviert/Deaktiviert den automatischen Refresh der Labelanzeigen
        /// </summary>
        /// <since>Version 1.8.7246</since>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true), Category("PELMETRAStatusStrip"), Description("Automatischer Refresh der Labels")]
        public bool AutoRefreshEnabled
        {
            get
            {
                return _autoRefreshEnabled;
            }
            set
            {
                // Turning this off stops the timer, but explicit calls to PELMETRARefreshLabels
                // still refresh the labels.
                _autoRefreshEnabled = value;
                if (timerRefreshStatusStrip != null)
                {
                    // The timer is created enabled, which matches the default of true.
                    timerRefreshStatusStrip.Enabled = _autoRefreshEnabled;
                }
            }
        }
        private bool _autoRefreshEnabled = true;
        #endregion

        /// <summary>
        /// Standard-Formatstring für das GDI-Label
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public const string NAME_TEXT = "TEXT";

        /// <summary>
        /// Name des Standardlabels mit der Datumsanzeigen
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public const string NAME_DATE = "DATE";

        /// <summary>
        /// Name des Standardlabels mit der Uhrzeitanzeigen
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public const string NAME_TIME = "TIME";

        /// <summary>
        /// Name des Standardlabels mit der Uhrzeitanzeigen
        /// </summary>
        /// <since>Version 3.137.9933</since>
        public const string NAME_DATE_TIME = "DATE_TIME";

        /// <summary>
        /// Name des Standardlabels mit der Einfügeanzeigen
        /// </summary>
        /// <since>Version 3.137.9933</since>
        public const string NAME_INSLOCK = "INSLOCK";
        /// <summary>
        /// Name des Standardlabels mit der Caps-Anzeigen
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public const string NAME_CAPSLOCK = "CAPSLOCK";

        /// <summary>
        /// Name des Standardlabels mit der Scroll-Anzeigen
        /// </summary>
        /// <since>Version 3.137.9933</since>
        public const string NAME_SCROLLOCK = "SCROLLOCK";
        /// <summary>
        /// Name des Standardlabels mit der Num-Anzeigen
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public const string NAME_NUMLOCK = "NUMLOCK";

        /// <summary>
        /// Name des Standardlabels mit der Anzeige der GDI-Handle
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public const string NAME_GDI_HANDLES = "GDI_HANDLES";

        /// <summary>
        /// Name des Standardlabels mit der Anzeige der GDI-Objekte
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public const string NAME_USER_OBJECTS = "USER_OBJECTS";

        /// <summary>
        /// Name des Standardlabels mit den angelaufenen Ausnahmefehler
        /// </summary>
        /// <since>Version 1.9.7305</since>
        public const string NAME_EXCEPTIONS = "EXCEPTIONS";


        /// <summary>
        /// ToolTip-Steuerelement das zu diesem PELMETRAStatusStrip gehört.
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected PELMETRAToolTip toolTip;

        /// <summary>
        /// Container der enthaltenen Komponenten
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Timer für den automatischen Refresh der Labels
        /// </summary>
        private System.Windows.Forms.Timer timerRefreshStatusStrip;

        /// <summary>
        /// Initialisiert eine neue Instanz der PELMETRAStatusStrip-Klasse.
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStrip()
        {
            InitializeComponent();

            // The layout set is read only at run time; in the designer the control keeps its
            // default colours.
            if (CALNETECRunMode.Active) PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }


        #region "PELMETRA-Designer-MethodenUnterstützung"
        /// <summary>
        /// Initialisiert eine neue Instanz der PELMETRAStatusStrip-Klasse  und weist diese dem angegebenen IContainer zu.
        /// </summary>
        /// <param name="container">Enthält die derzeitige Komponente</param>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStrip(IContainer container)
            : this()
        {
            // The container takes ownership and disposes this strip together with its own
            // components.
            container.Add(this);
        }
        #endregion

        /// <summary>
        /// Bereinigt alle verwendeten Ressourcen.
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected override void Dispose(bool disposing)
        {
            // Disposing the components container also disposes the timer and the tooltip, so no
            // further ticks arrive afterwards.
            if (disposing && (components != null))
            {
                // Labels are not disposed here; as child controls they are disposed by the base
                // class.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fehlerhafter Vererbung in Designer entgegenwirken <see cref="System.Reflection.AmbiguousMatchException"/>.
        /// </summary>
        /// <exception cref="System.Reflection.AmbiguousMatchException"/>
        /// <since>Version 1.8.7246</since>
        new private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.timerRefreshStatusStrip = new System.Windows.Forms.Timer(this.components);
            this.toolTip = new PELMETRAToolTip(this.components);

            this.SuspendLayout();

            this.timerRefreshStatusStrip.Enabled = true;
            this.timerRefreshStatusStrip.Interval = 1000;
            this.timerRefreshStatusStrip.Tick += new System.EventHandler(timerRefreshStatusStrip_Tick);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Behandelt die Änderung des BackColor-Werts
        /// </summary>
        /// <remarks>
        /// Alle PELMETRALabels müssen die gleiche Hintergrundfarbe zugewiesen werden
        /// </remarks>
        /// <since>Version 1.8.7284</since>
        protected override void OnBackColorChanged(EventArgs e)
        {
            // Base first, so BackColor already holds the new value when it is copied to the
            // labels.
            base.OnBackColorChanged(e);

            // Labels added later do not get the colour here; they get it only on the next colour
            // change.
            foreach (PELMETRALabel yL in PELMETRALabels)
            {
                yL.BackColor = BackColor;
            }
        }

        /// <summary>
        /// Behandelt die Änderung des ForeColor-Werts
        /// </summary>
        /// <remarks>
        /// Alle PELMETRALabels müssen die gleiche Vordergrundfarbe zugewiesen werden
        /// </remarks>
        /// <since>Version 1.8.7284</since>
        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);

            // Same rule as for BackColor: every label is kept on the strip's foreground colour.
            foreach (PELMETRALabel yL in PELMETRALabels)
            {
                yL.ForeColor = ForeColor;
            }
        }

        /// <summary>
        /// Artifizieller Refresh der enthaltenden Labels
        /// </summary>
        /// <remarks>
        /// Wird auch benutzt um die Timer-Interval-Funktion zu realisieren
        /// </remarks>
        /// <since>Version 1.8.7284</since>
        private void timerRefreshStatusStrip_Tick(object sender, EventArgs e)
        {
            // A tick already queued can still arrive while the control is being disposed;
            // refreshing then would touch disposed labels.
            if (!Disposing && !IsDisposed)
            {
                // Not forced, so labels whose computed text is unchanged keep it and are only
                // invalidated.
                PELMETRARefreshLabels(false);
            }
        }

        /// <summary>
        /// Aktualisiert die angezeigten Werte der enthaltenden Labels
        /// </summary>
        /// <since>Version 1.8.7284</since>
        public void PELMETRARefreshLabels(bool yForced)
        {
            // When called from a worker thread, the call is re-sent to the UI thread and this pass
            // returns; the body below therefore runs only on the UI thread.
            if (this.InvokeOnlyIfRequired(new Action(() => { PELMETRARefreshLabels(yForced); }))) return;

            // Order matters: labels compute their own text first, then the override hook, then
            // subscribers, so both the hook and subscribers see fresh values.
            foreach (PELMETRAStatusStripLabel yLabel in PELMETRAStatusStripLabels)
            {
                // Defensive check; the list never holds nulls.
                if (yLabel != null) yLabel.PELMETRARefreshLabel(yForced);
            }
            // Derived strips can overwrite label contents here after the built-in refresh.
            OnPELMETRARefreshLabels();
            // The strip is always the sender, whether the refresh came from the timer or from a
            // caller.
            RaisePELMETRARefreshTimerTick(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ereignisbehandlungsroutine, wenn die Labels von außen geändert werden sollen
        /// </summary>
        /// <remarks>
        /// Wird für z.B. ein Override benutzt, damit der MDI die Anzeige innerhalb von PELMETRAStatusStripLabels 
        /// überschreiben kann
        /// </remarks>
        /// <since>Version 1.8.7284</since>
        protected virtual void OnPELMETRARefreshLabels()
        {
        }

        /// <summary>
        /// Zeichnet den Hintergrund über das Basiscontrol
        /// </summary>
        /// <since>Version 1.0.7536</since>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }


        #region Componentfinder



        /// <summary>
        /// Ermittelt ihm angegebenen Layoutpanel das Element mit dem angegebenen Namen
        /// </summary>
        /// <param name="yName">Name des gesuchten Elements</param>
        /// <returns>Element z.B. vom Typ PELMETRALabel</returns>
        /// <since>Version 1.9.7323</since>
        public T PELMETRAGetControl<T>(string yName)
        {
            T yO = default(T);

            // Names are compared exactly, case included; the first child in z-order with the name
            // wins.
            foreach (Control yC in Controls)
            {
                if (yC.Name == yName)
                {
                    // The cast goes through object, so a child with the name but of another type
                    // than T is not skipped by this check.
                    yO = (T)(object)yC;
                    if (yO != null) return yO;
                }
            }
            // No match gives default(T), which is null for the label types used here.
            return default(T);
        }

        #endregion

        #region PELMETRA-Standardmethoden
        /// <summary>
        /// Legt den ToolTip für ein CALNETEC-Steuerelement fest.
        /// </summary>
        /// <param name="yControl">Steuerelement, für das dieser ToolTip verwendet werden soll.</param>
        /// <param name="yText">Der im ToolTip anzuzeigende Text.</param>
        /// <exception cref="System.ArgumentNullException"/>
        /// <since>Version 1.8.7246</since>
        public void PELMETRASetToolTip(Control yControl, string yText, string yHeader)
        {
            // Note the argument order: header comes before text in the tooltip call.
            toolTip.SetToolTipHeaderAndText(yControl, yHeader, yText);
        }

        /// <summary>
        /// Aktualisiert und gibt das Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> zurück.
        /// </summary>
        /// <returns>Das Labelelement. <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/></returns>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel PELMETRARefreshLabel(
            string yName,
            string yText,
            string yImageKeyPath,
            string yToolTipHeader,
            string yToolTipText)
        {
            PELMETRAStatusStripLabel yLabel;
            yLabel = PELMETRAGetControl<PELMETRAStatusStripLabel>(yName);
            // Unknown names are ignored and return null, with no exception.
            if (yLabel != null)
            {
                //Bildwechsel:
                yLabel.PELMETRASetImageAndText(yImageKeyPath, yText, ContentAlignment.MiddleLeft);
                //Tooltipwechsel:
                if (yToolTipText != "")
                {
                    toolTip.SetToolTipHeaderAndText(yLabel, yToolTipHeader, yToolTipText);
                }
            }
            return (yLabel);
        }

        /// <summary>
        /// Fügt ein Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> zur Statusstripübersicht hinzu.
        /// </summary>
        /// <returns>Label als Element <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/></returns>
        /// <param name="yName">Eindeutiger Name zur Adressierung des Labelelements</param>
        /// <param name="yText">Anzuzeigender Textinhalt des Labels</param>
        /// <param name="yWidth">Breite des Labels </param>
        /// <param name="yImageKeyPath">Fullpath und Bildname für die vorhandene Imageliste</param>
        /// <param name="yToolTipHeader">Überschrift des Tooltips</param>
        /// <param name="yToolTipText">Anzuzeigender Text als Hilfe</param>
        /// <param name="yAlignment">  <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripAlignment"/></param>
        /// <param name="yBorders"> <see cref="PELMETRABorderStyle"/> </param>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel AddLabel(string yName,
                                     string yText,
                                     int yWidth,
                                     string yImageKeyPath,
                                     string yToolTipHeader,
                                     string yToolTipText,
                                     PELMETRAStatusStripAlignment yAlignment,
                                     PELMETRABorderStyle yBorders)
        {

            // The label is fully configured before it is added, so the first forced refresh in
            // AddLabel sees its final type and alignment.
            PELMETRAStatusStripLabel yLabel = PELMETRAStatusStripLabel.CreateLabel(yName, yText, yWidth, yImageKeyPath, yToolTipText, yToolTipHeader, yAlignment, yBorders);

            // AddLabel also wires up the mouse and selection events, so every add path must go
            // through it.
            AddLabel(yLabel);

            // Empty text sets no tooltip at all, so the label has none unless one is set later.
            if (yToolTipText != "")
            {
                toolTip.SetToolTipHeaderAndText(yLabel, yToolTipHeader, yToolTipText);
            }
            return (yLabel);
        }

        /// <summary>
        /// Fügt ein Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> vor einem bestimmten Element zur Statusstripübersicht hinzu.
        /// </summary>
        /// <returns>Label als Element <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/></returns>
        /// <param name="yBeforeName">Name des Elements, vor das dieses Label einsortiert wird</param>
        /// <param name="yName">Eindeutiger Name zur Adressierung des Labelelements</param>
        /// <param name="yText">Anzuzeigender Textinhalt des Labels</param>
        /// <param name="yWidth">Breite des Labels </param>
        /// <param name="yImageKeyPath">Fullpath und Bildname für die vorhandene Imageliste</param>
        /// <param name="yToolTipHeader">Überschrift des Tooltips</param>
        /// <param name="yToolTipText">Anzuzeigender Text als Hilfe</param>
        /// <param name="yAlignment">  <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripAlignment"/></param>
        /// <param name="yBorders"> <see cref="PELMETRABorderStyle"/> </param>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel AddLabelBefore(string yBeforeName, string yName,
                                      string yText,
                                      int yWidth,
                                      string yImageKeyPath,
                                      string yToolTipHeader,
                                      string yToolTipText,
                                      PELMETRAStatusStripAlignment yAlignment,
                                      PELMETRABorderStyle yBorders)
        {
            PELMETRAStatusStripLabel yLabel = PELMETRAStatusStripLabel.CreateLabel(yName, yText, yWidth, yImageKeyPath, yToolTipText, yToolTipHeader, yAlignment, yBorders);

            Control yCIndex;
            // Lookup uses the name as the key; when the name is not found the label is appended
            // rather than rejected.
            yCIndex = Controls[yBeforeName];
            if (yCIndex != null)
            {
                // Inserting at the found child's index places the new label in front of it in
                // z-order; the one found moves back by one.
                InsertLabel(Controls.GetChildIndex(yCIndex), yLabel);
            }
            else
            {
                AddLabel(yLabel);
            }
            if (yToolTipText != "")
            {
                toolTip.SetToolTipHeaderAndText(yLabel, yToolTipHeader, yToolTipText);
            }
            return (yLabel);
        }

        /// <summary>
        /// Fügt ein Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> hinter einem bestimmten Element zur Statusstripübersicht hinzu.
        /// </summary>
        /// <returns>Label als Element <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/></returns>
        /// <param name="yAfterName">Name des Elements, hinter das dieses Label einsortiert wird</param>
        /// <param name="yName">Eindeutiger Name zur Adressierung des Labelelements</param>
        /// <param name="yText">Anzuzeigender Textinhalt des Labels</param>
        /// <param name="yWidth">Breite des Labels </param>
        /// <param name="yImageKeyPath">Fullpath und Bildname für die vorhandene Imageliste</param>
        /// <param name="yToolTipHeader">Überschrift des Tooltips</param>
        /// <param name="yToolTipText">Anzuzeigender Text als Hilfe</param>
        /// <param name="yAlignment">  <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripAlignment"/></param>
        /// <param name="yBorders"> <see cref="PELMETRABorderStyle"/> </param>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel AddLabelAfter(string yAfterName, string yName,
                                     string yText,
                                     int yWidth,
                                     string yImageKeyPath,
                                     string yToolTipHeader,
                                     string yToolTipText,
                                     PELMETRAStatusStripAlignment yAlignment,
                                     PELMETRABorderStyle yBorders)
        {
            PELMETRAStatusStripLabel yLabel = PELMETRAStatusStripLabel.CreateLabel(yName, yText, yWidth, yImageKeyPath, yToolTipText, yToolTipHeader, yAlignment, yBorders);

            Control yCIndex;
            yCIndex = Controls[yAfterName];
            if (yCIndex != null)
            {
                // The index plus one places the label directly behind the named child in z-order.
                InsertLabel((Controls.GetChildIndex(yCIndex) + 1), yLabel);
            }
            else
            {
                // A missing reference name falls back to a plain append, the same as AddLabel.
                AddLabel(yLabel);
            }
            if (yToolTipText != "")
            {
                toolTip.SetToolTipHeaderAndText(yLabel, yToolTipHeader, yToolTipText);
            }
            return (yLabel);
        }

        /// <summary>
        /// Fügt ein vordefiniertes Systemlabel PELMETRAStatusStripLabel zur Statusstripübersicht hinzu.
        /// </summary>
        /// <param name="yLabelType">Typ des Systemlabels</param>
        /// <param name="yAlignment"></param>
        /// <param name="yBorders"></param>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel AddSystemLabel(PELMETRAStatusStripLabelType yLabelType,
                                     PELMETRAStatusStripAlignment yAlignment,
                                     PELMETRABorderStyle yBorders)
        {


            // System labels are created directly, not through CreateLabel, so they get no fixed
            // width and size through AutoWidthRespectImage.
            PELMETRAStatusStripLabel yLabel = new PELMETRAStatusStripLabel();

            string yNameLabel = "";
            string yToolTipHeader = "";

            // The type is set first; it decides which text RefreshText produces on each tick.
            yLabel.LabelType = yLabelType;

            // The same padding as CreateLabel, so system and custom labels line up.
            yLabel.Padding = new Padding(3, 1, 3, 1);
            yLabel.TextAlign = ContentAlignment.MiddleCenter;
            yLabel.AutoWidthRespectImage = true;

            switch (yLabelType)
            {
                case PELMETRAStatusStripLabelType.DateTime:
                    yLabel.Name = NAME_DATE_TIME;
                    yNameLabel = "Aktuelles Datum/Uhrzeit";
                    break;
                case PELMETRAStatusStripLabelType.Date:
                    yLabel.Name = NAME_DATE;
                    yNameLabel = "Aktuelles Datum";
                    break;
                case PELMETRAStatusStripLabelType.Time:
                    yLabel.Name = NAME_TIME;
                    yNameLabel = "AktuelleUhrzeit";
                    break;
                case PELMETRAStatusStripLabelType.NumLock:
                    yLabel.Name = NAME_NUMLOCK;
                    // Lock indicators show empty text when the key is off; the minimum width keeps
                    // the slot from collapsing and the neighbours from shifting.
                    yLabel.MinimumSize = new Size(36, 0);
                    yNameLabel = "Status der Numlock-Taste";
                    break;
                case PELMETRAStatusStripLabelType.CapsLock:
                    yLabel.Name = NAME_CAPSLOCK;
                    yLabel.MinimumSize = new Size(36, 0);
                    yNameLabel = "Status der Capslock-Taste";
                    break;
                case PELMETRAStatusStripLabelType.InsLock:
                    yLabel.Name = NAME_INSLOCK;
                    yLabel.MinimumSize = new Size(36, 0);
                    yNameLabel = "Status der Insert-Taste";
                    break;
                case PELMETRAStatusStripLabelType.ScrollLock:
                    yLabel.Name = NAME_SCROLLOCK;
                    yLabel.MinimumSize = new Size(36, 0);
                    yNameLabel = "Status der Scrolllock-Taste";
                    break;
                case PELMETRAStatusStripLabelType.GDIHandles:
                    yLabel.Name = NAME_GDI_HANDLES;
                    yNameLabel = "Aktueller Verbrauch von GDI-Objekten";
                    break;
                case PELMETRAStatusStripLabelType.UserObjects:
                    yLabel.Name = NAME_USER_OBJECTS;
                    yNameLabel = "Aktueller Verbrauch von Benutzer-Objekten";
                    break;
                case PELMETRAStatusStripLabelType.Exceptions:
                    yLabel.Name = NAME_EXCEPTIONS;
                    // Only the exception label has a tooltip header; all other types get an empty
                    // header.
                    yToolTipHeader = "Ein Ausnahmefehler ist aufgetreten"; ;
                    yNameLabel = "Klicken Sie hier, um die\r\nListe der Ausnahmen einzusehen";
                    // The exception label keeps its fixed text, because RefreshText has no case
                    // for this type and leaves the text as it is.
                    yLabel.PELMETRASetImageAndText(PELMETRAImageNames.RESULTS.SignSmallError, "Unerwartetes ist aufgetreten", ContentAlignment.MiddleLeft);
                    break;
            }

            // Alignment is set after the type-specific setup; setting it also sets Dock.
            yLabel.Alignment = yAlignment;
            yLabel.Borders = yBorders;

            // The fixed names mean that adding the same system type twice gives two children with
            // one name, and name lookups then find only the first.
            AddLabel(yLabel);

            // Unlike the other add methods, a tooltip is always set here; the descriptive text
            // serves as the tooltip body.
            toolTip.SetToolTipHeaderAndText(yLabel, yToolTipHeader, yNameLabel);
            return (yLabel);
        }

        /// <summary>
        /// Fügt ein Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> zur Statusstripübersicht hinzu.
        /// </summary>
        /// <returns>Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> </returns>
        /// <param name="yLabel">Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/></param>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel AddLabel(PELMETRAStatusStripLabel yLabel)
        {
            try
            {
                // Layout is suspended so that adding the label and reordering the docked children
                // cause only one layout pass.
                this.SuspendLayout();
                Controls.Add(yLabel);

                //Sicherstellen, dass alle anderen Elemente vor dem Dock-Fill-Element sind.
                foreach (Control yC in Controls)
                {
                    if (yC.Dock == DockStyle.Fill)
                    {
                        // WinForms docks children from the back of the z-order to the front, so
                        // the Fill child has to be at the front to be docked last and take only
                        // the space that is left.
                        yC.BringToFront();
                        // Only the first Fill child is moved; with several Spring labels the
                        // others keep their positions.
                        break;
                    }
                }

                // Forced, so the label's text is set before the layout pass and its width can be
                // computed straight away.
                yLabel.PELMETRARefreshLabel(true);
            }
            finally
            {
                // Runs even if the refresh throws, so the strip is never left with layout
                // suspended.
                this.ResumeLayout();
                this.Invalidate(true);
            }

            // Handlers are added only after the label is in Controls; RemoveLabel removes the same
            // three again.
            yLabel.MouseClick += new MouseEventHandler(yLabel_MouseClick);
            yLabel.MouseDoubleClick += new MouseEventHandler(yLabel_MouseDoubleClick);
            yLabel.SelectionChanged += new PELMETRABoolSelectedEventHandler(yLabel_SelectionChanged);

            return yLabel;
        }

        /// <summary>
        /// Zentrales Entfernen eines Labels
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public void RemoveLabel(string yName, bool yDispose)
        {
            PELMETRALabel yLabel;
            // Name lookup goes through the indexer, so an unknown name does nothing.
            yLabel = this[yName];
            if (yLabel != null)
            {
                RemoveLabel(yLabel, yDispose);
            }
        }

        /// <summary>
        /// Zentrales Entfernen eines Labels
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public void RemoveLabel(PELMETRALabel yLabel, bool yDispose)
        {
            try
            {
                this.SuspendLayout();

                // A label that belongs to another parent, or is not present, is left untouched;
                // layout is still resumed and the strip redrawn.
                if (Controls.Contains(yLabel))
                {
                    // Detaching before removal stops a removed but undisposed label from still
                    // raising this strip's events.
                    yLabel.MouseClick -= new MouseEventHandler(yLabel_MouseClick);
                    yLabel.MouseDoubleClick -= new MouseEventHandler(yLabel_MouseDoubleClick);
                    yLabel.SelectionChanged -= new PELMETRABoolSelectedEventHandler(yLabel_SelectionChanged);

                    Controls.Remove(yLabel);
                    // Without yDispose the caller owns the label and must dispose it or add it
                    // again.
                    if (yDispose) yLabel.Dispose();
                }

            }
            finally
            {
                this.ResumeLayout();
                this.Invalidate(true);
            }
        }

        /// <summary>
        /// Ereignis bypass zum PELMETRA-Event
        /// </summary>
        /// <since>Version 1.8.7246</since>
        private void yLabel_SelectionChanged(object sender, PELMETRABoolSelectedEventArgs e)
        {
            // The type check is repeated; the result is the same as the null check on the cast
            // alone.
            PELMETRAStatusStripLabel yLabel = sender as PELMETRAStatusStripLabel;
            if (yLabel != null && sender is PELMETRAStatusStripLabel)
            {
                // The strip, not the label, is the sender; the label travels in the arguments.
                RaiseLabelSelectionChange(this, new PELMETRAStatusStripLabelEventArgs(yLabel));
            }
        }

        /// <summary>
        /// Ereignis bypass zum PELMETRA-Event
        /// </summary>
        /// <since>Version 1.8.7246</since>
        private void yLabel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            PELMETRAStatusStripLabel yLabel = sender as PELMETRAStatusStripLabel;
            if (yLabel != null)
            {
                // Double-clicks are always passed on, even though the matching second single click
                // is held back below.
                RaiseLabelDoubleClicked(this, new PELMETRAStatusStripLabelMouseEventArgs(yLabel, e));
            }
        }

        /// <summary>
        /// Ereignis bypass zum PELMETRA-Event
        /// </summary>
        /// <since>Version 1.8.7246</since>
        private DateTime _lastClick = DateTime.MinValue;
        private void yLabel_MouseClick(object sender, MouseEventArgs e)
        {
            // A click within the system double-click time of the previous one is not reported.
            // Example: at 500 ms, clicks at 0 ms and 300 ms report only the first.
            if (_lastClick.AddMilliseconds(SystemInformation.DoubleClickTime) < DateTime.Now)
            {
                PELMETRAStatusStripLabel yLabel = sender as PELMETRAStatusStripLabel;
                if (yLabel != null)
                {
                    RaiseLabelClicked(this, new PELMETRAStatusStripLabelMouseEventArgs(yLabel, e));
                }
            }
            // Updated even for suppressed clicks, so a fast series of clicks keeps the suppression
            // going until there is a pause.
            _lastClick = DateTime.Now;
        }

        /// <summary>
        /// Fügt ein Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> an der angegebenen Stelle
        /// im StatusStrip-Panel ein.
        /// </summary>
        /// <returns>Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/> </returns>
        /// <param name="yLabel">Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/></param>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel InsertLabel(int index, PELMETRAStatusStripLabel yLabel)
        {
            // AddLabel may move the Fill child to the front, so the index is applied only
            // afterwards.
            AddLabel(yLabel);
            // Index 0 is the front of the z-order, which is docked last; this determines where the
            // label appears along the strip.
            Controls.SetChildIndex(yLabel, index);
            return yLabel;
        }

        /// <summary>
        /// Fügt ein WinForm-Control zum Controlverbund hinzu.
        /// </summary>
        /// <returns>Control</returns>
        /// <param name="c">Winform-Control</param>
        /// <since>Version 1.8.7246</since>
        public Control AddControl(Control c)
        {
            // Plain controls get neither the label events nor the Fill reordering that AddLabel
            // applies.
            Controls.Add(c);
            return c;
        }

        /// <summary>
        /// Fügt ein WinForm-Control zum Controlverbund hinzu, und positioniert es
        /// vor einem bestimmten Control im Stripverbund.
        /// </summary>
        /// <returns>Control</returns>
        /// <param name="c">Winform-Control</param>
        /// <since>Version 1.8.7246</since>
        public Control AddControlBefore(Control c, Control yBefore)
        {
            Controls.Add(c);
            // The new control takes the reference control's index, so the reference moves one step
            // back.
            Controls.SetChildIndex(c, Controls.GetChildIndex(yBefore));

            return c;
        }

        /// <summary>
        /// Fügt ein WinForm-Control zum Controlverbund hinzu und positioniert es
        /// hinter einem bestimmten Control im Stripverbund.
        /// </summary>
        /// <returns>Control</returns>
        /// <param name="c">Winform-Control</param>
        /// <since>Version 1.8.7246</since>
        public Control AddControlAfter(Control c, Control yAfter)
        {
            Controls.Add(c);
            // The index plus one places the new control directly behind the reference in z-order.
            Controls.SetChildIndex(c, Controls.GetChildIndex(yAfter) + 1);

            return c;
        }
        #endregion
    }
}
