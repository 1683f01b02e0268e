using System;
using System.Collections.Specialized;
using CALNETEC.Common;


namespace CALNETEC.Environment.Data.FixData
{
  /// <summary>
  /// A partition name kept as dot-separated parts, compared case-insensitively.
  /// </summary>
  [Serializable()]
  public class PunctatedFixDataPartitionName
  {
    public PunctatedFixDataPartitionName()
    {
    }

    public PunctatedFixDataPartitionName(string yPartitionName)
    {
      this.Name = yPartitionName;
    }

    private StringCollection _parts = new StringCollection();

    
    // Der Partition-Name ist zerlegt in Punkt-getrennte Teile. Z.B. CALNETEC.Updates.001
    // würde in _parts in 3 Namensteile zerlegt:
    // _parts[0] = "CALNETEC"
    // _parts[1] = "Updates"
    // _parts[2] = "001"
    // Über die Eigenschaft Name kann der gesamte Name lesend oder schreiben abgefragt werden.
    public string Name
    {
      get
      { 
        string name = string.Empty;

        bool first = true;
        foreach(string part in _parts)
        {
          if(!first)
          {
            name += ".";            
          }
          name += part;
          first = false;
          
        }
        return name;
      }
      set
      {
        // Empty segments are dropped, so "A..B." reads back as "A.B". A null value throws
        // NullReferenceException.
        string[] parts = value.Split('.');

        _parts.Clear();
        foreach(string part in parts)
        {
          if(part!=string.Empty)
          {
            _parts.Add(part);
          }
        }
      }
    }

    /// <summary>
    /// The live part list; changes to it change Name directly.
    /// </summary>
    public StringCollection NameParts
    {
      get { return _parts; }
    }

    /// <summary>
    /// True when every part of yPartitionName matches this name's part at the same position,
    /// ignoring case. For example, CALNETEC.Updates.001 is a sub-partition of CALNETEC and of
    /// itself, but not of CALNETEC.Other. An argument with no parts always gives true.
    /// </summary>
    public bool IsSubPartitionOf(PunctatedFixDataPartitionName yPartitionName)
    {
      bool returnValue = true;
      
      for(int i = 0; i < yPartitionName.NameParts.Count; i++)
      {
        string yPart = yPartitionName.NameParts[i];

        if(i<_parts.Count)
        {
          if(yPart.ToUpper()!=_parts[i].ToUpper())
          {
            returnValue = false;
            break;
          }
        }
        else
        {
          returnValue = false;
          break;
        }
      }
      
      return returnValue;
    }
    
    public override string ToString()
    {
      return Name;
    }

	}
}
