//-------------------------------------------------------------
using System;
using System.Collections.Generic;
using System.Drawing;
//-------------------------------------------------------------
namespace CALNETEC.Common.RTF
{
    //--------------------------
    /// <summary>
    /// Die Farbtabelle (\colortbl) eines RTF-Dokuments, nach Farbnummer (\cfN). Der leere erste
    /// Eintrag ("auto") steht nicht in der Tabelle.
    /// </summary>
    [Serializable]
    public class RTFColorTable
    {
        //--------------------------
        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        //--------------------------
        public RTFColorTable()
        {
        }
        //--------------------------
        public bool ContainsKey(int yIndex)
        {
            // Number 0 ("auto") and any entry without \red, \green or \blue are never stored. Call
            // this before the indexer.
            return _colors.ContainsKey(yIndex);
        }
        //--------------------------
        public Color this[int yIndex]
        {
            // Throws KeyNotFoundException for a number that was never stored, unlike the
            // RTFFontTable indexer, which returns null.
            get { return _colors[yIndex]; }
        }
        //--------------------------
        internal void Set(int yIndex, Color yColor)
        {
            // Filled by RTFTree.ReadColorTable; setting a number again overwrites the earlier
            // color.
            _colors[yIndex] = yColor;
        }
        //--------------------------
    }
    //--------------------------
}
//-------------------------------------------------------------
