/*
 * Shows text in a form built around a rich text box, together with a menu strip, an edit context
 * menu, a marker and font tool strip, a line number panel and a status strip. Content comes in as
 * plain text, RTF, a PELMETRADocument, a file or a stream, and it goes out by Save As, print or
 * page preview. Font name, font size, line wrap and line numbers live in the nested
 * PELMETRAViewerSettings object. That object is registered in PELMETRASettings before settings are
 * restored, read back into the controls after restore, and saved again on every change. The
 * constructor builds the extra UI only when CALNETECRunMode.Active is set. OnLoad then applies the
 * read-only state that follows from the paste flag and draws the first line numbers.
 */
#region Usings

using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Document;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Printing;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.Documents;

#endregion

namespace CALNETEC.Windows.Forms.Viewers
{
    /// <summary>
    /// Sicht des Textes anzeigen.
    /// </summary>
    public class PELMETRAFormTextViewer : PELMETRAFormWithManagedState
    {
        #region Common

        /// <summary>
        /// Created in the constructor from this.components, so it is disposed together with the
        /// form. It gets an extra GOTO entry, and OnLoad marks its editing entries as not possible
        /// when pasting is not allowed.
        /// </summary>
        private PELMETRAContextMenuEditText _editContextMenu = null;
        /// <summary>
        /// Added to the menu strip in the constructor and bound to this form only in OnLoad through
        /// SetParentForm.
        /// </summary>
        private PELMETRAMenuItemTopMost miTopMost = null;
        /// <summary>
        /// Created on the first print, preview or page setup request and then reused by the later
        /// calls of all three.
        /// </summary>
        private PELMETRATextPrinter _printer = null;
        /// <summary>
        /// Read each time the menu opens, to show or hide OPENFILE, and checked again in
        /// OnOpenFile.
        /// </summary>
        private bool _allowOpenFile = false;
        /// <summary>
        /// Read only in OnLoad, where it decides rtfBox.ReadOnly and which edit menu entries stay
        /// possible. A change after load has no effect on either.
        /// </summary>
        private bool _allowPasteText = false;
        private PELMETRATextViewerMarkerToolStrip tsTextMarker = null;
        /// <summary>
        /// OnPELMETRARestoreSettings uses this strip directly, so it must exist before settings are
        /// restored. It is created only in run mode.
        /// </summary>
        private PELMETRATextViewerFontToolStrip tsFontSelection = null;

        #endregion
        #region ViewerSettings

        /// <summary>
        /// Holds the persisted view options. It is written to and read from XML attributes through
        /// IXmlNodeSaveable.
        /// </summary>
        [Serializable()]
        public class PELMETRAViewerSettings : IXmlNodeSaveable
        {
            /// <summary>
            /// These initializers are the defaults that ReadFromXmlNode falls back to for
            /// attributes missing from the node.
            /// </summary>
            private string _fontName = "Consolas";
            private int _fontSize = 8;
            private bool _lineWrap = false;
            private bool _lineNumbers = false;

            public void ReadFromXmlNode(XmlNode yNode)
            {
                // A fresh instance supplies the fallback values, so a missing attribute resets its
                // field to the initializer default and not to the value it held before. For
                // example, a node without LineWrap yields false even if this instance had true.
                PELMETRAViewerSettings lDefaults = new PELMETRAViewerSettings();
                this._fontName = XmlHelper.GetAttributeValue("FontName", lDefaults._fontName, yNode);
                this._fontSize = XmlHelper.GetAttributeValue("FontSize", lDefaults._fontSize, yNode);
                this._lineWrap = XmlHelper.GetAttributeValue("LineWrap", lDefaults._lineWrap, yNode);
                this._lineNumbers = XmlHelper.GetAttributeValue("LineNumbers", lDefaults._lineNumbers, yNode);
            }

            public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
            {
                // Writes the same four attribute names that ReadFromXmlNode reads. Renaming one
                // side alone breaks the round trip.
                XmlHelper.SetAttributeValue("FontName", this._fontName, yNode, yDocument);
                XmlHelper.SetAttributeValue("FontSize", this._fontSize, yNode, yDocument);
                XmlHelper.SetAttributeValue("LineWrap", this._lineWrap, yNode, yDocument);
                XmlHelper.SetAttributeValue("LineNumbers", this._lineNumbers, yNode, yDocument);
            }

            public string FontName
            {
                get
                {
                    return this._fontName;
                }
                set
                {
                    this._fontName = value;
                }
            }

            public int FontSize
            {
                get
                {
                    return this._fontSize;
                }
                set
                {
                    this._fontSize = value;
                }
            }

            public bool LineWrap
            {
                get
                {
                    return this._lineWrap;
                }
                set
                {
                    this._lineWrap = value;
                }
            }

            public bool LineNumbers
            {
                get
                {
                    return this._lineNumbers;
                }
                set
                {
                    this._lineNumbers = value;
                }
            }
        }

        /// <summary>
        /// Looked up from the settings store on every access, so it is only non-null after
        /// OnPELMETRARegisterObjectsBeforeRestoreSettings has registered the instance; LineWrap,
        /// LineNumbers and the line number helpers all dereference it without a null check.
        /// </summary>
        protected PELMETRAViewerSettings ViewerSettings => PELMETRASettings.HTSettings[nameof(ViewerSettings)] as PELMETRAViewerSettings;

        /// <summary>
        /// Registers an instance under the key "ViewerSettings" before the base restore runs, so
        /// the store has an object to fill. The ViewerSettings property looks it up by the same
        /// key.
        /// </summary>
        protected override void OnPELMETRARegisterObjectsBeforeRestoreSettings()
        {
            PELMETRASettings.RegisterObject(nameof(ViewerSettings), new PELMETRAViewerSettings());
            base.OnPELMETRARegisterObjectsBeforeRestoreSettings();
        }

        protected override void OnPELMETRARestoreSettings()
        {
            // The base restore runs first, then the stored values are pushed into the controls.
            // The LineWrap and LineNumbers setters each call SaveSettings, so this step writes the
            // store again.
            base.OnPELMETRARestoreSettings();
            this.LineWrap = this.ViewerSettings.LineWrap;
            this.LineNumbers = this.ViewerSettings.LineNumbers;
            // Applies the saved font through the font strip and not directly on rtfBox.
            this.tsFontSelection.SetCurrentFont(this.ViewerSettings.FontName, this.ViewerSettings.FontSize);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Flag einer Zeilenumbruch ist erlaubt oder nicht (Default = <c>false</c>).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool LineWrap
        {
            get
            {
                return ViewerSettings.LineWrap;
            }
            set
            {
                // The value is stored and saved at once, then mapped to the box's margin style:
                // LimitToVisibleCore wraps at the visible width, and None turns wrapping off.
                ViewerSettings.LineWrap = value;
                PELMETRASettings.SaveSettings();
                if (value)
                {
                    this.rtfBox.RightMarginStyle = PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore;
                }
                else
                {
                    this.rtfBox.RightMarginStyle = PELMETRARichTextBoxRightMarginStyle.None;
                }
            }
        }

        /// <summary>
        /// Flag ob Zeilennummer angezeigt werden (Default = <c>false</c>).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool LineNumbers
        {
            get
            {
                return ViewerSettings.LineNumbers;
            }
            set
            {
                // Only the panel's visibility changes here. Drawing the numbers is left to the
                // caller, as the LINENUMBERS menu case does with ShowLineNumbersNow.
                ViewerSettings.LineNumbers = value;
                PELMETRASettings.SaveSettings();
                this.panelLineNumbers.Visible = value;
            }
        }

        /// <summary>
        /// Flag, ob Open verwendet werden darf (Default = <c>false</c>).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool AllowOpen
        {
            get
            {
                return this._allowOpenFile;
            }
            set
            {
                // Takes effect the next time the menu opens, because
                // msDocument_PELMETRABeforePopup reads the field at that moment.
                this._allowOpenFile = value;
            }
        }

        /// <summary>
        /// Flag, ob Einfügen erlaubt ist (Default = <c>false</c>).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool AllowPaste
        {
            get
            {
                return this._allowPasteText;
            }
            set
            {
                // Must be set before the form loads, because OnLoad is the only place that reads
                // this flag.
                this._allowPasteText = value;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Reintext zeigen
        /// </summary>
        /// <param name="yText">Reintext</param>
        public void PELMETRASetPlainText(string yText)
        {
            // Replaces the whole content. The box's TextChanged handler then refreshes the status
            // strip.
            this.rtfBox.Text = yText;
        }

        /// <summary>
        /// RTF-Text zeigen.
        /// </summary>
        /// <param name="yRTFText">RTF-Text</param>
        public void PELMETRASetRTFText(string yRTFText)
        {
            this.rtfBox.Rtf = yRTFText;
        }

        /// <summary>
        /// PELMETRA-Dokument importieren.
        /// </summary>
        /// <param name="yDocument">PELMETRA-Dokument</param>
        public void PELMETRASetPELMETRADocument(PELMETRADocument yDocument)
        {
            // The document is converted to RTF and shown with its formatting.
            this.rtfBox.Rtf = yDocument.ToRTFText();
        }

        /// <summary>
        /// Datei als Plainttext anzeigen.
        /// </summary>
        /// <param name="yFileName">Dateiname.</param>
        public void PELMETRASetFile(string yFileName)
        {
            // Reads the file as UTF-8.
            this.PELMETRASetFile(yFileName, Encoding.UTF8);
        }

        /// <summary>
        /// Datei mit Kodierungsangabe mit zanzeigen.
        /// </summary>
        /// <param name="yFileName">Name der Datei</param>
        /// <param name="yEncoding">Kodierung der Datei</param>
        public void PELMETRASetFile(string yFileName, Encoding yEncoding)
        {
            // The box is assigned only after ReadToEnd completes. On any failure, such as a
            // missing file or a decoding error, the old content stays and the exception goes only
            // to the debug log, with no dialog.
            try
            {
                using (FileStream lFileStream = File.OpenRead(yFileName))
                {
                    using (TextReader lReader = new StreamReader(lFileStream, yEncoding))
                    {
                        this.rtfBox.Text = lReader.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        /// <summary>
        /// Stream als Text anzeigen.
        /// </summary>
        /// <param name="yStream">Zu zeigender Datenstrom.</param>
        public void PELMETRASetStream(Stream yStream)
        {
            this.PELMETRASetStream(yStream, Encoding.UTF8);
        }

        /// <summary>
        /// Stream mit einer bestimmten Kodierung anzeigen.
        /// </summary>
        /// <param name="yStream">Datenstrom.</param>
        /// <param name="yEncoding">Kodierung.</param>
        public void PELMETRASetStream(Stream yStream, Encoding yEncoding)
        {
            try
            {
                // Disposing the StreamReader also disposes the caller's stream, so the stream
                // cannot be used after this call. Reading starts at the stream's current position.
                using (TextReader lReader = new StreamReader(yStream, yEncoding))
                {
                    this.rtfBox.Text = lReader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(new ExceptionInfo(e));
            }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Csntruktor mit Überschrift.
        /// </summary>
        public PELMETRAFormTextViewer(string yCaption)
            : this(yCaption, false, false)
        { }

        /// <summary>
        /// Only an empty caption keeps the designer title "Text-Ansicht". Both flags are stored
        /// before OnLoad reads them.
        /// </summary>
        public PELMETRAFormTextViewer(string yCaption, bool yAllowOpenFile, bool yAllowPasteText)
            : this()
        {
            if (yCaption != "")
            {
                base.Text = yCaption;
            }
            this._allowOpenFile = yAllowOpenFile;
            this._allowPasteText = yAllowPasteText;
        }

        public PELMETRAFormTextViewer() : base()
        {
            InitializeComponent();
            // Outside run mode only the designer layout exists. Menus, tool strips, the context
            // menu and the event wiring are built only inside this block.
            if (CALNETECRunMode.Active)
            {
                this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.COMMON.Lookup);

                this.ssDocument.tsslText.Text = "";
                // The zoom button is hidden, but its handler is still wired and converts the
                // selected percentage into the box's zoom factor.
                this.ssDocument.tssbZoom.Visible = false;
                this.ssDocument.tssbZoom.ZoomSelectionChanged += new PELMETRAIntSelectedEventHandler(tssbZoom_ZoomSelectionChanged);

                this._editContextMenu = new PELMETRAContextMenuEditText(this.components);
                // Inserts the "Gehe zu" entry before TEXT_REPLACE with Ctrl+G.
                // _editContextMenu_PELMETRAHandleMenuOperation enables it and carries it out.
                this._editContextMenu.PELMETRAAddBefore("TEXT_REPLACE", "GOTO", "Gehe &zu...", Shortcut.CtrlG, "", PELMETRASeparator.No, "");
                this.rtfBox.AttachToEditContextMenu = true;
                this._editContextMenu.PELMETRASetContextMenuStripAndTrapEvents(this.rtfBox, true);
                this._editContextMenu.PELMETRAHandleMenuOperation +=
                    new PELMETRAContextMenuHandleOperationEventHandler(_editContextMenu_PELMETRAHandleMenuOperation);

                //
                // msDocument
                //
                this.msDocument.ShowItemToolTips = true;
                this.msDocument.PELMETRABeforePopup += new System.ComponentModel.CancelEventHandler(msDocument_PELMETRABeforePopup);
                this.msDocument.PELMETRAMenuItemClicked += new PELMETRAMenuItemClickedEventHandler(msDocument_PELMETRAMenuItemClicked);
                this.msDocument.PELMETRAAddItem("FILE", "&Datei", Shortcut.None, "", "");

                this.msDocument["FILE"].PELMETRAAddItem("OPENFILE", "Öffnen", Shortcut.CtrlO, PELMETRAImageNames.FILE.Open, PELMETRASeparator.No, "");
                this.msDocument["FILE"].PELMETRAAddItem("SAVEAS", "Speichern &unter", Shortcut.CtrlS, PELMETRAImageNames.FILE.SaveAs, PELMETRASeparator.Yes, "");
                this.msDocument["FILE"].PELMETRAAddItem("PAGESETUP", "&Seite einrichten", Shortcut.None, PELMETRAImageNames.PRINT.PageSetup, PELMETRASeparator.Yes, "");
                this.msDocument["FILE"].PELMETRAAddItem("PAGEPREVIEW", "&Voransicht", Shortcut.None, PELMETRAImageNames.PRINT.PagePreview, PELMETRASeparator.No, "");
                this.msDocument["FILE"].PELMETRAAddItem("PRINT", "&Drucken", Shortcut.CtrlP, PELMETRAImageNames.PRINT.Print, PELMETRASeparator.Yes, "");
                this.msDocument["FILE"].PELMETRAAddItem("CLOSE", "Schließen", Shortcut.None, PELMETRAImageNames.FILE.Close, PELMETRASeparator.Yes, "");

                // The context menu supplies its own root item, so the Edit menu sits between File
                // and View and shares its entries with the right-click menu.
                this.msDocument.Items.Add(this._editContextMenu.GetNewRootMenuItem());
                this.msDocument.PELMETRAAddItem("VIEW", "&Ansicht", Shortcut.None, "", "");
                this.msDocument["VIEW"].PELMETRAAddItem("LINEWRAP", "&Zeilenumbruch", Shortcut.None, "", PELMETRASeparator.No, "");
                this.msDocument["VIEW"].PELMETRAAddItem("LINENUMBERS", "Zeilen&nummern", Shortcut.None, "", PELMETRASeparator.Yes, "");

                this.miTopMost = new PELMETRAMenuItemTopMost();
                this.msDocument.PELMETRAAddItem(this.miTopMost);

                // The font is copied once at construction. Later font changes from the font strip
                // do not reassign it here.
                this.panelLineNumbers.Font = this.rtfBox.Font;

                this.tsTextMarker = new PELMETRATextViewerMarkerToolStrip(this.rtfBox);
                this.tspStandard.PELMETRAAddToHostPanelAppend(tsTextMarker, 0);
                this.tsFontSelection = new PELMETRATextViewerFontToolStrip(this.rtfBox);
                this.tsFontSelection.CurrentFontChanged += new EventHandler(tsFontSelection_CurrentFontChanged);
                // Places the font strip after the marker strip in the standard tool strip panel.
                this.tspStandard.PELMETRAAddToHostPanelAfter(this.tsFontSelection, this.tsTextMarker);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // OnShown runs once per form, so the DialogHeader prefix is added once. For example,
            // "Text-Ansicht" becomes DialogHeader + " - Text-Ansicht".
            this.Text = PELMETRADialogBase.DialogHeader + " - " + this.Text;
        }

        #endregion
        #region Interne Verwaltung

        private void tsFontSelection_CurrentFontChanged(object sender, EventArgs e)
        {
            // Refreshes the status strip with focus and redraws the line numbers for the new font
            // metrics, then persists the new name and size.
            this.ShowControlsForCurrentSelectionAndFocus(true);
            this.ShowLineNumbersNow();
            this.ViewerSettings.FontName = this.tsFontSelection.CurrentFontName;
            this.ViewerSettings.FontSize = this.tsFontSelection.CurrentFontSize;
            PELMETRASettings.SaveSettings();
        }

        private void _editContextMenu_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
        {
            if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup)
            {
                // GOTO is enabled only with two or more lines. Empty text (0 lines) and a single
                // line (1) leave it disabled.
                e.ContextMenu["GOTO"].Enabled = ((this.rtfBox.Lines.Length > 1));
            }
            else if (e.OperationTyp == PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick)
            {
                if (e.ClickedMenuItem.Name == "GOTO")
                {
                    // The dialog receives the current line count. The caret moves only when the
                    // dialog returns OK.
                    using (PELMETRAFormTextViewerGoto lFormGoto = new PELMETRAFormTextViewerGoto(this.rtfBox.Lines.Length))
                    {
                        if (lFormGoto.ShowDialog(this) == DialogResult.OK)
                        {
                            this.rtfBox.PELMETRAGotoLine(lFormGoto.LineNumber, false);
                            this.rtfBox.Focus();
                        }
                    }
                }
            }
        }

        private void msDocument_PELMETRABeforePopup(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Available=false removes OPENFILE from view instead of greying it out. The check
            // marks are resynced from the settings on every popup.
            this.msDocument["FILE"]["OPENFILE"].Available = this._allowOpenFile == true;
            this.msDocument["VIEW"]["LINEWRAP"].Checked = this.LineWrap;
            this.msDocument["VIEW"]["LINENUMBERS"].Checked = this.LineNumbers;
        }

        private void msDocument_PELMETRAMenuItemClicked(object sender, PELMETRAMenuItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Name)
            {
                case "OPENFILE":
                    this.OnOpenFile();
                    break;
                case "SAVEAS":
                    this.OnSaveAs();
                    break;
                case "CLOSE":
                    this.Close();
                    break;
                case "PRINT":
                    this.OnPrint();
                    break;
                case "PAGEPREVIEW":
                    this.OnPagePreview();
                    break;
                case "PAGESETUP":
                    this.OnPageSetup();
                    break;
                case "LINEWRAP":
                    // Goes through the property, so the new state is saved and the margin style is
                    // updated.
                    this.LineWrap = !this.LineWrap;
                    break;
                case "LINENUMBERS":
                    this.LineNumbers = !this.LineNumbers;
                    // Redraws right after the toggle. When the toggle turns numbers off,
                    // ShowLineNumbersNow does nothing because it checks the setting first.
                    this.ShowLineNumbersNow();
                    break;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.miTopMost.SetParentForm(this);
            // Without paste permission the box is read-only, and every text-changing entry of the
            // edit menu is marked as not possible. Entries such as copy are left untouched.
            this.rtfBox.ReadOnly = !this._allowPasteText;
            if (!this._allowPasteText)
            {
                this._editContextMenu.biUndo.Possible = false;
                this._editContextMenu.biRedo.Possible = false;
                this._editContextMenu.biCut.Possible = false;
                this._editContextMenu.biDelete.Possible = false;
                this._editContextMenu.biPaste.Possible = false;
                this._editContextMenu.biTrimSingle.Possible = false;
                this._editContextMenu.biTrimMultiLines.Possible = false;
                this._editContextMenu.biReplace.Possible = false;
            }
            // First drawing of the line numbers, once the controls have their loaded size.
            this.ShowLineNumbersNow();
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            // The number of visible lines changes with the size, so the numbers are redrawn after
            // a resize.
            this.ShowLineNumbersNow();
        }

        private void OnSaveAs()
        {
            using (SaveFileDialog lSaveDialog = new SaveFileDialog())
            {
                lSaveDialog.AddExtension = true;
                lSaveDialog.DefaultExt = "txt";
                lSaveDialog.Filter = "TXT-Dateien|*.txt|RTF-Dateien|*.rtf|PELMETRA-Dateien|*.xml";
                lSaveDialog.RestoreDirectory = true;
                if (lSaveDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string fileName = lSaveDialog.FileName;
                    ExceptionListener lExceptionListener = new ExceptionListener("OnSaveAs");
                    try
                    {
                        // The format follows the extension of the chosen file name, not the
                        // selected filter. Any unknown extension, such as "csv", is saved as plain
                        // text.
                        string lExtension = Path.GetExtension(fileName);
                        lExtension = FileHelper.EnsureNonDottedLowerExtension(lExtension);
                        switch (lExtension)
                        {
                            case "txt":
                            default:
                                this.rtfBox.SaveFile(fileName, RichTextBoxStreamType.PlainText);
                                break;
                            case "rtf":
                                this.rtfBox.SaveFile(fileName, RichTextBoxStreamType.RichText);
                                break;
                            case "xml":
                                PELMETRADocument lDocument = new PELMETRADocument();
                                // The RTF content is imported into a new PELMETRADocument, which
                                // is then saved as XML.
                                lDocument.ImportFromRTFText(this.rtfBox.Rtf, '«', '»');
                                lDocument.Save(fileName);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        lExceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
                    }
                    // Runs after the try block, whether or not an exception occurred, and passes
                    // the collected exceptions to the error dialog together with the file name.
                    PELMETRADialogError.ShowIfExceptions(this,
                        "Fehler beim Speichern der Datei!",
                        string.Format("Die Datei: '{0}' konnte nicht gespeichert werden!", fileName),
                        lExceptionListener);
                }
            }
        }

        private void OnOpenFile()
        {
            // Checked again here, so the call does nothing when opening is not allowed, even if it
            // is reached other than through the visible menu entry.
            if (this._allowOpenFile == true)
            {
                using (OpenFileDialog lOpenDialog = new OpenFileDialog())
                {
                    lOpenDialog.AddExtension = true;
                    lOpenDialog.DefaultExt = "txt";
                    lOpenDialog.Filter = "TXT-Dateien|*.txt|RTF-Dateien|*.rtf|XML-Dateien|*.xml|XSD-Dateien|*.xsd|LOG-Dateien|*.log";
                    lOpenDialog.RestoreDirectory = true;
                    if (lOpenDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        string fileName = lOpenDialog.FileName;
                        ExceptionListener lExceptionListener = new ExceptionListener("OnOpenFile");
                        try
                        {
                            string lExtension = Path.GetExtension(fileName);
                            lExtension = FileHelper.EnsureNonDottedLowerExtension(lExtension);
                            switch (lExtension)
                            {
                                case "txt":
                                case "log":
                                case "xml":
                                case "xsd":
                                default:
                                    // Only "rtf" loads as rich text. XML, including a file saved
                                    // above in PELMETRADocument format, is shown as raw markup.
                                    this.rtfBox.LoadFile(fileName, RichTextBoxStreamType.PlainText);
                                    break;
                                case "rtf":
                                    this.rtfBox.LoadFile(fileName, RichTextBoxStreamType.RichText);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            lExceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
                        }
                        PELMETRADialogError.ShowIfExceptions(this,
                            "Fehler beim Öffnen der Datei!",
                            string.Format("Die Datei: '{0}' konnte nicht geöffnet werden!", fileName),
                            lExceptionListener);
                    }
                }
            }
        }

        private void OnPrint()
        {
            // The printer is shared with preview and page setup, and only the first of these calls
            // creates it.
            if (this._printer == null)
            {
                this._printer = new PELMETRATextPrinter();
            }
            // Only the plain text and the box font are passed on, so colours or other formatting
            // in the box are not printed.
            this._printer.PELMETRAPrintText(this, this.rtfBox.Text, this.rtfBox.Font);
        }

        private void OnPagePreview()
        {
            if (this._printer == null)
            {
                this._printer = new PELMETRATextPrinter();
            }
            this._printer.PELMETRAShowPagePreview(this, this.rtfBox.Text, this.rtfBox.Font);
        }

        private void OnPageSetup()
        {
            if (this._printer == null)
            {
                this._printer = new PELMETRATextPrinter();
            }
            this._printer.PELMETRAShowPageSetup(this);
        }

        private void tssbZoom_ZoomSelectionChanged(object sender, PELMETRAIntSelectedEventArgs e)
        {
            // Converts a percentage into a factor, e.g. 150 → 1.5f.
            this.rtfBox.ZoomFactor = (float)e.Selected / 100f;
        }

        private void rtfBox_Enter(object sender, EventArgs e)
        {
            // Entering the box forces focus, so the caret position is shown right away.
            this.ShowControlsForCurrentSelectionAndFocus(true);
        }

        private void rtfBox_TextChanged(object sender, EventArgs e)
        {
            // Refreshes the status strip without taking focus. Without focus the line and column
            // fields show just "Z" and "S".
            this.ShowControlsForCurrentSelectionAndFocus(false);
        }

        private void rtfBox_SelectionChanged(object sender, EventArgs e)
        {
            this.ShowControlsForCurrentSelectionAndFocus(false);

            // Selection changes use StartShowLineNumbers. Load, resize, font change and the menu
            // toggle use ShowLineNumbersNow.
            this.StartShowLineNumbers();
        }

        private void ShowControlsForCurrentSelectionAndFocus(bool ySetFocus)
        {
            // When called off the UI thread, the call is re-sent through Invoke with the same
            // argument, and the control updates happen only on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new BoolTellerDelegate(this.ShowControlsForCurrentSelectionAndFocus), new object[] { ySetFocus });
            }
            else
            {
                if (ySetFocus && !this.rtfBox.Focused)
                {
                    this.rtfBox.Focus();
                }
                if (this.rtfBox.Focused)
                {
                    this.ssDocument.tsslLine.Text = $"Z{this.rtfBox.CaretPosition.Line}";
                    this.ssDocument.tsslColumn.Text = $"S{this.rtfBox.CaretPosition.Column}";
                }
                else
                {
                    this.ssDocument.tsslLine.Text = $"Z";
                    this.ssDocument.tsslColumn.Text = $"S";
                }
                // A width of 0 shows "-". Otherwise millimetres are divided by 10 and formatted
                // "#.0": 123 mm gives "12.3 cm", and 5 mm gives ".5 cm" because # drops the
                // leading zero. The decimal separator follows the current culture.
                if (this.rtfBox.TextDimensions.WidthMM == 0)
                {
                    this.ssDocument.tsslTextWidth.Text = "-";
                }
                else
                {
                    this.ssDocument.tsslTextWidth.Text = $"{this.rtfBox.TextDimensions.WidthMM / 10f:#.0} cm";
                }
            }
        }

        private void rtfBox_VScroll(object sender, EventArgs e)
        {
            this.StartShowLineNumbers();
        }

        private void StartShowLineNumbers()
        {
            // Both helpers do nothing while line numbers are switched off, and both read the
            // setting through the ViewerSettings lookup.
            if (ViewerSettings.LineNumbers == true)
            {
                this.panelLineNumbers.PELMETRAStartShowLineNumbers(this.rtfBox);
            }
        }

        private void ShowLineNumbersNow()
        {
            if (ViewerSettings.LineNumbers == true)
            {
                this.panelLineNumbers.PELMETRAShowLineNumbersNow(this.rtfBox);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the edit context menu and the tool tip, so disposing it disposes
            // both.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Designer

        private PELMETRARichTextBox rtfBox;
        private PELMETRAMenuStrip msDocument;
        private PELMETRADocumentEditStatusStrip ssDocument;
        private ToolTip toolTip;
        private System.ComponentModel.IContainer components;
        private PELMETRATextViewerLineNumberPanel panelLineNumbers;
        private Panels.PELMETRAPanel panelTop;
        private ToolStrips.PELMETRAToolStripPanel tspStandard;

        /// <summary>
        /// Controls are added in the order rtfBox, panelLineNumbers, ssDocument, panelTop. WinForms
        /// docks in reverse order of addition, so the top panel, status strip and line number panel
        /// claim their edges first, and the Fill-docked rtfBox takes the space that remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rtfBox = new CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBox();
            this.msDocument = new CALNETEC.Windows.Forms.Menus.PELMETRAMenuStrip();
            this.ssDocument = new CALNETEC.Windows.Forms.Documents.PELMETRADocumentEditStatusStrip();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelLineNumbers = new CALNETEC.Windows.Forms.Viewers.PELMETRATextViewerLineNumberPanel();
            this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.tspStandard = new CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStripPanel();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtfBox
            // 
            this.rtfBox.BackColor = System.Drawing.Color.White;
            this.rtfBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtfBox.BulletIndent = 24;
            this.rtfBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtfBox.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtfBox.Location = new System.Drawing.Point(35, 26);
            this.rtfBox.Name = "rtfBox";
            this.rtfBox.NoneEditRegionBackColor = System.Drawing.Color.Empty;
            this.rtfBox.Size = new System.Drawing.Size(549, 416);
            this.rtfBox.TabIndex = 1;
            this.rtfBox.Text = "";
            this.rtfBox.SelectionChanged += new System.EventHandler(this.rtfBox_SelectionChanged);
            this.rtfBox.VScroll += new System.EventHandler(this.rtfBox_VScroll);
            this.rtfBox.TextChanged += new System.EventHandler(this.rtfBox_TextChanged);
            this.rtfBox.Enter += new System.EventHandler(this.rtfBox_Enter);
            // 
            // msDocument
            // 
            this.msDocument.Location = new System.Drawing.Point(0, 0);
            this.msDocument.Name = "msDocument";
            this.msDocument.Size = new System.Drawing.Size(584, 24);
            this.msDocument.TabIndex = 2;
            // 
            // ssDocument
            // 
            this.ssDocument.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ssDocument.Location = new System.Drawing.Point(0, 442);
            this.ssDocument.Name = "ssDocument";
            this.ssDocument.Size = new System.Drawing.Size(584, 20);
            this.ssDocument.TabIndex = 3;
            // 
            // panelLineNumbers
            // 
            this.panelLineNumbers.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLineNumbers.Location = new System.Drawing.Point(0, 26);
            this.panelLineNumbers.Name = "panelLineNumbers";
            this.panelLineNumbers.Size = new System.Drawing.Size(35, 416);
            this.panelLineNumbers.TabIndex = 4;
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = true;
            this.panelTop.BorderColor = System.Drawing.Color.Silver;
            this.panelTop.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
            this.panelTop.Controls.Add(this.tspStandard);
            this.panelTop.Controls.Add(this.msDocument);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.panelTop.Size = new System.Drawing.Size(584, 26);
            this.panelTop.TabIndex = 5;
            // 
            // tspStandard
            // 
            this.tspStandard.BackColor = System.Drawing.Color.Transparent;
            this.tspStandard.Dock = System.Windows.Forms.DockStyle.Top;
            this.tspStandard.Location = new System.Drawing.Point(0, 24);
            this.tspStandard.Name = "tspStandard";
            this.tspStandard.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.tspStandard.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.tspStandard.Size = new System.Drawing.Size(584, 0);
            // 
            // PELMETRAFormTextViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(584, 462);
            this.Controls.Add(this.rtfBox);
            this.Controls.Add(this.panelLineNumbers);
            this.Controls.Add(this.ssDocument);
            this.Controls.Add(this.panelTop);
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "PELMETRAFormTextViewer";
            this.Text = "Text-Ansicht";
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
