//-------------------------------------------------------------
using System;
using System.Collections.Generic;
//-------------------------------------------------------------
namespace CALNETEC.Common.RTF
{
    //--------------------------
    /// <summary>
    /// Ein Eintrag der Schrifttabelle (\fonttbl) eines RTF-Dokuments.
    /// </summary>
    [Serializable]
    public class RTFFont
    {
        private readonly string _name;

        public RTFFont(string yName)
        {
            _name = yName;
        }

        public string Name
        {
            get { return _name; }
        }

        public override string ToString()
        {
            return _name;
        }
    }
    //--------------------------
    /// <summary>
    /// Die Schrifttabelle (\fonttbl) eines RTF-Dokuments, nach Schriftnummer (\fN).
    /// </summary>
    [Serializable]
    public class RTFFontTable
    {
        //--------------------------
        private readonly SortedList<int, RTFFont> _fonts = new SortedList<int, RTFFont>();
        //--------------------------
        public RTFFontTable()
        {
        }
        //--------------------------
        /// <summary>
        /// Anzahl der Schriften
        /// </summary>
        public int Anzahl
        {
            get { return _fonts.Count; }
        }
        //--------------------------
        /// <summary>
        /// Die Schrift mit der Nummer; null, wenn es diese Nummer nicht gibt.
        /// </summary>
        public RTFFont this[int yIndex]
        {
            get
            {
                RTFFont font;
                _fonts.TryGetValue(yIndex, out font);
                return font;
            }
        }
        //--------------------------
        /// <summary>
        /// Alle Schriftnummern, aufsteigend.
        /// </summary>
        public int[] GetAllIndices()
        {
            int[] indices = new int[_fonts.Count];
            _fonts.Keys.CopyTo(indices, 0);
            return indices;
        }
        //--------------------------
        internal void Set(int yIndex, RTFFont yFont)
        {
            _fonts[yIndex] = yFont;
        }
        //--------------------------
    }
    //--------------------------
}
//-------------------------------------------------------------
