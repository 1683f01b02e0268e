/*
 * Pools web client objects per distinguisher key so they can be reused across calls.
 * PopNextFreeWebClient takes a free, non-busy client for the key, or else asks the
 * IWebClientPoolParent to create one. It then lets the parent configure the client, moves it to
 * the busy list and wraps it in a PoolTicket. Disposing the ticket, or its finalizer, calls back
 * into the pool, which moves the client from the busy list to the free list. The free lists, busy
 * lists and the ticket set are shared state guarded by SyncRoot. Disposing the pool disposes every
 * client in both lists and every outstanding ticket.
 */
using System;
using System.Collections.Generic;

namespace CALNETEC.Common.WCF
{
    public class PELMETRAWebClientExPool : IDisposable
    {
        private IWebClientPoolParent _parent;
        /// <summary>
        /// Each key's list is created on first use. The code treats a null lookup result as "no
        /// list yet".
        /// </summary>
        private HashtableEx<PELMETRAWebClientEx.PELMETRAWebClientDistinguisher, List<PELMETRAWebClientEx>> _htexFreeWebClientListenByDisti = new HashtableEx<PELMETRAWebClientEx.PELMETRAWebClientDistinguisher, List<PELMETRAWebClientEx>>();
        private HashtableEx<PELMETRAWebClientEx.PELMETRAWebClientDistinguisher, List<PELMETRAWebClientEx>> _htexUsedWebClientListenByDisti = new HashtableEx<PELMETRAWebClientEx.PELMETRAWebClientDistinguisher, List<PELMETRAWebClientEx>>();
        /// <summary>
        /// Holds outstanding tickets as keys only, with null values, so that Dispose can reach
        /// tickets that were never returned.
        /// </summary>
        private HashtableEx<PoolTicket, object> _htexCreatedTickets = new HashtableEx<PoolTicket, object>();
        private object _syncRoot = new object();

        public PELMETRAWebClientExPool(IWebClientPoolParent yParent)
        {
            this._parent = yParent;
        }

        ~PELMETRAWebClientExPool()
        {
            this.Dispose(false);
        }

        protected virtual void Dispose(bool yInDispose)
        {
            if(_htexFreeWebClientListenByDisti != null)
            {
                foreach(List<PELMETRAWebClientEx> l in _htexFreeWebClientListenByDisti.ValuesToArray())
                {
                    foreach(PELMETRAWebClientEx wc in l)
                    {
                        wc.Dispose();
                    }
                }

                _htexFreeWebClientListenByDisti.Clear();
            }
            _htexFreeWebClientListenByDisti = null;

            if(_htexUsedWebClientListenByDisti != null)
            {
                foreach(List<PELMETRAWebClientEx> l in _htexUsedWebClientListenByDisti.ValuesToArray())
                {
                    foreach(PELMETRAWebClientEx wc in l)
                    {
                        wc.Dispose();
                    }
                }

                _htexUsedWebClientListenByDisti.Clear();
            }
            _htexUsedWebClientListenByDisti = null;

            // Tickets are handled last and from a key snapshot. Each t.Dispose calls
            // RestoreWebClientToPool, which removes the ticket from _htexCreatedTickets while the
            // loop runs. Because both list maps are already null at that point, that call does
            // nothing else.
            if(_htexCreatedTickets != null)
            {
                foreach(PoolTicket t in _htexCreatedTickets.KeysToArray())
                {
                    t.Dispose();
                }

                _htexCreatedTickets.Clear();
            }
            _htexCreatedTickets = null;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The counts and the pop and restore paths lock on this object. A replacement only affects
        /// locks taken after it is set.
        /// </summary>
        public object SyncRoot
        {
            set { _syncRoot = value; }
            get { return _syncRoot; }
        }

        /// <summary>
        /// CountFree and CountBusy lock the same object again; this works because Monitor locks are
        /// re-entrant on the same thread.
        /// </summary>
        public int Count
        {
            get
            {
                lock(this.SyncRoot)
                {
                    return this.CountFree + this.CountBusy;
                }
            }
        }

        public int CountFree
        {
            get
            {
                lock(this.SyncRoot)
                {
                    int c = 0;
                    foreach(List<PELMETRAWebClientEx> l in _htexFreeWebClientListenByDisti.Values)
                    {
                        c += l.Count;
                    }

                    return c;
                }
            }
        }

        public int CountBusy
        {
            get
            {
                lock(this.SyncRoot)
                {
                    int c = 0;
                    foreach(List<PELMETRAWebClientEx> l in _htexUsedWebClientListenByDisti.Values)
                    {
                        c += l.Count;
                    }

                    return c;
                }
            }
        }

        /// <summary>
        /// Returns null once the pool has been disposed. Throws SystemException when the parent
        /// creates no client.
        /// </summary>
        public PoolTicket PopNextFreeWebClient(PELMETRAWebClientEx.PELMETRAWebClientDistinguisher yDisti)
        {
            lock(this.SyncRoot)
            {
                if(_htexUsedWebClientListenByDisti == null || _htexFreeWebClientListenByDisti == null) return null;

                PELMETRAWebClientEx wc = null;
                List<PELMETRAWebClientEx> l = _htexFreeWebClientListenByDisti[yDisti];
                if(l == null)
                {
                    l = new List<PELMETRAWebClientEx>();
                    _htexFreeWebClientListenByDisti[yDisti] = l;
                }

                // Clients flagged Busy stay in the free list and are skipped. Removing an item
                // inside the foreach only works because the loop breaks right away; another
                // iteration would throw InvalidOperationException.
                foreach(PELMETRAWebClientEx e in l)
                {
                    if(!e.Busy)
                    {
                        wc = e;
                        l.Remove(wc);
                        break;
                    }
                }

                if(wc == null)
                {
                    // The parent's CreateWebClient runs while the pool's lock is held.
                    wc = _parent.CreateWebClient(yDisti);
                }

                if(wc == null)
                {
                    throw new SystemException("Die Methode CreateWebClient des Pool-Parents hat keinen WebClient erzeugt!!!");
                }

                // Configuration runs on every hand-out, whether the client was reused or newly
                // created.
                _parent.ConfigureWebClientInstance(wc);

                if(wc != null)
                {
                    List<PELMETRAWebClientEx> l2 = _htexUsedWebClientListenByDisti[yDisti];
                    if(l2 == null)
                    {
                        l2 = new List<PELMETRAWebClientEx>();
                        _htexUsedWebClientListenByDisti[yDisti] = l2;
                    }

                    l2.Add(wc);
                }

                PoolTicket t = null;
                if(wc != null)
                {
                    t = new PoolTicket(this, wc);
                }
                // Registering the ticket lets pool disposal return it later.
                _htexCreatedTickets[t] = null;

                return t;
            }
        }

        private void RestoreWebClientToPool(PoolTicket yTicket)
        {
            lock(this.SyncRoot)
            {
                if(yTicket != null)
                {
                    _htexCreatedTickets.Remove(yTicket);

                    if(yTicket.WebClient != null)
                    {
                        if(_htexFreeWebClientListenByDisti != null)
                        {
                            // The client's own Distinguisher selects the lists here, so it must
                            // equal the key it was popped under for the client to move back.
                            // PopNextFreeWebClient has already created the free list for that key.
                            // The Contains check keeps each client in the free list at most once.
                            List<PELMETRAWebClientEx> l = _htexFreeWebClientListenByDisti[yTicket.WebClient.Distinguisher];
                            if(l != null)
                            {
                                if(!l.Contains(yTicket.WebClient))
                                {
                                    l.Add(yTicket.WebClient);
                                }
                            }
                        }

                        if(_htexUsedWebClientListenByDisti != null)
                        {
                            List<PELMETRAWebClientEx> l = _htexUsedWebClientListenByDisti[yTicket.WebClient.Distinguisher];
                            if(l != null)
                            {
                                if(l.Contains(yTicket.WebClient))
                                {
                                    l.Remove(yTicket.WebClient);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle for one borrowed client. Disposing it returns the client to the pool that issued
        /// it.
        /// </summary>
        public class PoolTicket : IDisposable
        {
            private PELMETRAWebClientExPool _parent;
            private PELMETRAWebClientEx _webClient;

            public PoolTicket(PELMETRAWebClientExPool yParent, PELMETRAWebClientEx yWebClient)
            {
                this._parent = yParent;
                this._webClient = yWebClient;
            }

            ~PoolTicket()
            {
                this.Dispose(false);
            }

            /// <summary>
            /// Clearing _parent makes a second Dispose, or the finalizer running after Dispose, do
            /// nothing.
            /// </summary>
            protected virtual void Dispose(bool yInDispose)
            {
                if(_parent != null)
                {
                    _parent.RestoreWebClientToPool(this);
                }
                _parent = null;
                _webClient = null;
            }

            public void Dispose()
            {
                this.Dispose(true);
            }

            /// <summary>
            /// Becomes null after Dispose, so the client must not be used after the ticket is
            /// disposed.
            /// </summary>
            public PELMETRAWebClientEx WebClient
            {
                get { return _webClient; }
            }
        }
    }
}
