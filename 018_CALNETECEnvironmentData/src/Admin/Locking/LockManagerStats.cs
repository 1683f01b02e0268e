/*
 * Holds counters for a lock manager: totals of shared and exclusive locks reserved and, for each
 * lock kind, how many waits were counted and their summed wait time in milliseconds. The two
 * average properties are computed from these pairs on every read. Created is fixed when the object
 * is built, and the other counters change only through their setters.
 */
using System;

namespace CALNETEC.Environment.Data.Admin.Locking
{
    /// <summary>
    /// Enthaelt statistische Daten ueber den LockManager
    /// </summary>
    [Serializable()]
    public class LockManagerStats
    {
        public LockManagerStats()
        {
        }

        /// <summary>
        /// Set by the field initializer at construction, in local time, since DateTime.Now is used.
        /// </summary>
        private DateTime _created = DateTime.Now;
        public DateTime Created
        {
            get { return _created; }
            // Kein setter da wird im Konstruktor gesetzt
        }

        private long _totalSharedLocksReserved = 0;
        public long TotalSharedLocksReserved
        {
            get { return _totalSharedLocksReserved; }
            set { _totalSharedLocksReserved = value; }
        }
        private long _totalExclusiveLocksReserved = 0;
        public long TotalExclusiveLocksReserved
        {
            get { return _totalExclusiveLocksReserved; }
            set { _totalExclusiveLocksReserved = value; }
        }

        /// <summary>
        /// Counts the measured shared-lock waits; it is the divisor for WaitTimeSharedLockAvgMS,
        /// paired with WaitTimeSharedLockMS.
        /// </summary>
        private long _waitTimeSharedLockCount = 0;
        public long WaitTimeSharedLockCount
        {
            get { return _waitTimeSharedLockCount; }
            set { _waitTimeSharedLockCount = value; }
        }
        private long _waitTimeSharedLockMS = 0;
        public long WaitTimeSharedLockMS
        {
            get { return _waitTimeSharedLockMS; }
            set { _waitTimeSharedLockMS = value; }
        }

        private long _waitTimeExclusiveLockCount = 0;
        public long WaitTimeExclusiveLockCount
        {
            get { return _waitTimeExclusiveLockCount; }
            set { _waitTimeExclusiveLockCount = value; }
        }
        private long _waitTimeExclusiveLockMS = 0;
        public long WaitTimeExclusiveLockMS
        {
            get { return _waitTimeExclusiveLockMS; }
            set { _waitTimeExclusiveLockMS = value; }
        }

        /// <summary>
        /// Average exclusive wait in ms, e.g. 450 ms over 3 waits gives 150.0; the cast to double
        /// keeps fractions, so 10 ms over 4 waits gives 2.5 rather than 2.
        /// </summary>
        public double WaitTimeExclusiveLockAvgMS
        {
            get
            {
                // A zero count returns 0 instead of dividing, which in double arithmetic would
                // yield NaN or infinity.
                if (_waitTimeExclusiveLockCount != 0) {
                    return ((double)_waitTimeExclusiveLockMS) / _waitTimeExclusiveLockCount;
                } else {
                    return 0;
                }
            }
        }

        public double WaitTimeSharedLockAvgMS
        {
            get
            {
                // Same zero guard as the exclusive average.
                if (_waitTimeSharedLockCount != 0)
                {
                    return ((double)_waitTimeSharedLockMS) / _waitTimeSharedLockCount;
                }
                else
                {
                    return 0;
                }
            }
        }


    }

}
