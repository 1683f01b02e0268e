/*
 * Stores the view settings for a content viewer: zoom mode and percentage, rotation, mirroring,
 * background color, which interactions are enabled, and a mode value. The settings are saved as
 * attributes on an XmlNode through XmlHelper. ReadFromXmlNode uses the values of a new instance
 * for any missing attribute. IdentZu compares two instances field by field, and Import copies
 * another instance over this one by way of XML.
 */
using System;
using System.Xml;
using CALNETEC.Common;
using System.Drawing;

namespace CALNETEC.WebView.Controls.ContentView
{
    /// <summary>
    /// This is the mode kept by the settings class, and a new instance starts at Undefiniert (0).
    /// </summary>
    [Serializable]
    public enum PELMETRAContentViewMode
    {
        Undefiniert = 0,
        VisualContent = 1,
        AudioContent = 2,
    }

    [Serializable]
    public class PELMETRAContentViewModeSettings : IXmlNodeSaveable
    {
        /// <summary>
        /// A new instance starts at FitPage and 100 percent on a DarkGray background. It has no
        /// rotation or mirroring, all three interactions off, and mode Undefiniert. ReadFromXmlNode
        /// falls back to these same values.
        /// </summary>
        private PELMETRAContentViewZoomMode _zoomTyp = PELMETRAContentViewZoomMode.FitPage;
        private float _zoomFaktorPercent = 100;
        private int _rotationDegrees;
        private bool _mirrorHorizontal;
        private bool _mirrorVertical;
        private bool _panningEnabled;
        private bool _scalingEnabled;
        private bool _rotationEnabled;
        private Color _backgroundColor = Color.DarkGray;
        private PELMETRAContentViewMode _mode;

        public PELMETRAContentViewModeSettings()
        {
        }

        public PELMETRAContentViewZoomMode ZoomTyp { get => _zoomTyp; set => _zoomTyp = value; }
        public float ZoomFaktorPercent { get => _zoomFaktorPercent; set => _zoomFaktorPercent = value; }
        public int RotationDegrees { get => _rotationDegrees; set => _rotationDegrees = value; }
        public bool MirrorHorizontal { get => _mirrorHorizontal; set => _mirrorHorizontal = value; }
        public bool MirrorVertical { get => _mirrorVertical; set => _mirrorVertical = value; }
        public Color BackgroundColor { get => _backgroundColor; set => _backgroundColor = value; }
        public bool PanningEnabled { get => _panningEnabled; set => _panningEnabled = value; }
        public bool ScalingEnabled { get => _scalingEnabled; set => _scalingEnabled = value; }
        public bool RotationEnabled { get => _rotationEnabled; set => _rotationEnabled = value; }
        public PELMETRAContentViewMode Mode { get => _mode; set => _mode = value; }

        /// <summary>
        /// A null argument leaves this instance unchanged. Otherwise both instances are handed to
        /// XmlHelper.ImportDataByXML.
        /// </summary>
        public void Import(PELMETRAContentViewModeSettings yOther)
        {
            if (yOther != null)
            {
                XmlHelper.ImportDataByXML(yOther, this);
            }
        }

        /// <summary>
        /// Returns true only when all ten fields match. Floats are compared with ==, so 100 and
        /// 100.0001 differ. Color equality also compares how the color was made, so Color.DarkGray
        /// is not equal to Color.FromArgb with the same ARGB value.
        /// </summary>
        public bool IdentZu(PELMETRAContentViewModeSettings yOther)
        {
            return (_mode == yOther._mode
                && _zoomTyp == yOther._zoomTyp
                && _zoomFaktorPercent == yOther._zoomFaktorPercent
                && _rotationDegrees == yOther._rotationDegrees
                && _mirrorHorizontal == yOther._mirrorHorizontal
                && _mirrorVertical == yOther._mirrorVertical
                && _backgroundColor == yOther._backgroundColor
                && _panningEnabled == yOther._panningEnabled
                && _scalingEnabled == yOther._scalingEnabled
                && _rotationEnabled == yOther._rotationEnabled);
        }

        /// <summary>
        /// Each attribute is read with the matching default from a new instance, so a node without
        /// RotationDegrees gives 0 and one without ZoomTyp gives FitPage. Enum values are read as
        /// ints and cast back as they are.
        /// </summary>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            PELMETRAContentViewModeSettings Default = new PELMETRAContentViewModeSettings();

            _mode = (PELMETRAContentViewMode)XmlHelper.GetAttributeValue("Mode", (int)Default._mode, yNode);
            _zoomTyp = (PELMETRAContentViewZoomMode)XmlHelper.GetAttributeValue("ZoomTyp", (int)Default._zoomTyp, yNode);
            _zoomFaktorPercent = XmlHelper.GetAttributeValue("ZoomFaktorPercent", Default._zoomFaktorPercent, yNode);
            _rotationDegrees = XmlHelper.GetAttributeValue("RotationDegrees", Default._rotationDegrees, yNode);
            _mirrorHorizontal = XmlHelper.GetAttributeValue("MirrorHorizontal", Default._mirrorHorizontal, yNode);
            _mirrorVertical = XmlHelper.GetAttributeValue("MirrorVertical", Default._mirrorVertical, yNode);
            _panningEnabled = XmlHelper.GetAttributeValue("PanningEnabled", Default._panningEnabled, yNode);
            _scalingEnabled = XmlHelper.GetAttributeValue("ScalingEnabled", Default._scalingEnabled, yNode);
            _rotationEnabled = XmlHelper.GetAttributeValue("RotationEnabled", Default._rotationEnabled, yNode);
            // The color is kept as HTML text. ToHtml writes known colors by name, so DarkGray
            // becomes "DarkGray", and other colors as #RRGGBB with no alpha. FromHtml parses that
            // text back.
            _backgroundColor = System.Drawing.ColorTranslator.FromHtml(XmlHelper.GetAttributeValue("BackgroundColor", System.Drawing.ColorTranslator.ToHtml(Default._backgroundColor), yNode));
        }

        /// <summary>
        /// Writes one attribute per field, with the names ReadFromXmlNode reads. Mode and ZoomTyp
        /// are written as ints, for example FitPage as 4.
        /// </summary>
        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Mode", (int)_mode, yNode, yDocument);
            XmlHelper.SetAttributeValue("ZoomTyp", (int)_zoomTyp, yNode, yDocument);
            XmlHelper.SetAttributeValue("ZoomFaktorPercent", _zoomFaktorPercent, yNode, yDocument);
            XmlHelper.SetAttributeValue("RotationDegrees", _rotationDegrees, yNode, yDocument);
            XmlHelper.SetAttributeValue("MirrorHorizontal", _mirrorHorizontal, yNode, yDocument);
            XmlHelper.SetAttributeValue("MirrorVertical", _mirrorVertical, yNode, yDocument);
            XmlHelper.SetAttributeValue("PanningEnabled", _panningEnabled, yNode, yDocument);
            XmlHelper.SetAttributeValue("BackgroundColor", System.Drawing.ColorTranslator.ToHtml(_backgroundColor), yNode, yDocument);
            XmlHelper.SetAttributeValue("ScalingEnabled", _scalingEnabled, yNode, yDocument);
            XmlHelper.SetAttributeValue("RotationEnabled", _rotationEnabled, yNode, yDocument);
        }
    }
}
