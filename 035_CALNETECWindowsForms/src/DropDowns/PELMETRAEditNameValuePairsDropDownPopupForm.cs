/*
 * Popup editor for PELMETRAEditNameValuePairsDropDown. The constructor copies the source's column
 * headers and a copy of its pairs into a name/value list control. Each selection change in that
 * control, and the closing of the form, writes the control's pairs back into the source drop-down,
 * which rebuilds its summary text. Size comes from the source's drop-down dimensions, applied only
 * in run mode.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.DropDowns
{
    public partial class PELMETRAEditNameValuePairsDropDownPopupForm : PELMETRADropDownPopupFormBase
    {
        #region Declarations
        #region SourceDropDown
        private PELMETRAEditNameValuePairsDropDown SourceDropDown
        {
            // Null when the popup was created for a drop-down of another type, so the constructor
            // then skips all list setup.
            get { return _sourceDropDown as PELMETRAEditNameValuePairsDropDown; }
        }
        #endregion
        #endregion

        #region Startups
        #region Startup variants
        protected PELMETRAEditNameValuePairsDropDownPopupForm()
            : base()
        {
        }

        public PELMETRAEditNameValuePairsDropDownPopupForm(IE2KDropDownBase ySourceDropDown)
            : base(ySourceDropDown)
        {
            InitializeComponent();

            if (SourceDropDown != null)
            {
                using (_uiEvents.PushPopSection())
                {
                    ctlEditNameValues.ColumnHeaderName = (SourceDropDown).ColumnHeaderName;
                    ctlEditNameValues.ColumnHeaderValue = (SourceDropDown).ColumnHeaderValue;
                    // The list control receives an array copy, so edits stay in the control until
                    // they are written back.
                    ctlEditNameValues.PELMETRASetNameValuePairs(SourceDropDown.PELMETRAGetNameValuePairs());
                    ctlEditNameValues.UseAutoWriteItemValues = true;
                    ctlEditNameValues.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(ctlEditStringList_PELMETRAEventOccurred);
                    ctlEditNameValues.PELMETRAListViewSelectedIndexChanged += new EventHandler(ctlEditStringList_PELMETRAListViewSelectedIndexChanged);
                }
            }
            // Size is only applied when CALNETECRunMode.Active is true, so the designer keeps the
            // designed size.
            if (CALNETECRunMode.Active == true)
            {
                // The size is set first and then checked, so the check sees the final width and
                // height.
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
            // Pushes the edited pairs back on every selection change. No data-changed notification
            // is raised here.
            SourceDropDown.PELMETRASetNameValuePairs(ctlEditNameValues.PELMETRAGetNameValuePairs());
        }


        void ctlEditStringList_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
        }
        #endregion
        #region Overrides (Override -> OnCustomizeEventsChange -> On_DT9_FASTCUST_Change)
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Runs after the base close handling and is the final write-back of the edited pairs
            // to the source.
            SourceDropDown.PELMETRASetNameValuePairs(ctlEditNameValues.PELMETRAGetNameValuePairs());
        }

        protected override void OnDropDownSetSize()
        {
            // A nonzero DropDownWidth wins. Otherwise the width is one pixel less than the source,
            // for example 121 becomes 120.
            if (_sourceDropDown.DropDownWidth != 0)
            {
                this.Width = _sourceDropDown.DropDownWidth;
            }
            else
            {
                this.Width = SourceDropDown.Width - 1;
            }

            // With DropDownHeight 0 the form keeps the height it already has.
            if (_sourceDropDown.DropDownHeight != 0)
            {
                this.Height = _sourceDropDown.DropDownHeight;
            }
        }
        #endregion


        #endregion
    }
}
