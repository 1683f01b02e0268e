/*
 * Shows validation results (errors, warnings, infos) as tiles in a list, under a header label that
 * sums up the counts. The data comes from one of two sources: a ValidatorBase, through its
 * Listener, or a standalone CheckErrorListener. The two setters each clear the other source and
 * then call ReadData, which empties the list, adds one tile per entry, updates the header and
 * adjusts the height. The Add methods create a listener if none exists, append the entry to it and
 * add its tile at once. Methods that touch the UI forward themselves to the UI thread with Invoke,
 * which waits for them to finish. CheckErrorInfoEventArgs carries one or more entries for the
 * ErrorDoubleClick event.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Previews;
using CALNETEC.Windows.Forms.UIEditors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Validation
{
    /// <summary>
    /// Control zur Anzeige von Prüfergebnissen (Fehler, Warnungen, Infos) als Kacheln
    /// </summary>
    public partial class PELMETRAValidationErrorsTiledControl : PELMETRAUserControl
    {
        /// <summary>
        /// Key object under which ErrorDoubleClick handlers are stored in the inherited Events
        /// list; lookups match it by reference, so this one instance must be used for add, remove
        /// and raise.
        /// </summary>
        private object _eventKeyErrorDoubleClick = new object();

        Size _originalSize = new Size(0, 0);

        #region Fields

        // Verwendet wenn ein Validator bzw. dessen Listener gesetzt wurde
        ValidatorBase _validator = null;

        // Verwendet wenn kein Validator, sonders nur Listener vorhanden
        CheckErrorListener _listener = null;

        #region Sichtbarkeit und Inhalt der Liste

        /// <summary>
        /// Meldung ob es Prüfungen waren
        /// </summary>
        string _headerCheckerText = "Prüfung";

        /// <summary>
        /// Suffix, was geprüft wurde
        /// </summary>
        string _headerCheckedItemText = "in den geprüften Elementen";

        /// <summary>
        /// When true and the control is docked Top or Bottom, XAutoHeight sets the height from the
        /// number of tiles.
        /// </summary>
        bool _autoHeightOnDocked = true;

        /// <summary>
        /// Read by GetHeaderFormattedText and GetHeaderVisible to decide which counts the header
        /// reports and whether it is shown.
        /// </summary>
        CheckErrorTyp _showCheckTypes = CheckErrorTyp.Error | CheckErrorTyp.Warning;

        /// <summary>
        /// Art des Randes
        /// </summary>
        BorderStyle _listBorderStyle = BorderStyle.Fixed3D;

        /// <summary>
        /// wie sollen in der Liste die Prüfobjekte angezeigt werden
        /// </summary>
        bool _showItemNames;
        /// <summary>
        /// This flag and _captionStyle are read each time a tile is built; existing tiles keep
        /// their text until ReadData rebuilds the list.
        /// </summary>
        bool _showItemOrigin;
        PELMETRAValidationCaptionStyle _captionStyle;

        #endregion

        #endregion

        #region Ereignisse

        /// <summary>
        /// Handlers are stored in the inherited EventHandlerList under _eventKeyErrorDoubleClick
        /// rather than in a delegate field.
        /// </summary>
        public event CheckErrorInfoEventHandler ErrorDoubleClick
        {
            add
            {
                base.Events.AddHandler(_eventKeyErrorDoubleClick, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyErrorDoubleClick, value);
            }
        }

        /// <summary>
        /// True once at least one handler has been added and not yet removed again.
        /// </summary>
        protected bool IsHookedErrorDoubleClick()
        {
            return Events[_eventKeyErrorDoubleClick] != null;
        }

        /// <summary>
        /// The combined delegate is read into a local before the call, so the call does nothing
        /// when no handler is attached.
        /// </summary>
        private void RaiseErrorDoubleClick(object ySender, CheckErrorInfoEventArgs yArgs)
        {
            CheckErrorInfoEventHandler h = Events[_eventKeyErrorDoubleClick] as CheckErrorInfoEventHandler;

            if (h != null)
            {
                h(ySender, yArgs);
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public PELMETRAValidationErrorsTiledControl()
        {
            InitializeComponent();
            // At runtime the header stays hidden until ShowErrorHeader decides whether to show it;
            // in the designer it stays visible so the preview text can be seen.
            if (CALNETECRunMode.Active)
            {
                this.panelERVErrorsTop.Visible = false;
            }
        }

        /// <summary>
        /// benutzte resourcen freigeben
        /// </summary>
        /// <param name="disposing">true wenn zugewiesene resourcen freizugeben sind or false wenn ausschliesslich System ist</param>
        protected override void Dispose(bool disposing)
        {
            // components is null unless the designer created it, so it is checked before it is
            // disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// wenn dieses Control seine Größe änderte
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Rebuilds the list at runtime, but not while any mouse button is held down. ReadData
            // can set Height through XAutoHeight, which raises this event again; once the computed
            // height equals the current one, no further size event follows and the loop stops.
            if (CALNETECRunMode.Active && MouseButtons == MouseButtons.None)
            {
                    ReadData();
            }
        }

        /// <summary>
        /// Anzeige des Headers außen als Label und die interne Anzahl der Fehler.
        /// </summary>
        private void ShowErrorHeader()
        {
            // Calls itself again on the UI thread, because the label and panel may only be changed
            // there.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowErrorHeader));
            }
            else
            {
                // A validator, if set, wins over the standalone listener; with neither source the
                // header is hidden.
                if (_validator != null)
                {
                    lblHERVErrors.Text = GetHeaderFormattedText(_validator.Listener.CountErrors, _validator.Listener.CountWarnings);
                    panelERVErrorsTop.Visible = GetHeaderVisible(_validator.Listener.CountErrors, _validator.Listener.CountWarnings);
                }
                else if (_listener != null)
                {
                    lblHERVErrors.Text = GetHeaderFormattedText(_listener.CountErrors, _listener.CountWarnings);
                    panelERVErrorsTop.Visible = GetHeaderVisible(_listener.CountErrors, _listener.CountWarnings);
                }
                else
                {
                    // nichts
                    panelERVErrorsTop.Visible = false;
                }
            }
        }

        /// <summary>
        /// "CAPTION-Text" im Header des panelERVErrorsTop bestimmen
        /// </summary>
        public string GetHeaderFormattedText(int yCountErrors, int yCountWarnings)
        {
            // Builds the summary from the counts and the ShowCheckTypes flags. Example with
            // Error|Warning, 2 errors and 1 warning: the parts are "2 Fehler", " und " and "1
            // Warnung", giving "Die Prüfung hat 2 Fehler und 1 Warnung in den geprüften Elementen
            // gefunden!". The choice between found and success uses the raw sum of both counts,
            // not the filtered one.
            string res;

            string szErrors = "";
            string szWarnings = "";
            string n = "";

            // Errors use the same word for one and for several, so no plural check is needed here.
            if (_showCheckTypes.HasFlag(CheckErrorTyp.Error) && yCountErrors > 0)
            {
                // Fehler gefunden und gewuenscht
                szErrors = string.Format(@"{0} Fehler", yCountErrors);
            }

            if (_showCheckTypes.HasFlag(CheckErrorTyp.Warning))
            {
                if (yCountWarnings > 1)
                {
                    szWarnings = string.Format(@"{0} Warnungen", yCountWarnings);
                }
                else if (yCountWarnings == 1)
                {
                    szWarnings = string.Format(@"{0} Warnung", yCountWarnings);
                }

                // The joining " und " is added only when both the error part and the warning part
                // are non-empty.
                if (_showCheckTypes.HasFlag(CheckErrorTyp.Error) && yCountErrors > 0 && yCountWarnings > 0)
                {
                    // Fehler UND Warnungen vorhanden, Trennzeichen benötigt
                    n = " und ";
                }
            }

            string aus = szErrors + n + szWarnings;

            if (yCountErrors + yCountWarnings > 0)
            {
                res = string.Format("Die " + _headerCheckerText + " hat " + aus + " " + _headerCheckedItemText + " gefunden!");
            }
            else
            {
                res = string.Format("Die " + _headerCheckerText + " war erfolgreich!");
            }
            return res;
        }

        /// <summary>
        /// Header sichtbar
        /// </summary>        
        public bool GetHeaderVisible(int yCountErrors, int yCountWarnings)
        {
            // Returns true if any type selected in ShowCheckTypes has a count above zero. Example:
            // with only Warning selected, 3 errors and 0 warnings give false.
            bool res = false;

            if (_showCheckTypes.HasFlag(CheckErrorTyp.Error) && yCountErrors > 0)
            {
                // Fehler gefunden und gewuenscht
                res = true;
            }

            if (_showCheckTypes.HasFlag(CheckErrorTyp.Warning))
            {
                if (yCountWarnings > 0)
                {
                    // Warnungen gefunden und gewuenscht
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// TextPreview im Fehlerheader zusammenstellen und übergeben
        /// </summary>
        void XShowTextPreview()
        {
            // Writes a template with the <ERGEBNIS> placeholder so that changes to the header
            // texts can be seen at design time; the next ShowErrorHeader overwrites it.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XShowTextPreview));
            }
            else
            {
                lblHERVErrors.Text = string.Format("Die " + _headerCheckerText + " hat <ERGEBNIS>  " + _headerCheckedItemText + "!");
            }
        }

        #region Eigenschaften

        /// <summary>
        /// Ausrichtung der Felder
        /// </summary>
        [DefaultValue(ListViewAlignment.Top)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public ListViewAlignment ItemAlignment
        {
            get
            {
                // Stored only in the inner list control, not in a field of this control.
                return lvwValidationResults.ItemAlignment;
            }
            set
            {
                lvwValidationResults.ItemAlignment = value;
            }
        }

        /// <summary>
        /// Typen, die in der Liste angezeigt werden
        /// </summary>
        [DefaultValue(CheckErrorTyp.Error | CheckErrorTyp.Warning)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(UITypeEditor)),
        Category("PELMETRAValidationErrorsTiledControl")]
        public CheckErrorTyp ShowCheckTypes
        {
            get
            {
                return _showCheckTypes;
            }
            set
            {
                // Nothing is redrawn here; the new filter takes effect at the next header update.
                _showCheckTypes = value;
            }
        }

        /// <summary>
        /// Art des Randes
        /// </summary>
        [DefaultValue(BorderStyle.Fixed3D)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public BorderStyle ListBorderStyle
        {
            get
            {
                return _listBorderStyle;
            }
            set
            {
                _listBorderStyle = value;
                // The value is kept in the field for the getter and also applied straight to the
                // inner native list view.
                this.lvwValidationResults.NativeListView.BorderStyle = value;
            }
        }

        /// <summary>
        /// Höhe automatisch anpassen wenn Dock-Position
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public bool AutoHeightOnDocked
        {
            get
            {
                return _autoHeightOnDocked;
            }
            set
            {
                _autoHeightOnDocked = value;
                // Applied at once, so switching it on resizes a docked control right away.
                XAutoHeight();
            }
        }

        /// <summary>
        /// Gibt an, ob der NAME des Items angezeigt werden soll.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public bool ShowItemNames
        {
            get
            {
                return _showItemNames;
            }
            set
            {
                // Affects only tiles built later; call a setter such as PELMETRASetValidator to
                // rebuild the existing ones.
                _showItemNames = value;
            }
        }

        /// <summary>
        /// Gibt an, ob der ORIGIN des Items angezeigt werden soll.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public bool ShowItemOrigin
        {
            get
            {
                return _showItemOrigin;
            }
            set
            {
                // Affects only tiles built later, like ShowItemNames.
                _showItemOrigin = value;
            }
        }

        /// <summary>
        /// Style was in der Caption stehen soll.
        /// </summary>
        [DefaultValue(PELMETRAValidationCaptionStyle.Plain)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public PELMETRAValidationCaptionStyle CaptionStyle
        {
            get
            {
                return _captionStyle;
            }
            set
            {
                // Chooses whether the name or the origin is added to the tile caption, as done in
                // PELMETRAAddCheckErroInfo; existing tiles are not rebuilt.
                _captionStyle = value;
            }
        }

        /// <summary>
        /// CaptionWidth - Breite des linken Caption-Feldes
        /// </summary>
        [DefaultValue(80)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public int CaptionWidth
        {
            get
            {
                // Passed through to the inner list, which keeps the value.
                return lvwValidationResults.CaptionWidth;
            }
            set
            {
                lvwValidationResults.CaptionWidth = value;
            }
        }

        /// <summary>
        /// Meldung ob es Prüfungen waren
        /// </summary>
        [DefaultValue("Prüfung")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public string HeaderCheckerText
        {
            get
            {
                return _headerCheckerText;
            }
            set
            {
                _headerCheckerText = value;
                // Refreshes the header preview at once with the new text.
                XShowTextPreview();
            }
        }

        /// <summary>
        /// Suffix, was geprüft wurde
        /// </summary>
        [DefaultValue("in den geprüften Elementen")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAValidationErrorsTiledControl")]
        public string HeaderCheckedItemText
        {
            get
            {
                return _headerCheckedItemText;
            }
            set
            {
                _headerCheckedItemText = value;
                XShowTextPreview();
            }
        }

        /// <summary>
        /// Preview Kontrolle welche für die Fehlerliste verwendet wird.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAPreviewTiledListControl NativePreviewListControl
        {
            get
            {
                // Gives direct access to the inner tile list, for example to change its layout.
                return lvwValidationResults;
            }
        }

        /// <summary>
        /// Read-only; set through PELMETRASetValidator, which also clears Listener.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ValidatorBase Validator
        {
            get
            {
                return _validator;
            }
        }

        /// <summary>
        /// Set through PELMETRASetCheckErrorListener, or created by the Add and Import methods when
        /// still null.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CheckErrorListener Listener
        {
            get
            {
                return _listener;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// liest die Fehler aus dem Validator
        /// </summary>
        /// <param name="yValidator">der Validator mit den Fehlern</param>
        public void PELMETRASetValidator(ValidatorBase yValidator)
        {
            // The listener is dropped before ReadData so the new validator is the only source; a
            // null validator leaves an empty list and a hidden header.
            _listener = null;
            _validator = yValidator;
            ReadData();
        }

        /// <summary>
        /// Setzt die Fehlerliste vom Validator in die Liste
        /// </summary>
        /// <param name="yListener">Fehlerliste für die Anzeige</param>
        public void PELMETRASetCheckErrorListener(CheckErrorListener yListener)
        {
            // The validator is cleared because ShowErrorHeader and ReadData would otherwise prefer
            // it over this listener.
            _listener = yListener;
            _validator = null;
            ReadData();
        }

        /// <summary>
        /// die Controls zurücksetzen
        /// </summary>
        /// <param name="yResetListener">Ob Listener zurückgesetzt werden soll</param>
        public void PELMETRAClearList(bool yResetListener)
        {
            if (yResetListener)
            {
                // Only the standalone listener is reset; a validator's listener is never reset
                // here.
                _listener?.Reset();
            }

            // The header is recomputed after clearing, so it shows the counts left after any
            // reset.
            lvwValidationResults.PELMETRAClearPreview();
            this.ShowErrorHeader();
        }

        /// <summary>
        /// Fehlerliste aktualisieren
        /// </summary>        
        public void PELMETRARefreshList(string yReason)
        {
            // Redraws the tiles already present without reading the source again, then updates the
            // header.
            lvwValidationResults.RedrawList();
            this.ShowErrorHeader();
        }

        /// <summary>
        /// Error anzeigen
        /// </summary>
        /// <param name="yFormat">Text(Format)</param>
        /// <param name="yParameters">Parameter </param>
        /// <returns>CheckErrorInfo</returns>
        public CheckErrorInfo PELMETRAAddError(string yFormat, params object[] yParameters)
        {
            // Creates a listener on first use so that entries can be added without any source set
            // first.
            if (_listener == null)
            {
                _listener = new CheckErrorListener();
            }

            CheckErrorInfo res = new CheckErrorInfo(CheckErrorTyp.Error, yFormat, yParameters);

            _listener.Add(res);
            // Passing true lets a call from a worker thread be forwarded to the UI thread.
            AddCheckErroInfo(res, true);

            // The header is updated but the height is not; XAutoHeight runs only through ReadData
            // or the AutoHeightOnDocked setter.
            this.ShowErrorHeader();
            return res;
        }

        /// <summary>
        /// Warning anzeigen
        /// </summary>
        /// <param name="yFormat">Text(Format)</param>
        /// <param name="yParameters">Parameter</param>
        /// <returns>CheckErrorInfo</returns>
        public CheckErrorInfo PELMETRAAddWarning(string yFormat, params object[] yParameters)
        {
            // Same flow as PELMETRAAddError, only with the Warning type.
            if (_listener == null)
            {
                _listener = new CheckErrorListener();
            }

            CheckErrorInfo res = new CheckErrorInfo(CheckErrorTyp.Warning, yFormat, yParameters);

            _listener.Add(res);
            AddCheckErroInfo(res, true);

            this.ShowErrorHeader();
            return res;
        }

        /// <summary>
        /// CheckErrorInfo hinzufügen
        /// </summary>
        /// <param name="cei">CheckErrorInfo</param>
        /// <returns>CheckErrorInfo</returns>
        public CheckErrorInfo PELMETRAAdd(CheckErrorInfo cei)
        {
            // Adds a prepared entry the same way as the typed Add methods and returns the same
            // instance.
            if (_listener == null)
            {
                _listener = new CheckErrorListener();
            }

            _listener.Add(cei);
            AddCheckErroInfo(cei, true);

            this.ShowErrorHeader();
            return cei;
        }

        /// <summary>
        /// Übernehmen der Fehler vom Listener ohne anzeigen
        /// </summary>
        /// <param name="cel"></param>
        public void PELMETRAImport(CheckErrorListener cel)
        {
            // Merges the entries into the listener without adding tiles; only the header counts
            // change, and the tiles appear once ReadData runs.
            if (_listener == null)
            {
                _listener = new CheckErrorListener();
            }
            _listener.PELMETRAAddRange(cel, true, "", "");
            ShowErrorHeader();
        }

        #endregion

        #region private methoden

        /// <summary>
        /// Daten einlesen
        /// </summary>
        private void ReadData()
        {
            // Runs on the UI thread in a fixed order: clear the list without resetting the
            // listener, add one tile per entry, update the header, and only then resize, because
            // the height depends on the tile count.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ReadData));
            }
            else
            {
                // generelles löschen der Fehler
                this.PELMETRAClearList(false);

                // Fehler aus Listener auslesen
                if (_validator != null)
                {
                    // aus Validator lesen
                    foreach (CheckErrorInfo cei in _validator.Listener.VeryAllErrorInfos)
                    {
                        // false skips the thread check, because this code already runs on the UI
                        // thread.
                        this.AddCheckErroInfo(cei, false);
                    }
                }
                else if (_listener != null)
                {
                    // aus Error-Listener lesen
                    foreach (CheckErrorInfo cei in _listener.VeryAllErrorInfos)
                    {
                        this.AddCheckErroInfo(cei, false);
                    }
                }

                // Aktualisieren der Kopfzeilenmeldungen
                ShowErrorHeader();

                // Control anpassen wenn Größe nicht ausreicht
                XAutoHeight();
            }
        }

        /// <summary>
        /// Control automatisch anpassen, wenn option gewählt 
        /// </summary>
        private void XAutoHeight()
        {
            // Returns early when the child controls have not been created yet.
            if (panelERVErrorsTop == null)
            {
                return; // Controls sind noch nicht angelegt
            }

            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XAutoHeight));
            }
            else
            {
                if (_autoHeightOnDocked)
                {
                    // korrigieren, wenn wir "angedockt" sind.
                    if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom)
                    {
                        // Height is header + 4 + (tile height + 1) × (item count + 1). Example:
                        // header 22, tile height 40 and 3 items give 22 + 4 + 41 × 4 = 190, which
                        // leaves room for one extra row.
                        this.Height = panelERVErrorsTop.Height + 4 + (lvwValidationResults.NativeListView.TileSize.Height + 1) * (lvwValidationResults.NativeListView.Items.Count + 1);
                    }
                }
            }
        }

        /// <summary>
        /// A delegate type with parameters is needed because MethodInvoker takes none.
        /// </summary>
        private delegate void AddCheckErroInfoDelegate(CheckErrorInfo yCheckErrorInfo, bool yTryInvoke = false);

        private void AddCheckErroInfo(CheckErrorInfo yCheckErrorInfo, bool yTryInvoke = false)
        {
            if (yTryInvoke && InvokeRequired)
            {
                // Invoke runs the method again on the UI thread, where InvokeRequired is false, so
                // the else branch adds the tile.
                this.Invoke(new AddCheckErroInfoDelegate(AddCheckErroInfo), new object[] { yCheckErrorInfo, yTryInvoke });
            }
            else
            {
                PELMETRAAddCheckErroInfo(lvwValidationResults, yCheckErrorInfo, ShowItemNames, ShowItemOrigin, CaptionStyle);
            }
        }

        /// <summary>
        /// Builds the caption, text and image for one entry and adds it as a tile; static so other
        /// tile lists can use it too. Example: a Warning with Name "A" and Origin "B", style Plain
        /// and both flags set, gives caption "Warnung:" and text "B: A: message".
        /// </summary>
        public static void PELMETRAAddCheckErroInfo(PELMETRAPreviewTiledListControl yListeValidationResults, CheckErrorInfo yCheckErrorInfo, bool yShowItemNames, bool yShowItemOrigin, PELMETRAValidationCaptionStyle yCaptionStyle)
        {
            string szCaption;
            string szText = yCheckErrorInfo.Message;
            string szImage;

            // None and any value not listed fall back to the Info caption and icon.
            switch (yCheckErrorInfo.Typ)
            {
                case CheckErrorTyp.None:
                    szCaption = @"Info:";
                    szImage = PELMETRAImageNames.RESULTS.SmallInfo;
                    break;

                case CheckErrorTyp.Warning:
                    szCaption = @"Warnung:";
                    szImage = PELMETRAImageNames.RESULTS.SmallWarning;
                    break;

                case CheckErrorTyp.Error:
                    szCaption = @"Fehler:";
                    szImage = PELMETRAImageNames.RESULTS.SmallError;
                    break;

                default:
                    szCaption = @"Info:";
                    szImage = PELMETRAImageNames.RESULTS.SmallInfo;
                    break;
            }

            switch (yCaptionStyle)
            {
                case PELMETRAValidationCaptionStyle.Plain:
                    // The name is prefixed first and the origin second, so the origin ends up in
                    // front of the name.
                    szText = (yShowItemNames && !yCheckErrorInfo.Name.IsEmpty() ? yCheckErrorInfo.Name + ": " : "") + szText;
                    szText = (yShowItemOrigin && !yCheckErrorInfo.Origin.IsEmpty() ? yCheckErrorInfo.Origin + ": " : "") + szText;
                    break;

                case PELMETRAValidationCaptionStyle.AddItemName:
                    // The name is appended straight after the colon with no space, and even when
                    // it is empty.
                    szCaption += yCheckErrorInfo.Name;
                    szText = (yShowItemOrigin && !yCheckErrorInfo.Origin.IsEmpty() ? yCheckErrorInfo.Origin + ": " : "") + szText;
                    break;

                case PELMETRAValidationCaptionStyle.AddItemOrigin:
                    // The origin is appended like the name above, and the name then moves into the
                    // text if ShowItemNames is set.
                    szCaption += yCheckErrorInfo.Origin;
                    szText = (yShowItemNames && !yCheckErrorInfo.Name.IsEmpty() ? yCheckErrorInfo.Name + ": " : "") + szText;
                    break;
            }

            // SplitToLines is passed as the row style for every tile.
            yListeValidationResults.AddItem(szCaption, szText, szImage, PELMETRAPreviewRowStyle.SplitToLines);
        }

        /// <summary>
        /// Doppelclick auf das Listenelement
        /// </summary>
        private void lvwValidationResults_DoubleClick(object sender, EventArgs e)
        {
        }

        #endregion
    }

    /// <summary>
    /// Event Argument Object für Doppelclick
    /// </summary>
    [Serializable]
    public class CheckErrorInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Error Information, welche im Event geliefert wird.
        /// </summary>
        private System.Collections.Generic.List<CheckErrorInfo> _errors = new System.Collections.Generic.List<CheckErrorInfo>();

        /// <summary>
        /// Pro Fehler ein Objekt initialisieren.
        /// </summary>
        /// <param name="yError">Fehler</param>
        public CheckErrorInfoEventArgs(CheckErrorInfo yError)
        {
            // Wraps a single entry; FirstError returns it.
            this._errors.Add(yError);
        }

        /// <summary>
        /// Mehrere Fehler verwalten initialisieren
        /// </summary>
        /// <param name="yErrors">Fehler</param>
        public CheckErrorInfoEventArgs(System.Collections.Generic.IEnumerable<CheckErrorInfo> yErrors)
        {
            // Copies all the given entries in order; the first one becomes FirstError.
            this._errors.AddRange(yErrors);
        }

        #region Eigenschaften

        /// <summary>
        /// Erster Fehler, der zum Aufruf geführt hat.
        /// </summary>
        public CheckErrorInfo FirstError
        {
            get
            {
                // Returns null when the list is empty, which can only happen through the
                // constructor that takes a sequence.
                if (_errors.Count > 0)
                {
                    return _errors[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Liste der Check-Fehler, welche zum Aufruf geführt haben.
        /// </summary>
        public CheckErrorInfo[] AllErrors
        {
            get
            {
                // Returns a new array, so callers cannot change the internal list.
                return this._errors.ToArray();
            }
        }

        #endregion
    }
}
