/*
 * Narrows the base collection to KnownFixDataPackInfo entries: adding goes through the typed Add,
 * and lookups reuse the base indexer's case-insensitive search and cast its result.
 */
using System;
using System.Collections.Specialized;
using System.Security;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;

using CALNETEC.Infos;


namespace CALNETEC.Environment.Data.FixData
{
  /// <summary>
  /// KnownFixDataPackInfoCollection ist eine Auflistung von KnownFixDataPackInfo-Objekten
  /// </summary>
   [Serializable()]
  public class KnownFixDataPackInfoCollection : FixDataPackageInfoCollection 
  {
    /// <summary>
    /// Each entry of the other collection is added in order through the typed Add, so the same
    /// objects end up in both collections.
    /// </summary>
    public void AddRange(KnownFixDataPackInfoCollection yPackInfoCollection)
    {
      foreach(KnownFixDataPackInfo pI in yPackInfoCollection)
      {
        this.Add(pI);
      }
    }

    public int Add(KnownFixDataPackInfo yPackInfo)
    {
      return base.Add(yPackInfo);
    }

    /// <summary>
    /// Only the first case-insensitive match is checked: if that entry is not a
    /// KnownFixDataPackInfo, null is returned even when a later entry matches.
    /// </summary>
    public new KnownFixDataPackInfo this[string yPartitionName]
    {
      get
      {
        FixDataPackageInfo pI = base[yPartitionName];

        if (pI is KnownFixDataPackInfo)
          return (KnownFixDataPackInfo)pI;
        else
          return null;
      }
    }

    /// <summary>
    /// File names come back in list order, one per entry; an empty collection gives an empty array.
    /// </summary>
    public string[] PackageFileNames
    {
      get
      {
        string[] sCArray = new string[0];

        StringCollection sC = new StringCollection();
        foreach(KnownFixDataPackInfo pI in this.List)
        {
          sC.Add(pI.PackageFileName);
        }
        if(sC.Count > 0)
        {
          sCArray = new string[sC.Count];
          sC.CopyTo(sCArray, 0);
        }

        return sCArray;
      }
    }	
	}

}
