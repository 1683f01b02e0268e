/*
 * Shows a list of check-box rows, each backed by an IE2KCheckedListDataItem that the row keeps in
 * its Tag and draws as an icon column plus a name column. Lookups by tag, key or name walk the
 * rows in order and act on the first match only. The setters write Checked into the data item and
 * then refresh the row, so the check box is rebuilt from the data item through
 * OnRefreshEffectiveFromTag. When the user toggles rows while ListUIEvents.Enabled is true, the
 * check state is copied back into the data items only if AutoSetCheckedToHolder is set, and a
 * value-changed notification is raised in either case.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.ListControls
{
    /// <summary>
    /// Listencontrol(versatile) mit CheckedListView - und Sortiermöglichkeit
    /// </summary>
    public class PELMETRACheckedListControl : PELMETRAListControl
    {
        #region ------------------------------------------------ Design-/Runtime-Properties (überschriebene) ------------------------------------------------

        /// <summary>
        /// Backing field for the first column's header text; its initial value matches the
        /// DefaultValue attribute.
        /// </summary>
        string _columnHeaderName = "Text";

        [Category("PELMETRACheckedListControl"), Browsable(true), DefaultValue("Text"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Column-Header-Text der ersten Spalte")]
        public string ColumnHeaderName
        {
            get { return _columnHeaderName; }
            set
            {
                _columnHeaderName = value;
                // If the list view or its header collection is null, the new text is only stored
                // and not applied to any header.
                if (ListView != null && ListView.PELMETRAColumnHeaders != null)
                {
                    // The header is found by the CH_NAME key that
                    // PELMETRACheckedListViewItem.ApplyColumnHeaders registers.
                    var nameHeader = ListView.PELMETRAColumnHeaders[PELMETRACheckedListViewItem.CH_NAME];
                    if (nameHeader != null) nameHeader.Text = value;
                }
            }
        }

        /// <summary>
        /// When false, a user toggle changes only the row's ItemChecked; the data item's Checked
        /// keeps its old value.
        /// </summary>
        bool _autoSetCheckedToHolder = false;

        [Category("PELMETRACheckedListControl"), Browsable(true), DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Checkstate direkt in den IE2KCheldListHolder eintragen")]
        public bool AutoSetCheckedToHolder
        {
            get { return _autoSetCheckedToHolder; }
            set { _autoSetCheckedToHolder = value; }
        }

        #endregion
        #region ------------------------------------------------ Accessoren ------------------------------------------------

        /// <summary>
        /// Compares the row's data item itself (CDI) with yTag through Equals, not a tag stored
        /// inside that item. It returns false when no row matches, so a missing row cannot be told
        /// apart from an unchecked one.
        /// </summary>
        public bool PELMETRAGetCheckedByTag(object yTag)
        {
            foreach (PELMETRACheckedListViewItem acItem in PELMETRAGetItems<PELMETRACheckedListViewItem>())
            {
                if ((acItem.CDI).Equals(yTag)) return acItem.ItemChecked;
            }
            return false;
        }

        /// <summary>
        /// Key match uses string ==, which is ordinal and case-sensitive. The result is the row's
        /// displayed check state, not the data item's Checked flag.
        /// </summary>
        public bool PELMETRAGetCheckedByKey(string yKey)
        {
            foreach (PELMETRACheckedListViewItem acItem in PELMETRAGetItems<PELMETRACheckedListViewItem>())
            {
                if ((acItem.CDI).Key == yKey) return acItem.ItemChecked;
            }
            return false;
        }

        public bool PELMETRAGetCheckedByName(string yName)
        {
            foreach (PELMETRACheckedListViewItem acItem in PELMETRAGetItems<PELMETRACheckedListViewItem>())
            {
                if ((acItem.CDI).Name == yName) return acItem.ItemChecked;
            }
            return false;
        }

        /// <summary>
        /// Only the first matching row changes and the loop stops there. Checked goes into the data
        /// item first, because the refresh that follows rebuilds the check box from it. When no row
        /// matches, nothing happens.
        /// </summary>
        public void PELMETRASetCheckedByTag(object yTag, bool yChecked)
        {
            foreach (PELMETRACheckedListViewItem acItem in PELMETRAGetItems<PELMETRACheckedListViewItem>())
            {
                if ((acItem.CDI).Equals(yTag))
                {
                    acItem.CDI.Checked = yChecked;
                    PELMETRARefreshItem(acItem, false, false);
                    return;
                }
            }
        }

        public void PELMETRASetCheckedByKey(string yKey, bool yChecked)
        {
            foreach (PELMETRACheckedListViewItem acItem in PELMETRAGetItems<PELMETRACheckedListViewItem>())
            {
                if ((acItem.CDI).Key == yKey)
                {
                    acItem.CDI.Checked = yChecked;
                    PELMETRARefreshItem(acItem, false, false);
                    return;
                }
            }
        }

        public void PELMETRASetCheckedByName(string yName, bool yChecked)
        {
            foreach (PELMETRACheckedListViewItem acItem in PELMETRAGetItems<PELMETRACheckedListViewItem>())
            {
                if ((acItem.CDI).Name == yName)
                {
                    acItem.CDI.Checked = yChecked;
                    PELMETRARefreshItem(acItem, false, false);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first row whose data item has key yKey, or null when there is none.
        /// </summary>
        public PELMETRACheckedListViewItem this[string yKey]
        {
            get
            {
                foreach (PELMETRACheckedListViewItem acItem in PELMETRAGetItems<PELMETRACheckedListViewItem>())
                {
                    if ((acItem.CDI).Key == yKey) return acItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Das jeweilige Data-Item wird als Tag-Value mitgegeben
        /// </summary>
        public void PELMETRAAddCheckedListViewItems(IE2KCheckedListDataItem[] yItems)
        {
            // The list is cleared before adding, so this call replaces the contents instead of
            // appending to them. An empty array leaves the list empty.
            using (ListUIEvents.PushPopSection())
            {
                PELMETRAClearList();
                foreach (IE2KCheckedListDataItem acCDI in yItems)
                {
                    PELMETRACheckedListViewItem newItem = new PELMETRACheckedListViewItem(acCDI);
                    PELMETRAAddListViewItem(newItem);
                }
            }
        }


        /// <summary>
        /// Appends one row without clearing the list and returns it so the caller can use it
        /// further.
        /// </summary>
        public PELMETRACheckedListViewItem PELMETRAAddCheckedListViewItem(IE2KCheckedListDataItem yItem)
        {
            PELMETRACheckedListViewItem neuerItem = new PELMETRACheckedListViewItem(yItem);
            using (ListUIEvents.PushPopSection())
            {
                PELMETRAAddListViewItem(neuerItem);
            }
            return neuerItem;
        }
        


        /// <summary>
        /// The item built by GetCheckedDataItemShort is passed where an IE2KCheckedListDataItem is
        /// expected, so PELMETRAListDataItem implements that interface.
        /// </summary>
        public PELMETRACheckedListViewItem PELMETRAAddCheckedListViewItemShort(string yKey, string yName, bool yChecked)
        {
            PELMETRAListDataItem ldi = PELMETRAListDataItem.GetCheckedDataItemShort(yKey, yName, yChecked);
            return PELMETRAAddCheckedListViewItem(ldi);
        }

        /// <summary>
        /// yTag is stored inside the new data item. The row's own Tag is the data item itself.
        /// </summary>
        public PELMETRACheckedListViewItem PELMETRAAddCheckedListViewItemFull(string yKey, string yName, string yDescription = "", string yImageKeyName = "", object yTag = null, bool yChecked = false)
        {
            PELMETRAListDataItem ldi = new PELMETRAListDataItem(yKey, yName, yDescription, yImageKeyName, yTag, yChecked);
            return PELMETRAAddCheckedListViewItem(ldi);
        }

        #endregion
        #region ------------------------------------------------ Initialisierung ------------------------------------------------

        /// <summary>
        /// Configuration runs only when CALNETECRunMode.Active is set.
        /// </summary>
        public PELMETRACheckedListControl() : base()
        {
            if (CALNETECRunMode.Active)
            {
                ListStyle = PELMETRAListViewStyle.CheckedListView;
                MultiSelect = true;
                UseImageCache = true;
                
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.Standard;
                PELMETRAConfig.CustomizePossible = false;
                PELMETRAConfig.Details.Possible = false;
                
                // The headers come from a throwaway item built with a null data item. This works
                // because ApplyColumnHeaders never reads CDI.
                PELMETRAApplyColumnHeadersFrom(new PELMETRACheckedListViewItem(null), true);
            }

        }
        #endregion
        #region ------------------------------------------------ Helpers ------------------------------------------------

        /// <summary>
        /// The base handler runs first. Rows whose tag is not an IE2KCheckedListDataItem are
        /// skipped when the state is copied back.
        /// </summary>
        protected override void OnPELMETRAListViewItemsCheckStateChanged(PELMETRAListViewItemsEventArgs e)
        {
            base.OnPELMETRAListViewItemsCheckStateChanged(e);
            if (ListUIEvents.Enabled)
            {
                if (AutoSetCheckedToHolder)
                {
                    foreach (PELMETRACheckedListViewItem acItem in e.GetItems<PELMETRACheckedListViewItem>())
                    {
                        IE2KCheckedListDataItem acCDI = acItem.GetTagAs<IE2KCheckedListDataItem>();
                        if (acCDI != null) acCDI.Checked = acItem.ItemChecked;
                    }
                }

                PELMETRANotifyEventControlValueChanged();
            }
        } 

        #endregion
    }
    #region ------------------------------------------------ Item-Klasse ------------------------------------------------

    /// <summary>
    /// Item-Klasse für CheckedListView
    /// </summary>
    [Serializable]
    public class PELMETRACheckedListViewItem : PELMETRAListViewItem
    {
        #region ------------------------------------------------ Definitionen ------------------------------------------------

        /// <summary>
        /// Header keys. CH_NAME is also what ColumnHeaderName uses to find its header.
        /// </summary>
        public const string CH_ICON = "ICON";
        public const string CH_NAME = "NAME";

        #endregion
        #region ------------------------------------------------ Accessoren ------------------------------------------------

        /// <summary>
        /// Null when Tag holds anything other than an IE2KCheckedListDataItem.
        /// </summary>
        public IE2KCheckedListDataItem CDI
        {
            get { return Tag as IE2KCheckedListDataItem; }
        }

        #endregion
        #region ------------------------------------------------ Konstruktoren ------------------------------------------------

        public PELMETRACheckedListViewItem(IE2KCheckedListDataItem yCDI) : base()
        {
            Tag = yCDI;
        }

        #endregion
        #region ------------------------------------------------ Helpers ------------------------------------------------

        /// <summary>
        /// Adds a fixed 40-pixel icon column and a 150-pixel name column that auto-sizes with the
        /// list view.
        /// </summary>
        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 40, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 20);
            yLCB.PELMETRAAddColumnHeader(CH_NAME, "Name", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30);
        }

        /// <summary>
        /// Rebuilds the row from CDI: image key, empty main text, check state from Checked, then
        /// the name as the next sub-item. It returns true and asks for the internal sub-items to be
        /// cleared afterwards.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            ImageKeyPath = CDI.ImageKeyName;
            Text = "";
            ItemChecked = CDI.Checked;

            Add(CDI.Name);
            yClearInternalSubItemsAfterwards = true;

            return true;
        }

        #endregion
    }
    #endregion
}
