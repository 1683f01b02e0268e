/*
 * Splits a text into lines once at construction and gives read-only indexed access, where any
 * index outside the range yields an empty string.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    public class PELMETRATextLineCollection
    {
        List<string> _lines = new List<string>();
        public PELMETRATextLineCollection(string yText)
        {
            _lines.AddRange(yText.E2XSplitToLines());
        }

        public string this[int index]
        {
            get
            {
                if (index >= 0 && index < _lines.Count) return _lines[index];
                else return "";
            }
        }
    }
}
