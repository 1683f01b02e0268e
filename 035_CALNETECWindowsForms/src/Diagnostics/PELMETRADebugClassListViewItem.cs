/*
 * Two checkable list rows for the debug log form: one for the class list and one for the
 * optional-options list. Each keeps a PELMETRADiagnoseLogClass in Tag and reads it back through
 * Class. ApplyColumnHeaders adds a single name column that sorts case-insensitively.
 * OnRefreshEffectiveFromTag copies the class's caption and ShowEntries into the row text and check
 * mark, and the first row type also appends the entry count.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Exceptions;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Diagnostics
{
	#region PELMETRADebugClassListViewItem
	[Serializable]
    public class PELMETRADebugClassListViewItem : PELMETRAListViewItem
	{
		#region Const.
		public const string CH_NAME = "NAME";
		#endregion
		#region Properties
		/// <summary>
		/// Returns null when Tag holds no PELMETRADiagnoseLogClass, as for the header-template rows
		/// the form builds by passing null to the one-argument constructor.
		/// </summary>
		public PELMETRADiagnoseLogClass Class
		{
			get { return (this.Tag as PELMETRADiagnoseLogClass); }
		}
		#endregion


		#region Constructors and Destructor
		public PELMETRADebugClassListViewItem(string yClassName, string yCaption, bool yShowEntries)
		{
			this.Tag = new PELMETRADiagnoseLogClass(yClassName, yCaption, yShowEntries, false);
		}
		public PELMETRADebugClassListViewItem(PELMETRADiagnoseLogClass yClass)
		{
			this.Tag = yClass;
		}
		#endregion


		#region Generics
		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
		{
			base.ApplyColumnHeaders(yLCB);

			yLCB.PELMETRAAddColumnHeader(CH_NAME, "Debug ClassName:", 100,
				HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView,
				20, 0, PELMETRAListSortType.TextCI, "", "");
		}
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // Example: Caption "Net" with Count 12 gives the row text "Net (12)".
            this.Text = String.Format("{0} ({1})", this.Class.Caption, this.Class.Count);
            // The check mark mirrors ShowEntries; the form's check handlers copy the other way,
            // from ItemChecked back into ShowEntries.
            this.ItemChecked = this.Class.ShowEntries;

            yClearInternalSubItemsAfterwards = true;

            return true;
        }

        #endregion
    }
    #endregion

    [Serializable]
    public class PELMETRADebugOptionalClassListViewItem : PELMETRAListViewItem
	{
		#region Const.
		public const string CH_NAME = "NAME";
		#endregion
		#region Properties
		public PELMETRADiagnoseLogClass Class
		{
			get { return (this.Tag as PELMETRADiagnoseLogClass); }
		}
		#endregion


		#region Constructors and Destructor
		public PELMETRADebugOptionalClassListViewItem(string yClassName, string yCaption, bool yShowEntries)
		{
			this.Tag = new PELMETRADiagnoseLogClass(yClassName, yCaption, yShowEntries, false);
		}
		public PELMETRADebugOptionalClassListViewItem(PELMETRADiagnoseLogClass yClass)
		{
			this.Tag = yClass;
		}
		#endregion


		#region Generics
		public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
		{
			base.ApplyColumnHeaders(yLCB);

			yLCB.PELMETRAAddColumnHeader(CH_NAME, "Debug optional:", 100,
				HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView,
				20, 0, PELMETRAListSortType.TextCI, "Hier kann man spezielle Systemeinträge", "ein und ausschalten.");
		}
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // Unlike the class row, only the caption is shown, with no count.
            this.Text = this.Class.Caption;
            this.ItemChecked = this.Class.ShowEntries;

            yClearInternalSubItemsAfterwards = true;

            return true;
        }

        #endregion
    }
}
