/*
 * Collects any extra objects for a drag/drop operation into named slots, so a receiver can pick
 * them out by name and by type. AddItems creates a slot on first use through EnsureDataSlot and
 * appends to it. The indexer reads a slot, giving null for an unknown name, and can also write or
 * replace one. Each DataSlot holds an untyped ArrayList and offers filtered, typed views of it.
 * DATAFORMATNAME is the format name under which the event-args class looks this object up in a
 * native data object.
 */
using System;
using System.Collections;
using CALNETEC.Common;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms.DragDrop
{
    /// <summary>
    /// lässt sich im Rahmen des drag/drop-Eventhandlings mit beliebigen Zusatzdaten versehen
    /// </summary>
    [Serializable]
    public class PELMETRADragDropDataObject
    {
        public const string DATAFORMATNAME = "PELMETRADragDropDataObject";

        /// <summary>
        /// Slot-Daten zugeordnet nach Namen
        /// </summary>
        private HashtableEx<string, DataSlot> _htNamedDataSlots = new HashtableEx<string, DataSlot>();

        //-------

        public PELMETRADragDropDataObject()
        {
        }

        /// <summary>
        /// Objekte anhängen unter einem Kurznamen
        /// </summary>
        /// <param name="yTypeName"></param>
        /// <param name="yItems"></param>
        public void AddItems(string yTypeName, params object[] yItems)
        {
            // An existing slot is reused, so repeated calls with the same name add up:
            // AddItems("a", x) followed by AddItems("a", y, z) leaves three items in slot "a".
            DataSlot dsItems = EnsureDataSlot(yTypeName);
            dsItems.Items.AddRange(yItems);
        }

        /// <summary>
        /// Einen Daten-Slot ansprechen
        /// </summary>
        /// <param name="yTypeName"></param>
        /// <returns></returns>
        public DataSlot this[string yTypeName]
        {
            get
            {
                // EnsureDataSlot treats a null result from this lookup as a missing slot.
                return _htNamedDataSlots[yTypeName, null];
            }
            set
            {
                _htNamedDataSlots[yTypeName] = value;
            }
        }


        public string[] GetContainedTypeNames() { return _htNamedDataSlots.KeysToArray(); }
        public bool Contains(string yTypeName) { return _htNamedDataSlots.ContainsKey(yTypeName); }

        /// <summary>
        /// Returns -1 rather than 0 for an unknown name, so callers can tell a missing slot from an
        /// empty one.
        /// </summary>
        public int CountItems(string yTypeName)
        {
            if (Contains(yTypeName))
                return this[yTypeName].Items.Count;
            else return -1;
        }
        private DataSlot EnsureDataSlot(string yTypeName)
        {
            DataSlot retVal = this[yTypeName];
            if (retVal == null)
            {
                retVal = new DataSlot();
                this[yTypeName] = retVal;
            }
            return retVal;
        }

        //---
        [Serializable]
        public class DataSlot
        {
            private ArrayList _items = new ArrayList();

            public DataSlot()
            {
            }
            public DataSlot(IEnumerable yEnumerable)
            {
                foreach (object yObj in yEnumerable)
                    _items.Add(yObj);
            }

            /// <summary>
            /// Liste der Objekte, die sich dem Slot zugeordnet haben
            /// </summary>
            public ArrayList Items
            {
                get
                {
                    return _items;
                }
            }
            /// <summary>
            /// gefilterter Teilbestand und typisiert
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <returns></returns>
            public T[] GetItemsAs<T>()
            {
                // The is check skips items of other types, so the array can be shorter than Items
                // and is empty when nothing matches.
                List<T> xVal = new List<T>();

                foreach (object xInstanciV in _items)
                {
                    if (xInstanciV is T)
                        xVal.Add((T)xInstanciV);
                }
                return xVal.ToArray();
            }
            /// <summary>
            /// gibt ein Stück des angegebenen Typen zurück
            /// </summary>
            /// <typeparam name="T"></typeparam>
            /// <returns></returns>
            public T GetFirstItemAs<T>()
            {
                // Stays default(T), such as null for reference types, when no item matches.
                T retVal = default(T);

                foreach (object xInstanciV in _items)
                {
                    if (xInstanciV is T)
                    {
                        retVal = (T)xInstanciV; break;
                    }
                }
                return retVal;
            }
        }
    }

}
