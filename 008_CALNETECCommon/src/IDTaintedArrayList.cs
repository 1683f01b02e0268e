/*
 * Keeps an ordered list of IIDTaintedObject items and passes adds, inserts, range operations and
 * ID-indexed access to IDTaintedCollectionBase and its List hooks, which keep the ID and index
 * caches current. Change tracking is switched off here, so added and removed IDs are not recorded.
 */
using System;
using System.Collections;

namespace CALNETEC.Common
{    
    [Serializable()]
    public class IDTaintedArrayList : IDTaintedCollectionBase, ICloneable
    {
        public IDTaintedArrayList() : base()
        {
        }

        /// <summary>
        /// Only IIDTaintedObject items are taken. A later item with an ID already seen replaces the
        /// earlier one and ends up last, so [A1, B, A2] yields [B, A2].
        /// </summary>
        public IDTaintedArrayList(ICollection yCollection):this()
        {
            foreach (object o in yCollection)
            {
                if (o is IIDTaintedObject)
                {
                    Add((IIDTaintedObject)o);
                }
            }
        }

        public IDTaintedArrayList(IIDTaintedCollectionParent yParent)
            : base(yParent)
        {
        }

        /// <summary>
        /// With false, HandleAddOrInsert and HandleRemove keep no new or removed ID lists, so
        /// Changed depends only on the items' own status.
        /// </summary>
        protected override bool MonitorChanges { get { return false; } }

        #region i-list

        public object this[Guid yID]
        {
            get { return InternLookupByID(yID); }
            set { InternSetByID(yID, value); }
        }

        public object this[int yIndex]
        {
            get { return List[yIndex]; }
            // Setting goes through OnSetComplete, so the caches follow, and an item whose ID sits
            // elsewhere in the list removes that other copy.
            set { List[yIndex] = value; }
        }

        #endregion
        
        #region Add
        public int Add(IIDTaintedObject yObject)
        {
            // Null gives -1 because CollectionBase rejects null values.
            if (yObject != null)
                return List.Add(yObject);
            return -1;
        }

        public void AddRange(params IIDTaintedObject[] yObjects)
        {
            this.InternAddRange(yObjects);
        }

        /// <summary>
        /// Unlike the params overload, items whose ID is already present are skipped rather than
        /// moved.
        /// </summary>
        public void AddRange(IEnumerable yCollection)
        {
            this.InternAddRange(yCollection);
        }
        #endregion

        /// <summary>
        /// The copy holds the same item references and has no parent.
        /// </summary>
        public override object Clone()
        {
            return new IDTaintedArrayList(this);
        }
        
        public IDTaintedArrayList GetRange(int yStartIndex, int yAnzahl)
        {
            return this.InternGetRange(yStartIndex, yAnzahl);
        }

        #region Insert
        public void Insert(int yIndex, IIDTaintedObject yObject)
        {
            this.InternInsert(yIndex, yObject);
        }
        
        public void InsertRange(int yStartIndex, params IIDTaintedObject[] yObjects)
        {
            this.InternInsertRange(yStartIndex, yObjects);
        }
        #endregion

        #region SetRange
        public void SetRange(int yZielStartIndex, params IIDTaintedObject[] yObjects)
        {
            this.InternSetRange(yZielStartIndex, yObjects);
        }
        #endregion
    }
}
