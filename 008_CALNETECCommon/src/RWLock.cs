using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
    /// <summary>
    /// Zum Diagnostizieren von ReaderWriterLock Zugriffen.
    /// </summary>
    /// <remarks>
    /// Nutzung:<br/>
    /// An beliebigen Stellen im Code am Server können temporär<br/>
    /// die Funktionen<br/>
    /// RWLock.DescribeWaitingLocks()<br/>
    /// und<br/>
    /// RWLock.DescribeHoldLocks(ReaderWriterLock yRWL)<br/>
    /// aufgerufen werden, die einen String mit Informationen für alle wartenden bzw alle haltenden Lock zurückliefern.
    /// </remarks>
    public class RWLock : MarshalByRefObject, IDisposable
    {

        /// <summary>
        /// LogChannel ("RWLock") für Debuglogs
        /// </summary>
        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("RWLock");

        /// <summary>
        /// Nimmt als Key alle Locks auf, die zur Zeit gehalten werden.
        /// </summary>
        private static HashtableEx<ReaderWriterLock, RWLockReferences> _htexReferences = new HashtableEx<ReaderWriterLock, RWLockReferences>();

        /// <summary>
        /// Nimmt alle RWLock-Instanzen auf, die auf einen Lock warten.
        /// </summary>
        private static HashtableEx<RWLock, RWLockReference> _htexWaitingLocks = new HashtableEx<RWLock, RWLockReference>();

        /// <summary>
        /// Deadlock detection works only if UseSimpleLockRegistering is also on; the stack-trace
        /// flag additionally needs the thread recorded by registering.
        /// </summary>
        public static bool UseSimpleLockRegistering = false;
        public static bool UseSimpleLockDeadLockDetection = false;
        public static bool UseSimpleLockStackTrace = false;


        /// <summary>
        /// Wartet nach diesem Timeout mit einer Exceptionmeldung.
        /// </summary>
        /// <remarks>
        /// Default-Wert: 20 Minuten.
        /// </remarks>
        public static TimeSpan LockTimeOut = TimeSpan.FromMinutes(20);

        /// <summary>
        /// Nimmt neue ReferenceLock-Instanz auf, die darauf wartet, einen Lock zu bekommen.
        /// </summary>
        /// <param name="yRWL"></param>
        /// <param name="yLT"></param>
        /// <param name="yStackTrace"></param>
        private static void PushWaitingRWLock(RWLock yRWL, RWLockType yLT, string yStackTrace, string yThreadName)
        {
            // Keyed by instance: the write-phase push overwrites the read-phase entry of the same
            // RWLock.
            lock (_htexWaitingLocks.SyncRoot)
                _htexWaitingLocks[yRWL] = new RWLockReference(yRWL, yLT, yStackTrace, yThreadName);
        }

        /// <summary>
        /// Holt wieder die ReferenceLock-Instanz, die während des Wartens auf einen Lock in der Hash-Tabelle gespeichert wurde, aus derselben entfernen.
        /// </summary>
        /// <param name="yRWL">RWLock-Instanz, die auf den Lock gewartet hat</param>
        private static void PopWaitingRWLock(RWLock yRWL)
        {
            lock (_htexWaitingLocks.SyncRoot)
                _htexWaitingLocks.Remove(yRWL);
        }

        /// <summary>
        /// Tauscht eine Referenz weg von der "wartend-Hash-Tabelle" in die Referenzen-Hash-Tabelle.
        /// </summary>
        /// <param name="yInstance"></param>
        /// <param name="yLockType"></param>
        /// <param name="yStacktrace"></param>
        private static void RegisterRWLock(RWLock yInstance, RWLockType yLockType, string yStacktrace, string yThreadName)
        {
            // _rwl is null when nothing was acquired (failure, or writer lock already held), and
            // then there is nothing to register.
            if (yInstance._rwl != null)
            {
                RWLockReferences rwlrefs;
                // Lookup-or-create runs under the table lock, so two threads holding the same
                // ReaderWriterLock share one RWLockReferences.
                lock (_htexReferences.SyncRoot)
                {
                    rwlrefs = _htexReferences[yInstance._rwl];
                    if (rwlrefs == null)
                    {
                        rwlrefs = new RWLockReferences(yInstance._rwl);
                        _htexReferences[yInstance._rwl] = rwlrefs;
                    }
                }
                // Innerhalb der lock(_htexReferences) - Anweisung wird für die gefundene/angelegte Instanze noch lock() aufgerufen,
                // um Datenkonsistenz zu sichern. Auf dieses lock zu verzichten, würde nur darauf hinaus laufen, dass
                // das Debuglog unscheinbar falsche Informationen liefern könnte - Datenkonsistenz wird aber von den engine-internen
                // Nutzungen gebraucht! (TCVCMS, Client-Server-Datenkonsistens..., so dass das lock hier keinesfalls raus kann, oder
                // innerhalb von RWLockReferences.RegisterRWLock rausgehen darf!
                rwlrefs.RegisterRWLock(yInstance, yLockType, yStacktrace, yThreadName);
            }
        }

        // hier werden die Lock-Instanzen wieder aus den Haltungs-Hashtabelle entfernt

        // _rwl
        //  +-> _htexReferences
        //       +-> _htexRefsByRWLock: enthält alle RWLocks die von genau dieser LockingInstance gehalten werden

        private static void UnRegisterRWLock(RWLock yInstance)
        {
            if (yInstance._rwl != null)
            {
                lock (_htexReferences.SyncRoot)
                {
                    RWLockReferences rwlrefs = _htexReferences[yInstance._rwl];
                    if (rwlrefs != null)
                    {
                        rwlrefs.UnRegisterRWLock(yInstance);
                        // The entry for a ReaderWriterLock is dropped once its last holder is
                        // gone, so _htexReferences only lists locks that are currently held.
                        if (rwlrefs.ReferenceCount <= 0)
                            _htexReferences.Remove(rwlrefs.Rwl);
                    }
                }
            }
            // The waiting entry is removed too, in case the instance is released or finalized
            // while it is still listed as waiting.
            lock (_htexWaitingLocks.SyncRoot)
                _htexWaitingLocks.Remove(yInstance);
        }

        /// <summary>
        /// Statische Methode zum Anfordern eines RWLocks zum Lesen ohne Timeout.
        /// Das RWLock muss mit using gekapselt werden oder Dispose() muss explizit ausgeführt werden:<br/>
        ///<br/>
        ///using(RWLock.ReadLock(anotherEditor._rwl))<br/>
        ///{<br/>
        ///... // Zugriff<br/>
        ///} <br/>
        /// <br/>
        /// Oder:<br/>
        /// <br/>
        /// using(RWLock                rwl =              <br/>
        ///       RWLock.TryReadLock(   <br/>
        ///           anotherEditor._rwl,<br/>
        ///           TimeSpan.FromMilliseconds(5000)));  <br/>
        ///{<br/>
        ///... // Zugriff<br/>
        ///}<br/>
        /// </summary>
        /// <param name="yLock">Das anzufordernde Reader-Writer-Lock</param>
        /// <returns>Neues RWLock</returns>
        public static RWLock ReadLock(ReaderWriterLock yLock)
        {
            bool lockGekriegt;
            // yTimeOut is ignored when yOnlyTry is false. A failure throws instead of returning
            // null, so the out flag is not needed.
            return new RWLock(yLock, false, false, TimeSpan.Zero, out lockGekriegt);
        }

        /// <summary>
        /// Statische Methode zum Anfordern eines RWLocks zum Schreiben ohne Timeout.
        /// (Siehe auch ReadLock())
        /// </summary>
        /// <param name="yLock">Das anzufordernde Reader-Writer-Lock</param>
        /// <returns>Neues RWLock</returns>
        public static RWLock WriteLock(ReaderWriterLock yLock)
        {
            bool lockGekriegt;
            return new RWLock(yLock, true, false, TimeSpan.Zero, out lockGekriegt);
        }

        /// <summary>
        /// Statische Methode zum Anfordern eines RWLocks zum Lesen mit Timeout.
        /// (Siehe auch ReadLock())
        /// </summary>
        /// <param name="yLock">Das anzufordernde Reader-Writer-Lock</param>
        /// <param name="yTimeOut">Timeout für das Warten auf den Lock</param>
        /// <returns>Neues RWLock (null bei Timeout)</returns>
        public static RWLock TryReadLock(ReaderWriterLock yLock, TimeSpan yTimeOut)
        {
            bool lockGekriegt;
            // The constructor's out flag is the only failure signal for Try variants. On failure
            // the instance is disposed at once and null is returned. using (null) is legal in C#,
            // but callers must check for null before entering the guarded code.
            RWLock rwlTryLock = new RWLock(yLock, false, true, yTimeOut, out lockGekriegt);
            if (!lockGekriegt)
            {
                rwlTryLock.Dispose();
                rwlTryLock = null;
            }
            return rwlTryLock;
        }

        /// <summary>
        /// Statische Methode zum Anfordern eines RWLocks zum Schreiben mit Timeout.
        /// (Siehe auch WriteLock())
        /// </summary>
        /// <param name="yLock">Das anzufordernde Reader-Writer-Lock</param>
        /// <param name="yTimeOut">Timeout für das Warten auf den Lock</param>
        /// <returns>Neues RWLock (null bei Timeout)</returns>
        public static RWLock TryWriteLock(ReaderWriterLock yLock, TimeSpan yTimeOut)
        {
            bool lockGekriegt;
            RWLock rwlTryLock = new RWLock(yLock, true, true, yTimeOut, out lockGekriegt);
            if (!lockGekriegt)
            {
                rwlTryLock.Dispose();
                rwlTryLock = null;
            }
            return rwlTryLock;
        }

        /// <summary>
        /// Holt die Haltereferenzen für das angegebene RWLock und liefert einen String
        /// mit einer Beschreibung aller Referenzen (inklusive der Stacktraces)
        /// </summary>
        /// <param name="yRWL"></param>
        /// <returns></returns>
        public static string DescribeHoldLocks(ReaderWriterLock yRWL)
        {
            // null yields an empty string, so DescribeWaitingLocks can pass _rwl without further
            // checks.
            if (yRWL == null)
                return "";
            using (StringWriter sw = new StringWriter())
            {
                RWLockReferences rwlRwlRefs;
                lock (_htexReferences.SyncRoot)
                    rwlRwlRefs = _htexReferences[yRWL];
                if (rwlRwlRefs != null)
                {
                    sw.WriteLine("*** {0} Lock-haltende Referenzen:", rwlRwlRefs.ReferenceCount);
                    foreach (RWLockReference rwlRef in rwlRwlRefs.References)
                        sw.WriteLine("*** {0}: Thread: {1} StackTrace: {2}", rwlRef.LockType, rwlRef.ThreadName, rwlRef.StackTrace);
                }
                else
                    sw.WriteLine("*** Keine Lock-haltenden Referenzen!");

                return sw.ToString();
            }
        }

        /// <summary>
        /// Liefert einen String mit einer Beschreibung aller wartenden Referenzen (inklusive der Stacktraces)
        /// und der jeweils haltenden Referenzen des Locks, auf den gewartet wird.
        /// </summary>
        /// <returns></returns>
        public static string DescribeWaitingLocks()
        {
            using (StringWriter sw = new StringWriter())
            {
                RWLockReference[] rwlRefs;
                // The waiting entries are copied out before formatting. DescribeHoldLocks below
                // takes the _htexReferences lock, and this keeps the two table locks from ever
                // being held at the same time.
                lock (_htexWaitingLocks.SyncRoot)
                    rwlRefs = _htexWaitingLocks.ValuesToArray();

                sw.WriteLine("*** {0} wartende Referenzen:", rwlRefs.Length);
                foreach (RWLockReference rwlRef in rwlRefs)
                {
                    // StackTrace mit auf den lines ausgeben
                    foreach (string s in StringHelpers.SplitToLines(String.Format("*** wartet auf {0}: Thread {1} StackTrace: {2}", rwlRef.LockType, rwlRef.ThreadName, rwlRef.StackTrace)))
                        sw.WriteLine("\t\t{0}", s);
                    // A read request is pushed as waiting before _rwl is assigned, so waiting
                    // readers show no holders here. Write requests already have _rwl set and do
                    // show them.
                    if (rwlRef.RWLock != null && rwlRef.RWLock._rwl != null)
                        foreach (string s in StringHelpers.SplitToLines(DescribeHoldLocks(rwlRef.RWLock._rwl)))
                            sw.WriteLine("\t\t\t\t{0}", s);
                }
                return sw.ToString();
            }
        }

        [Serializable]
        public enum SimpleLockState
        {
            NoLock,
            WaitingForLock,
            Locked
        }

        /// <summary>
        /// Monitor-based lock that is held from construction until Dispose. Monitor.Exit must run
        /// on the thread that entered, so Dispose belongs on the acquiring thread.
        /// </summary>
        public class SimpleLock : MarshalByRefObject, IDisposable
        {

            private long _id = 0;
            private int _managedThreadID = 0;
            private SimpleLockState _state;
            private object _lockObject = null;
            private Thread _thread = null;
            private string _threadName = null;

            internal SimpleLock(
                long yLockID,      // laufende ID für dieses Lock
                object yLockObject // zu lockendes Objekt
                )
            {
                _id = yLockID;
                // Without registering, _thread stays null and _managedThreadID stays 0. Thread
                // lookups, the WaitSleepJoin check and stack traces then have nothing to work
                // with.
                if (RWLock.UseSimpleLockRegistering)
                {
                    _thread = Thread.CurrentThread;
                    _managedThreadID = _thread.ManagedThreadId;
                    _threadName = _thread.Name;
                }
                _lockObject = yLockObject;
                _state = SimpleLockState.WaitingForLock;
                // The lock is registered as WaitingForLock before the monitor is entered, so other
                // threads' detection can see this thread waiting.
                RegisterLock(this);
                bool lockGekriegt = false;
                if (RWLock.UseSimpleLockRegistering && RWLock.UseSimpleLockDeadLockDetection)
                {
                    // Nur probieren, denn erst mal wollen wir gar nicht wissen, dass wir in einen Deadlock gelaufen sind,
                    // denn dann müssen wir nichts weiter anstellen. Das vermeidet unnötigen Aufwand bei nicht deadlockende Locks.
                    lockGekriegt = Monitor.TryEnter(_lockObject, 5000);
                    // Wir haben den Lock jetzt noch nicht und prüfen auf Deadlock durch Lockprüfung aller Locks in diesem Thread
                    if (!lockGekriegt)
                    {
                        // Deadlockprüfung:
                        if (DetectDeadLock())
                        {
                            // Once a deadlock has been detected, the thread waits up to 30 more
                            // seconds. If the lock is still not free, it falls through to the
                            // unbounded Monitor.Enter below.
                            lockGekriegt = Monitor.TryEnter(_lockObject, 30000); // 30 sekunden Warten bei erkanntem Deadlock
                            if (DetectDeadLock())
                            {
                            }
                        }
                        else
                        {
                            SimpleLock lockLocking = GetLockingLockWhichDelaysWaitForMyLock(_id);
                            if (lockLocking != null)
                            {
                                DebugLogW.WriteLine(RWLock._logChannelDeadLock, "SIMPLELOCK IS WAITING!\r\n[{0}] wartet auf [{1}]", this.GetDebugString(), lockLocking.GetDebugString());
                                SimpleLock lockLW; // LockWaiting
                                if (lockLocking.LockingThreadIsWaiting(out lockLW))
                                {
                                    if (lockLW != null)
                                    {
                                        DebugLogW.WriteLine(RWLock._logChannelDeadLock, "SIMPLELOCK IS WAITING!\r\nDer Thread des blockierenden Locks [{0}] wartet auf Lock [{1}]!",
                                            lockLocking.GetDebugString(),
                                            lockLW.GetDebugString());
                                    }
                                    else
                                    {
                                        DebugLogW.WriteLine(RWLock._logChannelDeadLock, "SIMPLELOCK IS WAITING!\r\nDer Thread des blockierenden Locks [{0}] wartet aus unbekannten Gründen!",
                                            lockLocking.GetDebugString());
                                    }
                                }
                                else
                                {
                                    DebugLogW.WriteLine(RWLock._logChannelDeadLock, "SIMPLELOCK IS WAITING!\r\nDer Thread des blockierenden Locks [{0}] wartet auf nichts und scheint beschäftigt zu sein!",
                                        lockLocking.GetDebugString());
                                }
                            }
                        }
                    }
                }
                // Every path ends holding the monitor. If all timed tries fail, this blocks
                // without a timeout, so the constructor never returns without the lock.
                if (!lockGekriegt)
                    Monitor.Enter(_lockObject);
                _state = SimpleLockState.Locked;
            }

            ~SimpleLock()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool yInDispose)
            {
                if (_lockObject != null)
                {
                    // Only the owning thread can exit the monitor; the finalizer thread just unregisters.
                    if (yInDispose)
                        Monitor.Exit(_lockObject);
                    _state = SimpleLockState.NoLock;
                    // Unregistering uses LockObject.GetHashCode() to find the bucket, so
                    // _lockObject may only be cleared afterwards. Because it is cleared, a second
                    // Dispose skips Monitor.Exit.
                    UnregisterLock(this);
                }
                _thread = null;
                _lockObject = null;
            }

            public void Dispose()
            {
                Dispose(true);
            }

            private bool DetectDeadLock()
            {
                // Hier können wir direkt auf _htSimpleLocksByManagedThreadID zugreifen, da wir ja in diesem Thread
                // sowieso ohne unsere Kontrolle abgebrochen sind und hier eben wir stehen...

                int managedThreadID = EngineThread.CurrentThread.ManagedThreadId;
                Hashtable htLocks;

                // The lookup uses this lock's recorded ManagedThreadID, which is the constructing
                // thread. Only locks registered for that thread count as "mine".
                lock (_lockObjectSimpleLocks)
                    htLocks = _htSimpleLocksByManagedThreadID[ManagedThreadID] as Hashtable;
                if (!(htLocks != null && htLocks.Count > 0))
                    // in der Liste für diesen Thread ist gar nichts angemeldet!?
                    return false;

                SimpleLock mySimpleLockLocking = GetLockingLockWhichDelaysWaitForMyLock(_id);
                if (mySimpleLockLocking == null)
                    // Kein anderer Lock wartet auf mich. Kann also auch kein Deadlock sein...
                    return (false);

                // Mal ganz deutlich:
                // mySimpleLockLocking.ManagedThread wartet auf MICH!
                // und ich warte auf Lockobject des mySimpleLockLocking
                // Um einen Deadlock behaupten zu können, muss jetzt mir gehörendes Lockobject
                // gelelced sein, und nachweisbar ein dem Lockobject des Lockenden benötigtes Lockobject
                // halten...:

                // Wenn mySimpleLockLocking und ich über genau ein Lockobject muetuell halten, dann können wir
                // sofort behaupten, ganz klar nen Deadlock zu haben...
                // Trotzdem müssen wir noch den Fall betrachten, wo wir mehrere Lockobject gegenseitig zyklisch blockieren,
                // aber dafür mehr als ein Lockobject gemeinsam brauchen. Im folgenden also the Mother Of All Algorithms....

                ArrayList alMyLockObjects = new ArrayList();
                // Only objects this thread actually holds (state Locked) can close a cycle.
                // Objects it is still waiting for are left out.
                lock (_lockObjectSimpleLocks)
                {
                    foreach (SimpleLock simplelockBetween in htLocks.Values)
                    {
                        if (simplelockBetween.State == SimpleLockState.Locked)
                        {
                            object o = simplelockBetween.LockObject;
                            if (o != null)
                                alMyLockObjects.Add(o);
                        }
                    }
                }

                SimpleLock otherSidesWaitingLock =
                    GetDeadLockOtherSideWaitingLockInThread(
                        mySimpleLockLocking.ManagedThreadID, // zyklischer Blockierer
                        alMyLockObjects.ToArray()            // diese Locks dieses Threads sind durch mich blockiert!
                    );
                if (otherSidesWaitingLock != null)
                {
                    // DEADLOCK erkannt!!!
                    using (StringWriter osw = new StringWriter())
                    {
                        osw.WriteLine("DEADLOCK ERKANNT!!!");
                        osw.WriteLine("Aktueller Stacktrace:");
                        osw.WriteLine(ExceptionInfo.GetStackTrace());

                        osw.WriteLine("Deadlock erkennender Lock: {0}", GetDebugString());
                        osw.WriteLine("Deadlockender Lock: {0}", otherSidesWaitingLock.GetDebugString());
                        DebugLog.WriteLine(_logChannelDeadLock, osw.ToString());
                    }
                    return true;
                }
                return false;
            }

            private SimpleLock GetDeadLockOtherSideWaitingLockInThread(int yManagedThreadID, object[] yLockedLockObjects)
            {
                SimpleLock simplelockWaitingInYManagedThreadId = GetWaitingLockInThread(yManagedThreadID);
                List<long> listVisitedLockIDs = new List<long>();
                // This walks the waits-for chain. It starts from a lock waiting in the holder's
                // thread; if that lock waits for one of my held objects, the cycle is closed.
                // Otherwise it moves on to the thread holding what that lock waits for, and it
                // stops when a step finds no waiter or no holder.
                while (simplelockWaitingInYManagedThreadId != null)
                {
                    // A chain that returns to an already visited lock is a cycle without my objects.
                    if (listVisitedLockIDs.Contains(simplelockWaitingInYManagedThreadId._id))
                        return null;
                    listVisitedLockIDs.Add(simplelockWaitingInYManagedThreadId._id);
                    // Liste wird immer reinrekursiv geholt und bei Fehlschlag wieder rausrekursiv abgearbeitet.
                    // Durch diese Schleife kann nie ein Localwert auf dem Stack zur Rekursion "verloren" gehen.
                    if (simplelockWaitingInYManagedThreadId.IsWaitingForOneOfLockObjects(yLockedLockObjects))
                        return simplelockWaitingInYManagedThreadId;
                    // simplelockWaitingInYManagedThreadId ist der letzte, der bei yManagedThreadId drauf wartet,
                    // dass ein Lock anderswo freigegeben wird. Haben wir jetzt warum doch noch einen Lock in diesem Thread
                    // auf yManagedThreadId, müssen wir natürlich die Schleife wiederholen
                    // hier die Nachfrage nach dem Rest
                    SimpleLock mySimpleLockLocking =
                        simplelockWaitingInYManagedThreadId.GetLockingLockWhichDelaysWaitForMyLock(_id);
                    if (mySimpleLockLocking != null)
                        simplelockWaitingInYManagedThreadId =
                            GetWaitingLockInThread(mySimpleLockLocking.ManagedThreadID);
                    else
                        simplelockWaitingInYManagedThreadId = null; // damit raus hier...
                }
                return null;
            }

            private bool IsWaitingForOneOfLockObjects(object[] yLockedLockObjects)
            {
                if (State != SimpleLockState.WaitingForLock)
                    return false; // wenn nicht wartend, dann sicher nicht hier...

                // Bei Monitor.TryEnter auf ein zu lockendes lockObject repräsentierendes Objekt würde Deadlock entstehen.

                // Kann natürlich sein, dass der Lock, auf den yManagedThreadID gerade wartet, von irgendeinem anderen Thread
                // freigeschaltet wird, wenn mit dem Deadlock hier noch das Timeout erreicht ist.
                foreach (object o in yLockedLockObjects)
                    if (_lockObject == o)
                        // DEADLOCK erkannt!
                        return true;

                return false;
            }

            private SimpleLock GetWaitingLockInThread(int yManagedThreadID)
            {

                lock (_lockObjectSimpleLocks)
                {
                    Hashtable htLocks = _htSimpleLocksByManagedThreadID[yManagedThreadID] as Hashtable;
                    if (htLocks != null && htLocks.Count > 0)
                    {
                        // wir gehen mal davon aus, das pro Thread nicht zigtausend Locks auf einmal warten...
                        foreach (SimpleLock simplelock in htLocks.Values)
                        {
                            // Hashtable order is unspecified; with several waiting locks in one
                            // thread, any one of them may be returned.
                            if (simplelock.State == SimpleLockState.WaitingForLock
                                && simplelock._id != _id // Nicht auf sich selbst antworten
                                )
                                return simplelock;
                        }
                    }
                }
                return null;
            }

            private SimpleLock GetLockingLockWhichDelaysWaitForMyLock(long yExceptLockId)
            {
                if (State != SimpleLockState.WaitingForLock)
                    // Wenn dieser Lock nicht wartet, dann kann er natürlich auch das nicht tun, worauf andere warten...
                    return null;

                SimpleLock simplelock = null;

                // The bucket is keyed by the lock object's hash code, the same key RegisterLock
                // used. The loop checks ids and state but does not compare lock objects.
                int lockObjectHashCode = _lockObject.GetHashCode();
                lock (_lockObjectSimpleLocks)
                {
                    Hashtable htLocksByLockObject = _htSimpleLocksByLockObjectHashCode[lockObjectHashCode] as Hashtable;
                    if (htLocksByLockObject != null && htLocksByLockObject.Count > 0)
                    {
                        // Alle Locks zum lockObject holen und prüfen, ob jemand davon wartet...
                        foreach (SimpleLock simplelockLockByLockObject in htLocksByLockObject.Values)
                        {
                            // Returns the first other lock in state Locked, skipping this lock and
                            // yExceptLockId. These buckets are only filled while deadlock
                            // detection is on.
                            if (simplelockLockByLockObject._id != this._id
                                && simplelockLockByLockObject._id != yExceptLockId
                                && simplelockLockByLockObject.State == SimpleLockState.Locked)
                            {
                                // Es ist ein anderer als dieser hier...
                                simplelock = simplelockLockByLockObject;
                                break;
                            }
                        }
                    }
                }
                return simplelock;
            }

            private int[] GetThreadIDsWaitingForMyLockObjects(object[] yLockObjectToCheck)
            {
                List<int> listThreadIDs = new List<int>();
                foreach (object o in yLockObjectToCheck)
                {
                    var hashCode = o.GetHashCode();
                    lock (_lockObjectSimpleLocks)
                    {
                        Hashtable htLocksByLockObject = _htSimpleLocksByLockObjectHashCode[hashCode] as Hashtable;
                        if (htLocksByLockObject != null && htLocksByLockObject.Count > 0)
                        {
                            // Alle Locks zum lockObject holen und prüfen, ob jemand davon wartet...
                            foreach (SimpleLock simplelockLockByLockObject in htLocksByLockObject.Values)
                            {
                                if (simplelockLockByLockObject._id != this._id
                                    && simplelockLockByLockObject.State == SimpleLockState.WaitingForLock)
                                {
                                    listThreadIDs.Add(simplelockLockByLockObject.ManagedThreadID);
                                }
                            }
                        }
                    }
                }
                return listThreadIDs.ToArray();
            }

            private bool LockingThreadIsWaiting(out SimpleLock yWaitingLock)
            {
                // True means the holder's thread is blocked. With a registered waiting lock,
                // yWaitingLock names it. With only the WaitSleepJoin match, yWaitingLock is null,
                // and the caller reports that case as waiting for unknown reasons.
                yWaitingLock = GetWaitingLockInThread(_managedThreadID);
                if (yWaitingLock != null)
                    return true;
                if (_thread != null && _thread != null && _thread.ThreadState == ThreadState.WaitSleepJoin)
                    return true;

                return false;
            }

            public long ID
            {
                get { return _id; }
            }

            public int ManagedThreadID
            {
                get { return _managedThreadID; }
            }
            public SimpleLockState State
            {
                get { return _state; }
            }

            public object LockObject
            {
                get { return _lockObject; }
            }

            public string GetDebugString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("SimpleLock {0}, TID {1},State {2}, Thread {3}", _id, _managedThreadID, _state, _threadName);
                if (_thread != null && UseSimpleLockStackTrace)
                {
                    string stackTrace = "<unbekannt>";
                    try
                    {
                        // Another thread's stack trace is only taken while that thread is
                        // suspended. For the current thread, or when anything throws, the text
                        // stays "<unbekannt>".
                        if (_thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
                        {
                            _thread.Suspend();
                            try
                            {
                                stackTrace = (new System.Diagnostics.StackTrace(_thread, true)).ToString();
                            }
                            finally
                            {
                                _thread.Resume();
                            }
                        }
                    }
                    catch
                    {
                    }
                    sb.AppendFormat(", StackTrace:\r\n{1}", _thread.Name, stackTrace);
                }
                return sb.ToString();
            }
        }

        // Haltende Methoden
        private enum RWLockType { NoLock, ReadLock, WriteLock };

        /// <summary>
        /// Transportcontainer mit Informationen zu in der Engine derzeit gehaltenen RWLocks (gelockt und wartend).
        /// </summary>
        private class RWLockReferences
        {

            /// <summary>
            /// One instance per ReaderWriterLock, holding one entry per RWLock instance currently
            /// registered on it.
            /// </summary>
            private ReaderWriterLock _rwl = null;

            private HashtableEx<RWLock, RWLockReference> _htexRefsByRWLock = new HashtableEx<RWLock, RWLockReference>();

            public RWLockReferences(ReaderWriterLock yRWL)
            {
                _rwl = yRWL;
            }

            public int ReferenceCount
            {
                get
                {
                    lock (_htexRefsByRWLock.SyncRoot)
                        return _htexRefsByRWLock.Count;
                }
            }

            internal void RegisterRWLock(RWLock yInstance, RWLockType yLockType, string yStackTrace, string yThreadName)
            {
                lock (_htexRefsByRWLock.SyncRoot)
                    _htexRefsByRWLock[yInstance] = new RWLockReference(yInstance, yLockType, yStackTrace, yThreadName);
            }

            internal void UnRegisterRWLock(RWLock yInstance)
            {
                lock (_htexRefsByRWLock.SyncRoot)
                    _htexRefsByRWLock.Remove(yInstance);
            }

            public ReaderWriterLock Rwl
            {
                get { return _rwl; }
            }

            public RWLockReference[] References
            {
                get
                {
                    lock (_htexRefsByRWLock.SyncRoot)
                        return _htexRefsByRWLock.ValuesToArray();
                }
            }

        }

        /// <summary>
        /// Transportcontainer mit Informationen zu in der Engine derzeit gehaltenen RWLocks (gelockt und wartend).
        /// </summary>
        private class RWLockReference
        {
            private RWLockType _lockType;
            private string _stackTrace;
            private string _threadName;
            private RWLock _rwLock;
            public RWLockReference(RWLock yRWLock, RWLockType yLockType, string yStackTrace, string yThreadName)
            {
                _lockType = yLockType;
                _stackTrace = yStackTrace;
                _threadName = yThreadName;
                _rwLock = yRWLock;
            }

            public RWLockType LockType
            {
                get { return _lockType; }
            }

            public string StackTrace
            {
                get { return _stackTrace; }
            }

            public RWLock RWLock
            {
                get { return _rwLock; }
            }

            public string ThreadName
            {
                get { return _threadName; }
            }
        }

        /// <summary>
        /// RWLOck, das tatsächlich gehalten wird.
        /// </summary>
        private ReaderWriterLock _rwl;

        /// <summary>
        /// Cookie für das geheltene RWLOck, falls ein Write-LOck angefordert wurde, was also nicht vorhanden ist.
        /// </summary>
        private System.Nullable<LockCookie> _lc;

        /// <summary>
        /// Anzahl der harten Lesesperren, die gehalten werden.
        /// </summary>
        private int _readLockCount = 0;

        /// <summary>
        /// Timer zum regelmässigen Spülen der Locks in den Logfile.
        /// </summary>
        private static ThreadedTimerEx _texDebugLogRWLocks = null;
        private object _lockObject = new object();

        /// <summary>
        /// Konstruktor eines RWLocks. Der Konstruktor ist wegen dem Haltungshandling nur
        /// von den statischen Erzeuegerfunktionen aus zugänglich gemacht.
        /// </summary>
        /// <param name="yRWLock"></param>
        /// <param name="yAlsoWriteLock"></param>
        /// <param name="yOnlyTry"></param>
        /// <param name="yTimeOut"></param>
        private RWLock(ReaderWriterLock yRWLock, bool yAlsoWriteLock, bool yOnlyTry, TimeSpan yTimeOut, out bool yLockGekriegt)
        {
            RWLockType                          rwlt = RWLockType.NoLock;
            // LockTimeOut (20 minutes by default) applies to the untimed ReadLock/WriteLock;
            // yTimeOut is only used for the Try variants.
            TimeSpan                           ctsTimeOut = LockTimeOut;
            if (yOnlyTry)
                ctsTimeOut = yTimeOut;
            string                          sStackTrace = ""; // nur für Debug
            string sThreadName = EngineThread.CurrentThread.Name;


            yLockGekriegt = false;
            // Erzeuger des gewünschten Locks wird mit dem Referenzhandling erzeugt

            // RWLock anfordern und locken...
            try
            {
                // _lockObject is created per instance by its field initializer, which runs before
                // this body. This lock therefore only orders calls on this one instance.
                lock (_lockObject)
                {
                    // If this thread already holds the writer lock, nothing is acquired. The
                    // request counts as granted, but _rwl stays null and rwlt stays NoLock.
                    // Dispose then releases nothing and registration is skipped.
                    if (!yRWLock.IsWriterLockHeld)
                    {
                        // Der Read-LOck wird nicht gehalten, wenn er bereits im selben Thread angefordert
                        // wurde und bereits gehalten wurde.
                        if (!yRWLock.IsReaderLockHeld)
                        {
                            PushWaitingRWLock(this, RWLockType.ReadLock, sStackTrace, sThreadName);
                            try
                            {
                                // On timeout this throws ApplicationException. The finally below
                                // still removes the waiting entry, so a timed-out request never
                                // stays listed as waiting.
                                yRWLock.AcquireReaderLock(ctsTimeOut);
                            }
                            finally
                            {
                                PopWaitingRWLock(this);
                            }
                            rwlt = RWLockType.ReadLock;
                            _readLockCount++;
                        }
                        // Wenn nur ein Read-Lock angefordert wird, sind wir an der Stelle schon fertig,
                        // da ja AquireReaderLock() direkt vor dem Return das Lock erstellt...

                        if (!yAlsoWriteLock)
                            yLockGekriegt = true;

                        _rwl = yRWLock;

                        // The reader lock is taken first and then upgraded, so every write request
                        // passes through reader state. This also holds when the caller had no lock
                        // before.
                        if (yAlsoWriteLock)
                            try
                            {
                                PushWaitingRWLock(this, RWLockType.WriteLock, sStackTrace, sThreadName);
                                try
                                {
                                    // UpgradeToWriterLock can throw ApplicationException on
                                    // timeout, which lands in the catch below. The cookie is kept
                                    // so Dispose can downgrade with it.
                                    _lc = yRWLock.UpgradeToWriterLock(ctsTimeOut);
                                }
                                finally
                                {
                                    PopWaitingRWLock(this);
                                }
                                rwlt = RWLockType.WriteLock;
                                yLockGekriegt = true;
                            }
                            catch (ApplicationException)
                            {
                                // Only the reader locks this instance acquired itself are
                                // released; an outer reader held by the caller stays untouched.
                                // Clearing _rwl makes the later registration and Dispose do
                                // nothing with the ReaderWriterLock.
                                while (_readLockCount > 0)
                                {
                                    _rwl.ReleaseReaderLock();
                                    _readLockCount--;
                                }
                                _rwl = null;
                                rwlt = RWLockType.NoLock;
                                // Da Lock->Dispose() bei yLockGekriegt=false direkt aufgerufen wird und _rwl = null ergibt,
                                // kann Lock->Dispose() auch gleich und "einfach" alles wieder freigeben.
                                throw;
                            }
                    }
                    else
                        // Der Write-LOck wird schon gehalten, weil für diesen Thread der Lock bereits
                        // angefordert wurde und zuordenbar ist.
                        yLockGekriegt = true;
                }
            }
            catch (ApplicationException)
            {
                // Try variants swallow the timeout, so the caller sees yLockGekriegt false.
                // Untimed requests first log who holds the lock and then rethrow. After a
                // swallowed failure _rwl is null, so the registration that follows adds nothing.
                if (!yOnlyTry)
                {
                    DebugLogW.WriteLine(RWLock._logChannel, RWLock.DescribeHoldLocks(yRWLock));
                    throw;
                }
            }

            // Am Ende hier wird dann EXERENTIEL... die RWLock-Instanz in die Haltungs-Hashtabelle gesetzt, unabhängig davon, ob der Lock geklappt hat oder nicht!
            // Alle auftretenden ApplicationExceptions sind daher durch die Nutzerfunktionen "abzufangen", da sie an der Stelle auch auftreten können.
            // Ziel: Locking darf nie fehlschlagen - sonst Threadingdisaster!
            RegisterRWLock(this, rwlt, sStackTrace, sThreadName);
        }

        /// <summary>
        /// Finalizer zum Aufruf des Dispose im Falle der GarbageCOllection für den Fall, dass
        /// der Caller nicht Dispose() aufgerufen hat.
        /// </summary>
        ~RWLock()
        {
            Dispose(false);
        }

        /// <summary>
        /// Prüft ob für diese RWLock-Instanz ein Write-LOck gelegt wurde.
        /// </summary>
        public bool HasWriteLock
        {
            get
            {
                lock (_lockObject)
                    return _lc != null;
            }
        }

        /// <summary>
        /// Gibt die Locks im ReaderWriterLock wieder frei.
        /// </summary>
        /// <param name="yInDispose"></param>
        private void Dispose(bool yInDispose)
        {
            // The whole release runs under this instance's own _lockObject, so it cannot
            // interleave with the constructor or HasWriteLock of the same instance. Other
            // instances that wrap the same ReaderWriterLock are not blocked by it.
            lock (_lockObject)
                if (yInDispose)
                {
                    if (_rwl != null)
                    {
                        // The downgrade has to come before the reader releases.
                        // DowngradeFromWriterLock restores the reader count that existed before
                        // the upgrade, and only then are this instance's own reader locks
                        // released. A write request made on top of an outer reader therefore
                        // leaves that outer reader held.
                        if (_lc != null)
                        {
                            LockCookie lc = (LockCookie)_lc;
                            _rwl.DowngradeFromWriterLock(ref lc);
                            _lc = null;
                        }
                        while (_readLockCount > 0)
                        {
                            _rwl.ReleaseReaderLock();
                            _readLockCount--;
                        }
                    }
                    UnRegisterRWLock(this);
                    _rwl = null;
                }
            // Finalizer path: locks in a ReaderWriterLock belong to the thread that took them, so
            // the finalizer thread only removes the bookkeeping entries and never touches _rwl.
            // Dispose() does not suppress finalization, so this path still runs later for disposed
            // instances too.
            if (!yInDispose)
                UnRegisterRWLock(this);
        }

        /// <summary>
        /// Gibt die Locks im ReaderWriterLock wieder frei.
        /// </summary>
        ///<remarks>
        /// Dispose(); um Exception "Object synchronization method was called from an unsynchronized block of code"
        /// zu vermeiden, muss der ReaderLock erst nach gebrauch freigegeben werden.
        ///</remarks>
        public void Dispose()
        {
            Dispose(true);
        }

        #region SimpleLock
        private static long _nextSimpleLockID = 0;
        private static Hashtable _htSimpleLocksByID              = new Hashtable();
        private static Hashtable _htSimpleLocksByManagedThreadID = new Hashtable();
        private static Hashtable _htSimpleLocksByLockObjectHashCode = new Hashtable();
        private static object _lockObjectSimpleLocks = new object();

        // _htSimpleLocksByLockObjectHashCode =>
        //              _htSimpleLockByThreadID =>
        //                  _htSimpleLockByID = List of SimpleLock Instances


        public static SimpleLock Lock(object yLockObject)
        {
            long id;
            lock(_lockObjectSimpleLocks)
            {
                id = _nextSimpleLockID;
                // IDs wrap back to 0 after Int64.MaxValue is handed out, so ids are unique only
                // until the wrap.
                if (id < Int64.MaxValue)
                    Interlocked.Increment(ref _nextSimpleLockID);
                else
                    // Erneut mit 0 beginnen, damit nie überläuft...
                    _nextSimpleLockID = 0;
            }
            return new SimpleLock(id, yLockObject);
        }

        private static void RegisterLock(SimpleLock yLock)
        {
            if (UseSimpleLockRegistering)
            {
                lock (_lockObjectSimpleLocks)
                {
                    // _htSimpleLocksByID is filled whenever registering is on. The two index
                    // tables are filled only when detection is on too, and UnregisterLock follows
                    // the same flags.
                    _htSimpleLocksByID[yLock.ID] = yLock;
                    if (UseSimpleLockDeadLockDetection)
                    {
                        // _htSimpleLocksByLockObjectHashCode

                        int lockObjectHashCode = yLock.LockObject.GetHashCode(); 
                        Hashtable _htSimpleLocksByThreadID = _htSimpleLocksByLockObjectHashCode[lockObjectHashCode] as Hashtable;
                        if (_htSimpleLocksByThreadID == null)
                        {
                            _htSimpleLocksByThreadID = new Hashtable();
                            _htSimpleLocksByLockObjectHashCode[lockObjectHashCode] = _htSimpleLocksByThreadID;
                        }
                        _htSimpleLocksByThreadID[yLock.ID] = yLock;

                        // _htSimpleLocksByManagedThreadID
                        Hashtable _htSimpleLocksByID = _htSimpleLocksByManagedThreadID[yLock.ManagedThreadID] as Hashtable;
                        if (_htSimpleLocksByID == null)
                        {
                            _htSimpleLocksByID = new Hashtable();
                            _htSimpleLocksByManagedThreadID[yLock.ManagedThreadID] = _htSimpleLocksByID;
                        }
                        _htSimpleLocksByID[yLock.ID] = yLock;
                    }
                }
            }
        }

        public static void UnregisterAllLocks()
        {
            ArrayList al = new ArrayList();
            lock(_lockObjectSimpleLocks)
                al.AddRange(_htSimpleLocksByID.Values);
            foreach (var o in al)
            {
                SimpleLock sl = (SimpleLock)o;
                // Monitors held by other threads can only be released by those threads.
                if (sl.ManagedThreadID == Thread.CurrentThread.ManagedThreadId)
                    sl.Dispose();
                else
                    UnregisterLock(sl);
            }
        }

        private static void UnregisterLock(SimpleLock yLock)
        {
            if (yLock == null)
                return;
            if (UseSimpleLockRegistering)
            {
                lock(_lockObjectSimpleLocks)
                {
                    _htSimpleLocksByID.Remove(yLock.ID);

                    if (UseSimpleLockDeadLockDetection)
                    {
                        int lockObjectHashCode = yLock.LockObject.GetHashCode();
                        Hashtable htLocksByThreadID = _htSimpleLocksByLockObjectHashCode[lockObjectHashCode] as Hashtable; 
                        if (htLocksByThreadID != null)
                        {
                            htLocksByThreadID.Remove(yLock.ID);
                            // Empty buckets are removed so that neither table keeps an entry for
                            // every object or thread that ever locked.
                            if (htLocksByThreadID.Count <= 0)
                                _htSimpleLocksByLockObjectHashCode.Remove(yLock.LockObject.GetHashCode());
                        }

                        Hashtable htLocks = _htSimpleLocksByManagedThreadID[yLock.ManagedThreadID] as Hashtable;
                        if (htLocks != null)
                        {
                            htLocks.Remove(yLock.ID);
                            if (htLocks.Count <= 0)
                                _htSimpleLocksByManagedThreadID.Remove(yLock.ManagedThreadID);
                        }
                    }
                }
            }
        }
        #endregion


        static RWLock()
        {
            if (_texDebugLogRWLocks == null)
            {
                _texDebugLogRWLocks = new ThreadedTimerEx(
                    "DebugLogRWLocks",
                    30000
                );
                // The timer fires every 30000 ms at lowest priority until the shutdown callback
                // stops and disposes it.
                _texDebugLogRWLocks.AutoReset = true;
                _texDebugLogRWLocks.ThreadPriority = ThreadPriority.Lowest;
                _texDebugLogRWLocks.ThreadApartmentState = ApartmentState.STA;
                _texDebugLogRWLocks.TimerElapsed += new ThreadedTimerElapsedEventHandler(_texDebugLogRWLocks_TimerElapsed);
                _texDebugLogRWLocks.Start();
            }
            CALNETECRunMode.RegisterShutdownCallback(() =>
                {
                    if (_texDebugLogRWLocks != null)
                    {
                        _texDebugLogRWLocks.Stop();
                        _texDebugLogRWLocks.Dispose();
                        _texDebugLogRWLocks = null;
                    }
                }
            );
        }

        /// <summary>
        /// All static field initializers run before the static constructor body, so this channel
        /// exists before the timer can fire, even though it is declared below.
        /// </summary>
        private static DebugLog.LogChannel _logChannelDeadLock = DebugLog.LogChannel.GetLogChannel("LockDeadLock");

        private static void _texDebugLogRWLocks_TimerElapsed(object ySender, ThreadedTimerElapsedEventArgs yArgs)
        {
            // With no waiters, this still logs the header line with a count of 0.
            DebugLogI.WriteLine(RWLock._logChannel, RWLock.DescribeWaitingLocks());
        }
    }


}
