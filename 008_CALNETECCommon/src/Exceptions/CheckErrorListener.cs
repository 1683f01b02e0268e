/*
 * Collects check messages in insertion order, keeping the latest error, warning and info, an
 * overall result that only escalates, and the OR of all severities seen. Every Add overload ends
 * in Add(CheckErrorInfo, bool), which can merge the listener's current origin and name into the
 * entry before storing it. Merges from other listeners or sequences store copies made by
 * DeepCloner.CloneWithSerialize. Queries filter the list by severity, name or Guid tag; Reset
 * empties the list and the results.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Common.Exceptions
{
  [Serializable]
  public class CheckErrorListener
  {
    private CheckErrorInfo _lastError = null;
    private CheckErrorInfo _lastWarning = null;
    private CheckErrorInfo _lastInfo = null;
    private CheckErrorTyp _resultTyp = 0;
    /// <summary>
    /// Bitwise OR of the severity of every entry added; CheckErrorTyp is combined as flags here and
    /// in ToString.
    /// </summary>
    private CheckErrorTyp _resultFlags = 0;
    private List<CheckErrorInfo> _listErrorInfos = new List<CheckErrorInfo>();
    private string _currentName = "";
    private string _currentOrigin = "";
    private CheckErrorContext _context = new CheckErrorContext();

    public CheckErrorListener()
    {
    }

    public CheckErrorListener(String yOrigin, String yName = "")
    {
      _currentOrigin = yOrigin;
      _currentName = yName;
    }
    /// <summary>
    /// Reorders the stored list in place, so Errors, Warnings, Infos and ToString follow the new
    /// order; List.Sort is not stable, so entries that are equal under the chosen flags may swap.
    /// </summary>
    public void Sort(CheckErrorInfoComparerFlags ySortBy = CheckErrorInfoComparerFlags.Typ)
    {
      _listErrorInfos.Sort(new CheckErrorInfoComparer(ySortBy));
    }
    public int Count => _listErrorInfos.Count;

    /// <summary>
    /// Each count builds a filtered array, so it walks the whole list on every call.
    /// </summary>
    public int CountErrors => this.Errors.Length;

    public int CountWarnings => this.Warnings.Length;

    public int CountInfos => this.Infos.Length;

    public bool HasErrors()
    {
      return (Errors.Length > 0);
    }
    public bool HasWarnings()
    {
      return (Warnings.Length > 0);
    }
    public bool HasInfos()
    {
      return (Infos.Length > 0);
    }

    public bool HasAnyEntries()
    {
      return _listErrorInfos.Count > 0;
    }

    /// <summary>
    /// Returns a new array on each read, in the list's current order; changing that array does not
    /// change the listener.
    /// </summary>
    public CheckErrorInfo[] Errors
    {
      get
      {
        var result = new List<CheckErrorInfo>();
        foreach (CheckErrorInfo lInfo in _listErrorInfos)
          if (lInfo.Typ == CheckErrorTyp.Error)
            result.Add(lInfo);

        return result.ToArray();
      }
    }

    public CheckErrorInfo[] Warnings
    {
      get
      {
        List<CheckErrorInfo> result = new List<CheckErrorInfo>();
        foreach (CheckErrorInfo lInfo in _listErrorInfos)
          if (lInfo.Typ == CheckErrorTyp.Warning)
            result.Add(lInfo);

        return result.ToArray();
      }
    }

    /// <summary>
    /// Entries of type None are what this class counts as infos.
    /// </summary>
    public CheckErrorInfo[] Infos
    {
      get
      {
        List<CheckErrorInfo> result = new List<CheckErrorInfo>();
        foreach (CheckErrorInfo lInfo in _listErrorInfos)
          if (lInfo.Typ == CheckErrorTyp.None)
            result.Add(lInfo);

        return result.ToArray();
      }
    }

    /// <summary>
    /// A copy of the list, but the entries in it are the stored objects themselves.
    /// </summary>
    public CheckErrorInfo[] VeryAllErrorInfos => _listErrorInfos.ToArray();

    public CheckErrorInfo LastError => _lastError;

    public CheckErrorInfo LastWarning => _lastWarning;

    public CheckErrorInfo LastInfo => _lastInfo;

    public CheckErrorTyp ResultTyp => _resultTyp;
    public CheckErrorTyp ResultFlags => _resultFlags;

    public String CurrentName { get => _currentName; set => _currentName = value; }
    public String CurrentOrigin { get => _currentOrigin; set => _currentOrigin = value; }
    public CheckErrorContext Context => _context;

    /// <summary>
    /// A call with text only binds to AddError(String) rather than to this params overload, so
    /// AddError("{0}") stores the braces unformatted.
    /// </summary>
    public CheckErrorInfo AddError(String yFormat, params object[] yParameters)
    {
      return this.Add(CheckErrorTyp.Error, yFormat, yParameters);
    }
    /// <summary>
    /// Name and ToolTip are set after Add, so yName replaces the CurrentName-based name that Add
    /// built, while Origin keeps its prefix.
    /// </summary>
    public CheckErrorInfo AddErrorNamed(String yName, String yText, String yToolTip = "")
    {
      var result = this.AddError(yText);
      result.Name = yName;
      result.ToolTip = yToolTip;
      return result;
    }
    public CheckErrorInfo AddError(String yText)
    {
      return Add(CheckErrorTyp.Error, yText);
    }
    public CheckErrorInfo AddWarning(String yFormat, params object[] yParameters)
    {
      return Add(CheckErrorTyp.Warning, yFormat, yParameters);
    }
    public CheckErrorInfo AddWarning(String yText)
    {
      return this.Add(CheckErrorTyp.Warning, yText);
    }
    public CheckErrorInfo AddWarningNamed(String yName, String yText, String yToolTip = "")
    {
      var result = this.AddWarning(yText);
      result.Name = yName;
      result.ToolTip = yToolTip;
      return result;
    }

    public CheckErrorInfo AddInfo(String yFormat, params object[] yParameters)
    {
      return this.Add(CheckErrorTyp.None, yFormat, yParameters);
    }

    public CheckErrorInfo AddInfo(String yText)
    {
      return this.Add(CheckErrorTyp.None, yText);
    }

    public CheckErrorInfo AddInfoNamed(String yName, String yText, String yToolTip = "")
    {
      var result = this.AddInfo(yText);
      result.Name = yName;
      result.ToolTip = yToolTip;
      return result;
    }

    public CheckErrorInfo Add(CheckErrorTyp yTyp, String yFormat, params object[] yParameters)
    {
      var result = new CheckErrorInfo(yTyp, StringHelpers.Format(yFormat, yParameters));
      return Add(result);
    }

    public CheckErrorInfo Add(CheckErrorTyp yTyp, String yText)
    {
      var result = new CheckErrorInfo(yTyp, yText);
      return Add(result);
    }

    public CheckErrorInfo Add(CheckErrorInfo yCheckErrorInfo)
    {
      return Add(yCheckErrorInfo, true);
    }

    /// <summary>
    /// Every other Add path ends here. A null entry is ignored and returned as null. The passed
    /// instance is changed in place and stored by reference.
    /// </summary>
    public CheckErrorInfo Add(CheckErrorInfo yCheckErrorInfo, bool yAddOriginAndName)
    {
      if (yCheckErrorInfo != null)
      {
        if (yAddOriginAndName)
        {
          // Only when yAddOriginAndName is true: merges the listener's current origin and name
          // with the entry's own through PELMETRAAppend, with a space as separator.
          yCheckErrorInfo.Origin = CurrentOrigin.PELMETRAAppend(yCheckErrorInfo.Origin, " ");
          yCheckErrorInfo.Name = CurrentName.PELMETRAAppend(yCheckErrorInfo.Name, " ");
        }
        _listErrorInfos.Add(yCheckErrorInfo);
        // Each of the three severities updates its own Last field; any other Typ value is still
        // stored but updates none of them.
        switch (yCheckErrorInfo.Typ)
        {
          case CheckErrorTyp.Error:
            _lastError = yCheckErrorInfo;
            break;
          case CheckErrorTyp.Warning:
            _lastWarning = yCheckErrorInfo;
            break;
          case CheckErrorTyp.None:
            _lastInfo = yCheckErrorInfo;
            break;
        }
        // The overall result only escalates, None to Warning to Error. Example: Warning then Error
        // gives Error; Error then Warning stays Error; an info changes nothing.
        switch (yCheckErrorInfo.Typ)
        {
          case CheckErrorTyp.Warning:
            if (_resultTyp == CheckErrorTyp.None)
              _resultTyp = CheckErrorTyp.Warning;
            break;
          case CheckErrorTyp.Error:
            if (_resultTyp == CheckErrorTyp.None || _resultTyp == CheckErrorTyp.Warning)
              _resultTyp = CheckErrorTyp.Error;
            break;
        }
        // Unlike ResultTyp this keeps every severity seen, e.g. Warning | Error once both have
        // been added.
        _resultFlags |= yCheckErrorInfo.Typ;
      }
      return yCheckErrorInfo;
    }
    public void PELMETRAAddRange(IEnumerable<CheckErrorInfo> yCheckErrorInfos, bool yAddListenerOriginAndName = true, string yOrigin = "", string yName = "")
    {
      foreach (CheckErrorInfo oInfo in yCheckErrorInfos)
      {
        // Origin and name changes go to the object returned by DeepCloner.CloneWithSerialize, not
        // to oInfo. They are first combined with yOrigin and yName, then with the listener's own
        // when yAddListenerOriginAndName is true.
        var lCheckErrorInfo = DeepCloner.CloneWithSerialize(oInfo);
        lCheckErrorInfo.Origin = lCheckErrorInfo.Origin.PELMETRAAppend(yOrigin, " ");
        lCheckErrorInfo.Name = lCheckErrorInfo.Name.PELMETRAAppend(yName, " ");
        this.Add(lCheckErrorInfo, yAddListenerOriginAndName);
      }
    }
    public void PELMETRAAddRange(CheckErrorListener yListener, bool yAddListenerOriginAndName = true, string yOrigin = "", string yName = "")
    {
      // Iterates a snapshot array, so passing this listener itself adds copies of its existing
      // entries once rather than looping over the growing list.
      foreach (CheckErrorInfo oInfo in yListener.VeryAllErrorInfos)
      {
        var lCheckErrorInfo = DeepCloner.CloneWithSerialize(oInfo);
        lCheckErrorInfo.Origin = lCheckErrorInfo.Origin.PELMETRAAppend(yOrigin, " ");
        lCheckErrorInfo.Name = lCheckErrorInfo.Name.PELMETRAAppend(yName, " ");
        this.Add(lCheckErrorInfo, yAddListenerOriginAndName);
      }
    }

    public bool ContainsName(string yName)
    {
      // Matches by name across all severities, because GetNamedInfo ignores Typ.
      return GetNamedInfo(yName) != null;
    }

    public CheckErrorInfo GetNamedError(string yName)
    {
      // Returns the first match in list order. Stored names include any CurrentName prefix applied
      // by Add, so a lookup must use that combined name.
      foreach (CheckErrorInfo info in _listErrorInfos)
        if (info.Name == yName && info.Typ == CheckErrorTyp.Error)
          return info;
      return null;
    }
    public CheckErrorInfo GetNamedWarning(string yName)
    {
      foreach (CheckErrorInfo info in _listErrorInfos)
        if (info.Name == yName && info.Typ == CheckErrorTyp.Warning)
          return info;
      return null;
    }

    public CheckErrorInfo GetNamedInfo(string yName)
    {
      foreach (CheckErrorInfo info in _listErrorInfos)
        if (info.Name == yName)
          return info;
      return null;
    }

    public bool ContainsIDTag(Guid yID)
    {
      // Passing Guid.Empty matches any entry whose tag is not a Guid, because TagAsID maps such
      // tags to Guid.Empty.
      return (GetIDTaggedInfo(yID, true) != null);
    }

    public CheckErrorInfo GetIDTaggedError(Guid yID)
    {
      foreach (CheckErrorInfo info in _listErrorInfos)
        if (info.TagAsID() == yID && info.Typ == CheckErrorTyp.Error)
          return info;
      return null;
    }

    public CheckErrorInfo GetIDTaggedWarning(Guid yID)
    {
      foreach (CheckErrorInfo info in _listErrorInfos)
        if (info.TagAsID() == yID && info.Typ == CheckErrorTyp.Warning)
          return info;
      return null;
    }
    public CheckErrorInfo GetIDTaggedInfo(Guid yID, bool yAnyInfo)
    {
      // With yAnyInfo false only entries of type None match; with true the first tagged entry of
      // any severity is returned.
      foreach (CheckErrorInfo info in _listErrorInfos)
        if (info.TagAsID() == yID)
          if (yAnyInfo || info.Typ == CheckErrorTyp.None)
            return info;
      return null;
    }

    public void Reset()
    {
      // CurrentName, CurrentOrigin and Context are kept through a reset.
      _listErrorInfos.Clear();
      _lastError = null;
      _lastWarning = null;
      _lastInfo = null;
      _resultTyp = CheckErrorTyp.None;
      _resultFlags = CheckErrorTyp.None;
    }

    public override String ToString()
    {
      return this.ToString(CheckErrorTyp.All);
    }

    public String ToString(CheckErrorTyp yFilter)
    {
      // A None filter is treated as All.
      if (yFilter == CheckErrorTyp.None)
        yFilter = CheckErrorTyp.All;
      String resultMessageBody = "";
      foreach (CheckErrorInfo info in this.VeryAllErrorInfos)
      {
        // An entry is kept when all of its Typ bits lie within the filter; kept messages are
        // joined with CRLF, with no trailing line break.
        if ((yFilter & info.Typ) == info.Typ)
          resultMessageBody += (resultMessageBody == "" ? "" : "\r\n") + info.Message;
      }

      return resultMessageBody;
    }
  }
}
