/*
 * Wraps the remoting CallContext and records every slot name set through SetData in a
 * DataSlotNameCollection, which itself lives in the slot "DataSlotNameCollection". Because that
 * collection implements ILogicalThreadAffinative, it flows with the logical call context. This
 * lets FreeAllKnownDataSlots release all recorded slots at once. A DataSlotThreadChecker inside
 * the collection calls EngineThread.CheckThreadRegistered whenever the collection is serialized or
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CALNETEC.Common
{
  /// <summary>
  /// Zusammengelegte Funktionen/Methoden für den Zugriff auf Call-Context-Informationen.
  /// </summary>
  public class CallContextHelper
  {
    public const string DataSlotNameCollectionName = "DataSlotNameCollection";

    public static DataSlotNameCollection GetNamesCollection()
    { 
      // When no collection is stored yet, a new one is returned without being stored;
      // SetNamesCollection must be called to keep it.
      DataSlotNameCollection result = System.Runtime.Remoting.Messaging.CallContext.GetData(DataSlotNameCollectionName) as DataSlotNameCollection;
      if (result == null)
      {
        result = new DataSlotNameCollection();
      }
      return result;
    }

    public static void SetNamesCollection(DataSlotNameCollection yNames)
    {
      System.Runtime.Remoting.Messaging.CallContext.SetData(DataSlotNameCollectionName, yNames);
    }

    public static void ClearNamesCollection()
    {
      System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot(CallContextHelper.DataSlotNameCollectionName);
    }

    public static object GetData(string yName)
    { 
      return  System.Runtime.Remoting.Messaging.CallContext.GetData(yName);
    }

    public static void SetData(string yName, object yValue)
    {
      // The name is recorded before the value is stored, so FreeAllKnownDataSlots can find it
      // later.
      DataSlotNameCollection names = GetNamesCollection();
      names.Add(yName);
      SetNamesCollection(names);
      System.Runtime.Remoting.Messaging.CallContext.SetData(yName, yValue);
    }

    public static void FreeNamedDataSlot(string yName)
    {
      DataSlotNameCollection names = GetNamesCollection();
      names.Remove(yName);
      SetNamesCollection(names);
      try
      {
        System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot(yName);
      }
      catch
      { }
    }

    public static void FreeAllKnownDataSlots()
    {
      // Only names recorded through SetData are freed; slots set directly on CallContext stay.
      foreach (string aName in GetNamesCollection().GetNames())
      {
        try
        {
          System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot(aName);
        }
        catch
        {}
      }
      ClearNamesCollection();
    }

    /// <summary>
    /// Prüft DataSlots auf Nutzung aus verschiedenen Threads
    /// </summary>
    [Serializable()]
    public class DataSlotThreadChecker : ISerializable
    {
      public DataSlotThreadChecker()
      {}

      /// <summary>
      /// Deserialization constructor: it reads nothing from info and only runs the thread check.
      /// </summary>
      public DataSlotThreadChecker(SerializationInfo info, StreamingContext context)
      {
        EngineThread.CheckThreadRegistered(System.Threading.Thread.CurrentThread);
      }

      /// <summary>
      /// Writes no data and only runs the thread check when the object is serialized.
      /// </summary>
      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
        EngineThread.CheckThreadRegistered(System.Threading.Thread.CurrentThread);
      }
    }
    /// <summary>
    /// The _threadChecker field is serialized together with the names, which is what triggers
    /// DataSlotThreadChecker's check.
    /// </summary>
    [Serializable()]
    public class DataSlotNameCollection : System.Runtime.Remoting.Messaging.ILogicalThreadAffinative
    {
      private System.Collections.Hashtable _htNames = new System.Collections.Hashtable();
      private DataSlotThreadChecker _threadChecker = new DataSlotThreadChecker();

      public DataSlotNameCollection()
      {}

      public string[] GetNames()
      {
        List<string> result = new List<string>();
        foreach (string aName in _htNames.Keys)
        {
          result.Add(aName);
        }
        return result.ToArray();
      }

      public void Add(string yName)
      {
        // Names are stored as hashtable keys, so adding the same name twice keeps a single entry.
        this._htNames[yName] = null;
      }

      public void Remove(string yName)
      {
        if (_htNames.ContainsKey(yName))
        {
          _htNames.Remove(yName);
        }
      }
    }

  }
}
