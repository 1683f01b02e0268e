/*
 * Finds every non-overlapping occurrence of a string in a text, using the given comparison, and
 * collects each match's start and length in a PELMETRAMarkTextResult.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.TextBoxes
{
    public static class PELMETRATextMarker
    {
        public static PELMETRAMarkTextResult Search(string yText, string yToSearch, StringComparison yComparisionType)
        {
            PELMETRAMarkTextResult retVal = new PELMETRAMarkTextResult();
            int len = yToSearch.Length;
            // An empty search string returns an empty result.
            if (len == 0)
            {
                return retVal;
            }
            int start = 0;
            int pt = -1;
            do
            {
                pt = yText.IndexOf(yToSearch, start, yComparisionType);
                if (pt >= 0)
                {
                    retVal.Results.Add(new PELMETRAMarkTextResult.MarkResult(pt, len));
                    // Searching resumes after the match, so "aa" in "aaaa" gives starts 0 and 2,
                    // not 0, 1 and 2.
                    start = pt + len;
                }
            } while (pt >= 0);
            
            return retVal;
        }

    }

    [Serializable]
    public class PELMETRAMarkTextResult
    {
        public struct MarkResult
        {
            public int Start;
            public int Length;

            public MarkResult(int yStart, int yLength)
            {
                this.Start = yStart; this.Length = yLength;
            }
        }

        /// <summary>
        /// Exposes the live list, so callers can add or remove entries, and AnyFound reflects such
        /// changes.
        /// </summary>
        public List<MarkResult> Results
        {
            get { return _results; }
        }

        public bool AnyFound
        {
            get { return _results.Count > 0; }
        }

        List<MarkResult> _results = new List<MarkResult>();
    }
}
