namespace CALNETEC.Windows.Forms.ListControls
{
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.ListViews;
    using System;

    /// <summary>
    /// Repräsentiert die Row-Objects mit den Sub-Items (die einzelnen Spalten) der PELMETRASelectionListControl
    /// </summary>
    [Serializable]
    public class PELMETRASelectionListViewItem : PELMETRAListViewItem
    {
        // Liste der Column-Header:
        public const string CH_ICON = "ICON";
        /// <summary>
        /// These keys must match the header keys that PELMETRASelectionListControl creates.
        /// </summary>
        public const string CH_NAME = "NAME";
        public const string CH_DESCRIPTION = "DESCRIPTION";

        private PELMETRASelectionListViewItemSettings _settings;

        /// <summary>
        /// Referenz auf das Original-Objekt (Tag).
        /// </summary>
        public IE2KSelectionListDataItem SDI
        {
            // Returns null if the Tag is not a selection data item, as with the serializer
            // constructor.
            get { return this.Tag as IE2KSelectionListDataItem; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PELMETRASelectionListViewItem"/> class.
        /// Nur für den Serializer
        /// </summary>
        internal PELMETRASelectionListViewItem()
        {
        }

        /// <summary>
        /// Item zum Datensatz mit den Settings der Liste
        /// </summary>
        /// <param name="ySDI"></param>
        /// <param name="ySettings"></param>
        public PELMETRASelectionListViewItem(IE2KSelectionListDataItem ySDI, PELMETRASelectionListViewItemSettings ySettings)
        {
            this.Tag = ySDI;
            _settings = ySettings;
        }

        /// <summary>
        /// Sub items are added in column order, so the Add calls must stay in the sequence ICON,
        /// NAME, DESCRIPTION.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // Wenn ein konkretes Icon angegeben ist dann diesen Verwenden ansonsten den Default-Wert der Liste
            if (this.SDI.ImageKeyName != "")
            {
                // An empty key falls back to the list default. A null key is not empty and is
                // taken over unchanged.
                this.ImageKeyPath = this.SDI.ImageKeyName;
            }
            else
            {
                this.ImageKeyPath = _settings.DefaultImageKeyName;
            }

            if (_settings.UseIconColumn == true)
            {
                // With an icon column the first cell only holds the icon, and the name moves to
                // the second cell.
                this.Text = "";
                this.Add(this.SDI.Name);
            }
            else
            {
                this.Text = this.SDI.Name;
            }

            if (_settings.UseDescriptionColumn == true)
            {
                this.Add(this.SDI.Description);
            }

            // Asks the base to drop the previously built sub items so that repeated refreshes do
            // not pile up cells.
            yClearInternalSubItemsAfterwards = true;

            return true;
        }
    }
}
