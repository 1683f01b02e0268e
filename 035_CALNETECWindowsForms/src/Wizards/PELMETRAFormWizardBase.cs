using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
//-------------------------------------
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ProgressBars;
using CALNETEC.Windows.Forms.ASyncOperations;

namespace CALNETEC.Windows.Forms.Wizards
{
    /// <summary>
    /// Basiselement für die Assistentformulare
    /// </summary>
    public class PELMETRAFormWizardBase : PELMETRAFormWithManagedState, IE2KWizardForm, IE2KGUILayoutSetAwareForm
    {
        #region "private member"
        /// <summary>
        /// Key für den Fokuswechselereignisviewer
        /// </summary>
        private object _eventKeyPageLeave = new object();
        /// <summary>
        /// Key für den Fokuswechselereignisviewer
        /// </summary>
        private object _eventKeyPageEnter = new object();
        /// <summary>
        /// Key für den Abbrechenereignisviewer
        /// </summary>
        private object _eventKeyCancelClicked = new object();
        /// <summary>
        /// Key für den Fertigstellenereignisviewer
        /// </summary>
        private object _eventKeyFinishClicked = new object();
        /// <summary>
        /// Key für den Zurückereignisviewer
        /// </summary>
        private object _eventKeyBackClicked = new object();
        /// <summary>
        /// Key für den Weiterereignisviewer
        /// </summary>
        private object _eventKeyNextClicked = new object();
        /// <summary>
        /// Schalter zum Verwenden der GUILayout
        /// </summary>
        private bool _GUILayoutSetEnabled = true;
        /// <summary>
        /// Internes zusätzliches zur TabControl
        /// </summary>
        private List<PELMETRAWizardPage> _pelmetraPagePanels = new List<PELMETRAWizardPage>();
        /// <summary>
        /// Schalter zum Festlegen der Navigation von Seiten
        /// </summary>
        private PELMETRAPageNavigation _pageNavigation;
        /// <summary>
        /// Text in der Titelzeile beim starten
        /// </summary>
        private string _startupTitleText = "Initialisierung...";
        /// <summary>
        /// Text in der Beschreibungszeile beim starten
        /// </summary>
        private string _startupTitleDescription = "Daten werden gelesen...";
        /// <summary>
        /// referenz zum kennzeichnen, dass sich daten geändert haben
        /// </summary>
        private bool _isDataChanged;
        /// <summary>
        /// hält den übergebenen Titel
        /// </summary>
        private string _titleText = "";
        /// <summary>
        /// hält die übergebenene Beschreibung für den Titel
        /// </summary>
        private string _titleDescription = "";
        /// <summary>
        /// Um nach Anzeigeänderungen zurückweisen zu können.
        /// </summary>
        private string _lastTitleText = "";
        /// <summary>
        /// Um nach Anzeigeänderungen zurückweisen zu können.
        /// </summary>
        private string _lastTitleDescription = "";
        /// <summary>
        /// Schalter zum Festlegen der automatischen Validierung
        /// </summary>
        private bool _useAutoValidation = true;
        /// <summary>
        /// Referenz ob das Form sich im Aufbau befindet
        /// </summary>
        private bool _isInitializing = true;
        /// <summary>
        /// Schalter für Escape trap
        /// </summary>
        private bool _trapEscape = false;
        /// <summary>
        /// Referenz ob die Seiten aus den TabPages erzeugt wurden
        /// </summary>
        private bool _isWizardPagesCreated;
        /// <summary>
        /// temporäre fontreferenz
        /// </summary>
        private Font boldFont;
        /// <summary>
        /// Gradient für den Header separator
        /// </summary>
        private PELMETRAGradient gradientHeaderSeparator = PELMETRAGradient.Empty;
        /// <summary>
        /// zustand der asyncthread operation
        /// </summary>
        private PELMETRAAsyncThreadState _state = new PELMETRAAsyncThreadState();
        /// <summary>
        /// fortschritt der asyncthread operation
        /// </summary>
        private PELMETRAAsyncThreadProgress _progress = new PELMETRAAsyncThreadProgress();
        /// <summary>
        /// eventkontexte welche im speicher angelegt werden
        /// </summary>
        private List<PELMETRAWizardPageEventContext> _stackContexts = new List<PELMETRAWizardPageEventContext>();
        #endregion

        #region "Wizard Events"
        /// <summary>
        /// Für den Eventhandler
        /// </summary>
        [Category("PELMETRAWizard")]
        public event PELMETRAWizardPageEventHandler NextClicked
        {
            add
            {
                // Each event has its own key object in the form's EventHandlerList, so handlers of
                // different events never mix.
                this.Events.AddHandler(_eventKeyNextClicked, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyNextClicked, value);
            }
        }

        /// <summary>
        /// Prüft ob der Bediener sich angemeldet haben will
        /// </summary>
        protected bool IsHookedNextClicked()
        {
            // True as long as at least one handler is attached to the event.
            return this.Events[_eventKeyNextClicked] != null;
        }

        private void RaiseNextClicked(Object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            // The handler is read from the list at call time, so handlers added or removed earlier
            // in the same event are taken into account.
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyNextClicked] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Für den Eventhandler
        /// </summary>
        [Category("PELMETRAWizard")]
        public event PELMETRAWizardPageEventHandler BackClicked
        {
            add
            {
                this.Events.AddHandler(_eventKeyBackClicked, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyBackClicked, value);
            }
        }

        /// <summary>
        /// Prüft ob der Bediener sich angemeldet haben will
        /// </summary>
        protected bool IsHookedBackClicked()
        {
            return this.Events[_eventKeyBackClicked] != null;
        }

        private void RaiseBackClicked(Object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyBackClicked] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Für den Eventhandler
        /// </summary>
        [Category("PELMETRAWizard")]
        public event PELMETRAWizardPageEventHandler FinishClicked
        {
            add
            {
                this.Events.AddHandler(_eventKeyFinishClicked, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyFinishClicked, value);
            }
        }

        /// <summary>
        /// Prüft ob der Bediener sich angemeldet haben will
        /// </summary>
        protected bool IsHookedFinishClicked()
        {
            return this.Events[_eventKeyFinishClicked] != null;
        }

        private void RaiseFinishClicked(Object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyFinishClicked] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Der Bediener hat auf diesem Form die Taste geklickt
        /// </summary>
        /// <param name="ySender">Aufrufer</param>
        /// <param name="yArgs">Parameter</param>
        protected virtual void OnFinishClicked(object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            // This raises the same FinishClicked handlers as RaiseFinishClicked, with the sender
            // passed in by the caller.
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyFinishClicked] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Für den Eventhandler
        /// </summary>
        [Category("PELMETRAWizard")]
        public event PELMETRAWizardPageEventHandler CancelClicked
        {
            add
            {
                this.Events.AddHandler(_eventKeyCancelClicked, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyCancelClicked, value);
            }
        }

        /// <summary>
        /// Prüft ob der Bediener sich angemeldet haben will
        /// </summary>
        protected bool IsHookedCancelClicked()
        {
            return this.Events[_eventKeyCancelClicked] != null;
        }

        private void RaiseCancelClicked(Object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyCancelClicked] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Der Bediener hat auf diesem Form die Taste geklickt
        /// </summary>
        /// <param name="ySender">Aufrufer</param>
        /// <param name="yArgs">Parameter</param>
        protected virtual void OnCancelClicked(object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            // This raises the same CancelClicked handlers as RaiseCancelClicked.
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyCancelClicked] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Für den Eventhandler
        /// </summary>
        [Category("PELMETRAWizard")]
        public event PELMETRAWizardPageEventHandler PageEnter
        {
            add
            {
                this.Events.AddHandler(_eventKeyPageEnter, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyPageEnter, value);
            }
        }

        /// <summary>
        /// Prüft ob der Bediener sich angemeldet haben will
        /// </summary>
        protected bool IsHookedPageEnter()
        {
            return this.Events[_eventKeyPageEnter] != null;
        }

        private void RaisePageEnter(Object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyPageEnter] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }

        /// <summary>
        /// Für den Eventhandler
        /// </summary>
        [Category("PELMETRAWizard")]
        public event PELMETRAWizardPageEventHandler PageLeave
        {
            add
            {
                this.Events.AddHandler(_eventKeyPageLeave, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyPageLeave, value);
            }
        }

        /// <summary>
        /// Prüft ob der Bediener sich angemeldet haben will
        /// </summary>
        protected bool IsHookedPageLeave()
        {
            return this.Events[_eventKeyPageLeave] != null;
        }

        private void RaisePageLeave(Object ySender, PELMETRAWizardPageEventArgs yArgs)
        {
            PELMETRAWizardPageEventHandler eH = Events[_eventKeyPageLeave] as PELMETRAWizardPageEventHandler;

            if (eH != null)
            {
                eH(ySender, yArgs);
            }
        }
        #endregion

        #region "Standardverarbeitung von Seitenwechsel"
        /// <summary>
        /// Wählt eine Seite anhand ihres Namen aus
        /// </summary>
        /// <param name="yName">Name der Seite</param>
        /// <param name="yValidate">Validierung der Seitendaten sofern ausführbar</param>
        public void PELMETRASelectPage(string yName, bool yValidate = true)
        {
            // The search does not stop at the first match. Every page with that name is selected
            // in turn, and an unknown name selects nothing.
            foreach (PELMETRAWizardPage ePanel in _pelmetraPagePanels)
            {
                if (ePanel.Name == yName)
                {
                    PELMETRASelectPage(ePanel, yValidate);
                }
            }
        }

        /// <summary>
        /// Wählt eine Seite anhand ihrer index aus
        /// </summary>
        /// <param name="yIndex">Index der Seite</param>
        /// <param name="yValidate">Validierung der Seitendaten sofern ausführbar</param>
        public void PELMETRASelectPage(int yIndex, bool yValidate = true)
        {
            // An index outside the page list is ignored without an error.
            if (yIndex >= 0 && yIndex < _pelmetraPagePanels.Count)
            {
                PELMETRAWizardPage ePanel = _pelmetraPagePanels[yIndex];
                PELMETRASelectPage(ePanel, yValidate);
            }
        }

        /// <summary>
        /// Wählt eine Seite anhand ihrer referenz
        /// </summary>
        /// <param name="yWizardPage">Referenz der Seite</param>
        /// <param name="yValidate">Validierung der Seitendaten sofern ausführbar</param>
        public void PELMETRASelectPage(PELMETRAWizardPage yWizardPage, bool yValidate = true)
        {
            // Invoke is synchronous. A worker thread that calls this waits until the page switch
            // has finished on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new SelectPageDelegate(PELMETRASelectPage), yWizardPage, yValidate);
                return;
            }

            // The direction is derived from the page indices. A lower target index means Previous,
            // and a higher one means Next. The same page, or no current page, leaves it Unknow.
            bool eIsSamePage = (PELMETRASelectedPage == yWizardPage);
            PELMETRAWizardDirection eWizardDirection = PELMETRAWizardDirection.Unknow;

            if (PELMETRASelectedPage != null)
            {
                // yWizardPage is dereferenced here while a page is already selected. This
                // comparison runs before the null check further below.
                if (yWizardPage.PageIndex < PELMETRASelectedPageIndex)
                {
                    eWizardDirection = PELMETRAWizardDirection.Previous;
                }
                else if (yWizardPage.PageIndex > PELMETRASelectedPageIndex)
                {
                    eWizardDirection = PELMETRAWizardDirection.Next;
                }

                // Validation and the Leave step run only when the page actually changes, yValidate
                // is true and UI events are enabled. Inside a _uiEvents.PushPopSection, such as
                // PELMETRAAddPage, the switch happens without validation.
                if (eIsSamePage == false && yValidate == true && _uiEvents.Enabled)
                {
                    bool eValidateResult;
                    PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(PELMETRASelectedPage, yWizardPage, eWizardDirection);

                    using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.ValidateBeforePageChange))
                    {
                        CheckErrorListener eListener = new CheckErrorListener();

                        eValidateResult = OnPELMETRAWizardPageValidateData(eArgs, eListener);

                        if (eValidateResult)
                        {
                            // A message left over from an earlier failed attempt is cleared only
                            // when validation succeeds.
                            PELMETRAClearMessage();
                            using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.Leave))
                            {
                                OnPELMETRAWizardPageLeave(eArgs);
                            }
                        }
                        else
                        {
                            // A failed validation keeps the current page. The error text comes
                            // from the listener, and nothing further runs: no Leave, no Enter, and
                            // no button update.
                            PELMETRASetErrorMessage(eListener.ToString());
                            return;
                        }
                    }
                }
            }

            if (yWizardPage != null)
            {
                PELMETRAWizardPage ePreviusPage = PELMETRASelectedPage;

                // The title comes from the page itself. Any text set through SetTitleText is
                // overwritten on every page change.
                lblTitle.Text = yWizardPage.Title;
                lblDescription.Text = yWizardPage.Description;

                InternSelectPage(yWizardPage);

                if (PELMETRASelectedPage != null)
                {
                    // Button states are copied from the new page's flags. Back and Next are then
                    // also limited by position in SetBackEnabled and SetNextEnabled.
                    SetBackEnabled(yWizardPage.BackEnabled);
                    SetBackVisible(yWizardPage.BackVisible);
                    SetNextEnabled(yWizardPage.NextEnabled);
                    SetNextVisible(yWizardPage.NextVisible);
                    SetFinishEnabled(yWizardPage.FinishEnabled);
                    SetFinishVisible(yWizardPage.FinishVisible);
                    SetCancelEnabled(yWizardPage.CancelEnabled);
                    SetCancelVisible(yWizardPage.CancelVisible);

                    // For Enter, Page is the newly selected page and FromOrToPage is the one left,
                    // which is null on first selection. For Leave, the two are the other way
                    // round.
                    PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(PELMETRASelectedPage, ePreviusPage, eWizardDirection);

                    using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.Enter))
                    {
                        OnPELMETRAWizardPageEnter(eArgs);

                        // AfterEnter runs inside the same Enter context, right after the Enter
                        // handlers.
                        OnPELMETRAWizardPageAfterEnter(eArgs);
                    }
                }
            }
        }

        private void InternSelectPage(PELMETRAWizardPage yWizardPage)
        {
            // The count increases on every call, including a reselection of the same page.
            yWizardPage.CountSelected = yWizardPage.CountSelected + 1;
            foreach (PELMETRAWizardPage ePanel in _pelmetraPagePanels)
            {
                if (ePanel != yWizardPage)
                {
                    // All other pages are hidden, so only the selected page is ever visible.
                    ePanel.Visible = false;
                }
            }
            yWizardPage.Visible = true;
            // Besides bringing the page into view, this moves it to child index 0. That is what
            // makes it the selected page for GetSelectedPage.
            yWizardPage.BringToFront();
            yWizardPage.Focus();
        }

        /// <summary>
        /// Wählt die Seite aus gemäß des in Next übergebenen Index
        /// </summary>
        /// <returns>Ob die Seite geändert wurde</returns>
        public bool PELMETRASelectNextPage()
        {
            bool eResult = false;
            if (PELMETRASelectedPage != null)
            {
                int ePageIndex, eNextPageIndex;
                //------------------------------------------------
                ePageIndex = PELMETRASelectedPageIndex;

                // -1 means there is no reachable page. Next then does nothing and returns false.
                eNextPageIndex = FindNextAvaliablePage(ePageIndex);
                if (eNextPageIndex >= 0)
                {
                    PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(PELMETRASelectedPage, _pelmetraPagePanels[eNextPageIndex], PELMETRAWizardDirection.Next);

                    using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.NextClicked))
                    {
                        // Handlers can set Cancel to veto the move. Even when Next is accepted,
                        // the switch can still fail validation inside PELMETRASelectPage, yet
                        // eResult is already true at that point.
                        OnPELMETRAWizardNextClicked(eArgs);
                        if (eArgs.Cancel == false)
                        {
                            PELMETRASelectPage(eNextPageIndex, true);
                            eResult = true;
                        }
                    }
                }
            }
            return eResult;
        }

        /// <summary>
        /// Wählt die Seite aus gemäß des in Next übergebenen Index
        /// </summary>
        /// <returns>Ob die Seite geändert wurde</returns>
        public bool PELMETRASelectPreviousPage()
        {
            bool eResult = false;
            if (PELMETRASelectedPage != null)
            {
                int ePageIndex, eNextPageIndex;
                //------------------------------------------------
                ePageIndex = PELMETRASelectedPageIndex;

                eNextPageIndex = FindPreviousAvaliablePage(ePageIndex);
                if (eNextPageIndex >= 0)
                {
                    PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(PELMETRASelectedPage, _pelmetraPagePanels[eNextPageIndex], PELMETRAWizardDirection.Previous);

                    using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.BackClicked))
                    {
                        // The same veto rule applies as for Next. The Previous switch also runs
                        // validation of the current page.
                        OnPELMETRAWizardBackClicked(eArgs);
                        if (eArgs.Cancel == false)
                        {
                            PELMETRASelectPage(eNextPageIndex, true);
                            eResult = true;
                        }
                    }
                }
            }
            return eResult;
        }

        /// <summary>
        /// Führt die Finalisierung aus
        /// </summary>
        /// <returns>Ob erfolgreich beendet wurde</returns>
        public bool PELMETRAFinishOperation()
        {
            bool eResult = false;
            // Finish needs a selected page that is both Available and FinishAvailable. Otherwise
            // nothing is raised and false is returned.
            if (PELMETRASelectedPage != null && PELMETRASelectedPage.Available && PELMETRASelectedPage.FinishAvailable)
            {
                PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(PELMETRASelectedPage);

                using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.FinishClicked))
                {
                    OnPELMETRAWizardFinishClicked(eArgs);
                    if (eArgs.Cancel == false)
                    {
                        // DialogResult is set only for a modal dialog. A modeless wizard just
                        // closes.
                        if (Modal)
                        {
                            DialogResult = DialogResult.OK;
                        }

                        // OnFormClosing can still keep the form open while an async operation is
                        // running, even though true is returned here.
                        Close();
                        eResult = true;
                    }
                }
            }
            return eResult;
        }

        /// <summary>
        /// Für den abbruch beim betätigen von Cancel
        /// </summary>
        /// <returns>Ob abgebrochen wurde</returns>
        public bool PELMETRACancelOperation()
        {
            bool eResult = false;
            if (PELMETRASelectedPage != null && PELMETRASelectedPage.Available && PELMETRASelectedPage.CancelAvailable)
            {
                PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(PELMETRASelectedPage);

                using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.CancelClicked))
                {
                    OnPELMETRAWizardCancelClicked(eArgs);
                    if (eArgs.Cancel == false)
                    {
                        if (Modal)
                        {
                            // Cancel sets DialogResult.Cancel only for a modal dialog.
                            DialogResult = DialogResult.Cancel;
                        }

                        Close();
                        eResult = true;
                    }
                }
            }
            return eResult;
        }

        /// <summary>
        /// Zeigt eine Statusmeldung an
        /// </summary>
        /// <param name="yMessages">Nachricht</param>
        public void PELMETRASetStatusMessage(string yMessages)
        {
            // Invoke blocks the calling thread until the label has been updated.
            if (this.InvokeRequired)
            {
                Invoke(new StringTellerDelegate(PELMETRASetStatusMessage), yMessages);
                return;
            }

            // Status messages take the parent's colors with no border. Error messages use the
            // maroon-on-yellow frame from the designer.
            lblError.NormalColor = PELMETRAColorPair.FromControl(lblError.Parent);
            lblError.Borders = PELMETRABorderStyle.None;
            lblError.Text = yMessages;
            lblError.Visible = true;
            toolTip.SetToolTipHeaderAndText(lblError, "Nachricht:", yMessages);
        }

        /// <summary>
        /// Zeigt eine Fehlermeldung an
        /// </summary>
        /// <param name="yMessages">Fehler</param>
        public void PELMETRASetErrorMessage(string yMessages)
        {
            if (this.InvokeRequired)
            {
                Invoke(new StringTellerDelegate(PELMETRASetErrorMessage), yMessages);
                return;
            }

            lblError.NormalColor = new PELMETRAColorPair(Color.Maroon, Color.LemonChiffon);
            lblError.Borders = PELMETRABorderStyle.All;
            lblError.Text = yMessages;
            lblError.Visible = true;
            toolTip.SetToolTipHeaderAndText(lblError, "Fehler:", yMessages);
        }

        /// <summary>
        /// Löscht die Fehlermeldung
        /// </summary>
        public void PELMETRAClearMessage()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAClearMessage));
                return;
            }

            lblError.Text = "";
            lblError.Visible = false;
            toolTip.ClearToolTip(lblError);
        }

        /// <summary>
        /// aus der TabPage ausgelagert
        /// </summary>
        public void PELMETRAShowMarquee()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAShowMarquee));
                return;
            }

            // The two numbers are passed to the progress bar's marquee as they stand.
            pgbProgress.PELMETRAShowMarquee(40, 5);
            panelProgress.Visible = true;
        }

        /// <summary>
        /// aus der TabPage ausgelagert
        /// </summary>
        public void PELMETRAHideProgress()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAHideProgress));
                return;
            }

            pgbProgress.PELMETRAEndProgress();
            panelProgress.Visible = false;
        }
        #endregion

        #region "Standardverarbeitung von Daten"
        /// <summary>
        /// Validiert die Seitendaten
        /// </summary>
        public void PELMETRAValidateData()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAValidateData));
                return;
            }

            PELMETRAValidateData(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ForcedNotification, ""));
        }

        /// <summary>
        /// Validiert die Seitendaten
        /// </summary>
        /// <param name="e">Übergabewerte</param>
        public void PELMETRAValidateData(PELMETRANotificationEventArgs e)
        {
            if (this.InvokeRequired)
            {
                Invoke(new PELMETRANotificationEventDelegate(PELMETRAValidateData), e);
                return;
            }

            if (GetSelectedPage() != null)
            {
                PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(GetSelectedPage());

                using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.ValidateData))
                {
                    CheckErrorListener eListener = new CheckErrorListener();
                    //-----------------------------------------------
                    if (eArgs.Page != null && UseAutoValidation)
                    {
                        // With auto validation, the Back button is hidden on the first page and
                        // shown on all others, before the page data is checked.
                        eArgs.Page.BackVisible = (eArgs.Page.PageIndex > 0);
                    }

                    //-----------------------------------------------
                    if (OnPELMETRAWizardPageValidateData(eArgs, eListener) == true)
                    {
                        if (eArgs.Page != null && UseAutoValidation)
                        {
                            // Next and Finish are re-enabled on success, mirroring the failure
                            // branch that switches both off.
                            eArgs.Page.NextEnabled = true;
                            eArgs.Page.FinishEnabled = true;
                        }

                        PELMETRAClearMessage();
                    }
                    else
                    {
                        if (eArgs.Page != null && UseAutoValidation)
                        {
                            eArgs.Page.NextEnabled = false;
                            eArgs.Page.FinishEnabled = false;
                        }

                        // The listener text becomes the error line. On success, any earlier
                        // message is cleared.
                        PELMETRASetErrorMessage(eListener.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Prüft die Daten der Seite
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        /// <param name="yListener">übergabeobjekt</param>
        /// <returns>Ob die Daten gültig sind</returns>
        protected virtual bool OnPELMETRAWizardPageValidateData(PELMETRAWizardPageEventArgs e, CheckErrorListener yListener)
        {
            // Without an override, the data is valid exactly when nothing has been reported to the
            // listener.
            return (yListener.LastError == null);
        }
        #endregion

        #region "Seitenverwaltung"

        /// <summary>
        /// Für Form ohne Initialisierungsroutinen
        /// </summary>
        /// <param name="yName">Name der Seite</param>
        /// <param name="yTitle">Anzeigetitel der Seite</param>
        /// <param name="yDescription">Anzeigebeschreibung der Seite</param>
        /// <param name="ySelected">Ob diese Seite angezeigt werden soll</param>
        public PELMETRAWizardPage PELMETRAAddPage(string yName, string yTitle, string yDescription, bool ySelected)
        {
            return PELMETRAAddPage(yName, yTitle, yDescription, ySelected, true);
        }

        /// <summary>
        /// Für Form ohne Initialisierungsroutinen
        /// </summary>
        /// <param name="yName">Name der Seite</param>
        /// <param name="yTitle">Anzeigetitel der Seite</param>
        /// <param name="yDescription">Anzeigebeschreibung der Seite</param>
        /// <param name="ySelected">Ob diese Seite angezeigt werden soll</param>
        /// <param name="yAvailable">Ob diese Seite verwendet werden darf</param>
        public PELMETRAWizardPage PELMETRAAddPage(string yName, string yTitle, string yDescription, bool ySelected, bool yAvailable)
        {
            return PELMETRAAddPage(yName, yTitle, yDescription, ySelected, yAvailable, null);
        }
        /// <summary>
        /// Für Form ohne Initialisierungsroutinen
        /// </summary>
        /// <param name="yName">Name der Seite</param>
        /// <param name="yTitle">Anzeigetitel der Seite</param>
        /// <param name="yDescription">Anzeigebeschreibung der Seite</param>
        /// <param name="ySelected">Ob diese Seite angezeigt werden soll</param>
        /// <param name="yAvailable">Ob diese Seite verwendet werden darf</param>
        /// <param name="yControl">Füllelement für diese Seite</param>
        public PELMETRAWizardPage PELMETRAAddPage(string yName, string yTitle, string yDescription, bool ySelected, bool yAvailable, Control yControl)
        {
            // Pages added here go through the same selection path as the converted tab pages.
            PELMETRAWizardPage ePanel = new PELMETRAWizardPage();
            //---------------------------------------
            ePanel.Name = yName;
            ePanel.Title = yTitle;
            ePanel.Description = yDescription;
            ePanel.Dock = DockStyle.Fill;
            ePanel.BackColor = Color.White;
            //-------------------------------------
            panelPages.Controls.Add(ePanel);
            if (yControl != null)
            {
                ePanel.Controls.Add(yControl);
            }
            _pelmetraPagePanels.Add(ePanel);
            //---------------------------------------
            using (_uiEvents.PushPopSection())
            {
                // The non-short-circuit & evaluates both flags. A page is selected only when it is
                // both selected and available. Otherwise, the first page in the list is selected
                // again.
                if (ySelected == true & yAvailable == true)
                {
                    PELMETRASelectPage(ePanel, true);
                }
                else
                {
                    PELMETRASelectPage(_pelmetraPagePanels[0], true);
                }
            }
            //---------------------------------------
            return ePanel;
        }

        /// <summary>
        /// Liefert die akutell sichtbare Seite
        /// </summary>
        /// <returns>Aktuell aktieve Page</returns>
        private PELMETRAWizardPage GetSelectedPage()
        {
            if (this.InvokeRequired)
            {
                // From another thread, the lookup runs on the UI thread and the caller waits for
                // the result.
                return (PELMETRAWizardPage)this.Invoke(new GetSelectedPageDelegate(GetSelectedPage));
            }
            //-----------------------------------
            foreach (PELMETRAWizardPage ePanel in _pelmetraPagePanels)
            {
                // A page counts as selected when it sits at child index 0 of panelPages.
                // BringToFront in InternSelectPage is what moves a page there. Before any page is
                // brought to front, the first page added holds index 0, so it reports as selected.
                if (panelPages.Controls.GetChildIndex(ePanel) == 0)
                {
                    return ePanel;
                }
            }
            return null;
        }

        /// <summary>
        /// Name der sichtbaren Seite
        /// </summary>
        /// <returns>Aktuell aktieve Pagename</returns>
        private string GetSelectedPageName()
        {
            if (this.InvokeRequired)
            {
                return (string)this.Invoke(new StringGetterDelegate(GetSelectedPageName));
            }
            //-----------------------------------
            foreach (PELMETRAWizardPage ePanel in _pelmetraPagePanels)
            {
                if (panelPages.Controls.GetChildIndex(ePanel) == 0)
                {
                    return ePanel.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Gibt die Index der sichtbaren Seite zurück
        /// </summary>
        /// <returns>aktuelle sichtbare seite</returns>
        private int GetSelectedPageIndex()
        {

            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new IntGetterDelegate(GetSelectedPageIndex));
            }
            //-----------------------------------
            for (int eindex = 0; eindex < _pelmetraPagePanels.Count; eindex++)
            {
                PELMETRAWizardPage ePanel = _pelmetraPagePanels[eindex];
                if (panelPages.Controls.GetChildIndex(ePanel) == 0)
                {
                    return eindex;
                }
            }
            // Returns -1 when no page is at child index 0, which is only the case when panelPages
            // has no pages.
            return -1;
        }

        /// <summary>
        /// Gibt den Index der eingegebenen Seite zurück
        /// </summary>
        /// <param name="yWizardPage">Seite</param>
        /// <returns>aktuelle sichtbare seite</returns> 
        private int GetPageIndex(PELMETRAWizardPage yWizardPage)
        {

            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new GetPageIndexDelegate(GetPageIndex), yWizardPage);
            }
            //-----------------------------------
            for (int eindex = 0; eindex < _pelmetraPagePanels.Count; eindex++)
            {
                if (_pelmetraPagePanels[eindex] == yWizardPage)
                {
                    return eindex;
                }
            }
            // Returns -1 for a page that is not in the list, including null.
            return -1;
        }

        private int FindNextAvaliablePage(int yStartIndex)
        {
            // The search runs only when the start index is valid and the current page allows
            // moving forward. Pages that are not Available are skipped.
            if (yStartIndex >= 0 && yStartIndex < _pelmetraPagePanels.Count && _pelmetraPagePanels[yStartIndex].NextAvailable == true)
            {
                for (int eindex = yStartIndex + 1; eindex < _pelmetraPagePanels.Count; eindex++)
                {
                    if (_pelmetraPagePanels[eindex].Available == true)
                    {
                        return eindex;
                    }
                }
                // With WrapAround, the search continues from the first page up to the start page.
                // For example, with 4 pages, start 2 and page 3 unavailable, the result is 0. The
                // start page itself is never returned.
                if (_pageNavigation == PELMETRAPageNavigation.WrapAround)
                {
                    for (int eindex = 0; eindex < yStartIndex; eindex++)
                    {
                        if (_pelmetraPagePanels[eindex].Available == true)
                        {
                            return eindex;
                        }
                    }
                }
            }
            return -1;
        }

        private int FindPreviousAvaliablePage(int yStartIndex)
        {
            // This mirrors FindNextAvaliablePage. It requires BackAvailable on the current page
            // and walks toward index 0.
            if (yStartIndex >= 0 && yStartIndex < _pelmetraPagePanels.Count && _pelmetraPagePanels[yStartIndex].BackAvailable == true)
            {
                for (int eindex = yStartIndex - 1; eindex >= 0; eindex--)
                {
                    if (_pelmetraPagePanels[eindex].Available == true)
                    {
                        return eindex;
                    }
                }
                if (_pageNavigation == PELMETRAPageNavigation.WrapAround)
                {
                    // With WrapAround, the search continues from the last page down to just above
                    // the start page. For example, with 4 pages, start 0 and page 3 available, the
                    // result is 3.
                    for (int eindex = _pelmetraPagePanels.Count - 1; eindex > yStartIndex; eindex--)
                    {
                        if (_pelmetraPagePanels[eindex].Available == true)
                        {
                            return eindex;
                        }
                    }
                }
            }
            return -1;
        }
        #endregion

        #region "Kindklassenkommunikation"
        /// <summary>
        /// Setzt den Titel neu
        /// </summary>
        /// <param name="yTitleText">neuer Titel</param>
        internal void SetTitleText(string yTitleText)
        {
            _titleText = yTitleText;
            XRefreshTitelLabels();

        }

        /// <summary>
        /// Setzt die Titelbeschreibung neu
        /// </summary>
        /// <param name="yTitelDescription">neue Beschreibung</param>
        internal void SetTitelDescription(string yTitelDescription)
        {
            _titleDescription = yTitelDescription;
            XRefreshTitelLabels();
        }

        /// <summary>
        /// Aktualisiert die Titelzeile anhand des gesicherten Wertes
        /// </summary>
        protected void XRefreshTitelLabels()
        {
            // InvokeOnlyIfRequired returns true when it has marshalled the call to the UI thread.
            // The rest then runs only on the UI thread.
            if (this.InvokeOnlyIfRequired(() => { XRefreshTitelLabels(); }))
            {
                return;
            }
            //-----------------------------------
            lblTitle.Text = _titleText;
            lblDescription.Text = _titleDescription;
        }

        /// <summary>
        /// Setzt den backbutton enabled abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yEnabled">aktivieren?</param>
        private void SetBackEnabled(bool yEnabled)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetBackEnabled), yEnabled);
                return;
            }

            bool eEnabled = yEnabled;
            int ePageIndex = PELMETRASelectedPageIndex;
            //----------------------------------
            if (ePageIndex < 0)
            {
                eEnabled = false;
            }
            else
            {
                switch (_pageNavigation)
                {
                    case PELMETRAPageNavigation.Standard:
                        // Standard navigation disables Back on the first page. WrapAround leaves
                        // the requested value as it is.
                        eEnabled &= (ePageIndex > 0);
                        break;
                }
            }
            //------------------------
            btnBack.Enabled = eEnabled;
        }

        /// <summary>
        /// Setzt den nextbutton enabled abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yEnabled">aktivieren?</param>
        private void SetNextEnabled(bool yEnabled)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetNextEnabled), yEnabled);
                return;
            }

            bool eEnabled = yEnabled;
            int ePageIndex = PELMETRASelectedPageIndex;
            //----------------------------------
            if (ePageIndex < 0)
            {
                eEnabled = false;
            }
            else
            {
                switch (_pageNavigation)
                {
                    case PELMETRAPageNavigation.Standard:
                        // Standard navigation disables Next on the last page. With 3 pages that is
                        // index 2, since 2 < 2 is false.
                        eEnabled &= (ePageIndex < (_pelmetraPagePanels.Count - 1));
                        break;
                }
            }
            //------------------------
            btnNext.Enabled = eEnabled;
        }

        /// <summary>
        /// Setzt den finishbutton enabled abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yEnabled">aktivieren?</param>
        private void SetFinishEnabled(bool yEnabled)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetFinishEnabled), yEnabled);
                return;
            }
            // Finish and Cancel take the requested value unchanged, with no check on the page
            // position.
            btnFinish.Enabled = yEnabled;
        }

        /// <summary>
        /// Setzt den cancelbutton enabled abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yEnabled">aktivieren?</param>
        private void SetCancelEnabled(bool yEnabled)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetCancelEnabled), yEnabled);
                return;
            }
            btnCancel.Enabled = yEnabled;
        }

        /// <summary>
        /// Setzt den backbutton sichtbar abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yVisible">aktivieren?</param>
        private void SetBackVisible(bool yVisible)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetBackVisible), yVisible);
                return;
            }
            btnBack.Visible = yVisible;
        }

        /// <summary>
        /// Setzt den nextbutton sichtbar abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yVisible">aktivieren?</param>
        private void SetNextVisible(bool yVisible)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetNextVisible), yVisible);
                return;
            }
            btnNext.Visible = yVisible;

        }

        /// <summary>
        /// Setzt den finishbutton sichtbar abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yVisible">aktivieren?</param>
        private void SetFinishVisible(bool yVisible)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetFinishVisible), yVisible);
                return;
            }
            btnFinish.Visible = yVisible;
        }

        /// <summary>
        /// Setzt den cancelbutton sichtbar abhängig von der aktuellen Page
        /// </summary>
        /// <param name="yVisible">aktivieren?</param>
        private void SetCancelVisible(bool yVisible)
        {
            if (this.InvokeRequired)
            {
                Invoke(new BoolTellerDelegate(SetCancelVisible), yVisible);
                return;
            }
            btnCancel.Visible = yVisible;
        }

        /// <summary>
        /// Liefert das Füllelement für den Erweiterungsbereich
        /// </summary>
        private Control GetActivePageControl()
        {
            if (panelPages.Controls.Count > 0)
            {
                // This follows the same rule as GetSelectedPage: child index 0 of panelPages is
                // taken as the active page. It returns null only when panelPages has no children.
                return panelPages.Controls[0];
            }
            return null;
        }
        #endregion

        #region "Ereignisse"

        /// <summary>
        /// Event-Prozedur für die ToolTips
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            OnPELMETRAWizardToolTipPopup(e);
        }

        /// <summary>
        /// Event-Prozedur für den Zurueckbutton
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        void btnBack_Click(object sender, EventArgs e)
        {
            // Every navigation button first raises a preview that can set Cancel. That veto comes
            // before the page's own NextClicked/BackClicked veto.
            PELMETRAWizardOperationEventArgs eArgs = new PELMETRAWizardOperationEventArgs(PELMETRAWizardOperationEventType.PreviewBackButtonClick, sender, GetActivePageControl());

            OnPELMETRAPreviewNavigationButtonClick(eArgs);
            if (!eArgs.Cancel)
            {
                PELMETRASelectPreviousPage();
            }
        }

        /// <summary>
        /// Event-Prozedur für den Vorwartsbutton
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        void btnNext_Click(object sender, EventArgs e)
        {
            PELMETRAWizardOperationEventArgs eArgs = new PELMETRAWizardOperationEventArgs(PELMETRAWizardOperationEventType.PreviewNextButtonClick, sender, GetActivePageControl());
            OnPELMETRAPreviewNavigationButtonClick(eArgs);
            if (!eArgs.Cancel)
            {
                PELMETRASelectNextPage();
            }
        }

        /// <summary>
        /// Event-Prozedur für den Beendenbutton
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        void btnFinish_Click(object sender, EventArgs e)
        {
            PELMETRAWizardOperationEventArgs eArgs = new PELMETRAWizardOperationEventArgs(PELMETRAWizardOperationEventType.PreviewFinishButtonClick, sender, GetActivePageControl());
            // A vetoed preview skips PELMETRAFinishOperation entirely, so no FinishClicked is
            // raised.
            OnPELMETRAPreviewNavigationButtonClick(eArgs);
            if (!eArgs.Cancel)
            {
                PELMETRAFinishOperation();
            }
        }

        /// <summary>
        /// Event-Prozedur für den Abbrechenbutton
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        void btnCancel_Click(object sender, EventArgs e)
        {
            PELMETRAWizardOperationEventArgs eArgs = new PELMETRAWizardOperationEventArgs(PELMETRAWizardOperationEventType.PreviewCancelButtonClick, sender, GetActivePageControl());
            OnPELMETRAPreviewNavigationButtonClick(eArgs);
            if (!eArgs.Cancel)
            {
                PELMETRACancelOperation();
            }
        }

        /// <summary>
        /// Event-Prozedur für die Pagebeschreibung
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        private void lblDescription_Click(object sender, EventArgs e)
        {
            OnPELMETRAWizardDescriptionClick(e);
        }

        /// <summary>
        /// Event-Prozedur für den Pagetitel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        private void lblTitle_Click(object sender, EventArgs e)
        {
            OnPELMETRAWizardTitelClick(e);
        }

        /// <summary>
        /// Event-Prozedur für die Fehlerzeile
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        private void lblError_Click(object sender, EventArgs e)
        {
            OnPELMETRAWizardErrorClick(e);
        }

        /// <summary>
        /// Event-Prozedur für das Headerlabel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        private void lblHeader_Click(object sender, EventArgs e)
        {
            OnPELMETRAWizardIconClick(e);
        }

        /// <summary>
        /// Event-Prozedur für das Paintevent um den GradientSeparator des Headers auszugeben
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        private void panelTop_Paint(object sender, PaintEventArgs e)
        {
            // The separator is drawn only when the whole panel is repainted. A partial repaint of
            // a small clip area skips it. It is also skipped when no gradient has been applied
            // yet. The strip is 4 pixels high and sits at the bottom edge. For a panel 56 pixels
            // high, it covers rows 52 to 55.
            if (e.ClipRectangle == panelTop.Bounds && gradientHeaderSeparator.Direction != PELMETRAGradientDirection.Empty)
            {
                PELMETRAGraphics.FillGradient(e.Graphics, gradientHeaderSeparator, new Rectangle(0, e.ClipRectangle.Bottom - 4, e.ClipRectangle.Width, 4));
            }
        }

        /// <summary>
        /// Labelstrip Klickevent
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">parameter</param>
        void lsOptions_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
        {
            OnPELMETRAWizardLabelStripOptionsClicked(e);
        }
        #endregion

        #region "Überschreibbare Ereignisse"
        /// <summary>
        /// Liefert den Index der Startseite
        /// </summary>
        /// <returns>Index der Startseite</returns>
        protected virtual int OnPELMETRAWizardWakeUpPageIndex()
        {
            // The first page is the default start page. An override can return any index, and one
            // out of range leaves no page selected at startup.
            return 0;
        }

        /// <summary>
        /// Vor der Verarbeitung eines Navigationsbuttons
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAPreviewNavigationButtonClick(PELMETRAWizardOperationEventArgs e)
        {
        }

        /// <summary>
        /// Nach der Umwandlung der TabPages in Seiten
        /// </summary>
        protected virtual void OnPELMETRAAfterConvertTabPagesToWizardPages()
        {
        }

        /// <summary>
        /// Vor dem Anlegen der Seiten
        /// </summary>
        protected virtual void OnPELMETRABeforeCreateAndAddWizardPages()
        {
        }

        /// <summary>
        /// Nach dem Anlegen einer Seite
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAAfterCreateWizardPage(PELMETRAWizardPageEventArgs e)
        {
        }

        /// <summary>
        /// Nach dem Anlegen aller Seiten
        /// </summary>
        protected virtual void OnPELMETRAAfterCreateAndAddWizardPages()
        {
        }

        /// <summary>
        /// Weiter wurde ausgelöst
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardNextClicked(PELMETRAWizardPageEventArgs e)
        {
            // An override that does not call the base suppresses the public NextClicked event.
            RaiseNextClicked(this, e);
        }

        /// <summary>
        /// Zurück wurde ausgelöst
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardBackClicked(PELMETRAWizardPageEventArgs e)
        {
            RaiseBackClicked(this, e);
        }

        /// <summary>
        /// Eine Seite wird betreten
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardPageEnter(PELMETRAWizardPageEventArgs e)
        {
            RaisePageEnter(this, e);
        }

        /// <summary>
        /// Eine Seite wurde betreten
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardPageAfterEnter(PELMETRAWizardPageEventArgs e)
        {
        }

        /// <summary>
        /// Eine Seite wird verlassen
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardPageLeave(PELMETRAWizardPageEventArgs e)
        {
            // Leave handlers run only after the current page has passed validation.
            RaisePageLeave(this, e);
        }

        /// <summary>
        /// Fertigstellen wurde ausgelöst
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardFinishClicked(PELMETRAWizardPageEventArgs e)
        {
            RaiseFinishClicked(this, e);
        }

        /// <summary>
        /// Abbrechen wurde ausgelöst
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardCancelClicked(PELMETRAWizardPageEventArgs e)
        {
            RaiseCancelClicked(this, e);
        }

        /// <summary>
        /// Klick auf den Titel
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardTitelClick(EventArgs e)
        {
        }

        /// <summary>
        /// Klick auf die Beschreibung
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardDescriptionClick(EventArgs e)
        {
        }

        /// <summary>
        /// Klick auf die Fehlerzeile
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardErrorClick(EventArgs e)
        {
        }

        /// <summary>
        /// Klick auf das Icon
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardIconClick(EventArgs e)
        {
        }

        /// <summary>
        /// Anzeige eines ToolTips
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardToolTipPopup(PopupEventArgs e)
        {
        }

        /// <summary>
        /// Klick im Labelstrip der Optionen
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected virtual void OnPELMETRAWizardLabelStripOptionsClicked(PELMETRALabelStripEventArgs e)
        {
        }
        #endregion

        #region "Einstellungen"
        /// <summary>
        /// Art der Navigation zwischen den Seiten
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAPageNavigation.Standard), Category("PELMETRAWizard")]
        public PELMETRAPageNavigation PageNavigation
        {
            get
            {
                return _pageNavigation;
            }
            set
            {
                _pageNavigation = value;
            }
        }

        /// <summary>
        /// Text in der Titelzeile beim starten
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("Initialisierung..."), Category("PELMETRAWizard")]
        public string StartupTitleText
        {
            get
            {
                return _startupTitleText;
            }
            set
            {
                _startupTitleText = value;
            }
        }

        /// <summary>
        /// Text in der Beschreibungszeile beim starten
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("Daten werden gelesen..."), Category("PELMETRAWizard")]
        public string StartupDescriptionText
        {
            get
            {
                return _startupTitleDescription;
            }
            set
            {
                _startupTitleDescription = value;
            }
        }

        /// <summary>
        /// Schalter zum Festlegen der automatischen Validierung
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true), Category("PELMETRAWizard")]
        [Description("Soll das Ergebnis von PELMETRAValidate für Next & Fertigstellen verwendet werden")]
        public bool UseAutoValidation
        {
            get
            {
                return _useAutoValidation;
            }
            set
            {
                _useAutoValidation = value;
            }
        }

        /// <summary>
        /// Schalter für Escape trap
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false), Category("PELMETRAWizard")]
        public bool TrapEscape
        {
            get
            {
                return _trapEscape;
            }
            set
            {
                _trapEscape = value;
            }
        }
        #endregion

        #region "Formevents"
        /// <summary>
        /// Label strip für die Optionen
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStrip LABELSTRIP_OPTIONS
        {
            get
            {
                return lsOptions;
            }
        }

        /// <summary>
        /// liefert den vergebenen Titeltext
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TitleText
        {
            get
            {
                return _titleText;
            }
        }

        /// <summary>
        /// liefert den vergebenen Titlebeschreibungtext
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TitleDescription
        {
            get
            {
                return _titleDescription;
            }
        }

        /// <summary>
        /// Liefert die Struktur um den Titel temporär zu ändern.
        /// </summary>
        /// <returns>Struktur um den Titel zu ändern</returns>
        /// <remarks>
        /// using (PELMETRAFormWizardBase.PELMETRAWizardTitleTextStack evTitle = PELMETRAFormWizardBase.TitleTextPopSection())
        /// {
        ///    PELMETRASelectPage("Nummer", false);
        /// }
        /// </remarks>
        public PELMETRAWizardTitleTextStack TitleTextPopSection()
        {
            // The returned object restores the title when disposed. See the remarks for
            // using-block use.
            return new PELMETRAWizardTitleTextStack(this);
        }

        /// <summary>
        /// Aktualisiert den Titeltext mit/ohne sichern
        /// </summary>
        /// <param name="yTitle">Text</param>
        /// <param name="yDescription">Beschreibung</param>
        public void PELMETRAPushTitleText(string yTitle, string yDescription)
        {
            // Only one level is saved. A second push before a pop overwrites the saved title.
            _lastTitleText = lblTitle.Text;
            _lastTitleDescription = lblDescription.Text;
            lblTitle.Text = yTitle;
            lblDescription.Text = yDescription;
        }

        /// <summary>
        /// Stellt den letzten Titeltext wieder her
        /// </summary>
        public void PELMETRAPopTitleText()
        {
            // This restores whatever the last push saved. Without a prior push, that is the empty
            // strings the fields start with.
            lblTitle.Text = _lastTitleText;
            lblDescription.Text = _lastTitleDescription;
        }

        /// <summary>
        /// Blockt das Navigationspanel vollständig
        /// </summary>
        public void PELMETRALockNavigationPanel()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRALockNavigationPanel));
                return;
            }
            // Disabling panelBottom disables every control in it: all four buttons, the error
            // line, the progress panel and the options strip.
            panelBottom.Enabled = false;
        }

        /// <summary>
        /// Entblockt das Navigationspanel und macht es wieder verfügbar
        /// </summary>
        public void PELMETRAUnLockNavigationPanel()
        {
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAUnLockNavigationPanel));
                return;
            }
            panelBottom.Enabled = true;
        }
        #endregion

        #region "IE2KGUILayoutSetAwareForm"

        /// <summary>
        /// Referenz ob das GUILayout verwendet werden soll
        /// </summary>
        [Category("E2KGUILayout"), Description("Soll das GUILayout verwenden!")]
        [DefaultValue(typeof(bool), "True"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool E2KGUILayoutSetEnabled
        {
            get
            {
                return _GUILayoutSetEnabled;
            }
            set
            {
                // Only switching it on applies the layout. Switching it off keeps the layout
                // already applied.
                _GUILayoutSetEnabled = value;
                if (value == true)
                {
                    PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutEnabledChanged);
                }
            }
        }

        /// <summary>
        /// Formuliert den Ereignishandler für die Belegung der GUILayout
        /// </summary>
        /// <param name="yRefreshType">Quelle für die Verarbeitung</param>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (E2KGUILayoutSetEnabled == true)
            {
                OnPELMETRAApplyGUILayoutSet(yRefreshType);
            }
        }

        /// <summary>
        /// Standardverarbeitung der GUILayout für den Wizard
        /// </summary>
        /// <param name="yRefreshType">Quelle für die Verarbeitung</param>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (this.InvokeRequired)
            {
                // The layout is always applied on the UI thread, because it changes control
                // properties.
                Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), yRefreshType);
                return;
            }
            //------------------------------------
            E2KGUILayoutSet.PELMETRAWizardLayoutSet evSet = E2KGUILayout.CurrentSet.Wizards;
           
            //-------------------------------
            if (panelTop != null)
            {
                // Either panel can still be null when this runs from the constructor. The footer
                // exists only after InitializeWizardComponents.
                panelTop.SetUserDefinedGradient(evSet.HeaderPanel);
            }
            if (panelBottom != null)
            {
                evSet.FooterPanel.ApplyToControl(panelBottom);
            }
            // The gradient is cloned, so later changes to the shared layout set do not alter this
            // form's separator.
            gradientHeaderSeparator = evSet.HeaderSeparator.Clone();
        }

        /// <summary>
        /// Wir umschließen die Push Pop Logik mit einer Struktur
        /// </summary>
        /// <returns>Struktur für den using Block</returns>
        /// <remarks>
        ///ein krückstock um bei Verwendung im using Block nicht ständig den richtigen block merken zu müssen
        /// </remarks>
        public PELMETRAWizardLockNavigationStack GetNavigationLockPushPopSection()
        {
            // Disposing the returned object ends the lock section. It belongs in a using block.
            return new PELMETRAWizardLockNavigationStack(this);
        }
        #endregion

        #region "Eigene Funktionsteile"
        public PELMETRAFormWizardBase()
        {
            InitializeComponent();

            // In design mode none of the runtime wiring happens. Tooltips, painting, the timer,
            // the notifier and the layout stay unhooked.
            if (CALNETECRunMode.Active)
            {
                //-------------------------------------
                toolTip.NativeToolTip.AutoPopDelay = 10000;
                toolTip.NativeToolTip.InitialDelay = 500;
                toolTip.NativeToolTip.ReshowDelay = 100;
                toolTip.NativeToolTip.ShowAlways = true;
                toolTip.NativeToolTip.Popup += new PopupEventHandler(toolTip_Popup);
                //-------------------------------------
                panelTop.Paint += new PaintEventHandler(panelTop_Paint);
                lblHeader.Click += new EventHandler(lblHeader_Click);
                //-----------------------------------
                timerProgress.Tick += new EventHandler(timerProgress_Tick);
                //---------------------------------------------
                cmEventNotifier.SetParentForDebug(this, OnPELMETRAEventNotificationStartType());
                cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
                PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
            }
        }

        /// <summary>
        /// Startpunkt dieses Formulars
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Activates the notifier at this point only when its start mode is set to manual,
            // going by the method name.
            cmEventNotifier.PELMETRASetActiveIfNotificationStartUpWasManually();
        }

        /// <summary>
        /// Beim Schliessen eine laufende asynchrone Operation abbrechen
        /// </summary>
        /// <param name="e">Werte</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // A close request during an async operation only cancels the operation and keeps the
            // form open. Running is cleared right away, so the next close request goes through.
            if (STATE.Running == true)
            {
                STATE.Cancel = true;
                OnPELMETRACancelAsyncThread("ONFORMCLOSING");
                STATE.Running = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Für Form ohne Initialisierungsroutinen
        /// </summary>
        /// <param name="e">übergabeobjekt</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (CALNETECRunMode.Active)
            {
                OnPELMETRAInitializeAndRebuildWizardComponents();
            }
        }

        /// <summary>
        /// Disposeverhalten
        /// </summary>
        /// <param name="disposing">disposeflag</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            //---------------------------------------
            if (boldFont != null)
            {
                boldFont.Dispose();
                boldFont = null;
            }
            //------------------------------------
            _pelmetraPagePanels.Clear();
            try
            {
                if (panelPages!=null)
                {
                    foreach (Control ePanel in panelPages.Controls)
                    {
                        if (ePanel != null)
                        {
                            ePanel.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler beim Disposen des PELMETRAWizardForms:{0}\r\n{1}", this.Name, new ExceptionInfo(ex));
            }
            //----------------------------------------------------------
            if (_stackContexts.Count > 0)
            {
                // Contexts still open are copied and the list is emptied first, so each is
                // disposed once and PageEventContext returns null from then on.
                PELMETRAWizardPageEventContext[] eArray = _stackContexts.ToArray();
                _stackContexts.Clear();

                foreach (var eCtx in eArray)
                {
                    eCtx.Dispose();
                }
            }
            //---------------------------------------
            base.Dispose(disposing);
        }

        /// <summary>
        /// KeyDown Event
        /// </summary>
        /// <param name="e">Werte</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // KeyPreview is on, so this form sees the key down of its child controls.
            _wasMyOwnKeyDown = true;
        }

        /// <summary>
        /// KeyUp Event
        /// </summary>
        /// <param name="e">Werte</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // The flag ensures a shortcut fires only for a key-up whose key-down came to this
            // form. A key-up left over from another window, for example a dialog closed with
            // Enter, is ignored.
            if (_wasMyOwnKeyDown == true) //damit keine fremden Events abgefangen werden
            {
                if (e.KeyData == (Keys.Control | Keys.Right))
                {
                    PELMETRASelectNextPage();
                }
                else if (e.KeyData == (Keys.Control | Keys.Left))
                {
                    PELMETRASelectPreviousPage();
                }
                else if (e.KeyData == (Keys.Control | Keys.Enter))
                {
                    PELMETRAFinishOperation();
                }
                else if (e.KeyData == Keys.Escape)
                {
                    // While an async operation runs, Escape only requests its cancellation. The
                    // wizard stays open.
                    if (STATE.Running == true)
                    {
                        STATE.Cancel = true;
                        PELMETRACancelAsyncThread("ESCAPE-PRESSED");
                    }
                    else if (TrapEscape == true)
                    {
                        // Escape closes the wizard only with TrapEscape on and after the user
                        // confirms. Without TrapEscape, Escape does nothing here.
                        if (PELMETRADialogQuestion.Show(this, "Alle Änderungen verwerfen und diesen Assistenten schließen?", false, PELMETRADialogIcon.Warning) == DialogResult.Yes)
                        {
                            PELMETRACancelOperation();
                        }
                    }
                }
            }
            // The flag is reset after every key-up, so each shortcut needs its own key-down.
            _wasMyOwnKeyDown = false;
        }

        private void PELMETRACancelAsyncThread(string yReason)
        {
            OnPELMETRACancelAsyncThread(yReason);
        }

        /// <summary>
        /// Chance für anwender das cancel über den asyncthread zu forwarden.
        /// </summary>
        /// <param name="yReason">hinweistext warum</param>
        protected virtual void OnPELMETRACancelAsyncThread(string yReason)
        {

        }

        /// <summary>
        /// generiert zur laufzeit ein nettes gegenstück vom designer
        /// </summary>
        protected void OnPELMETRAInitializeAndRebuildWizardComponents()
        {
            // Verarbeitung einer TabPage nach WizardPage
            void _TransferControls(Control ySource, Control yTarget)
            {
                try
                {
                    yTarget.SuspendLayout();
                    //------------
                    List<Control> eTempControls = new List<Control>();
                    //---------------------------------------------------
                    foreach (Control eControl in ySource.Controls)
                    {
                        // The controls are copied into a temporary list first. Adding a control to
                        // yTarget takes it out of ySource.Controls, and doing that while
                        // enumerating ySource.Controls would change the collection under the loop.
                        eTempControls.Add(eControl);
                    }
                    //---------------------------------------
                    foreach (Control eControl in eTempControls)
                    {
                        yTarget.Controls.Add(eControl);
                    }
                }
                finally
                {
                    yTarget.ResumeLayout();
                }
            }

            //--------------------------------------------------
            boldFont = new Font(this.Font, FontStyle.Bold);
            //-------------------------------------------
            try
            {
                this.SuspendLayout();
                //-------------------------------------------
                List<PELMETRAWizardPage> eTempSlaves = new List<PELMETRAWizardPage>();

                //-----------------------------------
                foreach (TabPage eTabPage in tabLayout.TabPages)
                {
                    PELMETRAWizardPage eWizardPage = new PELMETRAWizardPage();
                    eWizardPage.Name = eTabPage.Name;
                    eWizardPage.Title = eTabPage.AccessibleName;
                    eWizardPage.Description = eTabPage.AccessibleDescription;
                    eWizardPage.Dock = DockStyle.Fill;
                    eWizardPage.BackColor = Color.White;

                    _TransferControls(eTabPage, eWizardPage);

                    eTempSlaves.Add(eWizardPage);
                }
                //-------------------------------------------
                Controls.Remove(tabLayout);
                // The TabControl is removed before the runtime controls are built. That way
                // panelPages takes its place in the docking layout, and the designer tabs, now
                // emptied of their controls, are released.
                tabLayout.Dispose();
                //-------------------------------
                InitializeWizardComponents();
                //------------------------------------------------
                lblDescription.Click += new EventHandler(lblDescription_Click);
                lblTitle.Click += new EventHandler(lblTitle_Click);
                lblError.Click += new EventHandler(lblError_Click);
                btnBack.Click += new EventHandler(btnBack_Click);
                btnNext.Click += new EventHandler(btnNext_Click);
                btnCancel.Click += new EventHandler(btnCancel_Click);
                btnFinish.Click += new EventHandler(btnFinish_Click);
                lsOptions.PELMETRALabelClicked += new PELMETRALabelStripEventHandler(lsOptions_PELMETRALabelClicked);
                // The layout set is applied again here because panelBottom only exists after
                // InitializeWizardComponents. The constructor call could only style panelTop.
                PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.OnLoad);
                //---------------------------------------
                foreach (PELMETRAWizardPage ePanel in eTempSlaves)
                {
                    panelPages.Controls.Add(ePanel);
                    _pelmetraPagePanels.Add(ePanel);
                }
                //---------------------------------------
                _isWizardPagesCreated = true;
                OnPELMETRAAfterConvertTabPagesToWizardPages();
                //------------------------------------------------
                OnPELMETRABeforeCreateAndAddWizardPages();
                foreach (PELMETRAWizardPage ePanel in eTempSlaves)
                {
                    PELMETRAWizardPageEventArgs eArgs = new PELMETRAWizardPageEventArgs(ePanel);

                    using (CreateEventContextSection(eArgs, PELMETRAWizardPageEventType.AfterCreatePage))
                    {
                        OnPELMETRAAfterCreateWizardPage(eArgs);
                    }
                }
                OnPELMETRAAfterCreateAndAddWizardPages();
                //------------------------------------------------
                int eStartPage = OnPELMETRAWizardWakeUpPageIndex();

                // The start page is selected without validation, because no page has been left
                // yet. An index returned by OnPELMETRAWizardWakeUpPageIndex that is out of range
                // selects nothing.
                PELMETRASelectPage(eStartPage, false);
                //---------------------------------------
                panelProgress.Visible = false;
                // Cleared only at the very end. Until then, data-change notifications raised while
                // the pages are built and filled are ignored by OnPELMETRADataChangedNotification.
                _isInitializing = false;
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Initialisiert den Form
        /// </summary>
        private void InitializeWizardComponents()
        {
            //---------------
            lblDescription = new Label();
            lblTitle = new Label();
            lblError = new PELMETRALabel();
            panelPages = new PELMETRAPanel();
            panelBottom = new PELMETRAPanel();
            btnBack = new Button();
            btnNext = new Button();
            btnFinish = new Button();
            btnCancel = new Button();
            pgbProgress = new PELMETRAProgressBar();
            panelProgress = new PELMETRAPanel();
            lsOptions = new PELMETRALabelStrip();
            //
            this.panelTop.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDescription.Location = new System.Drawing.Point(4, 27);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblDescription.Size = new System.Drawing.Size(661, 25);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = this.StartupDescriptionText;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.Location = new System.Drawing.Point(4, 4);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(661, 23);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = this.StartupTitleText;
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitle.Font = boldFont;
            // 
            // lblError
            // 
            this.lblError.BackColor = System.Drawing.Color.LemonChiffon;
            this.lblError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblError.Borders = PELMETRABorderStyle.All;
            this.lblError.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblError.ForeColor = System.Drawing.Color.Maroon;
            this.lblError.Location = new System.Drawing.Point(4, 4);
            this.lblError.Name = "lblError";
            this.lblError.TabIndex = 0;
            this.lblError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblError.Visible = false;
            //---------------------
            // lsOptions
            // 
            this.lsOptions.AutoSize = true;
            this.lsOptions.Dock = System.Windows.Forms.DockStyle.Right;
            this.lsOptions.Location = new System.Drawing.Point(491, 4);
            this.lsOptions.Name = "lsOptions";
            this.lsOptions.Size = new System.Drawing.Size(0, 24);
            //-------------------------------------
            // panelPages
            // 
            this.panelPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPages.Location = new System.Drawing.Point(0, 56);
            this.panelPages.Name = "panelPages";
            this.panelPages.Padding = new System.Windows.Forms.Padding(4);
            this.panelPages.Size = new System.Drawing.Size(717, 372);
            this.panelPages.TabIndex = 2;
            // 
            // panelBottom
            // 
            this.panelBottom.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Top;
            this.panelBottom.Controls.Add(this.lblError);
            this.panelBottom.Controls.Add(this.panelProgress);
            this.panelBottom.Controls.Add(lsOptions);
            this.panelBottom.Controls.Add(this.btnBack);
            this.panelBottom.Controls.Add(this.btnNext);
            this.panelBottom.Controls.Add(this.btnFinish);
            this.panelBottom.Controls.Add(this.btnCancel);
            // 
            // panelProgress
            // 
            this.panelProgress.Controls.Add(this.pgbProgress);
            this.panelProgress.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelProgress.Location = new System.Drawing.Point(121, 169);
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Padding = new System.Windows.Forms.Padding(8);
            this.panelProgress.Size = new System.Drawing.Size(120, 32);
            // 
            // pgbProgress
            // 
            this.pgbProgress.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.pgbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgbProgress.Location = new System.Drawing.Point(450, 321);
            this.pgbProgress.Name = "pgbProgress";
            this.pgbProgress.Size = new System.Drawing.Size(100, 18);
            // 
            // panelBottom
            // 
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 428);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Padding = new System.Windows.Forms.Padding(4);
            this.panelBottom.Size = new System.Drawing.Size(717, 32);
            this.panelBottom.TabIndex = 1;

            // 
            // btnBack
            // 
            this.btnBack.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnBack.Location = new System.Drawing.Point(413, 4);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 24);
            this.btnBack.TabIndex = 0;
            this.btnBack.Text = "<< Zurück";
            this.btnBack.UseVisualStyleBackColor = true;
            this.toolTip.SetToolTipHeader(this.btnBack, "Navigation");
            this.toolTip.SetToolTipText(this.btnBack, "Vorige Seite   Strg+Pfeil-Links");
            // 
            // btnNext
            // 
            this.btnNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNext.Location = new System.Drawing.Point(488, 4);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 24);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Weiter >>";
            this.btnNext.UseVisualStyleBackColor = true;
            this.toolTip.SetToolTipHeader(this.btnNext, "Navigation");
            this.toolTip.SetToolTipText(this.btnNext, "Nächste Seite   Strg+Pfeil-Rechts");
            // 
            // btnFinish
            // 
            this.btnFinish.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnFinish.Location = new System.Drawing.Point(563, 4);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(75, 24);
            this.btnFinish.TabIndex = 2;
            this.btnFinish.Text = "Fertigstellen";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.toolTip.SetToolTipHeader(this.btnFinish, "Navigation");
            this.toolTip.SetToolTipText(this.btnFinish, "Vorgang fertigstellen   Strg+Enter");
            // 
            // btnCancel
            // 
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancel.Location = new System.Drawing.Point(638, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.toolTip.SetToolTipHeader(this.btnCancel, "Navigation");
            this.toolTip.SetToolTipText(this.btnCancel, "Vorgang abbrechen   Escape");
            //
            // Fenster auffüllen
            //
            this.Controls.Add(panelBottom);
            this.Controls.Add(panelPages);
            // In Windows Forms docking, index 0 is laid out last. This lets the Fill-docked page
            // panel take only the space left between panelTop and panelBottom.
            this.Controls.SetChildIndex(panelPages, 0);

            //---------------------------------
            this.panelTop.Controls.Add(lblDescription);
            this.panelTop.Controls.Add(lblTitle);
            // This moves the Right-docked header icon to the highest index so it is laid out
            // first. The title and description then fill what remains to its left.
            this.panelTop.Controls.SetChildIndex(this.lblHeader, 2);

            //-----------------------
            lblTitle.Scale(LastAppliedScaleFactor.Size);
            lblDescription.Scale(LastAppliedScaleFactor.Size);
            panelBottom.Scale(LastAppliedScaleFactor.Size);

            //
            this.panelProgress.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region "offener EventPart ändern wenn neue Klassen!"
        /// <summary>
        /// Wurde das Formular nach der umwandlung schon verwendet
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool IsWizardPagesCreated
        {
            get { return _isWizardPagesCreated; }
        }

        /// <summary>
        /// Füllelement für die Seiten
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected CALNETEC.Windows.Forms.Panels.PELMETRAPanel NativeWizardPagePanel
        {
            get
            {
                return panelPages;
            }
        }

        /// <summary>
        /// Anzahl der Wizard Seiten
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PELMETRAPageCount
        {
            get
            {
                return _pelmetraPagePanels.Count;
            }
        }

        /// <summary>
        /// Referenzen auf die Seiten
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<PELMETRAWizardPage> PELMETRAPages
        {
            get
            {
                // This returns the live list without a copy. Callers see pages added later.
                return _pelmetraPagePanels;
            }
        }

        /// <summary>
        /// Referenzen auf die Seiten
        /// </summary>
        public PELMETRAWizardPage this[string yName]
        {
            get
            {
                foreach (PELMETRAWizardPage ePanel in _pelmetraPagePanels)
                {
                    if (ePanel.Name == yName)
                    {
                        return ePanel;
                    }
                }
                // Returns null for an unknown name. With duplicate names, the first match wins.
                return null;
            }
        }

        /// <summary>
        /// Referenzen auf die Seiten
        /// </summary>
        public PELMETRAWizardPage this[int yIndex]
        {
            get
            {
                if (yIndex >= 0 && yIndex < _pelmetraPagePanels.Count)
                {
                    return _pelmetraPagePanels[yIndex];
                }
                // Returns null for an index out of range, with no exception.
                return null;
            }
        }

        /// <summary>
        /// ausgewählte Seite
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAWizardPage PELMETRASelectedPage
        {
            get { return GetSelectedPage(); }
        }

        /// <summary>
        /// Index der ausgewählten Seite
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PELMETRASelectedPageIndex
        {
            get { return GetSelectedPageIndex(); }
        }

        /// <summary>
        /// Name der ausgewählten Seite
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String PELMETRASelectedPageName
        {
            get { return GetSelectedPageName(); }
        }
        #endregion

        #region "IE2KWizardForm implementation"
        /// <summary>
        /// liefert den index des wizards
        /// </summary>
        /// <param name="yWizardPage">Seite</param>
        /// <returns>index</returns>
        int IE2KWizardForm.GetPageIndex(PELMETRAWizardPage yWizardPage)
        {
            return GetPageIndex(yWizardPage);
        }

        /// <summary>
        /// setzt den titel
        /// </summary>
        void IE2KWizardForm.SetTitleText(string yTitle)
        {
            SetTitleText(yTitle);
        }

        /// <summary>
        /// setzt die beschreibung
        /// </summary>
        void IE2KWizardForm.SetTitelDescription(string yDescription)
        {
            SetTitelDescription(yDescription);
        }

        /// <summary>
        /// setzt den zurück button
        /// </summary>
        void IE2KWizardForm.SetBackEnabled(bool yEnabled)
        {
            SetBackEnabled(yEnabled);
        }

        /// <summary>
        /// setzt den weiter button
        /// </summary>
        void IE2KWizardForm.SetNextEnabled(bool yEnabled)
        {
            SetNextEnabled(yEnabled);
        }

        /// <summary>
        /// setzt den fertigstellen button
        /// </summary>
        void IE2KWizardForm.SetFinishEnabled(bool yEnabled)
        {
            SetFinishEnabled(yEnabled);
        }

        /// <summary>
        /// setzt den abbrechen button
        /// </summary>
        void IE2KWizardForm.SetCancelEnabled(bool yEnabled)
        {
            SetCancelEnabled(yEnabled);
        }

        /// <summary>
        /// setzt den zurück button
        /// </summary>
        void IE2KWizardForm.SetBackVisible(bool yVisible)
        {
            SetBackVisible(yVisible);
        }

        /// <summary>
        /// setzt den weiter button
        /// </summary>
        void IE2KWizardForm.SetNextVisible(bool yVisible)
        {
            SetNextVisible(yVisible);
        }

        /// <summary>
        /// setzt den fertigstellen button
        /// </summary>
        void IE2KWizardForm.SetFinishVisible(bool yVisible)
        {
            SetFinishVisible(yVisible);
        }

        /// <summary>
        /// setzt den abbrechen button
        /// </summary>
        void IE2KWizardForm.SetCancelVisible(bool yVisible)
        {
            SetCancelVisible(yVisible);
        }
        #endregion

        #region "Datenänderung"
        /// <summary>
        /// Eventhandler für den Benachrichtigungscontroller
        /// </summary>
        /// <param name="sender">Aufrufer</param>
        /// <param name="e">Werte</param>
        private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            OnPELMETRADataChangedNotification(e);
        }

        /// <summary>
        /// Legt fest ab wann der Benachrichtigungscontroller arbeitet
        /// </summary>
        /// <returns>Startzeitpunkt</returns>
        protected virtual PELMETRANotificationStartFromType OnPELMETRAEventNotificationStartType()
        {
            // By default, notifications start once the parent window handle exists.
            return PELMETRANotificationStartFromType.ParentHandleCreated;
        }

        /// <summary>
        /// Daten wurden geändert, kennzeichnen und validieren
        /// </summary>
        /// <param name="e">Werte</param>
        protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs e)
        {
            // Notifications are ignored before the window handle exists, during initialization,
            // and while UI events are disabled. PELMETRAReadData and PELMETRAClearData run in that
            // disabled state, so loading or clearing data does not mark it as changed.
            if (IsHandleCreated && !_isInitializing && _uiEvents.Enabled)
            {
                // The changed flag is only ever raised here. Validation runs on every accepted
                // notification.
                if (!PELMETRAIsDataChanged)
                {
                    SetIsDataChanged(true);
                }
                PELMETRAValidateData(e);
            }
        }

        /// <summary>
        /// Setzt die Kennzeichnung der Datenänderung zurück
        /// </summary>
        public void PELMETRAResetDataChanged()
        {
            // This always raises OnPELMETRAIsDataChanged, even when the flag is already false.
            OnSetIsDataChanged(false);
        }

        /// <summary>
        /// Kennzeichnet die Daten als geändert
        /// </summary>
        public void PELMETRASetDataChanged()
        {
            // This goes through the same filter as a control notification. Calls made during
            // initialization or inside a disabled section have no effect.
            OnPELMETRADataChangedNotification(PELMETRANotificationEventArgs.Validate(this));
        }

        /// <summary>
        /// Die Kennzeichnung der Datenänderung hat sich geändert
        /// </summary>
        /// <param name="e">Werte</param>
        protected virtual void OnPELMETRAIsDataChanged(BooleanChangedEventArgs e)
        {
        }

        private void OnSetIsDataChanged(bool yDataChanged)
        {
            _isDataChanged = yDataChanged;
            OnPELMETRAIsDataChanged(new BooleanChangedEventArgs(_isDataChanged));
        }

        private void SetIsDataChanged(bool yDataChanged)
        {
            // The change event fires only when the value really flips.
            if (yDataChanged != PELMETRAIsDataChanged)
            {
                OnSetIsDataChanged(yDataChanged);
            }
        }

        /// <summary>
        /// Ob sich Daten geändert haben
        /// </summary>
        public bool PELMETRAIsDataChanged
        {
            get
            {
                return _isDataChanged;
            }
        }

        /// <summary>
        /// Validiert die Daten des Formulars
        /// </summary>
        /// <param name="yListener">übergabeobjekt</param>
        /// <param name="e">übergabeobjekt</param>
        /// <returns>Ob die Daten gültig sind</returns>
        protected virtual bool OnPELMETRAValidateData(CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            return (yListener.LastError == null);
        }

        /// <summary>
        /// Löscht die Daten
        /// </summary>
        protected virtual void OnPELMETRAClearData()
        {
        }

        /// <summary>
        /// Liest die Daten
        /// </summary>
        protected virtual void OnPELMETRAReadData()
        {
        }

        /// <summary>
        /// Schreibt die Daten
        /// </summary>
        protected virtual void OnPELMETRAWriteData()
        {
        }

        /// <summary>
        /// Löscht die Daten ohne Änderungsbenachrichtigung
        /// </summary>
        public void PELMETRAClearData()
        {
            // Calls on a disposed or disposing form are dropped before any Invoke, which would
            // otherwise fail without a live handle.
            if (IsDisposed || Disposing)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAClearData));
                return;
            }
            // The section disables UI events, so changes made while clearing are neither flagged
            // nor validated.
            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAClearData();
            }
        }

        /// <summary>
        /// Liest die Daten ohne Änderungsbenachrichtigung
        /// </summary>
        public void PELMETRAReadData()
        {
            if (IsDisposed || Disposing)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAReadData));
                return;
            }
            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAReadData();
            }
        }

        /// <summary>
        /// Schreibt die Daten
        /// </summary>
        public void PELMETRAWriteData()
        {
            if (IsDisposed || Disposing)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAWriteData));
                return;
            }
            // Writing is not wrapped in a disabled section. Notifications raised while writing
            // count as data changes.
            OnPELMETRAWriteData();
        }
        #endregion

        #region "private member reserviert"
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Designerlayout der Seiten
        /// </summary>
        protected System.Windows.Forms.TabControl tabLayout;
        /// <summary>
        /// Überwacht Datenänderungen der Steuerelemente
        /// </summary>
        protected PELMETRAEventNotificationController cmEventNotifier;
        /// <summary>
        /// ToolTips des Formulars
        /// </summary>
        protected PELMETRAToolTip toolTip;
        /// <summary>
        /// Icon des Form
        /// </summary>
        protected CALNETEC.Windows.Forms.Labels.PELMETRALabel lblHeader;
        private CALNETEC.Windows.Forms.Panels.PELMETRAGradientPanel panelTop;
        private System.Windows.Forms.Timer timerProgress;
        /// <summary>
        /// Form caption
        /// </summary>
        private System.Windows.Forms.Label lblTitle;
        /// <summary>
        /// Form Beschreibung
        /// </summary>
        private System.Windows.Forms.Label lblDescription;
        /// <summary>
        /// Panel im Form für die Pages
        /// </summary>
        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelPages;
        /// <summary>
        /// Panel im Form für die Navigation
        /// </summary>
        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelBottom;
        /// <summary>
        /// Finishbutton
        /// </summary>
        private System.Windows.Forms.Button btnFinish;
        /// <summary>
        /// Nextbutton
        /// </summary>
        private System.Windows.Forms.Button btnNext;
        /// <summary>
        /// Backbutton
        /// </summary>
        private System.Windows.Forms.Button btnBack;
        /// <summary>
        /// Cancelbutton
        /// </summary>
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Label in dem Fehlermeldungen angezeigt werden
        /// </summary>
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblError;
        /// <summary>
        /// Panel um die aktuelle Progress anzuzeigen
        /// </summary>
        private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelProgress;
        /// <summary>
        /// Fortschrittsbalken im Navigationspanel
        /// </summary>
        private PELMETRAProgressBar pgbProgress;
        /// <summary>
        /// Labelstrip für die optionalen Aufrufe
        /// </summary>
        private PELMETRALabelStrip lsOptions;

        //-------------------------
        private bool _processStartedOnce;
        private int _processedOk;
        private int _processedFail;
        private bool _wasMyOwnKeyDown;

        #region "Progresspanel"

        /// <summary>
        /// Panel zur Anzeige des Fortschritts der asynchronen operation
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAProgressPanel PROGRESSPANEL;

        /// <summary>
        /// operation wurde gestartet
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ProcessStartedOnce { get { return _processStartedOnce; } set { _processStartedOnce = value; } }
        /// <summary>
        /// anzahl erfolgreiche operationen
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ProcessedOk { get { return _processedOk; } set { _processedOk = value; } }
        /// <summary>
        /// anzahl fehlerhafte operationen
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ProcessedFail { get { return _processedFail; } set { _processedFail = value; } }
        /// <summary>
        /// Optionen und Status der asynchronen operation
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAAsyncThreadState STATE { get { return _state; } }
        /// <summary>
        /// Fortschritt und Ergebnis der asynchronen operation
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAAsyncThreadProgress PROGRESS { get { return _progress; } }

        /// <summary>
        /// hilfssetter fürs prugresspanel
        /// </summary>
        /// <param name="yCaption">Überschrift</param>
        /// <param name="yArgs">Formatparameter</param>
        public void PELMETRAProgressSetCaption(string yCaption, params object[] yArgs)
        {
            if (PROGRESSPANEL != null)
            {
                PROGRESSPANEL.SetCaption(yCaption, yArgs);
            }
        }

        /// <summary>
        /// message text auf den progressbar setzen
        /// </summary>
        /// <param name="yMessage">Nachricht</param>
        /// <param name="yArgs">Formatparameter</param>
        public void PELMETRAProgressSetMessage(string yMessage, params object[] yArgs)
        {
            if (PROGRESSPANEL != null)
            {
                PROGRESSPANEL.SetMessage(yMessage, yArgs);
            }
        }

        /// <summary>
        /// hilfssetter fürs prugresspanel
        /// </summary>
        public void PELMETRAProgressShowProgress(string yFormat, params object[] yArgs)
        {
            // The message is always stored. The panel is painted right away only when timer
            // refresh is off. Otherwise the timer paints it.
            STATE.Message = string.Format(yFormat, yArgs);

            if (PROGRESS.UseRefreshTimer == false)
            {
                if (PROGRESSPANEL != null)
                {
                    // The panel is optional. Without it, only the state values are updated.
                    PROGRESSPANEL.SetProgress(STATE.Counter, STATE.Maximum, STATE.Message);
                }
                STATE.Dirty = false;
            }
        }

        /// <summary>
        /// hilfssetter fürs prugresspanel
        /// </summary>
        public void PELMETRAProgressShowProgress(int yCounter, string yFormat, params object[] yArgs)
        {
            // This sets an absolute counter. For example, a counter of 5 with a Maximum of 20
            // shows 5 of 20.
            STATE.Counter = yCounter;
            STATE.Message = string.Format(yFormat, yArgs);

            if (PROGRESS.UseRefreshTimer == false)
            {
                if (PROGRESSPANEL != null)
                {
                    PROGRESSPANEL.SetProgress(STATE.Counter, STATE.Maximum, STATE.Message);
                }
                STATE.Dirty = false;
            }
        }

        /// <summary>
        /// hilfssetter fürs prugresspanel
        /// </summary>
        public void PELMETRAProgressIncrementProgress(string yFormat, params object[] yArgs)
        {
            // The counter goes up by one per call.
            STATE.Counter++;
            STATE.Message = string.Format(yFormat, yArgs);

            if (PROGRESS.UseRefreshTimer == false)
            {
                if (PROGRESSPANEL != null)
                {
                    PROGRESSPANEL.SetProgress(STATE.Counter, STATE.Maximum, STATE.Message);
                }
                STATE.Dirty = false;
            }
        }

        /// <summary>
        /// progresspanel aktualisieren anhand statusoptionen
        /// </summary>
        protected override void OnPELMETRAStartASyncThread()
        {
            // Async runs always switch to timer refresh. The ShowProgress helpers then only store
            // values, and timerProgress_Tick draws them.
            PROGRESS.UseRefreshTimer = true;
            PROGRESS.ProgressUseExtraRefresh = true;

            ProcessStartedOnce = true;
            //-------------------
            STATE.Reset("", 0);
            if (PROGRESSPANEL != null)
            {
                PROGRESSPANEL.ResetProgress("");
                PROGRESSPANEL.UseRefresh = PROGRESS.ProgressUseExtraRefresh;
                PROGRESSPANEL.InvokeStyle = PROGRESS.ProgressInvokeStyle;
                PROGRESSPANEL.CountVisible = PROGRESS.ShowProgressCount;
                PROGRESSPANEL.TimeVisible = PROGRESS.ShowProgressTime;
                PROGRESSPANEL.SetProgressStartTime();
            }
            StartProgressTimer();

            // Running is set before handing over to the base. From then on, Escape and closing the
            // form are treated as cancel requests.
            STATE.Running = true;
            //-------------------
            base.OnPELMETRAStartASyncThread();
        }
        /// <summary>
        /// progresspanel beenden
        /// </summary>
        protected override void OnPELMETRAEndASyncThread()
        {
            // The base finishes first. After that, the timer stops and the panel gets one last
            // update with the final counter and message.
            base.OnPELMETRAEndASyncThread();

            STATE.Running = false;
            //---------------------
            StopProgressTimer();

            if (PROGRESSPANEL != null)
            {
                PROGRESSPANEL.SetProgressStopTime();
                PROGRESSPANEL.SetProgress(STATE.Counter, STATE.Maximum, STATE.Message);
            }
            // The cancel notice is shown once per run. The flag is then cleared so the next run
            // starts uncancelled.
            if (STATE.Cancel == true)
            {
                PELMETRADialogInfo.Show(this, "Der Vorgang wurde abgebrochen!", PELMETRADialogIcon.Warning);
            }
            STATE.Cancel = false;
        }

        /// <summary>
        /// Timer während der Asynchronen Operation
        /// </summary>
        /// <param name="sender">Aufrufer</param>
        /// <param name="e">Eventargsparameter</param>
        void timerProgress_Tick(object sender, EventArgs e)
        {
            if (PROGRESS.UseRefreshTimer == false)
            {
                return;
            }
            // The panel is redrawn only while running and only when values changed since the last
            // tick. Otherwise the state is written to the debug log.
            if (STATE.Running == true && STATE.Dirty == true)
            {
                if (PROGRESSPANEL != null)
                {
                    PROGRESSPANEL.SetProgress(STATE.Counter, STATE.Maximum, STATE.Message);
                }
            }
            else
                DebugLog.WriteLine("{0}-{1}/{2}", STATE.Message, STATE.Counter, STATE.Maximum);
            STATE.Dirty = false;
        }

        /// <summary>
        /// Startevent für den Timer um die Fortschrittsanzeige aktuell zu halten
        /// </summary>
        private void StartProgressTimer()
        {
            if (PROGRESS.UseRefreshTimer == false)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(StartProgressTimer));
                return;
            }

            // The timer is stopped before the interval is set, so the new interval counts from
            // now.
            timerProgress.Stop();
            // RefreshTimeOutMS is used as the timer interval in milliseconds.
            timerProgress.Interval = PROGRESS.RefreshTimeOutMS;
            timerProgress.Start();
        }

        /// <summary>
        /// Stopevent für den Timer um die Fortschrittsanzeige aktuell zu halten
        /// </summary>
        private void StopProgressTimer()
        {
            if (PROGRESS.UseRefreshTimer == false)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(StopProgressTimer));
                return;
            }
            timerProgress.Stop();
        }
        #endregion

        #region "offener EventPart ändern wenn neue Klassen!" ************************************************
        /// <summary>
        /// Kontext des aktuellen Seitenwechsels falls vorhanden
        /// </summary>
        public PELMETRAWizardPageEventContext PageEventContext
        {
            get
            {
                // This returns the innermost open context, or null outside any page event.
                if (_stackContexts.Count > 0)
                {
                    return _stackContexts[0];
                }
                else
                {
                    return null;
                }
            }
        }



        private IDisposable CreateEventContextSection(PELMETRAWizardPageEventArgs yArgs, PELMETRAWizardPageEventType yEventTyp)
        {
            PELMETRAWizardPageEventContext ctx = null;

            // The push callback runs when the section is created, and the pop callback runs when
            // it is disposed. Each event step is therefore bracketed by its using block.
            return PushPopSectionWithCallback.Section(
                () =>
                {
                    ctx = new PELMETRAWizardPageEventContext(yArgs.Page, yArgs.FromOrToPage, yArgs.Direction, yEventTyp);
                    // New contexts go in at position 0, so the list runs innermost first. Nested
                    // sections stack up. For example, Next pushes NextClicked, then
                    // ValidateBeforePageChange, Leave and Enter inside it. PageEventContext then
                    // returns the innermost one.
                    _stackContexts.Insert(0, ctx);
                },
                () =>
                {
                    // ctx stays null if the push callback never ran. In that case there is nothing
                    // to remove or dispose.
                    if (ctx != null)
                    {
                        _stackContexts.Remove(ctx);
                        ctx.Dispose();
                    }
                }
            );
        }
        #endregion
        #endregion

        #region "Designer"
        /// <summary>
        /// Initialisiert die Designerelemente
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabLayout = new System.Windows.Forms.TabControl();
            this.toolTip = new PELMETRAToolTip(this.components);
            this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAGradientPanel();
            this.lblHeader = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.cmEventNotifier = new PELMETRAEventNotificationController(this.components);
            this.timerProgress = new System.Windows.Forms.Timer(this.components);
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabLayout
            // 
            this.tabLayout.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabLayout.ItemSize = new System.Drawing.Size(58, 20);
            this.tabLayout.Location = new System.Drawing.Point(0, 56);
            this.tabLayout.Name = "tabLayout";
            this.tabLayout.SelectedIndex = 0;
            this.tabLayout.Size = new System.Drawing.Size(717, 403);
            this.tabLayout.TabIndex = 1;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.lblHeader);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(4);
            this.panelTop.Size = new System.Drawing.Size(717, 56);
            this.panelTop.TabIndex = 0;
            // 
            // lblHeader
            // 
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblHeader.Location = new System.Drawing.Point(665, 4);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.PreferLargeImage = true;
            this.lblHeader.Size = new System.Drawing.Size(48, 48);
            this.lblHeader.TabIndex = 1;
            // 
            // timerProgress
            // 
            this.timerProgress.Interval = 10;
            // 
            // PELMETRAFormWizardBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(717, 459);
            this.Controls.Add(this.tabLayout);
            this.Controls.Add(this.panelTop);
            this.KeyPreview = true;
            this.Name = "PELMETRAFormWizardBase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "PELMETRAWizardForm";
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region "Typen"
        /// <summary>
        /// Art der Navigation zwischen den Seiten
        /// </summary>
        [Serializable]
        public enum PELMETRAPageNavigation : int
        {
            /// <summary>
            /// Navigation endet an der ersten und letzten Seite
            /// </summary>
            Standard = 0,
            /// <summary>
            /// Navigation springt vom Ende zum Anfang und umgekehrt
            /// </summary>
            WrapAround = 1,
        }

        private delegate int GetPageIndexDelegate(PELMETRAWizardPage yWizardPage);
        private delegate PELMETRAWizardPage GetSelectedPageDelegate();
        private delegate void SelectPageDelegate(PELMETRAWizardPage yWizardPage, bool yValidate);
        #endregion
    }
}
