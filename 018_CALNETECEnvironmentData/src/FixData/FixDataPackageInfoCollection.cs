/*
 * Keeps FixDataPackageInfo objects in a CollectionBase list and finds them by partition name;
 * derived collections build their typed lookups on the indexer here.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using CALNETEC.Common;


namespace CALNETEC.Environment.Data.FixData
{
  /// <summary>
  /// FixDataPackageInfoCollection ist eine Auflistung von FixDataPackageInfo-Objekten
  /// </summary>
   [Serializable()]
  public class FixDataPackageInfoCollection : CollectionBase 
  {
    public virtual int Add(FixDataPackageInfo yPackInfo)
    {
      return List.Add(yPackInfo);
    }

    /// <summary>
    /// Returns one name per entry in list order, duplicates included; with no entries the empty
    /// array made first is returned.
    /// </summary>
    public string[] PartitionNames
    {
      get
      {
        string[] sCArray = new string[0];

        StringCollection sC = new StringCollection();
        foreach(FixDataPackageInfo pI in this.List)
        {
          sC.Add(pI.PartitionName.Name);
        }
        if(sC.Count > 0)
        {
          sCArray = new string[sC.Count];
          sC.CopyTo(sCArray, 0);
        }

        return sCArray;
      }
    }

    /// <summary>
    /// Compares upper-cased names and returns the first match in list order, or null; a lookup of
    /// "calnetec" finds an entry named "CALNETEC".
    /// </summary>
    public virtual FixDataPackageInfo this[string yPartitionName]
    {
      get
      {
        FixDataPackageInfo returnValue = null;
        string upperPartName = yPartitionName.ToUpper();

        foreach(FixDataPackageInfo pI in this.List)
        {
          if(pI.PartitionName.Name.ToUpper()==upperPartName)
          {
            returnValue = pI;
            break;
          }
        }

        return returnValue;
      }
    }	
	}
}
