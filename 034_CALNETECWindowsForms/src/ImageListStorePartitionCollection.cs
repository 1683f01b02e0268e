/*
 * Keeps a list of image list partitions and, beside it, two hash tables keyed by the upper-cased
 * partition name: one maps to the partition, the other to the name in its original casing. The
 * CollectionBase completion hooks update both tables after every insert, replace, remove and
 * clear. This keeps name lookups in step with the list whether items arrive through Add or through
 * the base IList members. Name lookups are therefore case-insensitive.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms {
    public class ImageListStorePartitionCollection : CollectionBase {
        ImageListStore _parent;

        Hashtable _htPartitionsByName = new Hashtable ();
        Hashtable _htRealPartitionNames = new Hashtable ();

        public ImageListStorePartitionCollection (ImageListStore yParent) {
            _parent = yParent;
        }


        public void Add (ImageListStorePartition yPartition) {
            // A duplicate name only triggers a message box; the partition is still added, and
            // HandleAdd then points both tables at the newer one.
            if (ContainsName (yPartition.Name)) {
                MessageBox.Show (string.Format ("Die Partition \"{0}\" existiert bereits!!!", yPartition.Name));
            }

            List.Add (yPartition);
        }


        public string[] PartitionNames {
            get {
                ArrayList tAl = new ArrayList (_htRealPartitionNames.Values);
                // Returns the names in their original casing, sorted with the default comparer
                // rather than in insertion order.
                tAl.Sort ();
                return tAl.ToArray (typeof (string)) as string[];
            }
        }


        public ImageListStorePartition this [string yName] {
            get {
                // Upper-casing the key makes "icons" and "ICONS" find the same partition; an
                // unknown name yields null, and a null name throws.
                return _htPartitionsByName [yName.ToUpper ()] as ImageListStorePartition;
            }
        }


        public bool ContainsName (string yName) {
            return this [yName] != null;
        }

        private void HandleAdd (object yPartition) {
            ImageListStorePartition tPartition = yPartition as ImageListStorePartition;
            string tUCName = tPartition.Name.ToUpper ();
            _htPartitionsByName [tUCName] = tPartition;
            _htRealPartitionNames [tUCName] = tPartition.Name;
        }


        private void HandelRemove (object yPartition) {
            string tUCName = (yPartition as ImageListStorePartition).Name.ToUpper ();
            if (_htPartitionsByName.ContainsKey (tUCName)) {
                _htPartitionsByName.Remove (tUCName);
            }
            if (_htRealPartitionNames.ContainsKey (tUCName)) {
                _htRealPartitionNames.Remove (tUCName);
            }
        }


        protected override void OnClearComplete () {
            base.OnClearComplete ();

            _htPartitionsByName.Clear ();
            _htRealPartitionNames.Clear ();
        }

        protected override void OnInsertComplete (int index, object value) {
            base.OnInsertComplete (index, value);

            HandleAdd (value);
        }

        protected override void OnRemoveComplete (int index, object value) {
            base.OnRemoveComplete (index, value);

            HandelRemove (value);
        }

        protected override void OnSetComplete (int index, object oldValue, object newValue) {
            base.OnSetComplete (index, oldValue, newValue);

            HandelRemove (oldValue);
            HandleAdd (newValue);
        }
    }
}
