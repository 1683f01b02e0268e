/*
 * Holds named settings in a Hashtable and serializes them as flat, numbered entries. GetObjectData
 * writes "Anzahl" with the entry count, then Key, Typ and Value for each entry, numbered from 1.
 * The private constructor reads the entries back in the same order. Lookups go through the
 * two-argument indexer, which falls back to a default, or through a case-insensitive linear scan.
 */
namespace CALNETEC.Infos.Store.Remoting
{
  using System;
  using System.Collections;
  using System.Runtime.Serialization;

  
  /// <summary>
  /// Summary description for InfoSettingsCollection.
  /// </summary>
  [Serializable()]
  public class InfoSettingsCollection: ISerializable
  {
    private Hashtable myList = new Hashtable();    

    public InfoSettingsCollection()
    {
    }
    public Hashtable Table
    {
      get
      {
        return myList;
      }
    }

    /// <summary>
    /// Fügt einen Wert in den InfoSettingsContainer ein bzw. überschreibt ihn, falls der jeweilige Key bereits vorhanden ist!
    /// </summary>
    /// <param name="yName"></param>
    /// <param name="yValue"></param>
    public void Add(string yName, object yValue)
    {
      
        // Overwrites an existing key instead of throwing, unlike Hashtable.Add.
        myList[yName] = yValue; //<------ setzte auch den Wert wenn er schon drin ist !!
    }

    /// <summary>
    /// Mirrors GetObjectData: with "Anzahl" = 2 it reads Key1/Typ1/Value1, then Key2/Typ2/Value2.
    /// Typ "B", "I" and "S" use typed getters. Any other Typ value, a full type name, is read with
    /// GetValue as object.
    /// </summary>
    private InfoSettingsCollection(SerializationInfo info, StreamingContext context)
    {
      myList.Clear ();
      int lAnzahl = info.GetInt32 ("Anzahl");
      for (int i=1; i <= lAnzahl; i++)
      {
        
        string lNummer = i.ToString ();
        
        string lKey = info.GetString ("Key" + lNummer);
        string lTyp = info.GetString ("Typ" + lNummer);
        object lValue;

        if (lTyp.Equals ("B"))
        {
          lValue = info.GetBoolean ("Value" + lNummer);
        }
        else if (lTyp.Equals ("I"))
        {
          lValue = info.GetInt32 ("Value" + lNummer);
        }
        else if (lTyp.Equals ("S"))
        {
          lValue = info.GetString ("Value" + lNummer);
        }
        else
        {
          lValue = info.GetValue ("Value" + lNummer, typeof (object));
        }

        // Add throws on a duplicate key, but keys written from a Hashtable are already unique.
        myList.Add (lKey, lValue);        
      }
    }
    /// <summary>
    /// Every key must be a string, because of the cast below, and every value non-null, because of
    /// GetType, or this method throws. Entries are numbered in Hashtable enumeration order, so
    /// numbering carries no meaning.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue ("Anzahl", myList.Count);
      int i = 0;
      foreach (DictionaryEntry lElement in myList)
      {
        i++;
        string lKey = (string)lElement.Key;
        object lValue = lElement.Value;
        string lNummer = i.ToString ();
        
        info.AddValue ("Key" + lNummer, lKey);
        if (lValue.GetType () == typeof (bool))
          info.AddValue ("Typ" + lNummer, "B");
        else if (lValue.GetType () == typeof (int))
          info.AddValue ("Typ" + lNummer, "I");
        else if (lValue.GetType () == typeof (string))
          info.AddValue ("Typ" + lNummer, "S");
        else 
          info.AddValue ("Typ" + lNummer, lValue.GetType ().FullName);
        
        info.AddValue ("Value" + lNummer, lValue, lValue.GetType());
      }
    }

    /// <summary>
    /// Uses ContainsKey, so a key stored with a null value returns null, not yDefault.
    /// </summary>
    public object this[string yName, object yDefault]
    {
      get
      {
        if (myList.ContainsKey(yName))
        {
          return myList[yName];
        }
        else
        {
          return yDefault;
        }
      }
      
    }
    /// <summary>
    /// Compares ToUpper forms and skips non-string keys. It returns the first match in Hashtable
    /// order, which is unspecified when keys differ only by case. It returns null when nothing
    /// matches, which looks the same as a stored null.
    /// </summary>
    public object GetValueFromCaseInsensitiveName(string yName)
    {
      object myRetVal = null;

      
      foreach(DictionaryEntry entry in myList)
      {
        object key = entry.Key;
        if (key.GetType() == typeof(string))
        {
          // Benutze UpperCase keine Behandlung von Sonderzeichen bei Umlauten notw. da Konstant
          if (((string)key).ToUpper() == yName.ToUpper()) 
          {
            // Die richtigen Objekte wurden gefunden
            myRetVal = entry.Value;
            break;
          }
        }
      }

      return myRetVal;
    }

  }
}
