using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Forms
    {
    /// <summary>
    /// Eine umfassende Funktionsbibliothek zur Verwaltung des Zustandes der Form,
    /// sowie der zugeordneten Controls.
    /// </summary>
    public class PELMETRAFormWithManagedState : PELMETRABaseForm
        {
        #region PELMETRAFormState
        /// <summary>
        /// Der gespeicherte und verwaltete Form Zustand
        /// </summary>
        [Serializable]
        public class PELMETRAFormState : IXmlNodeSaveable
            {
            /// <summary>
            /// Initialisiert eine neue Instanz der <see cref="PELMETRAFormState"/> Klasse.
            /// </summary>
            public PELMETRAFormState()
                {
                // Defaults wie Initialisierung am Klassen-Level
                }

            /// <summary>
            /// Initialisiert eine neue Instanz der <see cref="PELMETRAFormState"/> Klasse mit dem Zustand
            /// des ergebenden Formulars.
            /// </summary>
            /// <param name="yForm">Das zu verwaltende Formular.</param>
            public PELMETRAFormState(Form yForm)
                {
                ReadFormState(yForm, false);
                }

            /// <summary>
            /// Liest den aktuellen Zustand des Formulares.
            /// </summary>
            /// <param name="yForm">Das verwaltete Formular.</param>
            /// <param name="yIsFormClosing">Ist dieser Parameter true, wird das Formular vor dem Lesen auf den Zustand Normal zurückgesetzt.</param>
            public void ReadFormState(Form yForm, bool yIsFormClosing)
                {
                try
                    {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm","ReadFormState: {0} IsClosing={1} State: {2} Location={3} Size={4} TopMost={5}", 
                                                        yForm.Name, yIsFormClosing, yForm.WindowState, yForm.Location, yForm.Size, yForm.TopMost);
                    if (yForm.IsMdiChild)
                        return;

                    // A minimized state is never stored, so the last Normal or Maximized state
                    // survives. This has to happen even on closing, because otherwise a form that
                    // was minimized last is restored with rendering problems.
                    if (yForm.WindowState != FormWindowState.Minimized)
                        _windowState = yForm.WindowState;              // Das muss auch beim Schließen gemacht werden,
                    //			Es gibt ein Rendering Problem sonst, wenn die 
                    //			letzte Form Minimiert ist. sonst

                    // Die Zustandsparameter sollen dann zurückgesetzt werden,
                    // damit das Einlesen dann ein definiertes Verhalten hat!!
                    if (yIsFormClosing)
                        yForm.WindowState = FormWindowState.Normal;

                    // Location, size and TopMost are only captured in Normal state. When the form
                    // is maximized or minimized, the previous normal bounds are kept, so restoring
                    // from Maximized returns to the old size.
                    if (yForm.WindowState == FormWindowState.Normal)
                        {
                        _location = yForm.Location;
                        _size = yForm.Size;
                        _topMost = yForm.TopMost;
                        E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", "ReadFormState.Normal: {0} Location={1} Size={2} TopMost={3}",
                                                            yForm.Name, _location, _size, _topMost);

                        }

                    }
                catch (Exception ex)
                    {
                    // Any failure is logged and swallowed, and the previously stored values stay
                    // in place.
                    DebugLogE.WriteLine(new ExceptionInfo(ex));
                    }
                }

            /// <summary>
            /// Wendet den Form Zustand an.
            /// </summary>
            /// <param name="yForm">Die verwaltete Form.</param>
            /// <param name="yApplyProps">Die Form Eigenschaften, die zu übernehmen sind.</param>
            public void ApplyFormState(Form yForm, PELMETRAFormStateApplyProperty yApplyProps)
                {
                try
                    {
                    // MDI children are skipped; their state is left to the base class through the
                    // branch in OnPELMETRARestoreSettings.
                    if (yForm.IsMdiChild)
                        // Ist nicht sinnvoll, braucht man auch nicht nachprüfen
                        return;

                    // A stored Minimized state only brings the form back to Normal. Location, size
                    // and TopMost are not applied, so a window is never reopened minimized.
                    if (_windowState == FormWindowState.Minimized)
                        {
                        yForm.WindowState = FormWindowState.Normal;
                        }
                    else
                        {
                        // An empty size means nothing usable was ever read, for example a fresh
                        // PELMETRAFormState. Nothing is applied then and only a warning is logged.
                        if (_size != Size.Empty)
                            {
                            if (yApplyProps.HasFlag(PELMETRAFormStateApplyProperty.Location))
                                yForm.Location = _location;
                            if (yApplyProps.HasFlag(PELMETRAFormStateApplyProperty.Size))
                                yForm.Size = _size;
                            if (yApplyProps.HasFlag(PELMETRAFormStateApplyProperty.State))
                                yForm.WindowState = _windowState;
                            // TopMost is only reapplied while the form is Normal. It is pushed
                            // when the stored flag is true or differs from the form's current
                            // flag, so an already cleared flag is not written again.
                            if ((yForm.WindowState == FormWindowState.Normal) &&
                                yApplyProps.HasFlag(PELMETRAFormStateApplyProperty.TopMost) &&
                                (_topMost || (yForm.TopMost != _topMost)))
                                {
                                DebugLogI.WriteLine("ApplyFormState: {0}, Restoring TopMost=>{1}!", yForm.Name, _topMost);
                                // Only forms derived from PELMETRABaseForm get TopMost restored.
                                // Any other Form silently keeps its current flag.
                                PELMETRABaseForm peBaseForm = yForm as PELMETRABaseForm;
                                if (peBaseForm != null)
                                    peBaseForm.PELMETRASetTopMost(_topMost);
                                }
                            }
                        else
                            {
                            DebugLogW.WriteLine("ApplyFormState: {0}, Size ist empty!", yForm.Name);
                            }
                        }
                    }
                catch (Exception ex)
                    {
                    DebugLogE.WriteLine(new ExceptionInfo(ex));
                    }
                }

            /// <summary>
            /// Gibt den Form Zustand zurück, bzw. legt diesen fest.
            /// </summary>
            public FormWindowState WindowState
                {
                get { return _windowState; }
                set { _windowState = value; }
                }

            /// <summary>
            /// Gibt die Position einer Form zurück, bzw. legt diese fest.
            /// </summary>
            public Point Location
                {
                get { return _location; }
                set { _location = value; }
                }

            /// <summary>
            /// Gibt Größe einer Form, bzw. legt diese fest.
            /// </summary>
            public Size Size
                {
                get { return _size; }
                set { _size = value; }
                }

            /// <summary>
            /// Gibt die Form Bounds im Bildschirmkoordinaten zurück.
            /// </summary>
            public Rectangle Bounds
                {
                // The rectangle is built from the stored values, not from the live form. It is
                // empty until a state has been read.
                get { return new Rectangle(_location, _size); }
                }
            /// <summary>
            /// Gibt an, ob die Form im Vordergrund bleibt, bzw. legt dies fest.
            /// </summary>
            public bool TopMost
                {
                get { return _topMost; }
                set { _topMost = value; }
                }

            private FormWindowState _windowState;
            private Point _location = Point.Empty;
            private Size _size = Size.Empty;
            private bool _topMost;

            /// <summary>
            /// Deserialisiert den Zustand aus einem XmlNode
            /// </summary>
            /// <param name="yNode">Der XmlNode</param>
            public void ReadFromXmlNode(XmlNode yNode)
                {
                // The fresh instance only supplies defaults for attributes or child nodes that are
                // missing: state 0, TopMost false, empty point and size.
                PELMETRAFormState f = new PELMETRAFormState();
                _windowState = (FormWindowState)XmlHelper.GetAttributeValue("WindowState", (int)f._windowState, yNode);
                _topMost = XmlHelper.GetAttributeValue("TopMost", f._topMost, yNode);

                PELMETRAXmlPointNodeSaveable peLocation = new PELMETRAXmlPointNodeSaveable(f.Location);
                PELMETRAXmlSizeNodeSaveable peSize = new PELMETRAXmlSizeNodeSaveable(f.Size);

                // Unknown child nodes are ignored. If a name occurs twice, the last occurrence
                // wins.
                foreach (XmlNode yChildNode in yNode)
                    {
                    if (yChildNode.LocalName == "Location")
                        peLocation.ReadFromXmlNode(yChildNode);
                    if (yChildNode.LocalName == "Size")
                        peSize.ReadFromXmlNode(yChildNode);
                    }


                _location = peLocation.Point;
                _size = peSize.Size;
                }

            /// <summary>
            /// Serialisiert den Zustand in einen XML Node
            /// </summary>
            /// <param name="yNode">Der XmlNode</param>
            /// <param name="yDocument">Das XmlDocument, zu dem der Node gehört.</param>
            public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
                {
                PELMETRAXmlPointNodeSaveable peLocation = new PELMETRAXmlPointNodeSaveable(this.Location);
                PELMETRAXmlSizeNodeSaveable peSize = new PELMETRAXmlSizeNodeSaveable(this.Size);

                XmlHelper.SetAttributeValue("WindowState", (int)_windowState, yNode, yDocument);

                // Nur wenn true, wird das Attribut geschrieben.
                if (_topMost)
                    XmlHelper.SetAttributeValue("TopMost", _topMost, yNode, yDocument);

                XmlNode peLocNode = XmlHelper.CreateSubNode("Location", yNode, yDocument);
                peLocation.WriteToXmlNode(peLocNode, yDocument);
                XmlNode peSizeNode = XmlHelper.CreateSubNode("Size", yNode, yDocument);
                peSize.WriteToXmlNode(peSizeNode, yDocument);
                }
            }
        #endregion

        #region PELMETRAFormWithManagedStateConfig
        /// <summary>
        /// Die Laufzeitkonfiguration der Settings Komponente
        /// </summary>
        [Serializable]
        public class PELMETRAFormWithManagedStateConfig : PELMETRABaseFormConfig
            {
            /// <summary>
            /// Initialisiert eine neue Instanz der <see cref="PELMETRAFormWithManagedStateConfig"/> Klasse.
            /// </summary>
            /// <param name="yParent">Die Elternform.</param>
            public PELMETRAFormWithManagedStateConfig(PELMETRAFormWithManagedState yParent) : base(yParent)
                {
                _parent = yParent;
                }

            /// <summary>
            /// Gibt die Elternform der Komponente als <see cref="PELMETRAFormWithManagedState"/> zurück.
            /// </summary>
            private new PELMETRAFormWithManagedState Parent
                {
                // This returns the field set in the constructor, cast again to the derived form
                // type.
                get { return _parent as PELMETRAFormWithManagedState; }
                }

            /// <summary>
            /// Gibt den Apply-Modus mit dem Formuler Sizing Daten angewendet sein sollen und
            /// habe die zuletzt gespeicherte Postion, Größe und Window End Zustand wieder her (→ <see cref="PELMETRAFormStateApplyProperty"/>).
            /// </summary>
            public PELMETRAFormStateApplyProperty ApplyFormState
                {
                get { return _applyFormState; }
                set { _applyFormState = value; }
                }

            /// <summary>
            /// Gibt an, ob der TopMost Flag mit aufgespeichert und entsprechend wieder
            /// umgesetzt werden soll!
            /// </summary>
            public bool UseTopMost
                {
                get { return _useTopMost; }
                set
                    {
                    _useTopMost = value;
                    // The TopMost bit in ApplyFormState is kept in step with this flag. If the
                    // flag is set before ApplyFormState is assigned, the later assignment
                    // overwrites the bit.
                    if (_useTopMost)
                        _applyFormState |= PELMETRAFormStateApplyProperty.TopMost;
                    else
                        _applyFormState &= ~PELMETRAFormStateApplyProperty.TopMost;
                    }
                }

            bool _useTopMost;
            /// <summary>
            /// Standard is the starting mask. UseTopMost only adds or removes the TopMost bit on
            /// top of it.
            /// </summary>
            PELMETRAFormStateApplyProperty _applyFormState = PELMETRAFormStateApplyProperty.Standard;
            }
        #endregion

        #region PELMETRAFormWithManagedState Properties
        /// <summary>
        /// Gibt die Konfiguration der PELMETRAFormWithManagedState Komponente einer PELMETRAWinFormWithSettings Verwaltung zurück
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public PELMETRAFormWithManagedStateConfig PELMETRAConfig
            {
            get { return PELMETRAGetConfig<PELMETRAFormWithManagedStateConfig>(); }
            }

        /// <summary>
        /// Erstellt ein neues PELMETRAFormWithManagedStateConfig Objekt.
        /// </summary>
        /// <returns>Eine <see cref="PELMETRAFormWithManagedStateConfig"/> Instanz.</returns>
        protected override PELMETRABaseFormConfig OnCreatePELMETRAFormConfig()
            {
            return new PELMETRAFormWithManagedStateConfig(this);
            }
        
        /// <summary>
        /// Wird aufgerufen, wenn sich der TopMost Zustand der Form ändert.
        /// </summary>
        /// <param name="yTopMost">Der neue TopMost Zustand der Form.</param>
        protected override void OnPELMETRAFormTopMostChanged(bool yTopMost)
            {
            base.OnPELMETRAFormTopMostChanged(yTopMost);
            PELMETRAControlHelpers.ServeTopMostConsumer(this, yTopMost);
            }

        /// <summary>
        /// Wird bevor der Formzustand gelesen wird aufgerufen.
        /// </summary>
        /// <param name="e">Gibt an, ob das lesen unterbunden wird.</param>
        protected virtual void OnPELMETRABeforeReadFormState(CancelEventArgs e)
            {
            }
        
        /// <summary>
        /// Wird nachdem der Formstatus eingelesen wird aufgerufen.
        /// </summary>
        protected virtual void OnPELMETRAAfterReadFormState()
            {
            }
        
        /// <summary>
        /// Wird bevor der Formstatus angewendet wird aufgerufen.
        /// </summary>
        /// <param name="e">Gibt an, ob die Anwendung unterbunden wird.</param>
        protected internal virtual void OnPELMETRABeforeApplyFormState(PELMETRABeforeFormStateApplyEventArgs e)
            {
            }
        
        /// <summary>
        /// Wird nachdem der Formstatus angewendet wurde aufgerufen.
        /// </summary>
        protected virtual void OnPELMETRAAfterApplyFormState()
            {
            }

        /// <summary>
        /// Wird nach dem Anwenden des Formstatus aufgerufen und holt die Form auf den nächsten
        /// sichtbaren Bildschirm, falls die gespeicherte Position außerhalb liegt.
        /// </summary>
        protected virtual void OnPELMETRAEnsureVisibleOnCurrentScreens()
            {
            ControlHelpers.EnsureFormVisibleOnNearestScreen(this);
            }

        /// <summary>
        /// Gibt den <see cref="PELMETRAFormState"/> des gerade aktiven Formulars zurück.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRAFormState FormState
            {
            // This is null until "FormState" is registered in
            // OnPELMETRARegisterObjectsBeforeRestoreSettings. Callers therefore check for null.
            get { return PELMETRASettings.HTSettings["FormState"] as PELMETRAFormState; }
            }

        /// <summary>
        /// Registriert die Setiings im bisherigen Registrier Kontext.
        /// </summary>
        protected override void OnPELMETRARegisterObjectsBeforeRestoreSettings()
            {
            // Registration must come before restore so the settings holder has an object to
            // deserialize into.
            PELMETRASettings.RegisterObject("FormState", new PELMETRAFormState());
            base.OnPELMETRARegisterObjectsBeforeRestoreSettings();
            }

        /// <summary>
        /// Stellt den Zustand der Form wieder her.
        /// </summary>
        protected override void OnPELMETRARestoreSettings()
            {
            // For MDI children the base class handles restoring. Their position is not tracked
            // here.
            if (!IsMdiChild)
                {
                // The current live state is captured first as the baseline. If nothing was saved,
                // the object still holds valid values for the next save.
                ReadFormState(false);
                // With no saved settings, the form is centred in the main form instead of having a
                // state applied.
                if (!E2KGUIManager.SettingsStore.Manager.PELMETRAReadSettingsHolder(PELMETRASettings))
                    {
                    E2KGUIManager.PELMETRACenterFormInMainForm(this);
                    }
                else
                    {
                    ApplyFormState();
                    }
                }
            else
                {
                base.OnPELMETRARestoreSettings();
                }
            }

        /// <summary>
        /// Speichert den Zustand der Form.
        /// </summary>
        /// <param name="yFormIsClosed">Gibt an, ob die Form schon geschlossen ist. 
        /// 										(Zugriff auf Properties ist bei true nicht erlaubt)</param>
        protected override void OnPELMETRASaveSettings(bool yFormIsClosed)
            {
            if (!IsMdiChild)
                {
                // The state is refreshed from the form just before writing. When closing, this
                // also resets the window to Normal.
                ReadFormState(yFormIsClosed);
                E2KGUIManager.SettingsStore.Manager.PELMETRAWriteSettingsHolder(PELMETRASettings);
                }
            else
                {
                base.OnPELMETRASaveSettings(yFormIsClosed);
                }
            }
        #endregion

        #region Helper
        /// <summary>
        /// Zustand der Form neu einlesen
        /// </summary>
        /// <param name="yIsFormClosing">Gibt an, ob die Form gerade geschlossen wird.</param>
        private void ReadFormState(bool yIsFormClosing)
            {
            // The form is accessed on its own UI thread. Calls from other threads are marshalled
            // synchronously with Invoke.
            if (InvokeRequired)
                {
                Invoke(new BoolTellerDelegate(ReadFormState), yIsFormClosing);
                }
            else
                {
                CancelEventArgs e = new CancelEventArgs();

                OnPELMETRABeforeReadFormState(e);
                // A derived form can cancel the read. The stored state then keeps its previous
                // values.
                if (!e.Cancel)
                    {
                    // The section from _uiEvents.PushPopSection wraps the read and is left again
                    // even if something throws.
                    using (_uiEvents.PushPopSection())
                        {
                        if (FormState != null)
                            {
                            FormState.ReadFormState(this, yIsFormClosing);
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Wendet den Formzustand an
        /// </summary>
        private void ApplyFormState()
            {
            if (InvokeRequired)
                Invoke(new MethodInvoker(ApplyFormState));
            else
                {
                // The mask comes from the config, but the before-hook can change e.ApplyProps to
                // apply fewer or more properties.
                PELMETRABeforeFormStateApplyEventArgs e = new PELMETRABeforeFormStateApplyEventArgs(PELMETRAConfig.ApplyFormState);
                OnPELMETRABeforeApplyFormState(e);
                if (!e.Cancel)
                    {
                    using (_uiEvents.PushPopSection())
                        {
                        if (FormState != null)
                            {
                            FormState.ApplyFormState(this, e.ApplyProps);
                            OnPELMETRAEnsureVisibleOnCurrentScreens();
                            // The after-hook runs only when a state object exists and the apply
                            // was not cancelled.
                            OnPELMETRAAfterApplyFormState();
                            }
                        }
                    }
                }
            }
        #endregion
        }
    }
