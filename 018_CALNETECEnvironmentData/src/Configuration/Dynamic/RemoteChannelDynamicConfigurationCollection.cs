/*
 * Keeps a variable-length list of remote channel settings inside the dynamic configuration. The
 * collection itself stores only "ChannelCount", and each element reads and writes its own entries
 * through a RemoteChannelDynamicConfiguration built from this collection and an index. The indexer
 * and the enumerator both read Count afresh each time. AddNew writes defaults at the next free
 * index and then raises the count. RemoveAt and RemoveSettings rely on the indexer to reach every
 * element before the count changes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    [Serializable]
    public class RemoteChannelDynamicConfigurationCollection : DynamicConfigurationBase, IEnumerable
    {
        public RemoteChannelDynamicConfigurationCollection(DynamicConfigurationBase yParentKonfiguration, string yCollectionName)
            : base(yParentKonfiguration, yCollectionName)
        {
        }

        public RemoteChannelDynamicConfiguration this[int yIndex]
        {
            get
            {
                RemoteChannelDynamicConfiguration ret = null;
                // An index outside 0..Count-1 yields null rather than throwing; with Count 3,
                // index 3 returns null.
                if (yIndex >= 0 && yIndex < Count)
                {
                    // A new view object is created on every access, so two reads of the same index
                    // give different instances over the same stored entries.
                    ret = new RemoteChannelDynamicConfiguration(this, yIndex);
                }
                return ret; 
            }
        }

        public int Count
        {
            get
            {
                // A missing "ChannelCount" reads as 0, so a fresh or cleared configuration is an
                // empty collection.
                return (int)this["ChannelCount", 0];
            }
        }

        /// <summary>
        /// Starts before the first element at -1 and reads Count live on each step, so count
        /// changes made while enumerating take effect at once.
        /// </summary>
        public class RemoteChannelDynamicConfigurationCollectionEnumerator : IEnumerator
        {
            private RemoteChannelDynamicConfigurationCollection _collection;
            private int _index = -1;
            internal RemoteChannelDynamicConfigurationCollectionEnumerator(RemoteChannelDynamicConfigurationCollection ycollection)
            {
                _collection = ycollection;
            }


            #region IEnumerator Member

            public void Reset()
            {
                _index = -1;
            }

            public object Current
            {
                get
                {
                    if (_index >= 0 && _index < _collection.Count)
                    {
                        return _collection[_index];
                    }
                    return null;
                }
            }

            public bool MoveNext()
            {
                _index++;
                // With Count 2, successive calls return true, true, false.
                if (_index >= _collection.Count)
                {
                    return false;
                }
                return true;
            }

            #endregion
        }

        private void SetCount(int yCount)
        {
            this["ChannelCount"] = yCount;
        }

        public void Clear()
        {
            // Leaves "ChannelCount" absent, so Count reads 0 afterwards.
            RemoveSettings();
        }


        public RemoteChannelDynamicConfiguration AddNew()
        {
            // The new element takes index Count, and the count is raised only after its defaults
            // are written.
            int NewIndex = this.Count;
            RemoteChannelDynamicConfiguration cfg = new RemoteChannelDynamicConfiguration(this, NewIndex);

            cfg.ChannelName = "";
            cfg.ChannelProtokoll = "tcp";
            cfg.PortNumber = 0;
            cfg.PortName = "";
            cfg.BindTo = "";
            cfg.SocketCachePolicy = SocketCachePolicy.Default;
            cfg.SocketCacheTimeOutSeconds = -1;

            SetCount(NewIndex + 1);
            return cfg;
        }

        public override void InitDefaultSettings()
        {
            // Unlike RemoveSettings, this keeps the "ChannelCount" key and writes it as 0.
            foreach (RemoteChannelDynamicConfiguration ch in this)
            {
                ch.RemoveSettings();
            }
            SetCount(0);
        }

        public void RemoveAt(int yIndex)
        {
            //Nachfolgende Elemente auf die Eintragspos. ihrer Vorgänger schieben
            for (int counter1 = yIndex + 1; counter1 < this.Count; counter1++)
            {
                // Later elements move down one slot by copying. With Count 4 and RemoveAt(1), slot
                // 2 is copied to 1 and slot 3 to 2, then slot 3 is cleared and the count becomes
                // 3.
                this[counter1].CopyToConfig(this[counter1 - 1]);
            }
            //die Eintragspos des letzten Elementes aufräumen
            this[this.Count - 1].RemoveSettings();

            //anzahl channels verringern 
            SetCount(this.Count-1);
        }

        public override void RemoveSettings()
        {
            //Channelliste löschen: hier nichtmehr benötigen Channel-Eintragspositionen löschen
            for (int counter = 0; counter < this.Count; counter++)
            {
                // The elements must be cleared before "ChannelCount" is removed, because Count
                // then reads 0 and the indexer can no longer reach them.
                this[counter].RemoveSettings();
            }
            //und den Stammeintrag
            RemoveSetting("ChannelCount");
        }


        public override void  InitializeChildMembers()
        {
        }

		#region IEnumerable Member

        public IEnumerator GetEnumerator()
        {
            return new RemoteChannelDynamicConfigurationCollectionEnumerator(this);
        }

        #endregion
    }
}
