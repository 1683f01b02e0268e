using System;
using System.Drawing;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Drawing;
using CALNETEC.Windows.Forms.Fonts;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Name, size (points) and style of a font, without the GDI object; used as the key of the
    /// font cache and stored in the layout sets.
    /// </summary>
    [Serializable]
    public class PELMETRAFontInfo : IXmlNodeSaveable
    {
        private string _name;
        private float _size;
        private FontStyle _style;

        /// <summary>
        /// The standard font sizes (for stepping to the next or previous size).
        /// </summary>
        public static PELMETRAFontSizeInfo FontSizes = new PELMETRAFontSizeInfo();

        /// <summary>
        /// A new instance on every call, with name "", size 0 and Regular style.
        /// </summary>
        public static PELMETRAFontInfo Empty
        {
            get { return new PELMETRAFontInfo("", 0, FontStyle.Regular); }
        }

        /// <summary>
        /// The size rounded to whole points, e.g. 8.25 gives 8 and 9.75 gives 10.
        /// </summary>
        public static int GetIntSize(float ySize)
        {
            return (int)Math.Round(ySize, MidpointRounding.AwayFromZero);
        }

        public PELMETRAFontInfo(string yName, float ySize, FontStyle yStyle)
        {
            _name = yName;
            _size = ySize;
            _style = yStyle;
        }

        public PELMETRAFontInfo(Font yFont)
            : this(yFont.Name, yFont.SizeInPoints, yFont.Style)
        {
        }

        public PELMETRAFontInfo(PELMETRAFontInfo yOther)
            : this(yOther.Name, yOther.Size, yOther.Style)
        {
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public float Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public FontStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// Line height in pixels of the font (taken from the font cache).
        /// </summary>
        public int Height
        {
            get { return E2KGUIManager.FontCache.GetFont(this).Height; }
        }

        /// <summary>
        /// Equal infos give equal keys, so the font cache holds one font per name, size and style.
        /// </summary>
        public string GetHashKey()
        {
            return string.Format("{0}|{1}|{2}", _name, _size.ToString(System.Globalization.CultureInfo.InvariantCulture), (int)_style);
        }

        public bool EqualsFontInfo(PELMETRAFontInfo yOther)
        {
            return yOther != null && GetHashKey() == yOther.GetHashKey();
        }

        public PELMETRAFontInfo Clone()
        {
            return new PELMETRAFontInfo(this);
        }

        public void ImportFrom(PELMETRAFontInfo yOther)
        {
            _name = yOther.Name;
            _size = yOther.Size;
            _style = yOther.Style;
        }

        public Font CreateFont()
        {
            return new Font(_name, _size, _style);
        }

        public Font CreateFontByConsumer(PELMETRAThreadFontCacheConsumer yConsumer)
        {
            return yConsumer.NewFont(_name, _size, _style);
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2}", _name, _size, _style);
        }

        #region IXmlNodeSaveable

        /// <summary>
        /// A missing attribute keeps the current value.
        /// </summary>
        public virtual void ReadFromXmlNode(XmlNode yNode)
        {
            _name = XmlHelper.GetAttributeValue("Name", _name, yNode);
            _size = XmlHelper.GetAttributeValue("Size", _size, yNode);
            _style = (FontStyle)XmlHelper.GetAttributeValue("Style", (int)_style, yNode);
        }

        public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
        {
            XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
            XmlHelper.SetAttributeValue("Size", _size, yNode, yDocument);
            XmlHelper.SetAttributeValue("Style", (int)_style, yNode, yDocument);
        }

        #endregion
    }
}
