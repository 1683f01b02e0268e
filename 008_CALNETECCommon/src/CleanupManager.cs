/*
 * Keeps a static list of named cleanup callbacks, each with its own age, and runs those that are
 * due on a shared ThreadedTimerEx tick. The first registration creates and starts the timer. On
 * every tick PerformSingleCleanupNow copies the list under _syncRoot and, outside the lock, runs
 * each holder whose next due time has passed. Each holder then moves its due time forward by its
 * age. Callbacks run synchronously on the timer tick or through BeginInvoke, and their exceptions
 * are swallowed.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Common
{
  /// <summary>
  /// Führt registrierte Bereinigungs-Callbacks zeitgesteuert aus.
  /// </summary>
  public class CleanupManager
  {
    private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("CleanupManager");
    private static List<CleanupCallBackHolder> _alHolder = new List<CleanupCallBackHolder>();
    private static ThreadedTimerEx _timerCleanup = null;
    /// <summary>
    /// Defaults: a tick every 30 seconds and a cleanup age of 5 minutes. A callback therefore runs
    /// up to one tick later than its age.
    /// </summary>
    private static int _taktungMS = 30000;
    private static TimeSpan _defaultCleanupAge = TimeSpan.FromMinutes(5);
    private static object _syncRoot = new object();

    /// <summary>
    /// Liefert bzw setzt die Taktung in MS für den Cleanup
    /// </summary>
    public static int TaktungMS
    {
      get
      {
        return _taktungMS;
      }
      set
      {
        // A new value is applied to an already running timer immediately.
        _taktungMS = value;
        if (_timerCleanup != null)
        {
          _timerCleanup.Interval = _taktungMS;
        }
      }
    }

    public static TimeSpan DefaultCleanupAge
    {
      get { return CleanupManager._defaultCleanupAge; }
      // A change affects only callbacks registered afterwards; existing holders keep their age.
      set { CleanupManager._defaultCleanupAge = value; }
    }

    /// <summary>
    /// Register a cleanup callback.
    /// </summary>
    public static void RegisterCleanupCallback(string yName, CleanupCallbackDelegate yCallback)
    {
      RegisterCleanupCallback(yName, yCallback, DefaultCleanupAge, false);
    }

    /// <summary>
    /// Register a cleanup callback.
    /// </summary>
    public static void RegisterCleanupCallback(string yName, CleanupCallbackDelegate yCallback, bool yAsynchron)
    {
      RegisterCleanupCallback(yName, yCallback, DefaultCleanupAge, yAsynchron);
    }

    /// <summary>
    /// Register a cleanup callback.
    /// </summary>
    public static void RegisterCleanupCallback(string yName, CleanupCallbackDelegate yCallback, TimeSpan yCleanupAge, bool yAsynchron)
    {
      // Every registration resets the timer interval to TaktungMS and starts the timer if it is
      // stopped.
      EnsureTimer();
      CleanupCallBackHolder anItem = new CleanupCallBackHolder(yName, yCallback, yAsynchron, yCleanupAge);
      lock(_syncRoot)
      {
        _alHolder.Add(anItem);
      }
    }

    /// <summary>
    /// Unregister a cleanup callback.
    /// </summary>
    public static void UnRegisterCleanupCallback(CleanupCallbackDelegate yCallback)
    {
      lock(_syncRoot)
      {
        for (int i = 0; i < _alHolder.Count; i++)
        {
          // Delegate equality compares target and method, so every holder for the callback is
          // removed, duplicates included. The i-- keeps the loop from skipping the element that
          // moved into the freed index.
          if (_alHolder[i].CallBack == yCallback)
          {
            _alHolder.RemoveAt(i);
            i--;
          }
        }
      }
    }

    private static void EnsureTimer()
    {
      if (_timerCleanup == null)
      {
        _timerCleanup = new ThreadedTimerEx("CleanupTimer", _taktungMS);
        _timerCleanup.TimerElapsed += new ThreadedTimerElapsedEventHandler(_timerCleanup_TimerElapsed);
      }
      _timerCleanup.Interval = _taktungMS;

      if (!_timerCleanup.Enabled)
      {
        _timerCleanup.Start();
      }
    }

    /// <summary>
    /// Führt eine einzelne Bereinigungsoperation aus.
    /// </summary>
    public static void PerformSingleCleanupNow()
    {
      CleanupCallBackHolder[] callBacks = null;
      lock(_syncRoot)
      {
        // Callbacks run on a copy made under the lock, so they may register or unregister without
        // changing the list being looped over. A holder removed meanwhile can still run once from
        // the copy.
        callBacks = _alHolder.ToArray();
      }
      foreach (CleanupCallBackHolder anItem in callBacks)
      {
        if (anItem.NeedsCleanup)
        {
          anItem.PerformCallBack();
        }
      }
    }

    private static void _timerCleanup_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
    {
      PerformSingleCleanupNow();
    }

    /// <summary>
    /// Hält einen registrierten Callback mit Name, Intervall und nächstem Ausführungszeitpunkt.
    /// </summary>
    private class CleanupCallBackHolder
    {
      private CleanupCallbackDelegate _callBack = null;
      private bool _async = false;
      private DateTime _nextCleanup = DateTime.MinValue;
      private TimeSpan _age = TimeSpan.Zero;
      private string _name = "";

      public CleanupCallBackHolder(string yName, CleanupCallbackDelegate yCallBack, bool yAsync, TimeSpan yAge)
      {
        this._name = yName;
        this._async = yAsync;
        this._callBack = yCallBack;
        this._age = yAge;
        // The first run is one age after registration, not immediate. Example: age 5 minutes with
        // a 30-second tick runs between 5:00 and 5:30 after registration.
        this._nextCleanup = DateTime.Now.Add(this._age);
      }

      public bool NeedsCleanup
      {
        get
        {
          return this._nextCleanup <= DateTime.Now;
        }
      }

      public void PerformCallBack()
      {
        // The next due time is set before the call, so it counts from the start of this run
        // however long the callback takes, including when it throws.
        this._nextCleanup = DateTime.Now.Add(this._age);
        try
        {
          if (this._async)
          {
            // The delegate is passed as the async state so EndInvoke can finish the call and
            // swallow its exception.
            this._callBack.BeginInvoke(new AsyncCallback(this.EndInvoke), this._callBack);
          }
          else
          {
            this._callBack();
          }
        }
        catch
        {}
        // Logged after every attempt, including when the callback threw.
        DebugLogP.WriteLine(_logChannel, "{0}: Cleanup wurde durchgeführt.", this._name);
      }

      private void EndInvoke(IAsyncResult yResult)
      {
        CleanupCallbackDelegate aCallback = yResult.AsyncState as CleanupCallbackDelegate;
        if (aCallback != null)
        {
          try
          {
            aCallback.EndInvoke(yResult);
          }
          catch
          {}
        }
      }

      public CleanupCallbackDelegate CallBack
      {
        get
        {
          return this._callBack;
        }
      }

      public string Name
      {
        get
        {
          return this._name;
        }
      }
    }
  }
}
