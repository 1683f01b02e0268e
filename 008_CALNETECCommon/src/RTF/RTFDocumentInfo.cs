//-------------------------------------------------------------
using System;
//-------------------------------------------------------------
namespace CALNETEC.Common.RTF
{
    //--------------------------
    /// <summary>
    /// Die Tabellen aus dem Kopf eines RTF-Dokuments (siehe RTFTree.GetDocumentInfo()).
    /// </summary>
    [Serializable]
    public class RTFDocumentInfo
    {
        //--------------------------
        private readonly RTFFontTable _fontTable;
        /// <summary>
        /// RTFTree.GetDocumentInfo builds and fills both tables before creating this object, and
        /// this class offers no way to change them.
        /// </summary>
        private readonly RTFColorTable _colorTable;
        //--------------------------
        public RTFDocumentInfo(RTFFontTable yFontTable, RTFColorTable yColorTable)
        {
            // The references are stored as passed, with no null check; FontTable and ColorTable
            // return these same objects.
            _fontTable = yFontTable;
            _colorTable = yColorTable;
        }
        //--------------------------
        public RTFFontTable FontTable
        {
            get { return _fontTable; }
        }
        //--------------------------
        public RTFColorTable ColorTable
        {
            get { return _colorTable; }
        }
        //--------------------------
    }
    //--------------------------
}
//-------------------------------------------------------------
