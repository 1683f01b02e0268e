/*
 * Tracks a mount point per core name in three tables that share a trimmed, upper-cased key and are
 * all guarded by locking the mount-point table. A mount point registered less than a minute ago is
 * trusted. An older one is kept only while its CheckConnection succeeds; this is tested on lookup
 * and by a handler on a timer started in the constructor, and a failing entry is removed.
 * StartCoreAndWaitForMountPoint asks the installation manager to start a core, then polls until a
 * connectable mount point appears or time runs out. StopMountPointGC stops and disposes the timer.
 */
using System;
using System.Collections;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using static CALNETEC.Common.Crypt;
using System.Web;
using System.Runtime.Remoting;
using System.Threading;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.CACore;

namespace CALNETEC.Environment.Admin.CACore
{
  public class CoreMountPointManager 
    : MarshalByRefObject
    , ICoreMountPointManager
  {
    private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("CoreMountPointManager");
    
    private ICoreInstallationManagerProvider _caiPro;
    
    #region Fields

    /// <summary>
    /// The three tables always receive and lose a key together; only the lock on this first table
    /// protects all three.
    /// </summary>
    private Hashtable _htCoreMountPointsByKey  = new Hashtable();
    private Hashtable _htRegisteredTimeByKey  = new Hashtable();
    private Hashtable _htCoreNamesByKey        = new Hashtable();
    private ThreadedTimerEx _mountPointGCTimer
                                                = new ThreadedTimerEx("CoreMountPointGC", 120000);
    
    #endregion

    /// <summary>
    /// The timer keeps running from construction until StopMountPointGC is called.
    /// </summary>
    public CoreMountPointManager(ICoreInstallationManagerProvider yCAIPro)
    {
      _caiPro = yCAIPro;
      
      // GC for invalid MountPoints
      _mountPointGCTimer.TimerElapsed += new ThreadedTimerElapsedEventHandler(_mountPointGC_Elapsed);
      _mountPointGCTimer.Start();
    }

    #region ICoreMountPointManager Members

    /// <summary>
    /// Drops any existing entry first; the lookup itself may already remove a stale one. A fresh
    /// registration time restarts the one-minute grace period. Removal and insertion take the lock
    /// separately.
    /// </summary>
    public void RegisterMountPoint(string yCoreName, CoreMountPoint yMountPoint)
    {
      string key = GetKeyFromCoreName(yCoreName);
      // if MountPoint for the CoreName is already there then remove it first!
      if (this.GetCoreMountPoint(yCoreName) != null)
      {
        this.RemoveMountPoint(yCoreName);
      }
      DebugLog.WriteLine(_logChannel, "Registriere CoreMountPoint für Core {0}.", yCoreName);
      lock (_htCoreMountPointsByKey)
      {
        _htCoreMountPointsByKey[key]  = yMountPoint;
        _htRegisteredTimeByKey[key]   = DateTime.Now;
        _htCoreNamesByKey[key]        = yCoreName;
      }
    }

    /// <summary>
    /// Returns null for an unknown name, or for an entry older than a minute that fails its check,
    /// which also removes it. The lock is held around CheckMountPoint, so a connection check made
    /// there blocks other registry calls until it returns.
    /// </summary>
    public CoreMountPoint GetCoreMountPoint(string yCoreName)
    {
      string key = GetKeyFromCoreName(yCoreName);
      CoreMountPoint cmp = null;
      lock (_htCoreMountPointsByKey)
      {
        cmp = _htCoreMountPointsByKey[key] as CoreMountPoint;
        if (cmp != null)
        {
          if (!CheckMountPoint(yCoreName))
          {
            cmp = null;
          }
        }
      }
      return cmp;
    }

    /// <summary>
    /// Returns a snapshot of the original names, trimmed, in table order.
    /// </summary>
    public string[] GetAllRegisteredCoreNames()
    {
      ArrayList ar = new ArrayList();
      lock (_htCoreMountPointsByKey)
      {
        foreach (string s in _htCoreNamesByKey.Values)
        {
          ar.Add(s.Trim());
        }
      }
      return ar.ToArray(typeof(string)) as string[];
    }

    
    /// <summary>
    /// Each poll does a lookup plus an explicit CheckConnection, even within the grace minute, and
    /// sleeps 500 ms after a miss. Example: a 10-second timeout allows about 20 polls. Null is
    /// returned if starting fails, time runs out, or an exception occurs; errors are only logged.
    /// </summary>
    public CoreMountPoint StartCoreAndWaitForMountPoint(string yCoreName, Guid yMandantID, TimeSpan yTimeOutAfterStart, bool yEnsureInstallCheck)
    {
      CoreMountPoint retMountPoint = null;
      try
      {
        DebugLog.WriteLine(_logChannel, "Soll nun Core {0} für MountPoint-Ermittlung starten/installieren...", yCoreName);
        if ( _caiPro.CoreInstallationManager.DoCheckInstallAndStartCoreNowForMountPoint(yCoreName, yMandantID, yEnsureInstallCheck) )
        {
          // nu starten ...
          DateTime dtOut = DateTime.Now.Add(yTimeOutAfterStart);
          while (dtOut > DateTime.Now && retMountPoint == null)
          {
            try
            {
              retMountPoint = GetCoreMountPoint(yCoreName);
              if (retMountPoint != null)
              {
                if (! retMountPoint.CheckConnection())
                {
                  retMountPoint = null;
                }
              }
            }
            catch (Exception ex)
            {
              DebugLog.WriteLine(_logChannel, "Fehler beim Ermitteln des CoreMountPoints für Core {0}:\r\n{1}", yCoreName, new ExceptionInfo(ex));
            }
  
            if (retMountPoint == null)
            {
              Thread.Sleep(500);
            }
          }
          if (retMountPoint == null) 
          { 
            DebugLog.WriteLine(_logChannel, "Der MountPoint für Core {0} konnte nicht ermittelt werden.", yCoreName);
          } 
          else
          {
            DebugLog.WriteLine(_logChannel, "Der MountPoint für Core {0} wurde ermittelt.", yCoreName);
          }
        }
        else
        {
          DebugLog.WriteLine(_logChannel, "Der Core {0} konnte nicht gestartet/installiert werden.", yCoreName);
        }
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine(_logChannel, "Fehler bei StartCoreAndWaitForMountPoint von Core {0}:\r\n{1}", yCoreName, new ExceptionInfo(ex));
      }
      return retMountPoint;
    }

    public void StopMountPointGC()
    {
      // GC
      if (_mountPointGCTimer != null)
      {
        _mountPointGCTimer.Stop();
        _mountPointGCTimer.Dispose();
      }
      _mountPointGCTimer = null;
    }

    #endregion

    #region Privates

    
    /// <summary>
    /// A null core name throws NullReferenceException here.
    /// </summary>
    private string GetKeyFromCoreName(string yCoreName)
    {
      return yCoreName.Trim().ToUpper();
    }

    /// <summary>
    /// A key with no timestamp, or one registered within the last minute, returns true without
    /// contact. Example: registered at 10:00:00, a check at 10:00:45 returns true, while at
    /// 10:01:30 CheckConnection decides. A false result or an exception removes the entry.
    /// </summary>
    private bool CheckMountPoint(string yCoreName)
    {
      string key = GetKeyFromCoreName(yCoreName);
      bool ret = false;
      DateTime dt = DateTime.MinValue;
      lock (_htCoreMountPointsByKey)
      {
        if (_htRegisteredTimeByKey.ContainsKey(key))
        {
          dt = (DateTime) _htRegisteredTimeByKey[key];
        }
      }

      if (dt > DateTime.MinValue && dt.AddMinutes(1) < DateTime.Now)
      {
        CoreMountPoint cmp = null;
        lock (_htCoreMountPointsByKey)
        {
          cmp = _htCoreMountPointsByKey[key] as CoreMountPoint;
        }
        try
        {
          if (cmp != null)
          {
            ret = cmp.CheckConnection();
          }
        }
        catch
        {
        }
        if (! ret)
        {
          this.RemoveMountPoint(yCoreName);
        }
      }
      else
      {
        ret = true;
      }
      return ret;
    }

    /// <summary>
    /// Missing keys in any of the three tables are ignored.
    /// </summary>
    private void RemoveMountPoint(string yCoreName)
    {
      string key = GetKeyFromCoreName(yCoreName);
      lock (_htCoreMountPointsByKey)
      {
        if (_htCoreMountPointsByKey.ContainsKey(key))
        {
          _htCoreMountPointsByKey.Remove(key);
        }
        if (_htRegisteredTimeByKey.ContainsKey(key))
        {
          _htRegisteredTimeByKey.Remove(key);
        }
        if (_htCoreNamesByKey.ContainsKey(key))
        {
          _htCoreNamesByKey.Remove(key);
        }
      }
    }

    /// <summary>
    /// Works on a snapshot of names, so entries removed during the loop don't disturb the
    /// iteration. Trimmed names map to the same keys. Errors are logged.
    /// </summary>
    private void _mountPointGC_Elapsed(object sender, ThreadedTimerElapsedEventArgs e)
    {
      try
      {
        string[] coreNames = this.GetAllRegisteredCoreNames();
        foreach (string coreName in coreNames)
        {
          this.CheckMountPoint(coreName);
        }
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine(_logChannel, "Fehler beim Prüfen der CoreMountPoint:\r\n{0}", new ExceptionInfo(ex));
      }
    }
    #endregion

  }
}
