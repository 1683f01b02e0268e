/*
 * Represents a message assembled from text blocks and named, typed parameters, with a text
 * computed on demand. ImportFromInfoHolder copies the message id, the block list and the parameter
 * declarations from a MessageBaseInfoHolder and marks the message as filled. SetParameter then
 * stores typed values, and Message joins the blocks, replacing parameter blocks with their values.
 * Until a holder has been imported, Message returns the subclass's GetNotFilledMessageText. The
 * first filled read of Message caches the text, so parameters must be set before that read.
 */
using CALNETEC.Common;
using CALNETEC.Globalization.Remoting.Messages;

namespace CALNETEC.Globalization.Remoting.Messages
{
  public abstract class MessageBase : System.MarshalByRefObject, IMessageFillableByInfoHolder
  {
    string _MessageId = string.Empty;
    public string MessageId
    {
      get
      {
        return _MessageId;
      }
    }

    /// <summary>
    /// The blocks keep the holder's order, and that order becomes the word order of the text.
    /// Parameters are matched by name, and the first match wins.
    /// </summary>
    System.Collections.ArrayList _MessageBlocks = new System.Collections.ArrayList();
    System.Collections.ArrayList _Parameters = new System.Collections.ArrayList();
    /// <summary>
    /// Caches the filled text. Once set, it is never cleared, not even by later SetParameter or
    /// import calls.
    /// </summary>
    string _messageText = string.Empty;
    private bool _isFilled = false;

    /// <summary>
    /// Supplies the text that Message returns while no info holder has been imported.
    /// </summary>
    protected abstract string GetNotFilledMessageText();


    /// <summary>
    /// Pairs a declared name and type with a value. The type decides which values SetValue accepts
    /// and how StringValue formats them.
    /// </summary>
    [System.Serializable]
    protected class MessageBaseParameter : System.MarshalByRefObject
    {
      CALNETEC.Globalization.Remoting.Messages.MessageBaseInfoHolder.MessageBaseParameterInfo _info = new CALNETEC.Globalization.Remoting.Messages.MessageBaseInfoHolder.MessageBaseParameterInfo();
      object _value;

      public string Name
      {
        get
        {
          return _info.Name;
        }
      }

      public MessageBaseInfoHolder.MessageBaseParameterTypes Typ
      {
        get
        {
          return _info.Typ;
        }
      }

      /// <summary>
      /// Formats the value with Convert.ToString, which uses the current culture for numbers and
      /// dates. A nested MessageBase contributes its own Message text. For a null value, the text
      /// comes from DefaultValue.
      /// </summary>
      public string StringValue
      {
        get
        {
          string s = string.Empty;
          if (_value != null)
          {
            switch (_info.Typ)
            {
              case MessageBaseInfoHolder.MessageBaseParameterTypes.Int32:
                s = System.Convert.ToString(_value);
                break;
              case MessageBaseInfoHolder.MessageBaseParameterTypes.DateTime:
                s = System.Convert.ToString(_value);
                break;
              case MessageBaseInfoHolder.MessageBaseParameterTypes.Double:
                s = System.Convert.ToString(_value);
                break;
              case MessageBaseInfoHolder.MessageBaseParameterTypes.MessageBase:
                s = ((MessageBase)_value).Message;
                break;
              case MessageBaseInfoHolder.MessageBaseParameterTypes.String:
                s = System.Convert.ToString(_value);
                break;
              default:
                s = string.Empty;
                break;
            }
            return s;
          }
          return DefaultValue;
        }
      }

      /// <summary>
      /// Besides returning the text of the type's default, this getter stores that default into
      /// _value for the Int32, DateTime, Double and String types. Reading StringValue of an unset
      /// Int32 parameter, for example, yields "0" and leaves Value holding 0.
      /// </summary>
      private string DefaultValue
      {
        get
        {
          string s = string.Empty;
          switch (_info.Typ)
          {
            case MessageBaseInfoHolder.MessageBaseParameterTypes.Int32:
              _value = 0;
              s = System.Convert.ToString(_value);
              break;
            case MessageBaseInfoHolder.MessageBaseParameterTypes.DateTime:
              _value = System.DateTime.MinValue;
              s = System.Convert.ToString(_value);
              break;
            case MessageBaseInfoHolder.MessageBaseParameterTypes.Double:
              _value = 0;
              s = System.Convert.ToString(_value);
              break;
            case MessageBaseInfoHolder.MessageBaseParameterTypes.MessageBase:
              _value = null;
              s = System.Convert.ToString(_value);
              break;
            case MessageBaseInfoHolder.MessageBaseParameterTypes.String:
              _value = string.Empty;
              s = System.Convert.ToString(_value); ;
              break;
            default:
              s = string.Empty;
              break;
          }
          return s;
        }
      }

      public object Value
      {
        get
        {
          return _value;
        }
      }

      /// <summary>
      /// Maps the declared type to the single runtime type SetValue accepts. Undefined and unknown
      /// types map to null, which no value's type equals.
      /// </summary>
      private System.Type getSollType()
      {
        System.Type t = null;
        switch (_info.Typ)
        {
          case MessageBaseInfoHolder.MessageBaseParameterTypes.Int32:
            t = typeof(int);
            break;
          case MessageBaseInfoHolder.MessageBaseParameterTypes.String:
            t = typeof(string);
            break;
          case MessageBaseInfoHolder.MessageBaseParameterTypes.MessageBase:
            t = typeof(CALNETEC.Globalization.Remoting.Messages.MessageBase);
            break;
          case MessageBaseInfoHolder.MessageBaseParameterTypes.DateTime:
            t = typeof(System.DateTime);
            break;
          case MessageBaseInfoHolder.MessageBaseParameterTypes.Double:
            t = typeof(double);
            break;
          default:
            t = null;
            break;
        }
        return t;
      }

      /// <summary>
      /// The runtime type must equal the declared type exactly, with no widening. SetValue(5) on a
      /// Double parameter throws InvalidCastException, and a null yValue throws from GetType.
      /// </summary>
      public void SetValue(object yValue)
      {
        if (yValue.GetType().Equals(getSollType()))
        {
          _value = yValue;
        }
        else
        {
          throw new System.InvalidCastException("Typ des MessageParameters unbekannt");
        }
      }

      /// <summary>
      /// Copies the name and type into its own info object instead of keeping yInfo, so later
      /// changes to the holder's parameter info do not reach this parameter.
      /// </summary>
      internal MessageBaseParameter(MessageBaseInfoHolder.MessageBaseParameterInfo yInfo)
      {
        _info.Name = yInfo.Name;
        _info.Typ = yInfo.Typ;
      }
    }

    private void Add(MessageBaseInfoHolder.MessageBaseMessageBlock yMBMB)
    {
      _MessageBlocks.Add(yMBMB);
    }
    /// <summary>
    /// Declared parameters start without a value, and until one is set, StringValue shows the
    /// type's default.
    /// </summary>
    private void Add(MessageBaseInfoHolder.MessageBaseParameterInfo yMBPI)
    {
      MessageBaseParameter mbp = new MessageBaseParameter(yMBPI);
      _Parameters.Add(mbp);
    }
    public MessageBase()
    {
    }

    /// <summary>
    /// Goes through the explicit interface implementation. A null holder leaves the message
    /// unfilled.
    /// </summary>
    public MessageBase(MessageBaseInfoHolder yInfoHolder)
    {
      ((IMessageFillableByInfoHolder)(this)).ImportFromInfoHolder(yInfoHolder);
    }

    /// <summary>
    /// Each overload forwards to InternSetParameter. The overload chosen at compile time fixes the
    /// boxed runtime type that SetValue checks.
    /// </summary>
    public bool SetParameter(string yName, int yValue)
    {
      return InternSetParameter(yName, yValue);
    }

    public bool SetParameter(string yName, string yValue)
    {
      return InternSetParameter(yName, yValue);
    }

    public bool SetParameter(string yName, System.DateTime yValue)
    {
      return InternSetParameter(yName, yValue);
    }

    public bool SetParameter(string yName, double yValue)
    {
      return InternSetParameter(yName, yValue);
    }

    public bool SetParameter(string yName, MessageBase yValue)
    {
      return InternSetParameter(yName, yValue);
    }

    /// <summary>
    /// The type of yDefault selects the result. A stored value of a different type is ignored and
    /// the default returned, so a parameter holding int 5 read with GetParameter(name, 0.0) gives
    /// 0.0.
    /// </summary>
    public string GetParameter(string yName, string yDefault)
    {
      return (string)GetParameterValue(yName, yDefault);
    }

    public int GetParameter(string yName, int yDefault)
    {
      return (int)GetParameterValue(yName, yDefault);
    }

    public System.DateTime GetParameter(string yName, System.DateTime yDefault)
    {
      return (System.DateTime)GetParameterValue(yName, yDefault);
    }

    public double GetParameter(string yName, double yDefault)
    {
      return (double)GetParameterValue(yName, yDefault);
    }

    /// <summary>
    /// Joins the blocks with single spaces and no trailing space. For example, the blocks "Datei",
    /// parameter "name" and "fehlt", with name set to "a.txt", give "Datei a.txt fehlt". An
    /// undeclared parameter name appears as a marker text naming it. When nothing at all was
    /// appended, the fallback text is returned.
    /// </summary>
    protected string GetFilledMessageText()
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      int counter = 0;
      foreach (MessageBaseInfoHolder.MessageBaseMessageBlock mbmb in _MessageBlocks)
      {
        counter++;
        if (!mbmb.IsParameter)
        {
          sb.Append(mbmb.Inhalt);
          if (counter < _MessageBlocks.Count)
          {
            sb.Append(' ');
          }
        }
        else
        {
          sb.Append(GetParameterString(mbmb.Inhalt));
          if (counter < _MessageBlocks.Count)
          {
            sb.Append(' ');
          }
        }
      }
      return sb.Length == 0 ? "Could not create Message!" : sb.ToString();
    }

    private string GetParameterString(string yName)
    {
      string result = ">>Parameter " + yName + " nicht deklariert<<";
      MessageBaseParameter mp = GetParameter(yName);
      if (mp != null)
      {
        result = mp.StringValue;
      }
      return result;
    }

    /// <summary>
    /// Returns yDefault when the parameter is missing, has no value, or holds a value whose runtime
    /// type differs from that of yDefault. With a null yDefault, any stored value is returned as it
    /// is.
    /// </summary>
    private object GetParameterValue(string yName, object yDefault)
    {
      object obj = null;
      MessageBaseParameter mp = GetParameter(yName);
      if (mp != null)
      {
        obj = mp.Value;
      }
      if (obj == null || (yDefault != null && obj.GetType() != yDefault.GetType()))
      {
        obj = yDefault;
      }
      return obj;
    }

    /// <summary>
    /// The name comparison is ordinal and case-sensitive. With duplicate names, the first parameter
    /// in the list is returned, and null is returned when none matches.
    /// </summary>
    protected MessageBaseParameter GetParameter(string yName)
    {
      MessageBaseParameter mp = null;
      foreach (MessageBaseParameter par in _Parameters)
      {
        if (par.Name.Equals(yName))
        {
          try
          {
            mp = par;
            break;
          }
          catch
          {
            break;
          }
        }
      }
      return mp;
    }

    /// <summary>
    /// An existing parameter is updated in place. On a type mismatch, the exception is swallowed
    /// and the old value kept. An unknown name is added as a new parameter only for DateTime,
    /// double, int and string values, so a MessageBase value for an undeclared name is dropped.
    /// </summary>
    private bool InternSetParameter(string yName, object yValue)
    {
      bool result = false;
      bool found = false;
      foreach (MessageBaseParameter par in _Parameters)
      {
        if (par.Name.Equals(yName))
        {                  //suche nach passendem Parameter im Namen
          found = true;
          try
          {
            par.SetValue(yValue);
            result = true;
            break;                            
          }
          catch
          {
            break;
          }
        }
      }
      if (!found)   //Parameter noch nicht vorhanden, füge ihn hinzu
      {
        MessageBaseInfoHolder.MessageBaseParameterTypes mt = MessageBaseInfoHolder.MessageBaseParameterTypes.Undefined;
        System.Type t = yValue.GetType();
        if (t == typeof(System.DateTime))
        {
          mt = MessageBaseInfoHolder.MessageBaseParameterTypes.DateTime;
        }
        else if (t == typeof(double))
        {
          mt = MessageBaseInfoHolder.MessageBaseParameterTypes.Double;
        }
        else if (t == typeof(int))
        {
          mt = MessageBaseInfoHolder.MessageBaseParameterTypes.Int32;
        }
        else if (t == typeof(string))
        {
          mt = MessageBaseInfoHolder.MessageBaseParameterTypes.String;
        }
        if (mt != MessageBaseInfoHolder.MessageBaseParameterTypes.Undefined)
        {
          MessageBaseInfoHolder.MessageBaseParameterInfo mbpi = new MessageBaseInfoHolder.MessageBaseParameterInfo(yName, mt);
          MessageBaseParameter mbp = new MessageBaseParameter(mbpi);
          mbp.SetValue(yValue);
          _Parameters.Add(mbp);
        }
      }
      return result;
    }
    //liefert die verdichtete Message
    public virtual string Message
    {
      // The filled text is computed on the first read and cached. The unfilled text is not cached,
      // so importing a holder later still switches Message to the filled text.
      // GetFilledMessageText never returns an empty string, so one filled read always sets the
      // cache.
      get
      {
        if (_messageText == string.Empty)
        {
          if (_isFilled)
          {
            _messageText = GetFilledMessageText();
          }
          else
          {
            return GetNotFilledMessageText();
          }
        }
        return _messageText;
      }
    }

    /// <summary>
    /// Appends to the existing blocks and parameters without clearing them, so a second import
    /// duplicates them. It overwrites the id but does not reset a cached text, and the imported
    /// parameters are declared without values.
    /// </summary>
    void IMessageFillableByInfoHolder.ImportFromInfoHolder(MessageBaseInfoHolder yInfoHolder)
    {
      if (yInfoHolder != null)
      {
        _MessageId = yInfoHolder.MessageId;
        foreach (MessageBaseInfoHolder.MessageBaseMessageBlock mbb in yInfoHolder.Blocks)
        {
          Add(mbb);
        }
        foreach (MessageBaseInfoHolder.MessageBaseParameterInfo mbpi in yInfoHolder.Parameters)
        {
          Add(mbpi);
        }
        _isFilled = true;
      }
    }

    /// <summary>
    /// Exports the id, the blocks, and the parameter names and types. Values set through
    /// SetParameter are not included, so a message rebuilt from the result has all its parameters
    /// unset.
    /// </summary>
    MessageBaseInfoHolder IMessageFillableByInfoHolder.ExportToInfoHolder()
    {
      MessageBaseInfoHolder mbih = new MessageBaseInfoHolder(_MessageId);
      foreach (MessageBaseInfoHolder.MessageBaseMessageBlock mbmb in _MessageBlocks)
      {
        mbih.AddMessageBlock(mbmb);
      }
      foreach (MessageBaseParameter mbp in _Parameters)
      {
        MessageBaseInfoHolder.MessageBaseParameterInfo mbpi = new CALNETEC.Globalization.Remoting.Messages.MessageBaseInfoHolder.MessageBaseParameterInfo();
        mbpi.Name = mbp.Name;
        mbpi.Typ = mbp.Typ;
        mbih.AddParameterInfo(mbpi);
      }
      return mbih;
    }
  }
}
