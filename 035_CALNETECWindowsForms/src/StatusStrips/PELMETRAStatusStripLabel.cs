using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.StatusStrips
{
    #region PELMETRA Eventhandler recalls
    /// <summary>
    /// Label-Auswahl Delegate und Eventargument
    /// </summary>
    /// <since>Version 1.8.7229</since>
    public delegate void PELMETRAStatusStripLabelEventHandler(object sender, PELMETRAStatusStripLabelEventArgs e);

    /// <summary>
    /// Label-Mausereignis Delegate und Eventargument
    /// </summary>
    /// <since>Version 1.8.7229</since>
    public delegate void PELMETRAStatusStripLabelMouseEventHandler(object sender, PELMETRAStatusStripLabelMouseEventArgs e);

    [Serializable]
    public class PELMETRAStatusStripLabelEventArgs : EventArgs
    {
        /// <summary>
        /// Interne Objektreferenz
        /// </summary>
        private PELMETRAStatusStripLabel _label;

        /// <summary>
        /// Ereignisargument
        /// </summary>
        public PELMETRAStatusStripLabelEventArgs(PELMETRAStatusStripLabel yLabel)
        {
            // Holds a reference to the label, not a copy.
            this._label = yLabel;
        }

        /// <summary>
        /// Referenz auf das PELMETRA-Label
        /// </summary>
        public PELMETRAStatusStripLabel Label { get { return this._label; } }
    }

    [Serializable]
    public class PELMETRAStatusStripLabelMouseEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Interne Objektreferenz auf das PELMETRA-Label
        /// </summary>
        private PELMETRAStatusStripLabel _label;

        /// <summary>
        /// Initialisiert eine neue Instanz des PELMETRAStatusStripLabelMouseEventArgs  
        /// </summary>
        public PELMETRAStatusStripLabelMouseEventArgs(PELMETRAStatusStripLabel yLabel, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            _label = yLabel;
        }

        /// <summary>
        /// Referenz auf das PELMETRA-Label
        /// </summary>
        public PELMETRAStatusStripLabel Label { get { return _label; } }
    }
    #endregion

    /// <summary>
    /// Labelelement im StatusStrip-Container. <see cref=" PELMETRAStatusStrip "/> PELMETRA Label
    /// </summary>
    /// <since>Version 2.0.7342</since>
    public class PELMETRAStatusStripLabel : PELMETRALabel
    {
        #region PELMETRA Properties:

        /// <summary>
        /// Formatierung der Datumsanzeige
        /// </summary>
        /// <since>Version 1.8.7246</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DateFormat
        {
            get
            {
                return _dateFormat;
            }
            set
            {
                _dateFormat = value;
            }
        }

        /// <summary>
        /// Formatierung der Uhrzeitanzeige
        /// </summary>
        /// <since>Version 1.8.7246</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TimeFormat
        {
            get { return _timeFormat; }
            set
            {
                _timeFormat = value;
            }
        }

        /// <summary>
        /// Formatierung der Gdi-Anzeige
        /// </summary>
        /// <since>Version 1.8.7246</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GDIFormat
        {
            get { return _gdiFormat; }
            set
            {
                _gdiFormat = value;
            }
        }

        /// <summary>
        /// Formatierung der Benutzer-Objekt-Anzeige
        /// </summary>
        /// <since>Version 1.8.7246</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GDIUserFormat
        {
            get { return _gdiUserFormat; }
            set
            {
                _gdiUserFormat = value;
            }
        }

        /// <summary>
        /// Positionierung: Andockposition im StatusStrip
        /// </summary>
        /// <since>Version 1.8.7246</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAStatusStripAlignment Alignment
        {
            get
            {
                return this._alignment;
            }
            internal set
            {
                // The value is stored before Dock is updated, so the getter always matches the
                // last assignment.
                _alignment = value;

                // Values not listed here keep the current Dock; a new label starts docked by its
                // default, not by the Left alignment.
                switch (_alignment)
                {
                    case PELMETRAStatusStripAlignment.Left: this.Dock = DockStyle.Left; break;
                    case PELMETRAStatusStripAlignment.Right: this.Dock = DockStyle.Right; break;
                    // Spring docks the label as Fill; AddLabel then moves it to the front so it
                    // takes the remaining width.
                    case PELMETRAStatusStripAlignment.Spring: this.Dock = DockStyle.Fill; break;
                }
            }
        }
        /// <summary>
        /// Empty strings mean that the built-in default format is used.
        /// </summary>
        private string _dateFormat = "";
        private string _timeFormat = "";
        private string _gdiFormat = "";
        private string _gdiUserFormat = "";
        private PELMETRAStatusStripAlignment _alignment = PELMETRAStatusStripAlignment.Left;
        #endregion

        /// <summary>
        /// Typ des Labels (Normal, Tastatur-Status, Datum, Uhrzeit) <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabelType"/>
        /// </summary>
        /// <since>Version 1.8.7246</since>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAStatusStripLabelType LabelType
        {
            get { return _labelType; }
            set
            {
                _labelType = value;
            }
        }
        PELMETRAStatusStripLabelType _labelType;

        /// <summary>
        /// Behandelt die Text-Eigenschaftsänderung
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Text, parent, font and scale changes all re-layout image and text, since each one
            // changes the space the content needs.
            PELMETRARefreshImageAndText();
        }

        /// <summary>
        /// Behandelt die Parent-Eigenschaftsänderung
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            PELMETRARefreshImageAndText();
        }

        /// <summary>
        /// Behandelt die Schriftarteigenschaftsänderung
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            PELMETRARefreshImageAndText();
        }

        /// <summary>
        /// Ereignisbehandlungsmethode um Parentcolornotwendigkeiten ggf. zu überschreiben
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
        }

        /// <summary>
        /// Behandelt Größenänderung
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            PELMETRARefreshImageAndText();
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der PELMETRAStatusStripLabel-Klasse  
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public PELMETRAStatusStripLabel()
            : base()
        {
            // AutoSize is off so that width is controlled either explicitly or through
            // AutoWidthRespectImage.
            base.AutoSize = false;
        }

        /// <summary>
        /// Erstellt ein StatusStripLabel-Element <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/>
        /// </summary>
        /// <returns>Labelelement <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripLabel"/></returns>
        /// <param name="yName">Eindeutiger Name zur Adressierung des Labelelements</param>
        /// <param name="yText">Anzuzeigender Textinhalt des Labels</param>
        /// <param name="yWidth">Breite des Labels </param>
        /// <param name="yImageKeyPath">Fullpath und Bildname für die vorhandene Imageliste</param>
        /// <param name="yToolTipHeader">Überschrift des Tooltips</param>
        /// <param name="yToolTipText">Anzuzeigender Text als Hilfe</param>
        /// <param name="yAlignment">  <see cref="CALNETEC.Windows.Forms.StatusStrips.PELMETRAStatusStripAlignment"/></param>
        /// <param name="yBorders"> <see cref="PELMETRABorderStyle"/> </param>
        /// <since>Version 1.8.7246</since>
        public static PELMETRAStatusStripLabel CreateLabel(string yName,
                                           string yText,
                                           int yWidth,
                                           string yImageKeyPath,
                                           string yToolTipHeader,
                                           string yToolTipText,
                                           PELMETRAStatusStripAlignment yAlignment,
                                           PELMETRABorderStyle yBorders)
        {

            PELMETRAStatusStripLabel yLabel = new PELMETRAStatusStripLabel();

            yLabel.Name = yName;
            yLabel.Padding = new Padding(3, 1, 3, 1);
            yLabel.AutoSize = false;
            yLabel.ImageAlign = ContentAlignment.MiddleLeft;
            yLabel.TextAlign = ContentAlignment.MiddleLeft;

            // An empty image key means a text-only label; any other value is passed on as an image
            // key path.
            if (yImageKeyPath != "")
            {
                if (yText != "")
                {
                    yLabel.PELMETRASetImageAndText(yImageKeyPath, yText, ContentAlignment.MiddleLeft);
                }
                else
                {
                    // An image without text is centred in the label.
                    yLabel.PELMETRASetImageAndText(yImageKeyPath, yText, ContentAlignment.MiddleCenter);
                }
            }
            else
            {
                // A Spring label fills the remaining width, so its text is centred.
                if (yAlignment == PELMETRAStatusStripAlignment.Spring) yLabel.TextAlign = ContentAlignment.MiddleCenter;
                yLabel.Text = yText;
            }

            // The width is ignored for Spring, because Fill docking decides it.
            if (yAlignment != PELMETRAStatusStripAlignment.Spring)
            {
                // Zero or a negative width switches to automatic width that accounts for the
                // image.
                if (yWidth <= 0)
                {
                    yLabel.AutoWidthRespectImage = true;
                }
                else
                {
                    yLabel.Width = yWidth;
                }
            }

            // Set last; setting it also sets Dock, which decides how the strip lays the label out.
            yLabel.Alignment = yAlignment;
            yLabel.Borders = yBorders;

            return yLabel;
        }

        /// <summary>
        /// Aktualsisiert manuell das Label
        /// </summary>
        public void PELMETRARefreshLabel(bool yForced)
        {
            RefreshText(yForced);
        }

        /// <summary>
        /// Überschreibbare Methode, wenn das Label durch eine Virtuelle Maschine aktualisiert wird.
        /// </summary>
        /// <since>Version 1.8.7246</since>
        protected virtual string OnPELMETRARefreshLabelText()
        {
            // The default returns empty text; derived labels supply the text for the Override
            // type.
            return "";
        }

        /// <summary>
        /// Gibt den für das GDI-Label formatierten Anzeigestring zur Anzeige zurück
        /// </summary>
        /// <since>Version 1.8.7246</since>
        private string GetGDIHandlesFormatted()
        {
            try
            {
                // A custom format uses {0} for the count. Example: "Handles {0}" with 412 gives
                // "Handles 412". A format that string.Format rejects falls back to the default.
                return string.Format(_gdiFormat != "" ? _gdiFormat : "GDI: {0}", E2KGUIManager.GetGUIResourcesGDIHandles());
            }
            catch
            {
                return string.Format("GDI: {0}", E2KGUIManager.GetGUIResourcesGDIHandles());
            }
        }

        /// <summary>
        /// Gibt den für das Windows-Objekt-Label formatierten Anzeigestring zur Anzeige zurück
        /// </summary>
        /// <since>Version 1.8.7246</since>
        private string GetUserObjectsFormatted()
        {
            try
            {
                // Same scheme for the user-object count with the "User: {0}" default.
                return string.Format(_gdiUserFormat != "" ? _gdiUserFormat : "User: {0}", E2KGUIManager.GetGUIResourcesUserCount());
            }
            catch
            {
                return string.Format("User: {0}", E2KGUIManager.GetGUIResourcesUserCount());
            }
        }

        /// <summary>
        /// Gibt den für das Datum-Label formatierten Anzeigestring zur Anzeige zurück
        /// </summary>
        /// <since>Version 1.8.7246</since>
        private string GetDateFormatted()
        {
            try
            {
                // A custom format that DateTime rejects falls back to the short date pattern of
                // the current culture.
                return _dateFormat != "" ? DateTime.Now.ToString(_dateFormat) : DateTime.Now.ToShortDateString();
            }
            catch
            {
                return DateTime.Now.ToShortDateString();
            }
        }

        /// <summary>
        /// Gibt den für das Zeit-Label formatierten Anzeigestring zur Anzeige zurück
        /// </summary>
        /// <since>Version 1.8.7246</since>
        private string GetTimeFormatted()
        {
            try
            {
                return _timeFormat != "" ? DateTime.Now.ToString(_timeFormat) : DateTime.Now.ToString("HHH:mm:ss"); ;
            }
            catch
            {
                return DateTime.Now.ToShortDateString();
            }
        }

        /// <summary>
        /// Ermittelt für den jeweilig angegebenen Labeltyp den Anzeigestring
        /// </summary>
        /// <since>Version 1.8.7246</since>
        public void PELMETRARefreshText()
        {
            RefreshText(true);
        }
        private void RefreshText(bool yForceChange)
        {
            // Starting from the current text means that types without a case here, such as plain
            // labels, keep their text.
            string yT = Text;
            switch (_labelType)
            {
                case PELMETRAStatusStripLabelType.DateTime: yT = string.Format("{0} {1}", GetDateFormatted(), GetTimeFormatted()); break;
                case PELMETRAStatusStripLabelType.Date: yT = GetDateFormatted(); break;
                case PELMETRAStatusStripLabelType.Time: yT = GetTimeFormatted(); break;
                // Lock indicators show empty text when the key is off, not an "off" marker.
                case PELMETRAStatusStripLabelType.NumLock: yT = Control.IsKeyLocked(Keys.NumLock) ? "Num" : ""; break;
                case PELMETRAStatusStripLabelType.CapsLock: yT = Control.IsKeyLocked(Keys.CapsLock) ? "Caps" : ""; break;
                case PELMETRAStatusStripLabelType.InsLock: yT = Control.IsKeyLocked(Keys.Insert) ? "Ins" : ""; break;
                case PELMETRAStatusStripLabelType.ScrollLock: yT = Control.IsKeyLocked(Keys.Scroll) ? "Scr" : ""; break;
                case PELMETRAStatusStripLabelType.GDIHandles: yT = GetGDIHandlesFormatted(); break;
                case PELMETRAStatusStripLabelType.UserObjects: yT = GetUserObjectsFormatted(); break;
                case PELMETRAStatusStripLabelType.Override: yT = OnPELMETRARefreshLabelText(); break;
            }
            //Für die anzuwendende Layoutabfrage muss der aktuelle Text im Label hinterlegt ist!
            if (Text != yT | yForceChange)
            {
                // Assigning Text raises OnTextChanged, which re-lays out image and text.
                Text = yT;
            }
            // Repaints on every call, even when the text did not change.
            this.Invalidate();
        }

    }
}
