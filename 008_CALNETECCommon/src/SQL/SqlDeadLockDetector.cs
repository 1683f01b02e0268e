/*
 * Tracks how often deadlocks hit each SqlWorkerBase type and lengthens that type's retry wait to
 * match. States live in a static table keyed by the worker's full type name, trimmed and
 * upper-cased, and each state carries its own reader-writer lock. HandlePossibleException raises a
 * state's warn level by one whenever the listener holds a deadlock exception.
 * GetEffectiveTimeInMSBetweenRetries first lowers the level by one for each de-escalation interval
 * that has passed, then adds a random delay that grows with the level. LogPossibleException only
 * logs a deadlock and changes no state.
 */
using CALNETEC.Common.Exceptions;
using System;
using System.Threading;

#nullable disable
namespace CALNETEC.Common.SQL
{
  public static class SqlDeadLockDetector
  {
    /// <summary>
    /// Upper bound in ms on what GetEffectiveTimeInMSBetweenRetries returns, whatever the warn
    /// level.
    /// </summary>
    private const int MaximumRetryTimeMS = 300000;
    private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel(nameof (SqlDeadLockDetector));
    private static HashtableEx<string, SqlDeadLockDetector.DeadLockDetectorState> _htexStatesByKex = new HashtableEx<string, SqlDeadLockDetector.DeadLockDetectorState>();
    /// <summary>
    /// For each warn level, the upper bound of the random extra wait grows by this many ms.
    /// </summary>
    private static int _escalatingReprobationIntervalDeltaMS = 500;
    /// <summary>
    /// Each full interval of this length since the last deadlock or de-escalation lowers the warn
    /// level by one.
    /// </summary>
    private static double _deEscalatingIntervalMinutes = 2.0;
    private static ReaderWriterLock _rwLock = new ReaderWriterLock();
    /// <summary>
    /// Shared across threads, so every call to Next is made under a lock on this instance.
    /// </summary>
    private static Random _randy = new Random();

    public static int EscalatingReprobationIntervalDeltaMS
    {
      get => SqlDeadLockDetector._escalatingReprobationIntervalDeltaMS;
      set => SqlDeadLockDetector._escalatingReprobationIntervalDeltaMS = value;
    }

    public static double DeEscalatingIntervalMinutes
    {
      get => SqlDeadLockDetector._deEscalatingIntervalMinutes;
      set => SqlDeadLockDetector._deEscalatingIntervalMinutes = value;
    }

    public static SqlDeadLockDetector.DeadLockDetectorState GetStateByKey(string yKey, bool yEnsure)
    {
      // Keys match ignoring case and surrounding whitespace, but a newly created state keeps yKey
      // exactly as given for its Key.
      string ucaseKey = yKey.Trim().ToUpperInvariant();
      using (RWLock.ReadLock(SqlDeadLockDetector._rwLock))
      {
        SqlDeadLockDetector.DeadLockDetectorState detectorState = SqlDeadLockDetector._htexStatesByKex[ucaseKey];
        // With yEnsure false, a missing key returns null and nothing is created.
        if (detectorState == null & yEnsure)
        {
          using (RWLock.WriteLock(SqlDeadLockDetector._rwLock))
          {
            // Looked up again under the write lock, so two threads that both missed still create
            // only one state.
            detectorState = SqlDeadLockDetector._htexStatesByKex[ucaseKey];
            if (detectorState == null)
            {
              detectorState = new SqlDeadLockDetector.DeadLockDetectorState(yKey);
              SqlDeadLockDetector._htexStatesByKex[ucaseKey] = detectorState;
            }
          }
        }
        return detectorState;
      }
    }

    public static SqlDeadLockDetector.DeadLockDetectorState GetStateForWorker(
      SqlWorkerBase yWorker,
      bool yEnsure)
    {
      return SqlDeadLockDetector.GetStateByKey(yWorker.GetType().FullName, yEnsure);
    }

    public static int GetEffectiveTimeInMSBetweenRetries(SqlWorkerBase yWorker)
    {
      // Without a state, the worker's own TimeInMSBetweenRetries is returned, still subject to the
      // cap.
      int retryTimeMS = yWorker.TimeInMSBetweenRetries;
      SqlDeadLockDetector.DeadLockDetectorState stateForWorker = SqlDeadLockDetector.GetStateForWorker(yWorker, false);
      if (stateForWorker != null)
      {
        using (RWLock.ReadLock(stateForWorker.ReaderWriterLock))
        {
          // Checked under the read lock first and recomputed under the write lock, so only one
          // thread applies a given de-escalation.
          if (SqlDeadLockDetector.CalcAnzahlDeescalatingIntervals(stateForWorker) > 0)
          {
            using (RWLock.WriteLock(stateForWorker.ReaderWriterLock))
            {
              int deescalatingIntervals = SqlDeadLockDetector.CalcAnzahlDeescalatingIntervals(stateForWorker);
              if (deescalatingIntervals > 0)
              {
                // Example: level 3 with 2 intervals elapsed drops to 1; the clamp below keeps the
                // level from going under 0.
                stateForWorker.DeadLockWarnLevel -= deescalatingIntervals;
                if (stateForWorker.DeadLockWarnLevel < 0)
                  stateForWorker.DeadLockWarnLevel = 0;
                // Restarts the interval count from now, so a partial interval already elapsed is
                // not counted later.
                stateForWorker.LastDeEscalatingOccured = DateTime.Now;
                DebugLogP.WriteLine(SqlDeadLockDetector._logChannel, "Deeskalierung des DeadLockWarnlevels in \"{0}\", aktueller DeadLock WarnLevel ist nun {1}.", stateForWorker.Key, stateForWorker.DeadLockWarnLevel);
              }
            }
          }
          int randomExtraMS = 0;
          if (stateForWorker.DeadLockWarnLevel > 0)
          {
            // Example: level 3 with a 500 ms delta gives maxValue 1500, so Random.Next adds
            // between 0 and 1499 ms.
            int maxValue = stateForWorker.DeadLockWarnLevel * SqlDeadLockDetector.EscalatingReprobationIntervalDeltaMS;
            lock (SqlDeadLockDetector._randy)
              randomExtraMS = SqlDeadLockDetector._randy.Next(maxValue);
          }
          retryTimeMS = yWorker.TimeInMSBetweenRetries + randomExtraMS;
        }
      }
      if (retryTimeMS > MaximumRetryTimeMS)
        retryTimeMS = MaximumRetryTimeMS;
      return retryTimeMS;
    }

    internal static void HandlePossibleException(
      SqlWorkerBase yWorker,
      ExceptionListener yListener,
      out bool yWarDeadLockException)
    {
      yWarDeadLockException = false;
      // The first exception is checked before the full list is scanned.
      if (yListener.FirstExceptionInfo != null && yListener.FirstExceptionInfo.IstEsEine.Sql.DeadLockException)
      {
        yWarDeadLockException = true;
      }
      else
      {
        foreach (ExceptionInfo aktExceptionInfo in yListener.VeryAllExceptions)
        {
          if (aktExceptionInfo.IstEsEine.Sql.DeadLockException)
          {
            yWarDeadLockException = true;
            break;
          }
        }
      }
      if (!yWarDeadLockException)
        return;
      // Creates the state if needed, since a worker type's first deadlock is where its state comes
      // into being.
      SqlDeadLockDetector.DeadLockDetectorState stateForWorker = SqlDeadLockDetector.GetStateForWorker(yWorker, true);
      using (RWLock.WriteLock(stateForWorker.ReaderWriterLock))
      {
        ++stateForWorker.DeadLockWarnLevel;
        stateForWorker.LastDeadLockOccured = DateTime.Now;
        DebugLogE.WriteLine(SqlDeadLockDetector._logChannel, "DeadLock in \"{0}\" aufgetreten, aktueller DeadLock WarnLevel ist {1}.", stateForWorker.Key, stateForWorker.DeadLockWarnLevel);
      }
    }

    internal static void LogPossibleException(SqlWorkerBase yWorker, ExceptionListener yListener)
    {
      bool deadLockFound = false;
      if (yListener.FirstExceptionInfo != null && yListener.FirstExceptionInfo.IstEsEine.Sql.DeadLockException)
      {
        deadLockFound = true;
      }
      else
      {
        foreach (ExceptionInfo aktExceptionInfo in yListener.VeryAllExceptions)
        {
          if (aktExceptionInfo.IstEsEine.Sql.DeadLockException)
          {
            deadLockFound = true;
            break;
          }
        }
      }
      if (!deadLockFound)
        return;
      string fullName = yWorker.GetType().FullName;
      DebugLogE.WriteLine(SqlDeadLockDetector._logChannel, "DeadLock in \"{0}\" aufgetreten, DeadLock-Detector nicht erwünscht!", fullName);
    }

    private static int CalcAnzahlDeescalatingIntervals(
      SqlDeadLockDetector.DeadLockDetectorState yState)
    {
      // Unless DataHelpers.IsNonNeutralBisDatum accepts the recorded deadlock time, no intervals
      // count.
      if (DataHelpers.IsNonNeutralBisDatum(yState.LastDeadLockOccured))
      {
        DateTime dateTime = yState.LastDeadLockOccured;
        // Counts from the later of the last deadlock and the last de-escalation.
        if (yState.LastDeEscalatingOccured > dateTime)
          dateTime = yState.LastDeEscalatingOccured;
        double minutesSinceLast = DateTime.Now.Subtract(dateTime).TotalMinutes;
        double intervalMinutes = SqlDeadLockDetector.DeEscalatingIntervalMinutes;
        // Example: 5 minutes since then with a 2-minute interval gives 2.5, floored to 2; a
        // negative span is clamped to 0.
        double intervals = minutesSinceLast / intervalMinutes;
        if (intervals < 0.0)
          intervals = 0.0;
        // A level already at 0 has nothing left to lower.
        if (yState.DeadLockWarnLevel <= 0)
          intervals = 0.0;
        return Convert.ToInt32(Math.Floor(intervals));
      }
      return 0;
    }

    /// <summary>
    /// Mutable record for one worker type; callers guard its fields with its own ReaderWriterLock,
    /// not the detector's table lock.
    /// </summary>
    [Serializable]
    public class DeadLockDetectorState
    {
      private string _key;
      private DateTime _lastDeadLockOccured = DateTime.MinValue;
      private int _deadLockWarnLevel = 0;
      private ReaderWriterLock _readerWriterLock = new ReaderWriterLock();
      private DateTime _lastDeEscalatingOccured = DateTime.MinValue;

      public DeadLockDetectorState(string yKey) => this._key = yKey;

      public string Key => this._key;

      public DateTime LastDeadLockOccured
      {
        get => this._lastDeadLockOccured;
        set => this._lastDeadLockOccured = value;
      }

      public int DeadLockWarnLevel
      {
        get => this._deadLockWarnLevel;
        set => this._deadLockWarnLevel = value;
      }

      public ReaderWriterLock ReaderWriterLock => this._readerWriterLock;

      public DateTime LastDeEscalatingOccured
      {
        get => this._lastDeEscalatingOccured;
        set => this._lastDeEscalatingOccured = value;
      }
    }
  }
}
