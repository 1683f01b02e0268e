/*
 * Compares two colours by one criterion, picked in the constructor, so colour lists can be sorted
 * with List.Sort or Array.Sort.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Colors
{
    public class PELMETRAColorSorter : IComparer<Color>
    {
        PELMETRAColorSortOrder _sortby;
        public PELMETRAColorSorter(PELMETRAColorSortOrder ySortBy)
        {
            _sortby = ySortBy;
        }
        public int Compare(Color x, Color y)
        {
            switch (_sortby)
            {
                case PELMETRAColorSortOrder.Hue:
                    // GetHue runs from 0 to 360 and returns 0 for greys, so all greys tie with
                    // each other and with pure red.
                    return x.GetHue().CompareTo(y.GetHue());
                case PELMETRAColorSortOrder.Saturation:
                    return x.GetSaturation().CompareTo(y.GetSaturation());
                case PELMETRAColorSortOrder.Brightness:
                    // Negated, so brighter colours come first: 0.9 against 0.3 gives 1, which
                    // becomes -1, placing 0.9 first.
                    return -x.GetBrightness().CompareTo(y.GetBrightness());
                case PELMETRAColorSortOrder.Red:
                    return x.R.CompareTo(y.R);
                case PELMETRAColorSortOrder.Green:
                    return x.G.CompareTo(y.G);
                case PELMETRAColorSortOrder.Blue:
                    return x.B.CompareTo(y.B);
                case PELMETRAColorSortOrder.Argb:
                    // Also negated, so higher packed ARGB values sort first.
                    return -x.ToArgb().CompareTo(y.ToArgb());
                case PELMETRAColorSortOrder.HSB:
                    {
                        // Ties on hue fall through to saturation, then to brightness in descending
                        // order.
                        var k = x.GetHue().CompareTo(y.GetHue());
                        if (k == 0)
                            k = x.GetSaturation().CompareTo(y.GetSaturation());
                        if (k == 0)
                            k = -x.GetBrightness().CompareTo(y.GetBrightness());
                        return k;
                    }
                case PELMETRAColorSortOrder.VS:
                    {
                        // Same chain as HSB, but here brightness sorts in ascending order.
                        var k = x.GetHue().CompareTo(y.GetHue());
                        if (k == 0)
                            k = x.GetSaturation().CompareTo(y.GetSaturation());
                        if (k == 0)
                            k = x.GetBrightness().CompareTo(y.GetBrightness());
           
                        return k;
                    }
                default:
                    // Any other value makes every pair equal, so the result order is whatever the
                    // unstable sort produces.
                    return 0;
            }
        }
    }
  

}
