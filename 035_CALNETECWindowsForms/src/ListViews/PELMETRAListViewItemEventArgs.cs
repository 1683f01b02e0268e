using System;

namespace CALNETEC.Windows.Forms.ListViews
{
    /// <summary>
    /// Eventargument speziell für die Event für PELMETRAListView
    /// </summary>
    [Serializable]
    public class PELMETRAListViewItemEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ListViewItemEventArgs class.
        /// </summary>
        /// <param name="yItem">The item related to this event.</param>
        public PELMETRAListViewItemEventArgs(PELMETRAListViewItemBase yItem)
        {
            _item = yItem;
        }

        private PELMETRAListViewItemBase _item;


        /// <summary>
        /// Das vom Event betroffene Element
        /// </summary>
        public PELMETRAListViewItemBase Item
        {
            get
            {
                return _item;
            }
        }

        /// <summary>
        /// A failed cast gives default(T), which is null for reference types, instead of an
        /// exception. Going through object lets any T compile.
        /// </summary>
        public T GetItem<T>()
        {
            object Temp = this.Item;
            try
            {
                return (T)Temp;
            }
            catch
            {
            }
            return default(T);
        }
    }
}
