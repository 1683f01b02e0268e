/*
 * Extends a rich-text box with loaders for plain text, RTF, a PELMETRADocument, files and streams.
 * Each loader records the resulting TextFormat and raises an assign-text event. Selection
 * formatting requests are split into ranges, applied by E2KRTFBoxSelectionChanger and then
 * reported through a meta-text-change event, and every event path is gated by the Enabled state of
 * the UIEvents stack. Text, selection, scroll and size changes restart a short WinForms timer.
 * When the timer fires with ShowSpecialChars on, a background delegate scans the visible
 * characters in a helper box for line breaks, tabs and similar control characters, and the control
 * then paints marker images and the right-margin border straight onto its window. Read-only fore
 * and back colours are swapped in and out as ReadOnly toggles, and an optional format popup opens
 * from the context menu or a double-click.
 */
#region Imported Namespaces

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Document;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.FileSystem;
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

#endregion

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{




    /// <summary>
    /// The goal of this class is a reusable base class for displaying or editing richtext in differnt mannern.
    /// The purpose is control of both apearence, type of content in combination with an caption without any fixed border. 
    /// </summary>
    public class PELMETRARichTextBoxExtended : PELMETRARichTextBox, IE2KRichTextBoxExtended, IE2KRTFTextViewerControl, IE2KControlBase
    {
        #region Public Künstliche Konstanten

        public const int TIMER_SELECTION_CHANGED_INTERVAL_MS = 250; /// am 08.01.2021 getestet.

        /// <summary>
        /// Interval in milliseconds of the debounce timer that delays the special-character scan.
        /// Each restart stops and starts the timer again, so a burst of scroll or typing events
        /// produces one scan 250 ms after the last event.
        /// </summary>
        public const int TIMER_SHOW_SPECIAL_CHARS_INTERVAL_MS = 250; /// am 08.01.2021 getestet.

        public const int MINIMUM_FONT_SIZE = 4;

        public const int MAXIMUM_FONT_SIZE = 72;
        #endregion

        #region Konstruktor und Dispose

        /// <summary>
        /// Both timers are created only when CALNETECRunMode.Active is true, so otherwise the timer
        /// fields stay null and any path that starts them has to check the same flag first.
        /// </summary>
        public PELMETRARichTextBoxExtended()
        {
            Name = "E2KRTFRichTextBox";
            if (CALNETECRunMode.Active)
            {
                InitializeTimerSelectionChanged();
                InitializeTimerShowDisplayRectangle();
            }
        }

        /// <summary>
        /// Timers are torn down before the base dispose. Each helper stops the timer, unhooks Tick,
        /// disposes it and nulls the field, so a repeated Dispose finds null fields and does
        /// nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeTimerShowDisplayRectangle();
            DisposeTimerSelectionChanged();
            base.Dispose(disposing);
        }

        #endregion

        #region Event Keys

        /// <summary>
        /// Each key is a distinct object used to look up a handler chain in the component's Events
        /// list, so the three events keep separate delegate chains without a delegate field each.
        /// </summary>
        private object _eventKeyE2KRTFBoxMetaTextChangeOccurred = new object();
        private object _eventKeyE2KRTFBoxAssignTextOccurred = new object();
        private object _eventKeyE2KRTFBoxHandleOperationItem = new object();

        #endregion

        #region Public Events

        /// <summary>
        /// Subscriptions go into the Events list rather than a delegate field. Adding the same
        /// handler twice makes it run twice, as with any multicast delegate.
        /// </summary>
        [Category("E2KRTFRichTextBoxExtended")]
        public event E2KRTFBoxOperationItemEventHandler E2KRTFBoxHandleOperationItem
        {
            add
            {
                Events.AddHandler(_eventKeyE2KRTFBoxHandleOperationItem, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyE2KRTFBoxHandleOperationItem, value);
            }
        }

        /// <summary>
        /// True while at least one handler is attached. Once the last handler is removed the list
        /// entry is null again and this returns false.
        /// </summary>
        protected bool IsHookedE2KRTFBoxHandleOperationItem()
        {
            return (Events[_eventKeyE2KRTFBoxHandleOperationItem] != null);
        }

        /// <summary>
        /// The stored chain is cast back to its delegate type and run synchronously on the caller's
        /// thread, in subscription order. When nothing is attached, the call is skipped.
        /// </summary>
        private void RaiseE2KRTFBoxHandleOperationItem(object ySender, E2KRTFBoxOperationItemEventArgs yArgs)
        {
            var Handlers = Events[_eventKeyE2KRTFBoxHandleOperationItem] as E2KRTFBoxOperationItemEventHandler;
            if (Handlers != null)
            {
                Handlers(ySender, yArgs);
            }
        }

        [Category("E2KRTFRichTextBoxExtended")]
        public event E2KRTFBoxAssignTextEventHandler E2KRTFBoxAssignTextOccurred
        {
            add
            {
                Events.AddHandler(_eventKeyE2KRTFBoxAssignTextOccurred, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyE2KRTFBoxAssignTextOccurred, value);
            }
        }

        protected bool IsHookedE2KRTFBoxAssignTextOccurred()
        {
            return (Events[_eventKeyE2KRTFBoxAssignTextOccurred] != null);
        }

        private void RaiseE2KRTFBoxAssignTextOccurred(object ySender, E2KRTFBoxAssignTextEventArgs yArgs)
        {
            var Handlers = Events[_eventKeyE2KRTFBoxAssignTextOccurred] as E2KRTFBoxAssignTextEventHandler;
            if (Handlers != null)
            {
                Handlers(ySender, yArgs);
            }
        }

        [Category("E2KRTFRichTextBoxExtended")]
        public event E2KRTFBoxMetaTextChangeEventHandler E2KRTFBoxMetaTextChangeOccurred
        {
            add
            {
                Events.AddHandler(_eventKeyE2KRTFBoxMetaTextChangeOccurred, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyE2KRTFBoxMetaTextChangeOccurred, value);
            }
        }

        protected bool IsHookedE2KRTFBoxMetaTextChangeOccurred()
        {
            return (Events[_eventKeyE2KRTFBoxMetaTextChangeOccurred] != null);
        }

        private void RaiseE2KRTFBoxMetaTextChangeOccurred(object ySender, E2KRTFBoxMetaTextChangeEventArgs yArgs)
        {
            var Handlers = Events[_eventKeyE2KRTFBoxMetaTextChangeOccurred] as E2KRTFBoxMetaTextChangeEventHandler;
            if (Handlers != null)
            {
                Handlers(ySender, yArgs);
            }
        }

        #endregion

        #region Interface IE2KRTFTextViewerControl

        /// <summary>
        /// These explicit interface members forward to the class's own methods, so a caller holding
        /// only IE2KRTFTextViewerControl gets the same TextFormat update and events, with ySilent
        /// left at false.
        /// </summary>
        void IE2KRTFTextViewerControl.PELMETRAClearText()
        {
            Clear();
        }

        void IE2KRTFTextViewerControl.PELMETRASetPlainText(string yPlainText)
        {
            PELMETRASetPlainText(yPlainText);
        }

        void IE2KRTFTextViewerControl.PELMETRASetRTFText(string yRTFText)
        {
            PELMETRASetRTFText(yRTFText);
        }

        /// <summary>
        /// Goes through PELMETRASetFile, which catches and logs load errors. The bool result is
        /// dropped here, so an interface caller cannot see whether loading worked.
        /// </summary>
        void IE2KRTFTextViewerControl.PELMETRASetTextFile(string yFileName, System.Text.Encoding yEncoding)
        {
            PELMETRASetFile(yFileName, yEncoding);
        }

        #endregion

        #region Interface IE2KControlBase

        /// <summary>
        /// Each IE2KControlBase member passes straight through to the Control member of the same
        /// name, letting code that knows only the interface query, move, show or re-parent this
        /// control.
        /// </summary>
        bool IE2KControlBase.ContainsFocus
        {
            get
            {
                return ContainsFocus;
            }
        }

        Control.ControlCollection IE2KControlBase.Controls
        {
            get
            {
                return Controls;
            }
        }

        bool IE2KControlBase.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                Enabled = value;
            }
        }

        bool IE2KControlBase.IsHandleCreated
        {
            get
            {
                return IsHandleCreated;
            }
        }

        Point IE2KControlBase.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        string IE2KControlBase.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        Control IE2KControlBase.Parent
        {
            get
            {
                return Parent;
            }
            set
            {
                Parent = value;
            }
        }

        Size IE2KControlBase.Size
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
            }
        }

        int IE2KControlBase.TabIndex
        {
            get
            {
                return TabIndex;
            }
            set
            {
                TabIndex = value;
            }
        }

        bool IE2KControlBase.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        void IE2KControlBase.BringToFront()
        {
            BringToFront();
        }

        void IE2KControlBase.SendToBack()
        {
            SendToBack();
        }

        #endregion

        #region  Public thread sichere Lese Eigenschaften und Methoden 

        /// <summary>
        /// The Enabled state of this stack decides whether OnE2KRTFBoxAssignTextOccurred,
        /// OnE2KRTFBoxMetaTextChangeOccurred and OnE2KRTFStartShowDisplayRectangle do anything at
        /// all.
        /// </summary>
        public StatusStack UIEvents
        {
            get
            {
                return _uiEvents;
            }
        }

        /// <summary>
        /// Returns the section object from _uiEvents.PushPopSection. It is used in a using block,
        /// the way XShowReadOnlyColors uses its own stack, so the section ends when the object is
        /// disposed.
        /// </summary>
        public IDisposable GetUIEventsPushPopSection()
        {
            return _uiEvents.PushPopSection();
        }

        /// <summary>
        /// Returns a selection section for this box from PELMETRARichTextSelectionStack, to be
        /// wrapped around code that moves the selection, as PELMETRASetStream does with SelectAll.
        /// </summary>
        public IDisposable GetSelectionPushPopSection()
        {
            return PELMETRARichTextSelectionStack.PushPopSection(this);
        }

        /// <summary>
        /// Off the UI thread, the method calls itself through Invoke, which blocks the caller until
        /// the control's thread has read Rtf, and then unboxes the result. On the UI thread it
        /// reads Rtf directly.
        /// </summary>
        public string GetRTFTextThreadSafe()
        {
            if (InvokeRequired)
            {
                return (string)Invoke(new StringGetterDelegate(GetRTFTextThreadSafe));
            }
            return Rtf;
        }

        public string GetTextThreadSafe()
        {
            if (InvokeRequired)
            {
                return (string)Invoke(new StringGetterDelegate(GetTextThreadSafe));
            }
            return Text;
        }

        /// <summary>
        /// Same marshalling as the text getter. The value is the UTF-16 length of Text, so a
        /// character outside the Basic Multilingual Plane counts as two.
        /// </summary>
        public int GetTextLengthThreadSafe()
        {
            if (InvokeRequired)
            {
                return (int)Invoke(new IntGetterDelegate(GetTextLengthThreadSafe));
            }
            return Text.Length;
        }

        /// <summary>
        /// Builds a throwaway AdvRichTextBox of the same size, loads the full RTF of this control,
        /// selects the single character at yIndex and reads its font and alignment. For example,
        /// yIndex 107 selects the 108th character. The whole document is copied on every call, and
        /// GenerateSpecialCharsList calls this once per marker it keeps.
        /// </summary>
        public E2KRTFBoxFontInfo GetRTFFontFromCharIndex(int yIndex)
        {
            E2KRTFBoxFontInfo fontInfo = E2KRTFBoxFontInfo.Empty;
            using (AdvRichTextBox helperBox = new AdvRichTextBox())
            {
                helperBox.Size = Size;
                helperBox.Rtf = GetRTFTextThreadSafe();
                helperBox.Select(yIndex, 1);
                fontInfo = new E2KRTFBoxFontInfo(helperBox.SelectionFont, helperBox.SelectionAlignment);
            }
            return fontInfo;
        }

        /// <summary>
        /// Same approach as GetRTFFontFromCharIndex, but with a plain RichTextBox, and only the
        /// font is captured, without alignment.
        /// </summary>
        public PELMETRAFontInfo GetFontFromCharIndex(int yIndex)
        {
            PELMETRAFontInfo fontInfo = PELMETRAFontInfo.Empty;
            using (RichTextBox helperBox = new RichTextBox())
            {
                helperBox.Size = Size;
                helperBox.Rtf = GetRTFTextThreadSafe();
                helperBox.Select(yIndex, 1);
                fontInfo = new PELMETRAFontInfo(helperBox.SelectionFont);
            }
            return fontInfo;
        }
        #endregion
        #region Interne und geschützte Methoden für Events

        /// <summary>
        /// Public entry point that goes through the gated OnE2KRTFBoxAssignTextOccurred, so outside
        /// callers also have no effect while UIEvents is disabled.
        /// </summary>
        public void PELMETRANotifyAssignTextOccurred(E2KRTFBoxAssignTextEventArgs e)
        {
            OnE2KRTFBoxAssignTextOccurred(e);
        }

        /// <summary>
        /// Public entry point through the gated meta-change path. ApplyAndNotifySelectionChange
        /// uses it after every formatting change.
        /// </summary>
        public void E2KRTFNotifyTextMetaChangeOccurred(E2KRTFBoxMetaTextChangeEventArgs e)
        {
            OnE2KRTFBoxMetaTextChangeOccurred(e);
        }

        /// <summary>
        /// Restarts the debounce timer only when CALNETECRunMode.Active is true and UI events are
        /// enabled. The first check matters because the timer field is null otherwise.
        /// </summary>
        protected virtual void OnE2KRTFStartShowDisplayRectangle()
        {
            if (CALNETECRunMode.Active)
            {
                if (_uiEvents.Enabled)
                {
                    StartTimerShowDisplayRectangle();
                }
            }
        }

        /// <summary>
        /// Subscribers run first, then the special-character debounce restarts, then
        /// StartTimerNoneEditRegion is called. With UIEvents disabled none of these happen, and the
        /// text itself has already been assigned by the caller.
        /// </summary>
        protected virtual void OnE2KRTFBoxAssignTextOccurred(E2KRTFBoxAssignTextEventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                RaiseE2KRTFBoxAssignTextOccurred(this, e);
                OnE2KRTFStartShowDisplayRectangle();
                StartTimerNoneEditRegion();
            }
        }

        /// <summary>
        /// Like the assign-text path, but no non-edit-region timer is started. The event reaches
        /// subscribers only while UIEvents is enabled.
        /// </summary>
        protected virtual void OnE2KRTFBoxMetaTextChangeOccurred(E2KRTFBoxMetaTextChangeEventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                RaiseE2KRTFBoxMetaTextChangeOccurred(this, e);
                OnE2KRTFStartShowDisplayRectangle();
            }
        }

        #region  Aus PELMETRAWindowsControlsBase entfernt

        /// <summary>
        /// Each of these overrides calls base first, so the standard WinForms events still fire,
        /// and then restarts the debounce timer, because any of these changes can alter which
        /// characters are visible.
        /// </summary>
        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            OnE2KRTFStartShowDisplayRectangle();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            OnE2KRTFStartShowDisplayRectangle();
        }

        protected override void OnHScroll(EventArgs e)
        {
            base.OnHScroll(e);
            OnE2KRTFStartShowDisplayRectangle();
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            OnE2KRTFStartShowDisplayRectangle();
        }

        /// <summary>
        /// A resize changes the visible character range and the DisplayRectangle that the scan
        /// tests positions against, so it too schedules a rescan.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            OnE2KRTFStartShowDisplayRectangle();
        }


        #endregion
        #endregion

        #region Variablen in einer Assembly

        /// <summary>
        /// Gibt an, in welchem Format die RichTextBox ihre Text Daten enthält.
        /// </summary>
        /// <remarks></remarks>

        private E2KRTFBoxTransferFormat _transferFormatHolder;

        #endregion

        #region Propertys für TransferFormat

        /// <summary>
        /// Created on the first read and bound to this control; later reads return the same
        /// instance. It is hidden from designer serialization, so it is never written into form
        /// code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public E2KRTFBoxTransferFormat TransferFormatHolder
        {
            get
            {
                if (_transferFormatHolder == null)
                {
                    _transferFormatHolder = new E2KRTFBoxTransferFormat(this);
                }
                return _transferFormatHolder;
            }
        }

        #endregion

        #region Propertys für PageLayout

        /// <summary>
        /// Holds the text width and height used by GetTextDimensions. The *WM loaders and
        /// SetTextDimensions write into this object rather than into the base control.
        /// </summary>
        private PELMETRARichTextBoxPageLayout _pageLayout = new PELMETRARichTextBoxPageLayout();

        [Browsable(true), ReadOnly(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("PELMETRARichTextBox")]
        public PELMETRARichTextBoxPageLayout PageLayout
        {
            get {
                return _pageLayout;
            }
            set {
                _pageLayout = value;
            }
        }

        /// <summary>
        /// The base class asks for its dimensions here, so every call to
        /// PageLayout.SetByTextDimensions changes what the base sees next time.
        /// </summary>
        protected override PELMETRARichTextBoxTextDimensions GetTextDimensions()
        {
            return PageLayout.TextDimensions;
        }

        /// <summary>
        /// Passing 0 for yHeightMM hands 0 through unchanged. The *WM loaders always pass 0f, so
        /// only the width is set on those paths.
        /// </summary>
        public override void SetTextDimensions(float yWidthMM, float yHeightMM = 0f)
        {
            PageLayout.SetByTextDimensions(yWidthMM, yHeightMM);
        }


        #endregion

        #region Propertys CTX

        /// <summary>
        /// Null when no menu is assigned or when the menu is of another type. In that case the
        /// popup linking and the Ctrl+Shift+C and Ctrl+X menu shortcuts do nothing.
        /// </summary>
        private PELMETRAContextMenuEditText CTX
        {
            get
            {
                return ContextMenuStrip as PELMETRAContextMenuEditText;
            }
        }
        #endregion

        #region Verhalten bei openFormatPopup

        /// <summary>
        /// Holds the single live popup. The FormClosed handler resets it to null, so the next open
        /// builds a fresh form instead of reusing a closed one.
        /// </summary>
        private E2KRTFBoxFormatPopupForm formFormatPopup;

        /// <summary>
        /// Ruft für die Selektion die Einzel- und Überall Zeichenformate ab und zeigt diese in einer FormatPopup oder einer anderen Zielform an.
        /// </summary>
        /// <param name="yLocation"></param>
        /// <remarks></remarks>
        private void OpenFormatPopup(Point yLocation)
        {

            // The trace line and everything after it run only while UsePopupFormFormatText is
            // true. That also makes any context-menu handlers already attached harmless once the
            // flag is cleared.
            if (!UsePopupFormFormatText)
                return;
            PELMETRATraceLog.AddLine(this, "OpenFormatPopup");
            // The target point is yLocation offset by the form's DistanceToMousePosition; for
            // example, (100,200) plus (10,10) gives (110,210). On the first show this control is
            // passed as the first argument, on later shows null.
            if (formFormatPopup == null)
            {
                // Erstellen wir, falls nicht schon vorher vorhanden, die Format Form.
                formFormatPopup =  OnPELMETRACreatePopupFormFormatText();

                // Teilen wir der Formatform mit, für welches rtf sie die Einstellungen widerspiegelt soll.
                formFormatPopup.SetRTFBox(this);


                // Sorgen wir dafür, dass bei einem Schliessen, die Variable in der Klasse automatisch auf nil gesetzt wird. Dies kann nur nötig sein, falls das rtf - Fenster noch aktiv bleiben kann.
                formFormatPopup.FormClosed += (sender, e) =>
                {
                    // The lambda captures this control, so closing the popup clears the field on
                    // the instance that opened it.
                    formFormatPopup = null;

                };


                // Zeigt unsere Form an.
                formFormatPopup.PELMETRAShowAt(this, yLocation + formFormatPopup.DistanceToMousePosition);

            }
            else
            {
                /// Wird das Fenster zum zweiten Mal aufgerufen, wird sie eben wieder angezeigt.
                formFormatPopup.PELMETRAShowAt(null, yLocation + formFormatPopup.DistanceToMousePosition);
            }
        }

        #endregion

        #region PopupFormEventsProtected

        /// <summary>
        /// Factory hook called only when no popup exists yet. A subclass can override it to return
        /// a derived popup form, which still receives SetRTFBox(this).
        /// </summary>
        protected virtual E2KRTFBoxFormatPopupForm OnPELMETRACreatePopupFormFormatText()
        {
            return new E2KRTFBoxFormatPopupForm();
        }

        private bool _usePopupFormFormatText = false;

        /// <summary>
        /// Each set tries to link the context menu. Clearing the flag detaches nothing, but the
        /// attached Opening handler then reaches OpenFormatPopup, which returns at once.
        /// </summary>
        [Category("E2KRTFRichTextBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public bool UsePopupFormFormatText
        {
            get
            {
                return _usePopupFormFormatText;
            }
            set
            {
                _usePopupFormFormatText = value;
                LinkContextMenuForPopupFormatText();
            }
        }

        /// <summary>
        /// Base runs first, then linking is attempted for the menu that is now assigned. Linking
        /// does nothing once _contextMenuLinkedForPopupFormatText is true.
        /// </summary>
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            LinkContextMenuForPopupFormatText();
        }

        /// <summary>
        /// _contextMenuLinkedForPopupFormatText
        /// </summary>
        private bool _contextMenuLinkedForPopupFormatText;

        /// <summary>
        /// Links only when the popup feature is on and the menu is a PELMETRAContextMenuEditText.
        /// The three handlers are anonymous lambdas, so they cannot be unhooked later, and the flag
        /// stops them from being added twice.
        /// </summary>
        private void LinkContextMenuForPopupFormatText()
        {
            if (UsePopupFormFormatText && CTX != null)
            {
                if (_contextMenuLinkedForPopupFormatText)
                    return;
                CTX.Opening += (sender, ee) =>
                {
                    PELMETRATraceLog.AddLine(this, "_CTX_Opening");
                    // The popup opens from the menu only when text is selected, placed at the
                    // menu's own screen location; an empty selection just shows the menu.
                    if (this.SelectionLength > 0)
                    {
                        OpenFormatPopup(CTX.Bounds.Location);
                    }

                };

                CTX.Closing += (sender, ee) =>
                {
                    PELMETRATraceLog.AddLine(this, "_CTX_Closing");
                };

                CTX.Closed += (sender, ee) =>
                {
                    PELMETRATraceLog.AddLine(this, "_CTX_Closed");
                    // After the menu closes, the popup is activated so it comes to the front
                    // instead of staying behind the form that regains focus.
                    if (formFormatPopup != null)
                        formFormatPopup.Activate();
                };
                _contextMenuLinkedForPopupFormatText = true;
            }
        }

        /// <summary>
        /// A plain click dismisses an open popup. Close raises FormClosed, whose handler nulls the
        /// field, so a later double-click or menu open creates a new form.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (UsePopupFormFormatText)
            {
                if (formFormatPopup != null)
                {
                    formFormatPopup.Close();
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Control.MousePosition is in screen coordinates, and unlike the context-menu path
            // this opens the popup even when nothing is selected.
            if (UsePopupFormFormatText)
                OpenFormatPopup(Control.MousePosition);
        }

        #endregion
        #region ReadOnly und Color Colors
        #region Defaultmethoden für overrides

        /// <summary>
        /// Color.Empty means no read-only colour. The value also serves as the designer default in
        /// ShouldSerialize and as what Reset restores, so an override changes both.
        /// </summary>
        protected virtual Color GetDefaultReadOnlyForeColor()
        {
            return Color.Empty;
        }

        protected virtual Color GetDefaultReadOnlyBackColor()
        {
            return Color.Empty;
        }

        #endregion
        #region DefaultForcontextmenu



        /// <summary>
        /// Returns true for this class; subclasses can override it to make a different choice.
        /// </summary>
        protected override bool DefaultUsePrivatePELMETRAContextMenuEditText
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region PropertyXMLTabsWidth
        /// <summary>
        /// Tab-stop spacing in pixels, used only when PELMETRASetStream loads xml. At 0 no tab
        /// stops are set.
        /// </summary>
        private int _xmlTabsWidth = 0;

        [Category("E2KRTFRichTextBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(0), Description("Dies gibt XMLTabsWidth(px) zurück oder legt sie fest. 0 deaktiviert, 20 ist ein guter Wert ")]
        public int XMLTabsWidth
        {
            get
            {
                return _xmlTabsWidth;
            }
            set {
                _xmlTabsWidth = value;
            }
        }


        #endregion



        #region Readonly

        /// <summary>
        /// Hides the base property only to add designer attributes. Get and set pass through, so
        /// ReadOnlyChanged still fires and reaches OnReadOnlyChanged.
        /// </summary>
        [Category("E2KRTFRichTextBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public new bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
            }
        }

        /// <summary>
        /// Base raises ReadOnlyChanged first, then the colours follow the new state.
        /// </summary>
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged(e);
            XShowReadOnlyColors();
        }


        #endregion

        #region Colors readonly

        /// <summary>
        /// A section of this stack is held for the duration of each colour swap in
        /// XShowReadOnlyColors.
        /// </summary>
        private StatusStack _readOnlyColorLock = new StatusStack();

        private Color _readOnlyForeColor = Color.Empty;

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("E2KRTFRichTextBox")]
        public Color ReadOnlyForeColor
        {
            get {
                return _readOnlyForeColor;
            }
            set {
                _readOnlyForeColor = value;
                XShowReadOnlyColors();
            }
        }

        /// <summary>
        /// WinForms finds ShouldSerializeX and ResetX by name through reflection, so both can stay
        /// private. Serialization happens only when the value differs from the default.
        /// </summary>
        private bool ShouldSerializeReadOnlyForeColor()
        {
            return ReadOnlyForeColor != GetDefaultReadOnlyForeColor();
        }

        private void ResetReadOnlyForeColor()
        {
            ReadOnlyForeColor = GetDefaultReadOnlyForeColor();
        }

        /// <summary>
        /// Editable fore colour captured before switching to read-only. Color.Empty here means
        /// nothing has been captured yet.
        /// </summary>
        private Color _lastEditForeColor = Color.Empty;

        private Color _readOnlyBackColor =  Color.Empty;

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("E2KRTFRichTextBox")]
        public Color ReadOnlyBackColor
        {
            get {
                return _readOnlyBackColor;
            }
            set
            {
                _readOnlyBackColor = value;
                XShowReadOnlyColors();
            }
        }

        private bool ShouldSerializeReadOnlyBackColor()
        {
            return ReadOnlyBackColor != GetDefaultReadOnlyBackColor();
        }

        private void ResetReadOnlyBackColor()
        {
            ReadOnlyBackColor = GetDefaultReadOnlyBackColor();
        }

        private Color _lastEditBackColor = Color.Empty;

        /// <summary>
        /// Example: ReadOnlyForeColor is set to Gray while the box is editable with Black text, so
        /// Black is captured. ReadOnly true then paints Gray, and ReadOnly false restores Black.
        /// The same sequence applies to the back colour.
        /// </summary>
        private void XShowReadOnlyColors()
        {
            using (_readOnlyColorLock.PushPopSection())
            {
                // Color's equality compares name and state as well as ARGB, so only Color.Empty
                // itself counts as unset; Color.Transparent or Color.FromArgb(0) enables the swap.
                if (_readOnlyForeColor != Color.Empty)
                {
                    // The edit colour is captured the first time the box is seen editable, or
                    // before it is first switched to read-only, and restored on later switches
                    // back to editable. This means the first call while editable only records the
                    // colour and changes nothing.
                    if (!ReadOnly)
                    {
                        if (_lastEditForeColor == Color.Empty)
                        {
                            _lastEditForeColor = ForeColor;
                        }
                        else
                        {
                            ForeColor = _lastEditForeColor;
                        }
                    }
                    else
                    {
                        // Switching to read-only saves the current edit colour only if none was
                        // recorded yet. A ForeColor set while read-only is overwritten.
                        if (_lastEditForeColor == Color.Empty)
                        {
                            _lastEditForeColor = ForeColor;
                        }
                        ForeColor = _readOnlyForeColor;
                    }
                }

                // Mirrors the fore-colour branch with its own captured value, so each colour is
                // swapped only if its read-only counterpart is set.
                if (_readOnlyBackColor != Color.Empty)
                {
                    if (!ReadOnly)
                    {
                        if (_lastEditBackColor == Color.Empty)
                        {
                            _lastEditBackColor = BackColor;
                        }
                        else
                        {
                            BackColor = _lastEditBackColor;
                        }
                    }
                    else
                    {
                        if (_lastEditBackColor == Color.Empty)
                        {
                            _lastEditBackColor = BackColor;
                        }
                        BackColor = _readOnlyBackColor;
                    }
                }
            }
        }
        #endregion
        #endregion
        #region Fleissiger Checker neu
        /// <summary>
        /// The shortcut handler asks this object whether bold, italic, underline or strikeout are
        /// allowed before toggling them. Assigning a new instance changes what the shortcuts may
        /// do.
        /// </summary>
        private E2KRTFBoxGUICapabilities _capabilities = new E2KRTFBoxGUICapabilities();


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public E2KRTFBoxGUICapabilities PELMETRACapabilities
        {
            get {
                return _capabilities;
            }
            set {
                _capabilities = value;
            }
        }
        #endregion

        #region Virtuelle Text und Show Format

        /// <summary>
        /// private
        /// </summary>
        /// <remarks></remarks>

        private E2KRTFBoxTextFormat _textFormat;

        /// <summary>
        /// Only the loaders here assign it. Plain text and every stream path give PlainText, RTF
        /// strings and .rtf files give RichText, and a document gives PELMETRADocument.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public E2KRTFBoxTextFormat TextFormat
        {
            get {
                return _textFormat;
            }
            private set {
                _textFormat = value;
            }
        }

        /// <summary>
        /// Prüft, ob andere Text angezeigt wird, Readonly
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool IsFormatRTFText
        {
            get
            {
                // Any format other than PlainText counts as RTF here, including PELMETRADocument,
                // so the keyboard formatting shortcuts stay active for documents.
                return !IsFormatPlainText;
            }
        }

        /// <summary>
        /// Prüft, ob nur Plain Text angezeigt wird, Readonly
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool IsFormatPlainText
        {
            get
            {
                return TextFormat == E2KRTFBoxTextFormat.PlainText;
            }
        }

        #endregion

        #region ShowSpecialChars


        /// <summary>
        /// Replaced as a whole rather than changed in place: the scan builds a new collection and
        /// assigns it at the end, and drawing iterates over a ToArray snapshot.
        /// </summary>
        private E2KRTFSpecialCharsCollection _listSpecialChars = new E2KRTFSpecialCharsCollection();


        private bool _showSpecialChars = false;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowSpecialChars
        {
            get
            {
                return _showSpecialChars;
            }
            set
            {
                // Refresh repaints the control and so wipes markers drawn earlier. Turning the
                // flag on then schedules a scan, and turning it off stops a pending tick.
                _showSpecialChars = value;
                Refresh();
                StartStopTimerShowDisplayRectangle(value);
                // Dies führt zum Aufruf von OnPELMETRAPaintSpecialChars
            }
        }

        /// <summary>
        /// Delegate type needed to run GenerateSpecialCharsList through the BeginInvoke/EndInvoke
        /// asynchronous pattern.
        /// </summary>
        private delegate void GenerateSpecialCharsListDelgate(int ixStart, int ixEnd);

        /// <summary>
        /// Markers are drawn onto the window outside normal painting, so a Refresh clears the
        /// previous set before a new scan starts.
        /// </summary>
        protected void OnPELMETRAPaintSpecialChars()
        {
            Refresh();
            BeginGenerateSpecialCharsList();
        }

        /// <summary>
        /// The visible range is read on the calling thread. The scan runs asynchronously, and
        /// EndGenerateSpecialCharsList is called when it finishes, with the delegate passed as
        /// AsyncState so EndInvoke can be called on it.
        /// </summary>
        private void BeginGenerateSpecialCharsList()
        {
            int firstIndex = FirstVisibleCharIndex;
            int lastIndex = LastVisibleCharIndex;
            var generator = new GenerateSpecialCharsListDelgate(GenerateSpecialCharsList);
            generator.BeginInvoke(firstIndex, lastIndex, new AsyncCallback(EndGenerateSpecialCharsList), generator);
        }

        /// <summary>
        /// EndInvoke rethrows any exception from the scan. That exception, or any from drawing, is
        /// logged here instead of escaping the callback.
        /// </summary>
        private void EndGenerateSpecialCharsList(IAsyncResult yResult)
        {
            try
            {
                var generator = yResult.AsyncState as GenerateSpecialCharsListDelgate;
                generator.EndInvoke(yResult);
                DrawSpecialCharsList();
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// With no markers found nothing is drawn, not even the right-margin border.
        /// InvokeOnlyIfRequired moves the call to the UI thread and returns true when it did, so
        /// the worker-side call stops there.
        /// </summary>
        private void DrawSpecialCharsList()
        {
            if (_listSpecialChars.Count > 0)
            {
                if (this.InvokeOnlyIfRequired(() => DrawSpecialCharsList()))
                    return;
                // Drawing uses a Graphics on the window handle, over what the control has already
                // painted, so the next Refresh removes these marks.
                using (Graphics g = Graphics.FromHwnd(Handle))
                {
                    DrawSpecialCharsListImages(g);
                    DrawRightMarginNonEditBorderOrRegion(g);
                }
            }
        }

        /// <summary>
        /// Loads this control's RTF into a helper box of the same size and right margin, selects at
        /// most 4095 characters from ixStart and reloads the helper with just that slice. Helper
        /// index 0 then matches ixStart; for example, range 100 to 350 selects 250 characters, and
        /// a tab at helper index 7 takes its font from index 107.
        /// </summary>
        private void GenerateSpecialCharsList(int ixStart, int ixEnd)
        {
            bool useAccessibleText = true;
            // The list is replaced by an empty one before the empty-range check, so an empty or
            // reversed range leaves no markers from the previous pass.
            _listSpecialChars = new E2KRTFSpecialCharsCollection();
            var specialChars = new E2KRTFSpecialCharsCollection();
            string plainText = "";
            string accessibleText = "";
            int count = ixEnd - ixStart;
            if (ixEnd <= ixStart)
                return;

            using (RichTextBox helperBox = new RichTextBox())
            {
                helperBox.Size = Size;
                helperBox.RightMargin = RightMargin;
                helperBox.Rtf = GetRTFTextThreadSafe();
                helperBox.Select(ixStart, Math.Min(count, 4095));
                helperBox.Rtf = helperBox.SelectedRtf;
                if (useAccessibleText)
                {
                    accessibleText = PELMETRARichTextBoxHelper.E2XAccessibleObject(helperBox, true);
                }
                plainText = helperBox.Text;
                int plainLength = plainText.Length;
                int accessibleLength = accessibleText.Length;
                Point lastPoint = Point.Empty;
                // The loop runs five positions past the longer text. Those extra indexes read '?',
                // which is not a special character, so they are only logged.
                for (int index = 0; index < Math.Max(plainLength, accessibleLength) + 5; index++)
                {
                    char plainChar = index < plainLength ? plainText[index] : '?';
                    char accessibleChar = index < accessibleLength ? accessibleText[index] : '?';
                    // useAccessibleText is a local set to true, so classification always uses the
                    // accessible-object text; the plain character is only stored alongside it.
                    char testChar = useAccessibleText ? accessibleChar : plainChar;
                    Point point = helperBox.GetPositionFromCharIndex(index);
                    string reason = "";
                    // Later checks overwrite earlier reasons, so a point that both repeats and
                    // lies outside the display is logged as Point.OutOfDisplay. Any reason at all
                    // skips the character.
                    if (point == lastPoint)
                        reason = "Point==Lastpoint";
                    if (point.IsEmpty)
                        reason = "Point.IsEmpty";
                    if (!DisplayRectangle.Contains(point))
                        reason = "Point.OutOfDisplay";

                    string logLine = string.Format("Index: {0} chr:'{1}' acc:'{2}'  Point: {3} {4}", index, extensions.ToEscape(plainChar), extensions.ToEscape(accessibleChar), point, reason);
                    // NumLock switches trace detail: with NumLock on every index is logged, and
                    // with it off only the characters kept as markers are logged.
                    if (Control.IsKeyLocked(Keys.NumLock))
                    {
                        PELMETRATraceLog.AddLine(this, logLine);
                    }
                    lastPoint = point;
                    if (reason != "")
                        continue;
                    // Only newline, carriage return, vertical tab, tab and bell characters become
                    // markers; every other character is dropped here.
                    if (testChar != '\n' && testChar != '\r' && testChar != '\v' && testChar != '\t' && testChar != '\a')
                        continue;

                    if (!Control.IsKeyLocked(Keys.NumLock))
                    {
                        PELMETRATraceLog.AddLine(this, logLine);
                    }
                    E2KRTFBoxFontInfo fontInfo = GetRTFFontFromCharIndex(ixStart + index);
                    specialChars.Add(testChar, plainChar, index, point, fontInfo);
                }
                _listSpecialChars = specialChars;
            }
        }

        /// <summary>
        /// Marker positions are relative to the helper slice, so each is shifted by offsetX (2,
        /// plus 6 when the selection margin shows) and by the Y of the first visible character.
        /// Each marker gets a 12-pixel-wide AliceBlue box scaled from a 16×16 image to the font
        /// height.
        /// </summary>
        private void DrawSpecialCharsListImages(Graphics g)
        {
            Point firstPosition = FirstVisibleCharPosition;
            int offsetX = 2 + (ShowSelectionMargin ? 6 : 0);
            foreach (E2KRTFSpecialCharsCollection.SpecialChar specialChar in _listSpecialChars.ToArray())
            {
                // Markers whose stored location lies outside DisplayRectangle are not drawn.
                if (!DisplayRectangle.Contains(specialChar.Location))
                    continue;
                Point location = PELMETRADrawingExtensions.Shift(specialChar.Location, offsetX, firstPosition.Y);
                Rectangle target = new Rectangle(location.X + 2, location.Y, 12, specialChar.FontInfo.Height);
                PELMETRAGraphics.FillRectangle(g, Color.AliceBlue, target);
                g.DrawImage(ImageListStatifier.GetEnsuredImage(specialChar.ImageKeyName), target, new Rectangle(0, 0, 16, 16), GraphicsUnit.Pixel);
            }
        }

        private void DrawRightMarginNonEditBorderOrRegion(Graphics g)
        {
            // Nothing is drawn during a BeginEndUpdate, when RightMargin is 0, or when no non-edit
            // colour is set.
            if (InBeginEndUpdate || RightMargin == 0 || NoneEditRegionBackColor == Color.Empty)
                return;

            // The margin is scaled by zoom after adding 12 pixels; for example, RightMargin 500 at
            // ZoomFactor 1.25 gives (500+12)×1.25 = 640. Convert.ToInt32 rounds halves to even.
            int marginX = Convert.ToInt32((RightMargin + 12) * ZoomFactor);
            Rectangle display = DisplayRectangle;
            // The border style draws a one-pixel line at the margin, the region style fills from
            // the margin to the right edge, and any other style draws nothing.
            switch (RightMarginStyle)
            {
                case PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder:
                    PELMETRAGraphics.FillRectangle(g, NoneEditRegionBackColor, new Rectangle(display.X + marginX, 0, 1, display.Height));
                    break;
                case PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion:
                    PELMETRAGraphics.FillRectangle(g, NoneEditRegionBackColor, new Rectangle(display.X + marginX, 0, display.Width - marginX, display.Height));
                    break;
            }
        }
        #endregion
        #region von Python, die berechnet VisibleFirstCharIndex, FirstFullVisibleCharIndex usw.

        /// <summary>
        /// Erstellt am 16.04.2020.
        /// </summary>
        /// <param name="yFullCharsOnly"></param>
        /// <returns></returns>
        /// <remarks></remarks>

        public int GetFirstVisibleCharIndex(bool yFullCharsOnly = false)
        {
            // Takes the character nearest the top-left client corner. In full-characters mode it
            // steps forward while that character's position has a negative X or Y, such as a line
            // scrolled half above the top at y = -6, until it reaches one at a non-negative
            // position.
            int R = GetCharIndexFromPosition(new Point(0, 0));
            if (yFullCharsOnly)
            {
                Point P;
                do
                {
                    P = GetPositionFromCharIndex(R);
                    if (P.X >= 0 & P.Y >= 0)
                        break;
                    R += 1;
                } while (P.IsEmpty == false);
            }
            return R;
        }

        /// <summary>
        /// Erstellt am 16.04.2020.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks>Damit das mit dem vollen part funktioniert,null muss es im InitializeComponent,als allererstes bevor man das RTF Feld mit Text füllt hinzugefügt werden.Andernfalls hilft nur noch String.Clear beim Form Load und wenn die Anzeige neu zeichnet wird,an erste Stelle zurückzukereen.</remarks>

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FirstVisibleCharIndex
        {
            get
            {
                return GetFirstVisibleCharIndex();
            }
        }

        /// <summary>
        /// Erstellt am 16.04.2020.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FirstFullVisibleCharIndex
        {
            get
            {
                return GetFirstVisibleCharIndex(true);
            }
        }

        /// <summary>
        /// Erstellt am 16.04.2020.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point FirstVisibleCharPosition
        {
            get
            {
                return GetPositionFromCharIndex(FirstVisibleCharIndex);
            }
        }

        /// <summary>
        /// Erstellt am 16.04.2020.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point FirstFullVisibleCharPosition
        {
            get
            {
                return GetPositionFromCharIndex(FirstFullVisibleCharIndex);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LastVisibleCharIndex
        {
            get
            {
                // Takes the character nearest the bottom-right corner and adds 1, giving an
                // exclusive end. A corner character at 349 yields 350, so the range from 100
                // covers 250 characters.
                return GetCharIndexFromPosition(new Point(Width, Height)) + 1;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string VisibleTextPortion
        {
            get
            {
                // Treats the last index as exclusive, so the portion has l minus f characters;
                // when l is not above f it returns an empty string.
                int f = FirstVisibleCharIndex;
                int l = LastVisibleCharIndex;
                if (l > f)
                    return StringHelpers.Substring(Text, f, l - f);
                else
                    return "";
            }
        }

        /// <summary>
        /// Hiding the setter means that, through this type, text can only be assigned via the
        /// PELMETRASet* methods, which keep TextFormat and the assign event in step with the
        /// content.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Text
        {
            get {
                return base.Text;
            }
        }


        /// <summary>
        /// Same as Text: through this type Rtf is read-only, and loaders write base.Rtf themselves
        /// before updating TextFormat.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Rtf
        {
            get
            {
                return base.Rtf;
            }
        }


        /// <summary>
        /// Counts lines in the selected text with E2XCountLines; an empty selection gives 0 without
        /// calling it.
        /// </summary>
        public int CountSelectedLines()
        {
            if (SelectionLength > 0)
            {
                return SelectedText.E2XCountLines();
            }
            else
                return 0;
        }


        #endregion

        #region Selektion und Formatierung

        /// <summary>
        /// RichTextBox returns a null SelectionFont when the selection mixes fonts, and then the
        /// result is None without the offset or protection checks. Example: bold italic text with
        /// SelectionCharOffset -3 gives Bold|Italic|Subscript.
        /// </summary>
        public PELMETRARichTextBoxFontStyles SelectionFontStyle
        {
            get
            {
                PELMETRARichTextBoxFontStyles styles = PELMETRARichTextBoxFontStyles.None;
                if (SelectionFont != null)
                {
                    if (SelectionFont.Bold)
                        styles |= PELMETRARichTextBoxFontStyles.Bold;
                    if (SelectionFont.Italic)
                        styles |= PELMETRARichTextBoxFontStyles.Italic;
                    if (SelectionFont.Underline)
                        styles |= PELMETRARichTextBoxFontStyles.Underline;
                    if (SelectionFont.Strikeout)
                        styles |= PELMETRARichTextBoxFontStyles.Strikeout;
                    if (SelectionCharOffset < 0)
                        styles |= PELMETRARichTextBoxFontStyles.Subscript;
                    if (SelectionCharOffset > 0)
                        styles |= PELMETRARichTextBoxFontStyles.Superscript;
                    if (SelectionProtected)
                        styles |= PELMETRARichTextBoxFontStyles.Protected;
                }
                return styles;
            }
        }

        public PELMETRARichTextBoxAlignmentStyles SelectionAlignmentStyle
        {
            get
            {
                // Alignment is reported only when the selection lies in a single paragraph; a
                // selection spanning two paragraphs gives None even if both share an alignment.
                if (E2KRTFBoxSelectionRange.SplitSelectionToParagraphRanges(this).Count == 1)
                {
                    return PELMETRARichTextBoxHelper.E2XToRTFAlignment(SelectionAlignment);
                }
                return PELMETRARichTextBoxAlignmentStyles.None;
            }
        }

        public E2KRTFBoxSelectionRangeCollection E2KRTFSplitSelectionToRanges(bool yTryOptimize = false)
        {
            return E2KRTFBoxSelectionRange.SplitSelectionToRanges(this, yTryOptimize);
        }

        /// <summary>
        /// A single range with start 0 and length SelectionLength, whatever SelectionStart is, with
        /// empty font and style. The alignment, bullet, indent and colour overloads use it instead
        /// of splitting the selection.
        /// </summary>
        public E2KRTFBoxSelectionRangeCollection E2KRTFGetCurrentSelectionAsRange()
        {
            var ranges = new List<E2KRTFBoxSelectionRange>();
            ranges.Add(new E2KRTFBoxSelectionRange(0, SelectionLength, PELMETRAFontInfo.Empty, PELMETRARichTextBoxFontStyles.None, PELMETRARichTextBoxAlignmentStyles.None));
            return new E2KRTFBoxSelectionRangeCollection(ranges.ToArray());
        }

        /// <summary>
        /// Changes are applied first and then reported with reason TextSelectionChange. With
        /// UIEvents disabled the formatting still changes but no event is raised.
        /// </summary>
        private void ApplyAndNotifySelectionChange(E2KRTFBoxChangeSelectionArgs yArgs)
        {
            E2KRTFBoxSelectionChanger.ApplyChangesToSelectionRanges(this, yArgs);
            E2KRTFNotifyTextMetaChangeOccurred(new E2KRTFBoxMetaTextChangeEventArgs(E2KRTFBoxMetaTextChangeReason.TextSelectionChange, yArgs));
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionArgs yArgs)
        {
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFSplitSelectionToRanges(false);
            // Split ranges are appended after any ranges the caller already put into yArgs, so
            // earlier entries are kept.
            yArgs.Ranges.AddRange(ranges.RangesList);
            ApplyAndNotifySelectionChange(yArgs);
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRAFontInfo yFontPrototype)
        {
            // Optimisation of the split is requested only for SetFont and SetFontName; every other
            // flag is split without it.
            bool tryOptimize = yFlags == E2KRTFBoxChangeSelectionFlags.SetFont || yFlags == E2KRTFBoxChangeSelectionFlags.SetFontName;
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFSplitSelectionToRanges(tryOptimize);
            ApplyAndNotifySelectionChange(new E2KRTFBoxChangeSelectionArgs(yFlags, ranges, yFontPrototype));
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRARichTextBoxFontStyles yFontStyles)
        {
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFSplitSelectionToRanges(false);
            ApplyAndNotifySelectionChange(new E2KRTFBoxChangeSelectionArgs(yFlags, ranges, yFontStyles));
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRARichTextBoxAlignmentStyles yTextAligment)
        {
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFGetCurrentSelectionAsRange();
            ApplyAndNotifySelectionChange(new E2KRTFBoxChangeSelectionArgs(yFlags, ranges, yTextAligment));
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags yFlags, string yChangeTextOperation)
        {
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFSplitSelectionToRanges(false);
            ApplyAndNotifySelectionChange(new E2KRTFBoxChangeSelectionArgs(yFlags, ranges, yChangeTextOperation));
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags yFlags, PELMETRARichTextBoxBulletInfo yBulletInfo)
        {
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFGetCurrentSelectionAsRange();
            ApplyAndNotifySelectionChange(new E2KRTFBoxChangeSelectionArgs(yFlags, ranges, yBulletInfo));
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags yFlags, int yChangeIndentValue)
        {
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFGetCurrentSelectionAsRange();
            // The int is cast to float so the constructor taking a float indent value is chosen.
            ApplyAndNotifySelectionChange(new E2KRTFBoxChangeSelectionArgs(yFlags, ranges, (float)yChangeIndentValue));
        }

        public void PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags yFlags, Color? yForeColor, Color? yBackColor)
        {
            E2KRTFBoxSelectionRangeCollection ranges = E2KRTFGetCurrentSelectionAsRange();
            ApplyAndNotifySelectionChange(new E2KRTFBoxChangeSelectionArgs(yFlags, ranges, yForeColor, yBackColor));
        }

        #endregion

        #region Text setzen

        /// <summary>
        /// The text is set before TextFormat and the event, so subscribers see the new content and
        /// format. ySilent only travels inside the event arguments; the event is raised either way.
        /// </summary>
        public void PELMETRASetPlainText(string yPlainText, bool ySilent = false)
        {
            base.Text = yPlainText;
            TextFormat = E2KRTFBoxTextFormat.PlainText;
            OnE2KRTFBoxAssignTextOccurred(new E2KRTFBoxAssignTextEventArgs(E2KRTFBoxTextFormat.PlainText, ySilent));
        }

        public void PELMETRASetPlainTextWM(string yPlainText)
        {
            // Defaults to a 170 mm text width with LimitToVisibleCore, with the height left at 0.
            PELMETRASetPlainTextWM(yPlainText, 170f, PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore);
        }

        public void PELMETRASetPlainTextWM(string yPlainText, float yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
        {
            // Layout and margin style are set before the text, so the assign event and the timers
            // it starts see the new layout.
            PageLayout.SetByTextDimensions(yWidthMM, 0f);
            RightMarginStyle = yMarginStyle;
            PELMETRASetPlainText(yPlainText);
        }

        public void PELMETRASetRTFText(string yRTFText, bool ySilent = false)
        {
            base.Rtf = yRTFText;
            TextFormat = E2KRTFBoxTextFormat.RichText;
            OnE2KRTFBoxAssignTextOccurred(new E2KRTFBoxAssignTextEventArgs(E2KRTFBoxTextFormat.RichText, ySilent));
        }

        public void PELMETRASetRTFTextWM(string yRTFText)
        {
            PELMETRASetRTFTextWM(yRTFText, 170f, PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore);
        }

        public void PELMETRASetRTFTextWM(string yRTFText, float yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
        {
            PageLayout.SetByTextDimensions(yWidthMM, 0f);
            RightMarginStyle = yMarginStyle;
            PELMETRASetRTFText(yRTFText);
        }

        public void PELMETRASetPELMETRADocument(PELMETRADocument yDocument)
        {
            // The page layout comes from the document's info and the border style is fixed to
            // UseTextWidthNonEditBorder before the converted RTF is loaded, with silent false in
            // the event.
            PageLayout.ImportFromPELMETRADocumentInfo(yDocument.DocumentInfo);
            RightMarginStyle = PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder;
            base.Rtf = yDocument.ToRTFText();
            TextFormat = E2KRTFBoxTextFormat.PELMETRADocument;
            OnE2KRTFBoxAssignTextOccurred(new E2KRTFBoxAssignTextEventArgs(E2KRTFBoxTextFormat.PELMETRADocument, false));
        }

        public bool PELMETRASetFile(string yFileName)
        {
            // Encoding.Default also marks no explicit choice in PELMETRASetStream, which then uses
            // its per-extension default for csv and xml.
            return PELMETRASetFile(yFileName, Encoding.Default);
        }

        public bool PELMETRASetFile(string yFileName, Encoding yEncoding)
        {
            bool result = false;
            try
            {
                // The extension is lowercased and stripped of its dot, so "Notes.RTF" gives "rtf".
                // RTF files are loaded with LoadFile and yEncoding is ignored; other files are
                // opened and passed to PELMETRASetStream.
                string extension = FileHelper.EnsureNonDottedLowerExtension(Path.GetExtension(yFileName).ToLower());
                if (extension == "rtf")
                {
                    LoadFile(yFileName, RichTextBoxStreamType.RichText);
                    TextFormat = E2KRTFBoxTextFormat.RichText;
                    OnE2KRTFBoxAssignTextOccurred(new E2KRTFBoxAssignTextEventArgs(E2KRTFBoxTextFormat.RichText, false));
                    result = true;
                }
                else
                {
                    using (FileStream stream = File.OpenRead(yFileName))
                    {
                        result = PELMETRASetStream(stream, extension, yEncoding);
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing file, an unreadable file or malformed RTF is logged and reported as
                // false; nothing is thrown to the caller.
                result = false;
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
            return result;
        }

        public bool PELMETRASetFileWM(string yFileName, Encoding yEncoding)
        {
            return PELMETRASetFileWM(yFileName, yEncoding, 170f, PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore);
        }

        public bool PELMETRASetFileWM(string yFileName, Encoding yEncoding, float yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
        {
            bool result = false;
            try
            {
                // Layout and margin style are set inside the try, so a failure there is also
                // logged and returned as false before any loading.
                PageLayout.SetByTextDimensions(yWidthMM, 0f);
                RightMarginStyle = yMarginStyle;
                result = PELMETRASetFile(yFileName, yEncoding);
            }
            catch (Exception ex)
            {
                result = false;
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
            return result;
        }

        public void PELMETRASetFileLimited(string yFileName, Encoding yEncoding, int yMaxLines)
        {
            // yMaxLines goes to ReadTextFile. Unlike PELMETRASetFile there is no try here, so read
            // errors reach the caller.
            base.Text = PELMETRAFileHelpers.ReadTextFile(yFileName, yEncoding, yMaxLines);
            TextFormat = E2KRTFBoxTextFormat.PlainText;
            OnE2KRTFBoxAssignTextOccurred(new E2KRTFBoxAssignTextEventArgs(E2KRTFBoxTextFormat.PlainText, false));
        }

        public bool PELMETRASetStream(Stream yStream)
        {
            // An empty extension matches neither csv nor xml, so the stream is read as plain text
            // with Encoding.Default.
            return PELMETRASetStream(yStream, "", Encoding.Default);
        }

        public bool PELMETRASetStream(Stream yStream, string yExtension, Encoding yEncoding)
        {
            try
            {
                // Csv uses code page 1252 unless the caller passes an encoding other than
                // Encoding.Default; passing Encoding.Default itself still means 1252.
                if (yExtension == "csv")
                {
                    Encoding encoding = Encoding.GetEncoding(1252);
                    if (yEncoding != Encoding.Default)
                        encoding = yEncoding;
                    // Disposing the StreamReader also closes yStream, so the caller's stream is
                    // closed when this method returns, on every path.
                    using (TextReader reader = new StreamReader(yStream, encoding))
                    {
                        PELMETRASetPlainText(reader.ReadToEnd());
                    }
                }
                else if (yExtension == "xml")
                {
                    // Xml defaults to UTF-8, and its text is produced by ReadFromXMLReader rather
                    // than read raw.
                    Encoding encoding = Encoding.UTF8;
                    if (yEncoding != Encoding.Default)
                        encoding = yEncoding;
                    using (TextReader reader = new StreamReader(yStream, encoding))
                    {
                        PELMETRASetPlainText(PELMETRAFileHelpers.ReadFromXMLReader(reader));
                        if (XMLTabsWidth > 0)
                        {
                            // Tab stops are applied to the whole text under SelectAll inside a
                            // PELMETRARichTextSelectionStack section around the selection change.
                            using (new PELMETRARichTextSelectionStack(this))
                            {
                                SelectAll();
                                var tabs = new List<int>();
                                // Ten stops at multiples of the width starting at 0; a width of 20
                                // gives 0, 20, 40 and so on up to 180.
                                for (int i = 0; i < 10; i++)
                                {
                                    tabs.Add(i * XMLTabsWidth);
                                }
                                SelectionTabs = tabs.ToArray();
                            }
                        }
                    }
                }
                else
                {
                    // StreamReader(Stream, Encoding) still detects a byte-order mark, so a BOM in
                    // the stream overrides yEncoding.
                    using (TextReader reader = new StreamReader(yStream, yEncoding))
                    {
                        PELMETRASetPlainText(reader.ReadToEnd());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
                return false;
            }
        }

        public bool PELMETRAStreamWM(Stream yStream, string yExtension, Encoding yEncoding, float yWidthMM, PELMETRARichTextBoxRightMarginStyle yMarginStyle)
        {
            // These settings are made outside the try in PELMETRASetStream, so an exception here
            // reaches the caller instead of producing false.
            PageLayout.SetByTextDimensions(yWidthMM, 0f);
            RightMarginStyle = yMarginStyle;
            return PELMETRASetStream(yStream, yExtension, yEncoding);
        }

        #endregion

        #region Timer

        /// <summary>
        /// WinForms timers raise Tick on the UI thread through the message loop, so tick handlers
        /// can touch the control directly.
        /// </summary>
        private Timer timerSelectionChanged;

        private Timer timerShowDisplayRectangle;

        private void InitializeTimerSelectionChanged()
        {
            if (CALNETECRunMode.Active)
            {
                timerSelectionChanged = new Timer();
                timerSelectionChanged.Tick += timerSelectionChanged_Tick;
            }
        }

        private void DisposeTimerSelectionChanged()
        {
            try
            {
                if (timerSelectionChanged != null)
                {
                    timerSelectionChanged.Stop();
                    timerSelectionChanged.Tick -= timerSelectionChanged_Tick;
                    timerSelectionChanged.Dispose();
                    timerSelectionChanged = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The tick handler only stops the timer, so any tick happens once per start.
        /// </summary>
        private void timerSelectionChanged_Tick(object sender, EventArgs e)
        {
            timerSelectionChanged.Stop();
        }

        private void InitializeTimerShowDisplayRectangle()
        {
            if (CALNETECRunMode.Active)
            {
                timerShowDisplayRectangle = new Timer();
                timerShowDisplayRectangle.Tick += timerShowDisplayRectangle_Tick;
            }
        }

        private void DisposeTimerShowDisplayRectangle()
        {
            try
            {
                if (timerShowDisplayRectangle != null)
                {
                    timerShowDisplayRectangle.Stop();
                    timerShowDisplayRectangle.Tick -= timerShowDisplayRectangle_Tick;
                    timerShowDisplayRectangle.Dispose();
                    timerShowDisplayRectangle = null;
                }
            }
            catch
            {
            }
        }

        private void StartStopTimerShowDisplayRectangle(bool yStartStop)
        {
            if (yStartStop)
                StartTimerShowDisplayRectangle();
            else
                StopTimerShowDisplayRectangle();
        }

        private void StartTimerShowDisplayRectangle()
        {
            // InvokeOnlyIfRequired runs the method again on the UI thread and returns true when it
            // had to, so the worker-side call ends here.
            if (this.InvokeOnlyIfRequired(() => StartTimerShowDisplayRectangle()))
                return;
            // The timer is null when not in run mode. Callers reach here only through checks on
            // CALNETECRunMode, except the ShowSpecialChars setter.
            timerShowDisplayRectangle.Stop();
            // Stop, interval, Start resets the countdown, so each call delays the tick by the full
            // 250 ms again.
            timerShowDisplayRectangle.Interval = TIMER_SHOW_SPECIAL_CHARS_INTERVAL_MS;
            timerShowDisplayRectangle.Start();
        }

        private void StopTimerShowDisplayRectangle()
        {
            if (this.InvokeOnlyIfRequired(() => StopTimerShowDisplayRectangle()))
                return;
            timerShowDisplayRectangle.Stop();
        }

        private void timerShowDisplayRectangle_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot per restart. The scan then runs only while
            // ShowSpecialChars is still set.
            StopTimerShowDisplayRectangle();
            if (ShowSpecialChars)
            {
                Refresh();
                OnPELMETRAPaintSpecialChars();
            }
        }

        #endregion

        #region STRG Char Enabled und Keys

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Shortcuts apply only while the content is not plain text. KeyData must match
            // exactly, so Ctrl+Shift+F, for example, does not toggle bold.
            if (IsFormatRTFText)
            {
                // Ctrl+F toggles bold, Ctrl+K italic, Ctrl+U underline and Ctrl+S strikeout, each
                // only when PELMETRACapabilities allows it, on ranges split from the selection.
                if (e.KeyData == (Keys.F | Keys.Control))
                {
                    if (PELMETRACapabilities.PELMETRACanBold())
                    {
                        PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle, PELMETRARichTextBoxFontStyles.Bold);
                    }
                }
                else if (e.KeyData == (Keys.K | Keys.Control))
                {
                    if (PELMETRACapabilities.PELMETRACanItalic())
                    {
                        PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle, PELMETRARichTextBoxFontStyles.Italic);
                    }
                }
                else if (e.KeyData == (Keys.U | Keys.Control))
                {
                    if (PELMETRACapabilities.PELMETRACanUnderline())
                    {
                        PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle, PELMETRARichTextBoxFontStyles.Underline);
                    }
                }
                else if (e.KeyData == (Keys.S | Keys.Control))
                {
                    if (PELMETRACapabilities.PELMETRACanStrikeout())
                    {
                        PELMETRAApplySelectionChange(E2KRTFBoxChangeSelectionFlags.ToggleFontStyle, PELMETRARichTextBoxFontStyles.Strikeout);
                    }
                }
            }
        }
        /// <summary>
        /// The base OnKeyUp is called first, so KeyUp subscribers receive the event.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Ctrl+F1 on key release sends the named operation through
            // OnPELMETRAHandleItemOperation, so subscribers and the item factory can both act on
            // it.
            if (e.KeyData == (Keys.F1 | Keys.Control))
            {
                PELMETRAHandleItemOperation("DIAGNOSTIC_RTF_PROPERTIES");
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base runs first. Ctrl+C is only traced, while Ctrl+Shift+C and Ctrl+X click the
            // context menu's copy and cut items, so those items' handlers do the work.
            base.OnKeyDown(e);
            if (e.KeyData == (Keys.C | Keys.Control))
                PELMETRATraceLog.AddLine(this, e.KeyData.ToString());
            var CTXX = ContextMenuStrip as PELMETRAContextMenuEditText;
            if (CTXX != null)
            {
                if (e.KeyData == (Keys.C | Keys.Shift | Keys.Control))
                {
                    CTXX.biCopy.PerformClick();
                }
                if (e.KeyData == (Keys.X | Keys.Control))
                {
                    CTXX.biCut.PerformClick();
                }
            }
        }


        #endregion

        #region HandleItemOperation

        /// <summary>
        /// Wraps the name in new operation arguments and sends them down the same path as the
        /// overload that takes prepared arguments.
        /// </summary>
        public void PELMETRAHandleItemOperation(string yItemName)
        {
            OnPELMETRAHandleItemOperation(new E2KRTFBoxOperationItemEventArgs(yItemName));
        }

        public void PELMETRAHandleItemOperation(E2KRTFBoxOperationItemEventArgs e)
        {
            OnPELMETRAHandleItemOperation(e);
        }

        /// <summary>
        /// Only Handled set before this call stops processing. Subscribers run next, and the
        /// factory is called afterwards even if a subscriber set Handled.
        /// </summary>
        protected virtual void OnPELMETRAHandleItemOperation(E2KRTFBoxOperationItemEventArgs e)
        {
            // Falls im letzten Handler festgelegt wurde, das Ergebnis gut ist und sonst nichts mehr gemacht werden muss
            if (e.Handled)
                return;

            RaiseE2KRTFBoxHandleOperationItem(this, e);

            E2KRTFBoxGUIItemsFactory.HandleItemOperation(this, e);

        }
        #endregion
        
    }
}
