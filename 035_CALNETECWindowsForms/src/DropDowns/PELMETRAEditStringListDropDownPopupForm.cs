/*
 * Popup editor for PELMETRAEditStringListDropDown, built around a string list control. The
 * constructor copies the source's minimum and maximum item counts and a copy of its strings into
 * the control and subscribes to two of its events. A selection change or the closing of the form
 * writes the control's strings back into the source and forces a data-changed notification. Any
 * other notification from the control only forces the notification. Width and height follow the
 * source drop-down in run mode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;



namespace CALNETEC.Windows.Forms.DropDowns
{
    public partial class PELMETRAEditStringListDropDownPopupForm : PELMETRADropDownPopupFormBase
    {
        #region Declarations
        #region SourceDropDown
        private PELMETRAEditStringListDropDown SourceDropDown
        {
            // Null when the source is another drop-down type, in which case the constructor leaves
            // the list control empty.
            get { return _sourceDropDown as PELMETRAEditStringListDropDown; }
        }
        #endregion
        #region ListControl
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAEditStringListControl ListControl
        {
            // Exposes the inner list control itself, hidden from the designer and property grid.
            get { return ctlEditStringList; }
        }
        #endregion
        #endregion

        #region Startups
        #region Startup variants

        /// <summary>
        /// An empty virtual hook. The base implementation does nothing with the arguments.
        /// </summary>
        public virtual void OnPELMETRACustomizeColumns(PELMETRAListViewItemEditorEventArgs e)
        {
        }

        protected PELMETRAEditStringListDropDownPopupForm()
            : base()
        {
        }

        public PELMETRAEditStringListDropDownPopupForm(IE2KDropDownBase ySourceDropDown)
            : base(ySourceDropDown)
        {
            InitializeComponent();
            if (SourceDropDown != null)
            {
                using (_uiEvents.PushPopSection())
                {
                    // The limits are copied once at construction, so later changes on the source
                    // apply only to the next popup.
                    ctlEditStringList.MinimumItems = SourceDropDown.MinimumItems;
                    ctlEditStringList.MaximumItems = SourceDropDown.MaximumItems;
                    ctlEditStringList.PELMETRASetStringList(SourceDropDown.PELMETRAGetStringList());
                    ctlEditStringList.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(ctlEditStringList_PELMETRAEventOccurred);
                    ctlEditStringList.PELMETRAListViewSelectedIndexChanged += new EventHandler(ctlEditStringList_PELMETRAListViewSelectedIndexChanged);
                }
            }
            if (CALNETECRunMode.Active == true)
            {
                // The size is set before it is checked, so the check works on the final
                // dimensions.
                this.OnDropDownSetSize();
                this.OnDropDownCheckSize();
            }
        }

        #endregion

        #endregion

        #region EventHandling
        #region Internals (Controls)
        void ctlEditStringList_PELMETRAListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            // The write-back comes before the notification, so listeners already see the updated
            // list and text.
            SourceDropDown.PELMETRASetStringList(ctlEditStringList.PELMETRAGetStringList());
            SourceDropDown.SetDataChanged();
        }


        void ctlEditStringList_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            // Only signals a change. The list is not copied back here.
            SourceDropDown.SetDataChanged();
        }
        #endregion
        #region Overrides (Override -> OnCustomizeEventsChange -> On_DT9_FASTCUST_Change)
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // The final write-back happens after base close handling and is followed by a forced
            // notification.
            SourceDropDown.PELMETRASetStringList(ctlEditStringList.PELMETRAGetStringList());
            SourceDropDown.SetDataChanged();
        }

        protected override void OnDropDownSetSize()
        {
            // A nonzero DropDownWidth is used as is. Otherwise the width is the source width minus
            // one, for example 121 gives 120.
            if (_sourceDropDown.DropDownWidth != 0)
            {
                this.Width = _sourceDropDown.DropDownWidth;
            }
            else
            {
                this.Width = SourceDropDown.Width - 1;
            }

            // The height changes only for a nonzero DropDownHeight. Otherwise the current height
            // stays.
            if (_sourceDropDown.DropDownHeight != 0)
            {
                this.Height = _sourceDropDown.DropDownHeight;
            }
        }
        #endregion


        #endregion
    }
}
