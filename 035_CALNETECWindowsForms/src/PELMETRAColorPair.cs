using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Colors;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// A fore- and a background colour that are set together (label states, list items, layout
    /// sets). An Empty colour means "not set": the control keeps or inherits its own one.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PELMETRAColorPair : IXmlNodeSaveable
    {
        private Color _foreColor;
        private Color _backColor;

        /// <summary>
        /// A new pair with both colours empty each time, so callers may change it.
        /// </summary>
        public static PELMETRAColorPair Empty => new PELMETRAColorPair(Color.Empty, Color.Empty);

        public static PELMETRAColorPair Transparent => new PELMETRAColorPair(Color.Transparent, Color.Transparent);

        /// <summary>
        /// The current colours of the control; a missing control gives an empty pair.
        /// </summary>
        public static PELMETRAColorPair FromControl(Control yControl)
        {
            if (yControl == null)
                return Empty;
            return new PELMETRAColorPair(yControl.ForeColor, yControl.BackColor);
        }

        public PELMETRAColorPair() : this(Color.Empty, Color.Empty)
        {
        }

        public PELMETRAColorPair(Color yForeColor, Color yBackColor)
        {
            _foreColor = yForeColor;
            _backColor = yBackColor;
        }

        public PELMETRAColorPair(PELMETRAColorPair yOther)
        {
            if (yOther != null)
            {
                _foreColor = yOther._foreColor;
                _backColor = yOther._backColor;
            }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        [Browsable(false)]
        public bool IsEmpty
        {
            get { return _foreColor.IsEmpty && _backColor.IsEmpty; }
        }

        /// <summary>
        /// True when neither colour would show: each one is empty or transparent.
        /// </summary>
        [Browsable(false)]
        public bool IsEmptyOrTransparent
        {
            get
            {
                return (_foreColor.IsEmpty || _foreColor == Color.Transparent)
                    && (_backColor.IsEmpty || _backColor == Color.Transparent);
            }
        }

        public void SetForeColor(Color yForeColor)
        {
            _foreColor = yForeColor;
        }

        public PELMETRAColorPair Clone()
        {
            return new PELMETRAColorPair(this);
        }

        public void ApplyToControl(Control yControl)
        {
            yControl.ForeColor = _foreColor;
            yControl.BackColor = _backColor;
        }

        public void ApplyToControlIfNotEmpty(Control yControl)
        {
            if (!IsEmpty)
            {
                ApplyToControl(yControl);
            }
        }

        /// <summary>
        /// Applies the pair; with yUseParentIfEmpty an empty colour is taken from the parent
        /// control instead (when there is one).
        /// </summary>
        public void ApplyToControlOrParent(Control yControl, bool yUseParentIfEmpty)
        {
            Color fore = _foreColor;
            Color back = _backColor;
            if (yUseParentIfEmpty && yControl.Parent != null)
            {
                if (fore.IsEmpty)
                    fore = yControl.Parent.ForeColor;
                if (back.IsEmpty)
                    back = yControl.Parent.BackColor;
            }
            yControl.ForeColor = fore;
            yControl.BackColor = back;
        }

        public string FmtNARGBx()
        {
            return string.Format("{0} / {1}", PELMETRAColorHelpers.FmtNARGBx(_foreColor), PELMETRAColorHelpers.FmtNARGBx(_backColor));
        }

        public override string ToString()
        {
            return FmtNARGBx();
        }

        #region single colours in XML

        /// <summary>
        /// Reads a colour written by WriteSingleColorToSubNode: a named colour by its name,
        /// any other by its ARGB value; a node without either gives Color.Empty.
        /// </summary>
        public static Color ReadSingleColorFromXmlNode(XmlNode yNode)
        {
            string name = XmlHelper.GetAttributeValue("Name", "", yNode);
            if (name != "")
            {
                return Color.FromName(name);
            }
            string argb = XmlHelper.GetAttributeValue("ARGB", "", yNode);
            if (argb != "")
            {
                return Color.FromArgb(int.Parse(argb));
            }
            return Color.Empty;
        }

        public static void WriteSingleColorToSubNode(Color yColor, string yName, XmlNode yNode, XmlDocument yDocument)
        {
            XmlNode sub = XmlHelper.CreateSubNode(yName, yNode, yDocument);
            if (yColor.IsEmpty)
                return;
            if (yColor.IsNamedColor)
                XmlHelper.SetAttributeValue("Name", yColor.Name, sub, yDocument);
            else
                XmlHelper.SetAttributeValue("ARGB", yColor.ToArgb(), sub, yDocument);
        }

        #endregion

        #region IXmlNodeSaveable

        /// <summary>
        /// A colour whose node is missing keeps its current value.
        /// </summary>
        public void ReadFromXmlNode(XmlNode yNode)
        {
            foreach (XmlNode child in yNode.ChildNodes)
            {
                if (child.Name == "ForeColor")
                    _foreColor = ReadSingleColorFromXmlNode(child);
                else if (child.Name == "BackColor")
                    _backColor = ReadSingleColorFromXmlNode(child);
            }
        }

        public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            WriteSingleColorToSubNode(_foreColor, "ForeColor", yNode, yDocument);
            WriteSingleColorToSubNode(_backColor, "BackColor", yNode, yDocument);
        }

        #endregion
    }
}
