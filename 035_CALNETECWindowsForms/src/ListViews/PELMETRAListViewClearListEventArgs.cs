/*
 * Event data for clearing a list, combining the inherited Handled flag with a CheckAutoSizeItems
 * switch that defaults to false.
 */
#nullable enable
using System;
using System.ComponentModel;


namespace CALNETEC.Windows.Forms.ListViews {

    [Serializable]
    public class PELMETRAListViewClearListEventArgs : HandledEventArgs {

        public PELMETRAListViewClearListEventArgs() {
        }

        bool _checkAutoSizeItems;
        public bool CheckAutoSizeItems {
            get { return _checkAutoSizeItems; }
            set { _checkAutoSizeItems = value; }
        }
    }
}
