/*
 * Orders check messages by keys chosen through flags: severity, then occurrence time, then name,
 * each later key only breaking ties left by the earlier ones. If a key and its reverse flag are
 * both set, the forward one wins.
 */
using System.Collections.Generic;

namespace CALNETEC.Common.Exceptions
{
  public class CheckErrorInfoComparer : Comparer<CheckErrorInfo>
  {
    private CheckErrorInfoComparerFlags _sortBy;
    public CheckErrorInfoComparer(CheckErrorInfoComparerFlags ySortBy = CheckErrorInfoComparerFlags.Typ)
    {
      _sortBy = ySortBy;
    }
    public override int Compare(CheckErrorInfo x, CheckErrorInfo y)
    {
      var result = 0;
      if (result == 0 && _sortBy.HasFlag(CheckErrorInfoComparerFlags.Typ))
        result = x.Typ.CompareTo(y.Typ);
      else if (result == 0 && _sortBy.HasFlag(CheckErrorInfoComparerFlags.TypReverse))
        result = -x.Typ.CompareTo(y.Typ);

      if (result == 0 && _sortBy.HasFlag(CheckErrorInfoComparerFlags.Occurred))
        result = x.Occurred.CompareTo(y.Occurred);
      else if (result == 0 && _sortBy.HasFlag(CheckErrorInfoComparerFlags.OccurredReverse))
        result = -x.Occurred.CompareTo(y.Occurred);

      // The result is negated, so entries with equal severity and time order by name descending.
      if (result == 0 && _sortBy.HasFlag(CheckErrorInfoComparerFlags.Name))
        result = -x.Name.CompareTo(y.Name);

      return result;
    }
  }
}
