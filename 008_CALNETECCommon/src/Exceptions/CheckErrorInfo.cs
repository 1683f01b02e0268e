/*
 * Describes one check message: a severity, its text, an optional name, origin, tooltip and tag,
 * and a context of extra values. The formatting constructors build the text through
 * StringHelpers.Format, and instances compare by severity alone.
 */
using System;

namespace CALNETEC.Common.Exceptions
{
  [Serializable]
  public class CheckErrorInfo : IComparable<CheckErrorInfo>
  {

    private string _message = "";
    private CheckErrorTyp _typ;
    private string _toolTip = "";
    private string _name = "";
    /// <summary>
    /// Stamped with local time when the object is built; only Create can replace it, since Occurred
    /// has no setter.
    /// </summary>
    private DateTime _occurred = DateTime.Now;
    private string _origin = "";
    private CheckErrorContext _context = new CheckErrorContext();
    private object _tag;

    public CheckErrorInfo(CheckErrorTyp yTyp, string yMessage)
    {
      _message = yMessage;
      _typ = yTyp;
    }

    public CheckErrorInfo(String yMessage)
      : this(CheckErrorTyp.Error, yMessage)
    { }

    public CheckErrorInfo(CheckErrorTyp yTyp, String yMessageBody, params object[] args)
    {
      _message = StringHelpers.Format(yMessageBody, args);
      _typ = yTyp;
    }

    public CheckErrorInfo(String yMessageBody, params object[] args)
      : this(CheckErrorTyp.Error, yMessageBody, args)
    { }

    public static CheckErrorInfo Create(CheckErrorTyp yTyp, string yMessage, string yToolTip, string yName, string yOrigin, DateTime yOccured, object yTag)
    {
      // The object initializer runs after the constructor, so these values replace the field
      // defaults; it can write the private _occurred because Create belongs to the same class.
      return new CheckErrorInfo(yTyp, yMessage)
      { ToolTip = yToolTip, Name = yName, Origin = yOrigin, _occurred = yOccured, Tag = yTag };
    }

    public String Message => _message;
    public CheckErrorTyp Typ => _typ;
    public DateTime Occurred => _occurred;
    public String Name { get => _name; set => _name = value; }
    public String Origin { get => _origin; set => _origin = value; }
    public CheckErrorContext Context => _context;
    public String ToolTip { get => _toolTip; set => _toolTip = value; }
    public object Tag { get => _tag; set => _tag = value; }

    public Guid TagAsID()
    {
      // A null or non-Guid tag gives Guid.Empty, which callers cannot tell apart from a tag that
      // really is Guid.Empty.
      if (_tag is Guid)
        return (Guid)_tag;
      else
        return Guid.Empty;
    }

    public int CompareTo(CheckErrorInfo other)
    {
      // Any instance sorts after null; otherwise the order follows the underlying numeric values
      // of CheckErrorTyp.
      if (other == null)
        return 1;
      return this.Typ.CompareTo(other.Typ);
    }
  }

}
