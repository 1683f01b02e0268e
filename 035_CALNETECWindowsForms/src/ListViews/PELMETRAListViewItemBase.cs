/*
 * Builds a list view row in two stages. The Add helpers format values into subitems that are
 * collected off screen, and many of them park a raw value such as a bool, int, CheckState, flag or
 * colour in the subitem's Tag. RefreshEffectiveInternal later walks the column headers, turns
 * those raw Tags into image keys by column type, and swaps the displayed SubItems for the visible
 * ones only, keeping the item's own text and colours. A dictionary remembers each raw Tag beside
 * the key written over it, so repeated refreshes start again from the raw value. Static colour
 * helpers accept any ListViewItem and hand PELMETRA rows to their instance methods, which also
 * colour the collected subitems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Flags;
using CALNETEC.Windows.Forms.ListControls;

namespace CALNETEC.Windows.Forms.ListViews
{
  /// <summary>
  /// Base row for PELMETRA list views. Cells are first collected in an internal list, one per column
  /// after the first, and are shown by RefreshEffectiveInternal according to each column's type and
  /// visibility.
  /// </summary>
  public class PELMETRAListViewItemBase: ListViewItem, IDisposable, IIDTaintedObject, IE2KTaggedObject
  {
    /// <summary>
    /// Shortest overload: not edited, dark palette, through the overload chain below.
    /// </summary>
    public static void SetAdminColor(ListViewItem yItem, bool yIsSystem, bool yIsAktuell, bool yIsSichtbar)
    {
      SetAdminColor(yItem, yIsSystem, yIsAktuell, yIsSichtbar, false);
    }

    public static void SetAdminColor(ListViewItem yItem, bool yIsSystem, bool yIsAktuell, bool yIsSichtbar, bool yIsBearbeitet)
    {
      SetAdminColor(yItem, yIsSystem, yIsAktuell, yIsSichtbar, yIsBearbeitet, true);
    }

    /// <summary>
    /// Only the foreground is set, and an Empty result from GetAdminColor is passed on to
    /// SetForeColor as it is.
    /// </summary>
    public static void SetAdminColor(ListViewItem yItem, bool yIsSystem, bool yIsAktuell, bool yIsSichtbar, bool yIsBearbeitet, bool yDark)
    {
      SetForeColor(yItem, GetAdminColor(yIsSystem, yIsAktuell, yIsSichtbar, yIsBearbeitet, yDark));
    }

    /// <summary>
    /// gibt die Farbe zurück, in der ein Listview-Eintrag aus PELMETRA-Admin zu färben ist
    /// </summary>
    /// <param name="yIsSystem">Element ist nicht vom Benutzer sondern vom System angelegt worden</param>
    /// <param name="yUpToDate">Element ist aktuell</param>
    /// <param name="yVisible">Element ist an der gewünschten Stelle sichtbar</param>
    /// <param name="yEdited">Element wurde bearbeitet</param>
    /// <param name="yDark">gibt an, ob die Farben eher dunkel oder hell sein sollen</param>
    /// <returns>liefert Empty wenn keine Einfärbung nötig ist, ansonsten die zugehörige Farbe</returns>
    public static Color GetAdminColor(bool yIsSystem, bool yUpToDate, bool yVisible, bool yEdited, bool yDark)
    {
      // Later checks overwrite earlier ones, so priority is edited > not up to date > not visible
      // > user-created. Example with yDark true: user-created, invisible and edited gives
      // DarkMagenta; system, up to date, visible and not edited gives Empty.
      Color ret = Color.Empty;
      if (!yIsSystem)
        ret = yDark ? Color.Maroon : Color.Salmon;
      if (!yVisible)
        ret = yDark ? Color.DarkBlue : Color.Blue;
      if (!yUpToDate)
        ret = yDark ? Color.DarkGray : Color.Gray;
      if (yEdited)
        ret = yDark ? Color.DarkMagenta : Color.Lavender;

      return ret;
    }

    /// <summary>
    /// For plain ListViewItems, Empty keeps the existing colour and only copies it to the subitems.
    /// For PELMETRA items, Empty is passed on unchanged.
    /// </summary>
    public static void SetForeColor(ListViewItem yItem, Color yForeColor)
    {
      var e2kitem = yItem as PELMETRAListViewItemBase;
      if (e2kitem != null)
      {
        e2kitem.SetForeColor(yForeColor);
      }
      else
      {
        if (yForeColor != Color.Empty)
        {
          yItem.ForeColor = yForeColor;
        }
        // After the optional assignment every subitem takes the item's current ForeColor, so Empty
        // just spreads the existing colour.
        foreach (ListViewItem.ListViewSubItem subitem in yItem.SubItems)
        {
          subitem.ForeColor = yItem.ForeColor;
        }
      }
    }

    public static void SetBackColor(ListViewItem yItem, Color yBackColor)
    {
      var e2kitem = yItem as PELMETRAListViewItemBase;
      if (e2kitem != null)
      {
        // PELMETRA rows also colour their collected subitems and set IsSetBackColorPerformed; the
        // plain-item path below is skipped.
        e2kitem.SetBackColor(yBackColor);
        return;
      }

      if (yBackColor != Color.Empty)
      {
        yItem.BackColor = yBackColor;
      }
      foreach (ListViewItem.ListViewSubItem subitem in yItem.SubItems)
      {
        subitem.BackColor = yItem.BackColor;
      }
    }

    /// <summary>
    /// Background first, then foreground, each through the static dispatchers above.
    /// </summary>
    public static void SetPELMETRAColor(ListViewItem yItem, PELMETRAColorPair yColor)
    {
      SetBackColor(yItem, yColor.BackColor);
      SetForeColor(yItem, yColor.ForeColor);
    }

    /// <summary>
    /// Re-applies the current colours: a plain item copies them down to its subitems, a PELMETRA
    /// row also pushes them into its collected subitems and sets both performed flags.
    /// </summary>
    public static void RefreshColor(ListViewItem yItem)
    {
      SetBackColor(yItem, yItem.BackColor);
      SetForeColor(yItem, yItem.ForeColor);
    }


    /// <summary>
    /// Base versions do nothing; derived rows receive either the list control or the list view.
    /// </summary>
    public virtual void ApplyColumnHeaders(PELMETRAListControl yLCB)
    {
    }

    public virtual void ApplyColumnHeaders(PELMETRAListView yListView)
    {
    }

    /// <summary>
    /// Set by the instance SetForeColor; nothing shown here resets it.
    /// </summary>
    public bool IsSetForeColorPerformed
    {
      get { return _setForeColorPerformed; }
    }

    public bool IsSetBackColorPerformed
    {
      get { return _setBackColorPerformed; }
    }

    /// <summary>
    /// Counts the collected subitems, hidden columns included, not the displayed SubItems.
    /// </summary>
    public int InternalSubItemsCount
    {
      get { return _internalSubItems.Count; }
    }

    /// <summary>
    /// Stellt sicher, dass für alle Spalten des übergebenen Listview-Controls Subitems
    /// da sind indem leere Subitems eingefügt werden
    /// </summary>
    /// <param name="yCountColumns"></param>
    /// <returns>zurückgegeben wird, wieviele Subitems eingefügt werden mussten</returns>
    public int EnsureAllSubItems(int yCountColumns)
    {
      // The first column shows the item's own Text, so one collected subitem is needed per
      // remaining column. Example: 5 columns and 2 collected subitems gives a target of 4, adds 2
      // blanks and returns 2; with 0 columns the target is -1 and nothing is added.
      yCountColumns--;
      int ret = 0;
      while (_internalSubItems.Count < yCountColumns)
      {
        AddBlank();
        ret++;
      }
      return ret;
    }

    public void ClearSubItems()
    {
      // Empties only the collected list; the displayed SubItems and the remembered raw Tags stay
      // as they are.
      _internalSubItems.Clear();
    }

    /// <summary>
    /// ermittelt den Inhalt eines Subitems 
    /// Dieser ist in der Eigenschaft Text des Item's SubItems gespeichert.
    /// </summary>
    /// <param name="yIndex"></param>
    /// <returns></returns>
    public string GetSubItemContent(int yIndex)
    {
      // Reads the displayed SubItems, where index 0 is the item's own text and hidden columns are
      // absent; an index out of range returns an empty string.
      if (yIndex >= 0 && yIndex < SubItems.Count)
      {
        return SubItems[yIndex].Text;
      }
      return "";
    }

    private bool _preserveColor = true;

    public bool PreserveColor
    {
      get { return _preserveColor; }
      set { _preserveColor = value; }
    }

    /// <summary>
    /// Both flags start false and are only set to true by the instance SetForeColor and
    /// SetBackColor.
    /// </summary>
    private bool _setForeColorPerformed;
    private bool _setBackColorPerformed;

    public int Generation { get; set; }

    private string _imageKeyPath = "";

    public string ImageKeyPath
    {
      get { return _imageKeyPath; }
      set { _imageKeyPath = value; }
    }

    private string _overlayImageKeyName = "";

    public string OverlayImageKeyName
    {
      get { return _overlayImageKeyName; }
      set { _overlayImageKeyName = value; }
    }


    private string _mouseOverColumnName = "";

    public string MouseOverColumnName
    {
      get { return _mouseOverColumnName; }
      set { _mouseOverColumnName = value; }
    }

    #region Access

    public DateTime LastAccess { get; set; }

    /// <summary>
    /// Reference date for IsAccessed; the base returns MinValue, so IsAccessed stays false unless a
    /// derived row overrides this.
    /// </summary>
    public virtual DateTime LastAccessReferenceDate()
    {
      return DateTime.MinValue;
    }

    public bool IsAccessed
    {
      // True only when both dates are set and LastAccess is strictly later; the reference date is
      // fetched twice.
      get { return LastAccess != DateTime.MinValue && LastAccessReferenceDate() != DateTime.MinValue && LastAccess > LastAccessReferenceDate(); }
    }

    #endregion

    public bool SelectedSafe
    {
      get
      {
        try
        {
          // Any exception thrown while reading Selected is swallowed and reported as not selected.
          return Selected;
        }
        catch
        {
          return false;
        }
      }
    }

    private FontStyle _fontStyle;

    public FontStyle FontStyle
    {
      get { return _fontStyle; }
      set { _fontStyle = value; }
    }

    /// <summary>
    /// Created with each row; after Dispose the field is null, so HTAdditionalTags returns null
    /// from then on.
    /// </summary>
    private Hashtable _htAdditionalTags = new Hashtable();

    public Hashtable HTAdditionalTags
    {
      get { return _htAdditionalTags; }
    }

    #region Item Checked and ItemCheckState

    public bool ItemChecked
    {
      // The default state is Indeterminate, so a new row reads as unchecked here.
      get { return _itemCheckState == CheckState.Checked; }

      set
      {
        CheckState tmp = value ? CheckState.Checked : CheckState.Unchecked;
        ItemCheckState = tmp;
      }
    }

    /// <summary>
    /// Guards the change hook: it runs only while the stack reports Enabled and inside the section
    /// that PushPopSection returns.
    /// </summary>
    private StatusStack _itemCheckStateStack = new StatusStack();

    private CheckState _itemCheckState = CheckState.Indeterminate;

    public CheckState ItemCheckState
    {
      get { return _itemCheckState; }
      set
      {
        // The value is stored before the hook runs, so the hook sees the new state; equal values
        // are stored and reported again.
        _itemCheckState = value;
        if (_itemCheckStateStack.Enabled)
        {
          using (_itemCheckStateStack.PushPopSection())
            OnPELMETRASetItemCheckStateX(new HandledEventArgs());
        }
      }
    }

    protected void SetItemCheckStatePlain(CheckState yValue)
    {
    }

    private bool _itemThreeState = false;

    public bool ItemThreeState
    {
      get { return _itemThreeState; }
      set { _itemThreeState = value; }
    }

    private bool _itemPreventCheckChange = false;

    public bool ItemPreventCheckChange
    {
      get { return _itemPreventCheckChange; }
      set { _itemPreventCheckChange = value; }
    }

    #endregion

    /// <summary>
    /// Base hook does nothing; it is raised by the ItemCheckState setter.
    /// </summary>
    public virtual void OnPELMETRASetItemCheckStateX(HandledEventArgs e)
    {
    }

    #region Tag

    #endregion

    #region ID

    public Guid TagAsID
    {
      get { return PELMETRATaggedObject.GetTagAsID(Tag); }
    }

    public string TagAsString
    {
      get { return PELMETRATaggedObject.GetTagAsString(Tag); }
    }

    public T GetTagAs<T>()
    {
      // Falls back to default(T), for example null for reference types and 0 for int.
      return PELMETRATaggedObject.GetTagAs(Tag, default(T));
    }


    public T GetTagAs<T>(T yDefault)
    {
      return PELMETRATaggedObject.GetTagAs(Tag, yDefault);
    }

    public Guid ID
    {
      get
      {
        // Only a Tag that implements IIDTaintedObject yields an ID; any other Tag, or none, gives
        // Guid.Empty.
        if (Tag != null && Tag is IIDTaintedObject)
        {
          return (Tag as IIDTaintedObject).ID;
        }

        return Guid.Empty;
      }
    }

    #endregion

    /// <summary>
    /// Wraps a Guid so that it can be stored in Tag and read back through the ID property of this
    /// row.
    /// </summary>
    [Serializable]
    public class IDHolder: IIDTaintedObject
    {
      public Guid ID
      {
        get { return _id; }
      }

      private Guid _id = Guid.Empty;

      public IDHolder(Guid yID)
      {
        _id = yID;
      }

      public static IDHolder NewGuid()
      {
        // Each call creates a fresh random Guid.
        return new IDHolder(Guid.NewGuid());
      }
    } //IDHolder

    #region IDisposable

    /// <summary>
    /// One entry per column after the first, hidden columns included; RefreshEffectiveInternal
    /// reads entry i-1 for header i.
    /// </summary>
    private List<ListViewItem.ListViewSubItem> _internalSubItems = new List<ListViewSubItem>();

    // Per subitem: the raw Tag value and the key that replaced it on the last refresh.
    private Dictionary<ListViewSubItem, object[]> _rawSubItemTags = new Dictionary<ListViewSubItem, object[]>();

    public PELMETRAListViewItemBase()
      : base()
    {
    }

    ~PELMETRAListViewItemBase()
    {
      // Finalizer path; Dispose(bool) clears the tag table and the collected subitems whatever the
      // flag.
      Dispose(false);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (_htAdditionalTags != null)
      {
        _htAdditionalTags.Clear();
        _htAdditionalTags = null;
      }

      if (_internalSubItems != null)
      {
        _internalSubItems.Clear();
      }
      _internalSubItems = null;
    }

    public void Dispose()
    {
      Dispose(true);
    }

    #endregion


    public PELMETRAListControl PELMETRAFindParentPELMETRAListControl()
    {
      if (ListView != null)
      {
        // Starts at the list view's parent and returns the nearest PELMETRAListControl ancestor. It
        // returns null when the item is in no list view.
        for (Control C = ListView.Parent; C != null; C = C.Parent)
        {
          if (C is PELMETRAListControl)
            return (C as PELMETRAListControl);
        }
      }
      return null;
    }

    /// <summary>
    /// Factory hook that every Add helper goes through, so a derived row can create its own subitem
    /// type; the new subitem is owned by this row.
    /// </summary>
    protected virtual ListViewItem.ListViewSubItem OnCreateListSubItem(string yText = "")
    {
      ListViewItem.ListViewSubItem ret = new ListViewItem.ListViewSubItem(this, yText);
      return ret;
    }

    /// <summary>
    /// In OnAddListSubItem ist Aktion beim tatsächlichen Hinzufügen von Subitems vorgesehen, um bei bestimmten Listviews nach verschiedenen Bedingungen
    /// Subitems ohne Hintergrund- und Vordergrundfarben setzen zu können.
    /// </summary>
    /// <param name="yListViewSubItem"></param>
    /// <returns></returns>
    protected virtual bool OnAddListSubItem(ListViewItem.ListViewSubItem yListViewSubItem)
    {
      return true;
    }

    public ListViewItem.ListViewSubItem AddSubItem(ListViewItem.ListViewSubItem ySubItem)
    {
      // The subitem is collected here but not displayed until a refresh moves it into SubItems.
      _internalSubItems.Add(ySubItem);
      // Item colours and font are copied only when the hook agrees and the item style is used for
      // subitems; the font is assigned only if it differs.
      if (OnAddListSubItem(ySubItem) && UseItemStyleForSubItems)
      {
        ySubItem.ForeColor = ForeColor;
        ySubItem.BackColor = BackColor;
        if ((ySubItem.Font != Font))
        {
          ySubItem.Font = Font;
        }
      }
      return ySubItem;
    }

    public ListViewItem.ListViewSubItem AddSubItem(string yText, Font yFont, Color yForeColor, Color yBackColor)
    {
      // Explicit colours and font are set before collecting; the hook is called afterwards, but
      // its result changes nothing here.
      ListViewItem.ListViewSubItem ret = OnCreateListSubItem(yText);
      ret.ForeColor = yForeColor;
      ret.BackColor = yBackColor;
      if ((ret.Font != yFont))
      {
        ret.Font = yFont;
      }
      _internalSubItems.Add(ret);
      OnAddListSubItem(ret);
      return ret;
    }

    public ListViewItem.ListViewSubItem Add(string yText)
    {
      return AddSubItem(OnCreateListSubItem(yText));
    }

    public ListViewItem.ListViewSubItem Add(string yText, params object[] args)
    {
      // The text goes through string.Format, for example Add("{0} of {1}", 3, 5) gives "3 of 5".
      return AddSubItem(OnCreateListSubItem(string.Format(yText, args)));
    }
    public ListViewItem.ListViewSubItem AddIf(bool yExpression, string yTextYes, string yTextNo)
    {
      if (yExpression)
        return AddSubItem(OnCreateListSubItem(yTextYes));
      else
        return AddSubItem(OnCreateListSubItem(yTextNo));
    }
    public ListViewItem.ListViewSubItem AddZ(string yText, string yEmptyText)
    {
      // Only the emptiness test uses the trimmed text; "  " gives yEmptyText, while " a " is
      // stored untrimmed. yText must not be null.
      if (yText.Trim() == "")
        return AddSubItem(OnCreateListSubItem(yEmptyText));
      else
        return AddSubItem(OnCreateListSubItem(yText));
    }

    public ListViewItem.ListViewSubItem AddFirstLine(string yMultiLineText, string yEllipsis = "...")
    {
      // Line endings are normalised first, so "a\r\nb\nc" splits into three lines and the subitem
      // shows "a..."; a one-line text shows unchanged.
      string[] LZeilen = yMultiLineText.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.None);
      if (LZeilen.Length > 0)
      {
        return Add(LZeilen[0] + ((LZeilen.Length > 1) ? yEllipsis : ""));
      }
      else
      {
        return AddBlank();
      }
    }

    /// <summary>
    /// fügt in das Item einen zusätzliches Subitem mit dem Inhalt yMultiLineText ein
    /// </summary>
    /// <param name="yMultiLineText">zu verwendender Wert. Die Zeilenendezeichen werden durch yReplaceCRLFWith ersetzt</param>
    public ListViewItem.ListViewSubItem AddMultiLine(string yMultiLineText, string yReplaceCRLFWith = "", bool yEllipsis = false)
    {
      // CRLF is collapsed to LF first so that one line break is replaced only once. Example:
      // "a\r\nb" with " " gives "a b", and with yEllipsis "a b...".
      string LText = yMultiLineText.Replace("\r\n", "\n");
      LText = LText.Replace("\n", yReplaceCRLFWith);
      // The ellipsis is added only when the replacement actually changed the text.
      if ((yMultiLineText != LText) && yEllipsis == true)
      {
        LText += "...";
      }
      ListViewItem.ListViewSubItem ret = Add(LText);
      // Tag keeps the original multi-line text for later use.
      ret.Tag = yMultiLineText;
      return ret;
    }

    public ListViewItem.ListViewSubItem AddBlank()
    {
      return Add("");
    }
    /// <summary>
    /// fügt die angegene Anzahl Leersubitems in das Item ein
    /// </summary>
    /// <param name="yCount"></param>
    public void AddBlank(int yCount)
    {
      // A count of zero or less adds nothing.
      for (int count = 0; count < yCount; count++)
      {
        AddBlank();
      }
    }

    #region Decimal

    /// <summary>
    /// Each decimal helper hands the value, digits and empty text unchanged to the matching
    /// PELMETRAFormatHelpers method and adds the result.
    /// </summary>
    public ListViewItem.ListViewSubItem AddDecimal(decimal yValue)
    {
      return Add(PELMETRAFormatHelpers.DecimalFormatted(yValue));
    }

    public ListViewItem.ListViewSubItem AddDecimalZ(decimal yValue, string yEmptyValue = "")
    {
      return Add(PELMETRAFormatHelpers.DecimalFormattedZ(yValue, yEmptyValue));
    }

    public ListViewItem.ListViewSubItem AddDecimalDig(decimal yValue, int yDigits)
    {
      return Add(PELMETRAFormatHelpers.DecimalFormattedDig(yValue, yDigits));
    }

    public ListViewItem.ListViewSubItem AddDecimalDigZ(decimal yValue, int yDigits, string yEmptyValue = "")
    {
      return Add(PELMETRAFormatHelpers.DecimalFormattedDigZ(yValue, yDigits, yEmptyValue));
    }

    public ListViewItem.ListViewSubItem AddPercentDig(decimal yValue, int yDigits)
    {
      return Add(PELMETRAFormatHelpers.PercentFormattedDig(yValue, yDigits));
    }

    public ListViewItem.ListViewSubItem AddPercentDigZ(decimal yValue, int yDigits, string yEmptyValue = "")
    {
      return Add(PELMETRAFormatHelpers.PercentFormattedDigZ(yValue, yDigits, yEmptyValue));
    }

    public ListViewItem.ListViewSubItem AddPercentDbl(double yValue, int yDigits)
    {
      return Add(PELMETRAFormatHelpers.PercentFormattedDbl(yValue, yDigits));
    }

    public ListViewItem.ListViewSubItem AddPercentDblZ(double yValue, int yDigits, string yEmptyValue = "")
    {
      return Add(PELMETRAFormatHelpers.PercentFormattedDblZ(yValue, yDigits, yEmptyValue));
    } 

    #endregion

    #region Float

    public ListViewItem.ListViewSubItem AddFloat(float yValue, int yDecimals = 2)
    {
      // The fraction part is built from zeros: 2 gives ".00", so the format is "#,##0.00" and
      // 1234.5 shows as 1,234.50 with current-culture separators; a negative count gives "#,##0",
      // with no decimal places.
      var decimals = (yDecimals >= 0) ? ".".PadRight(yDecimals + 1, '0') : "";
      return Add(yValue.ToString("#,##0" + decimals));
    }

    public ListViewItem.ListViewSubItem AddFloatZ(float yValue, int yDecimals = 2, string yEmptyValue = "")
    {
      // Only an exact zero is replaced by yEmptyValue; tiny values still go through the format.
      if (yValue == 0)
        return Add(yEmptyValue);

      var decimals = (yDecimals >= 0) ? ".".PadRight(yDecimals + 1, '0') : "";
      return Add(yValue.ToString("#,##0" + decimals));
    }

    public ListViewItem.ListViewSubItem AddDouble(double yValue, int yDecimals = 2)
    {
      var decimals = (yDecimals >= 0) ? ".".PadRight(yDecimals + 1, '0') : "";
      return Add(yValue.ToString("#,##0" + decimals));
    }

    public ListViewItem.ListViewSubItem AddDoubleZ(double yValue, int yDecimals = 2, string yEmptyValue = "")
    {
      if (yValue == 0.0)
        return Add(yEmptyValue);

      var decimals = (yDecimals >= 0) ? ".".PadRight(yDecimals + 1, '0') : "";
      return Add(yValue.ToString("#,##0" + decimals));
    } 

    #endregion

    /// <summary>
    /// The caller's format string is used unchanged, with the current culture.
    /// </summary>
    public ListViewItem.ListViewSubItem AddFloat(float yValue, string yFormatString)
    {
      return Add(yValue.ToString(yFormatString));
    }

    public ListViewItem.ListViewSubItem AddDouble(double yValue, string yFormatString)
    {
      return Add(yValue.ToString(yFormatString));
    }

    #region DateTime
    public ListViewItem.ListViewSubItem AddDate(DateTime yValue)
    {
      // Date and time helpers forward to PELMETRAFormatHelpers; the overloads without flags fix
      // them to false and true.
      return Add(PELMETRAFormatHelpers.DateFormatted(yValue));
    }
    public ListViewItem.ListViewSubItem AddDateTime(DateTime yValue)
    {
      return Add(PELMETRAFormatHelpers.DateTimeFormatted(yValue, false, true));
    }

    public ListViewItem.ListViewSubItem AddDateZ(DateTime yValue)
    {
      return Add(PELMETRAFormatHelpers.DateFormattedZ(yValue));
    }

    public ListViewItem.ListViewSubItem AddDateZ(DateTime yValue, string yEmptyValue)
    {
      return Add(PELMETRAFormatHelpers.DateFormattedZ(yValue, false, yEmptyValue));
    }

    public ListViewItem.ListViewSubItem AddDateTimeZ(DateTime yValue)
    {
      return Add(PELMETRAFormatHelpers.DateTimeFormattedZ(yValue, false, true));
    }

    public ListViewItem.ListViewSubItem AddDateTimeZ(DateTime yValue, string yEmptyValue)
    {
      return Add(PELMETRAFormatHelpers.DateTimeFormattedZ(yValue, false, true, yEmptyValue));
    } 
    #endregion

    #region Time

    public ListViewItem.ListViewSubItem AddTime(TimeSpan yValue)
    {
      // Time helpers forward to PELMETRAFormatHelpers; the shorter overloads fix the day flag to
      // false and, where absent, the seconds flag to true.
      return Add(PELMETRAFormatHelpers.TimeFormatted(yValue, false, true));
    }

    public ListViewItem.ListViewSubItem AddTime(TimeSpan yValue, bool yShowSeconds)
    {
      return Add(PELMETRAFormatHelpers.TimeFormatted(yValue, yShowSeconds));
    }

    public ListViewItem.ListViewSubItem AddTime(TimeSpan yValue, bool yShowDays, bool yShowSeconds)
    {
      return Add(PELMETRAFormatHelpers.TimeFormatted(yValue, yShowDays, yShowSeconds));
    }

    public ListViewItem.ListViewSubItem AddTimeZ(TimeSpan yValue)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedZ(yValue, false, true));
    }

    public ListViewItem.ListViewSubItem AddTimeZ(TimeSpan yValue, bool yShowSeconds)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedZ(yValue, false, yShowSeconds));
    }

    public ListViewItem.ListViewSubItem AddTimeZ(TimeSpan yValue, string yEmptyValue)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedZ(yValue, false, true, yEmptyValue));
    }
    public ListViewItem.ListViewSubItem AddTimeZ(TimeSpan yValue, bool yShowDays, bool yShowSeconds)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedZ(yValue, yShowDays, yShowSeconds));
    }

    public ListViewItem.ListViewSubItem AddTimeZ(TimeSpan yValue, bool yShowDays, bool yShowSeconds, string yEmptyValue)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedZ(yValue, yShowDays, yShowSeconds, yEmptyValue));
    }

    public ListViewItem.ListViewSubItem AddTimeHoursMinutesRounded(TimeSpan yValue)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedMinutesRounded(yValue));
    }

    public ListViewItem.ListViewSubItem AddTimeHoursMinutesRoundedZ(TimeSpan yValue)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedMinutesRoundedZ(yValue)); ;
    }

    public ListViewItem.ListViewSubItem AddTimeHoursMinutesRoundedZ(TimeSpan yValue, string yEmptyValue)
    {
      return Add(PELMETRAFormatHelpers.TimeFormattedMinutesRoundedZ(yValue, yEmptyValue));
    }


    #endregion

    #region Integer
    public ListViewItem.ListViewSubItem AddInteger(int yValue)
    {
      // int and long overloads forward to the matching PELMETRAFormatHelpers method; yNullValue is
      // handed on for the Z forms.
      return Add(PELMETRAFormatHelpers.IntegerFormatted(yValue));
    }

    public ListViewItem.ListViewSubItem AddIntegerZ(int yValue)
    {
      return Add(PELMETRAFormatHelpers.IntegerFormattedZ(yValue));
    }

    public ListViewItem.ListViewSubItem AddIntegerZ(int yValue, string yNullValue)
    {
      return Add(PELMETRAFormatHelpers.IntegerFormattedZ(yValue, yNullValue));
    }

    public ListViewItem.ListViewSubItem AddInteger(long yValue)
    {
      return Add(PELMETRAFormatHelpers.IntegerFormatted(yValue));
    }

    public ListViewItem.ListViewSubItem AddIntegerZ(long yValue)
    {
      return Add(PELMETRAFormatHelpers.IntegerFormattedZ(yValue));
    }

    public ListViewItem.ListViewSubItem AddIntegerZ(long yValue, string yNullValue)
    {
      return Add(PELMETRAFormatHelpers.IntegerFormattedZ(yValue, yNullValue));
    } 
    #endregion

    #region CheckState

    /// <summary>
    /// fügt ein Subitem mit dem unsichtbaren Text von yValue (true bzw. false) in das Item ein;
    /// gleichzeitig wird im Tag der gleiche Wert gespeichert
    /// </summary>
    /// <param name="yValue"></param>
    public ListViewItem.ListViewSubItem AddImageCheckBox(bool yValue)
    {
      // Text becomes "True" or "False"; the bool in Tag is what a CheckBox column turns into an
      // image name on refresh.
      ListViewItem.ListViewSubItem ret = Add(yValue.ToString());
      ret.Tag = yValue;
      return ret;
    }

    /// <summary>
    /// fügt ein Subitem mit dem unsichtbaren Text von yValue in das Item ein;
    /// gleichzeitig wird im Tag der gleiche Wert gespeichert
    /// </summary>
    /// <param name="yValue"></param>
    public ListViewItem.ListViewSubItem AddImageCheckBox(CheckState yValue)
    {
      // Text is the enum name, such as "Checked"; a CheckBox column maps the Tag to an image name
      // on refresh.
      ListViewItem.ListViewSubItem ret = Add(yValue.ToString());
      ret.Tag = yValue;
      return ret;
    }

    #endregion

    #region Icon

    public ListViewItem.ListViewSubItem AddImage(string yImageKeyPath)
    {
      // An ImageKeyPath column rebuilds Tag from Text on refresh, so both are set to the same path
      // here.
      ListViewItem.ListViewSubItem ret = Add(yImageKeyPath);
      ret.Tag = yImageKeyPath;
      return ret;
    }

    #endregion
    #region MouseOver

    /// <summary>
    /// fügt einen Subitem in das Item ein, welcher die StateImageKey-Einstellung für das Item controlliert
    /// </summary>
    /// <param name="yShowImage"></param>
    public ListViewItem.ListViewSubItem AddImageMouseOver(bool yShowImage)
    {
      // Empty text; a MouseOverImage column reads the bool in Tag on refresh.
      ListViewItem.ListViewSubItem ret = Add("");
      ret.Tag = yShowImage;
      return ret;
    }

    #endregion
    #region Statusbild / StateImage

    public ListViewItem.ListViewSubItem AddImageStateImage(bool yValue)
    {
      // true maps to state index 1, false to 0.
      return AddImageStateImage(yValue ? 1 : 0);
    }

    public ListViewItem.ListViewSubItem AddImageStateImage(CheckState yCheckState)
    {
      // Unchecked gives 0, Checked gives 1 and Indeterminate gives 2.
      if (yCheckState == CheckState.Unchecked)
        return AddImageStateImage(0);
      else if (yCheckState == CheckState.Checked)
        return AddImageStateImage(1);
      else
        return AddImageStateImage(2);
    }

    public ListViewItem.ListViewSubItem AddImageStateImage(int yValue)
    {
      // A StateImage column turns the int in Tag into a key through its header on refresh; any
      // other Tag gives an empty key.
      ListViewItem.ListViewSubItem ret = Add(yValue.ToString());
      ret.Tag = yValue;
      return ret;
    }
    #endregion

    #region FlagImage
    public ListViewItem.ListViewSubItem AddImageFlagImage(PELMETRAFlagImage yFlag)
    {
      // A FlagImage column converts the flag in Tag into an image key path on refresh.
      ListViewItem.ListViewSubItem ret = Add(yFlag.ToString());
      ret.Tag = yFlag;
      return ret;
    }
    #endregion

    #region Color

    public ListViewItem.ListViewSubItem AddColor(Color yColor)
    {
      // No column type in RefreshEffectiveInternal rewrites this Tag, so the Color stays in it
      // after a refresh.
      ListViewItem.ListViewSubItem ret = Add(yColor.ToString());
      ret.Tag = yColor;
      return ret;
    }
    #endregion

    public ListViewItem.ListViewSubItem AddGuid(Guid yID)
    {
      return Add(yID.ToString());
    }

    public ListViewItem.ListViewSubItem AddGuidZ(Guid yID, string yEmpty = "")
    {
      // Guid.Empty is shown as yEmpty, by default an empty string.
      if (yID != Guid.Empty)
        return Add(yID.ToString());
      else
        return Add(yEmpty);
    }


    /// <summary>
    /// färbt das Item und seine Subitems in der von GetAdminColor ermittelten Farbe ein
    /// </summary>
    /// <param name="yIsSystem"></param>
    /// <param name="yIsAktuell"></param>
    /// <param name="yIsSichtbar"></param>
    public void SetAdminColor(bool yIsSystem, bool yIsAktuell, bool yIsSichtbar, bool yIsBearbeitet = false, bool yDark = true)
    {
      // Only the foreground is set, and an Empty result is applied as is.
      this.SetForeColor(GetAdminColor(yIsSystem, yIsAktuell, yIsSichtbar, yIsBearbeitet, yDark));
    }

    public void SetBackColor(Color yBackColor)
    {
      // Colours the displayed SubItems and the collected list, so hidden columns already have the
      // colour when they become visible.
      BackColor = yBackColor;
      foreach (ListViewItem.ListViewSubItem subitem in SubItems)
      {
        subitem.BackColor = yBackColor;
      }
      foreach (ListViewItem.ListViewSubItem subitem in _internalSubItems)
      {
        subitem.BackColor = yBackColor;
      }
      _setBackColorPerformed = true;
    }

    public void SetForeColor(Color yForeColor)
    {
      // Same pattern as SetBackColor: item, displayed subitems and collected subitems, then the
      // performed flag.
      ForeColor = yForeColor;
      foreach (ListViewItem.ListViewSubItem subitem in SubItems)
      {
        subitem.ForeColor = yForeColor;
      }
      foreach (ListViewItem.ListViewSubItem subitem in _internalSubItems)
      {
        subitem.ForeColor = yForeColor;
      }
      _setForeColorPerformed = true;
    }

    public void SetPELMETRAColor(PELMETRAColorPair yColor)
    {
      // Foreground first, then background; each sets its own performed flag.
      SetForeColor(yColor.ForeColor);
      SetBackColor(yColor.BackColor);
    }

    /// <summary>
    /// stellt die übergebene Schrift ein
    /// </summary>
    /// <param name="yFont"></param>
    public void SetFont(Font yFont)
    {
      Font = yFont;
      // With UseItemStyleForSubItems on, subitems follow the item font anyway; otherwise each
      // displayed subitem is updated, but collected ones are left as they are.
      if (!UseItemStyleForSubItems)
      {
        foreach (ListViewSubItem subitem in SubItems)
        {
          if (subitem.Font != yFont)
          {
            subitem.Font = yFont;
          }
        }
      }
    }

    /// <summary>
    /// Base returns null for every column.
    /// </summary>
    protected internal virtual PELMETRAListViewItemCategory[] GetCategories(string yColumnName)
    {
      return null;
    }

    public string GetItemCommaSeparated()
    {
      return GetItemSeparated(',');
    }

    public string GetItemSeparated(char ySeparator)
    {
      // Joins the displayed SubItems, item text first and hidden columns left out; texts are
      // appended unescaped. Example: "A","B","C" with ',' gives "A,B,C".
      var sb = new System.Text.StringBuilder();

      bool first = true;
      foreach (ListViewSubItem subitem in SubItems)
      {
        if (!first)
        {
          sb.Append(ySeparator);
        }
        sb.Append(subitem.Text);
        first = false;
      }
      return sb.ToString();
    }

    public void RefreshEffective()
    {
      OnRefreshEffective();
    }

    /// <summary>
    /// Base hook does nothing.
    /// </summary>
    protected virtual void OnRefreshEffective()
    {
    }

    protected static void RefreshEffectiveInternal(PELMETRAListViewItemBase yItem, PELMETRAListViewColumnHeaderCollection yHeaderCollection)
    {
      bool clearInternalSubItemsAfterwards = false;
      List<ListViewSubItem> newSubItems = new List<ListViewSubItem>();
      // Runs first so that a derived row can rebuild the collected subitems from Tag before they
      // are mapped; its bool result is not used.
      yItem.OnRefreshEffectiveFromTag(yItem.Tag, out clearInternalSubItemsAfterwards);

      // Starts at 1 because header 0 belongs to the item's own text; each visible header needs a
      // collected subitem at i-1, or the index is out of range.
      for (int i = 1; i < yHeaderCollection.Count; i++)
      {
        var header = yHeaderCollection[i];

        if (header.Visible)
        {
          var newsubitem = yItem._internalSubItems[i - 1];

          // Image columns carry a raw value in Tag that is turned into the key the header uses for
          // drawing. The raw value is remembered, so a later pass on the same subitem starts again
          // from the int, bool, flag or CheckState it was filled with.
          object[] savedTag;
          // The raw value is restored only when Tag still holds the very key written last time; a
          // Tag set since then is taken as the new raw value.
          if (yItem._rawSubItemTags.TryGetValue(newsubitem, out savedTag) && ReferenceEquals(savedTag[1], newsubitem.Tag))
            newsubitem.Tag = savedTag[0];
          object rawTag = newsubitem.Tag;
          switch (header.ColumnTyp)
          {
            case PELMETRAListViewColumnType.ImageKeyPath:
              newsubitem.Tag = newsubitem.Text;
              break;
            case PELMETRAListViewColumnType.StateImage:
              int index = -1;
              if (newsubitem.Tag is int)
              {
                index = ((int)newsubitem.Tag);
                newsubitem.Tag = header.GetStateImageKey(index);
              }
              else
                newsubitem.Tag = "";
              break;
            case PELMETRAListViewColumnType.MouseOverImage:
              // Example: Tag true in the column named by MouseOverColumnName gives index 1, true
              // elsewhere gives 0, false leaves -1; each is handed to the header for a key.
              int mouseOverImageIndex = -1;
              if (newsubitem.Tag is bool)
              {
                if ((bool)newsubitem.Tag)
                {
                  if (yItem.MouseOverColumnName == header.Name)
                    mouseOverImageIndex = 1; //ShowDotImage
                  else
                    mouseOverImageIndex = 0;
                }
                newsubitem.Tag = header.GetStateImageKey(mouseOverImageIndex);
              }
              else
                newsubitem.Tag = "";
              break;
            case PELMETRAListViewColumnType.FlagImage:
              PELMETRAFlagImage flagImage = PELMETRAFlagImage.None;
              // A Tag that is not a flag falls back to None, so a key path is still written.
              if (newsubitem.Tag is PELMETRAFlagImage)
              {
                flagImage = (PELMETRAFlagImage)newsubitem.Tag;
              }
              newsubitem.Tag = PELMETRAFlagImages.GetImageKeyPath(flagImage, true);
              break;
            case PELMETRAListViewColumnType.CheckBox:
              if (newsubitem.Tag is bool)
                newsubitem.Tag = header.GetCheckBoxImageName((bool)newsubitem.Tag);
              else if (newsubitem.Tag is CheckState)
                newsubitem.Tag = header.GetCheckBoxImageName((CheckState)newsubitem.Tag);
              else
                newsubitem.Tag = "";
              break;
          }
          // Recorded for every visible column, including types with no case, where raw value and
          // key are the same object.
          yItem._rawSubItemTags[newsubitem] = new object[] { rawTag, newsubitem.Tag };
          newSubItems.Add(newsubitem);
        }
      }

      //Aus mir unbekannten Gründen verschwinden die Farben bei der Aktualisierung
      var foreColor = yItem.ForeColor;
      var backColor = yItem.BackColor;
      
      var text = yItem.Text;

      // The item's own text lives in the first entry of SubItems, so it is saved and restored
      // together with the colours around Clear.
      yItem.SubItems.Clear();

      yItem.Text = text;
      yItem.ForeColor = foreColor;
      yItem.BackColor = backColor;

      // Only the visible subitems are displayed, in header order, so displayed indices no longer
      // match the collected ones when columns are hidden.
      yItem.SubItems.AddRange(newSubItems.ToArray());

      if (clearInternalSubItemsAfterwards)
      {
        // Both the list and the raw-Tag memory are dropped, so the next refresh needs a fresh
        // fill.
        yItem._internalSubItems.Clear();
        yItem._rawSubItemTags.Clear();
      }
    }

    public virtual bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
    {
      // Base never asks for the collected subitems to be cleared.
      yClearInternalSubItemsAfterwards = false;
      return false;
    }

    /// <summary>
    /// Vergleich zweier Items für das Sortieren nach der angegebenen Spalte; die Basisimplementierung liefert 0.
    /// </summary> 
    public virtual int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
    {
      return 0;
    }

    public virtual string OnGetItemOperationItemTypeName()
    {
      return "Daten-Element";
    }

    public virtual string OnGetItemOperationDescription()
    {
      // Runtime type name, so a derived row reports its own class name.
      return this.GetType().Name;
    }

    /// <summary>
    /// Exposes the ListViewItem Tag read-only through the interface.
    /// </summary>
    object IE2KTaggedObject.Tag
    {
      get { return Tag; }
    }
  } //PELMETRAListViewItemBase

}
