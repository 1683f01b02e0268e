/*
 * Suspends and resumes redrawing of a ListView, TreeView, AdvRichTextBox or any control
 * implementing IUpdateAbleControl. It does this through the push and pop counting of
 * PELMETRAPropertyStackBase. OnPush runs on every Push and calls BeginUpdate. The base calls OnPop
 * only when the count falls back to zero, which is when EndUpdate runs.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Update Stack
    /// </summary>
    public class PELMETRAUpdateStack : PELMETRAPropertyStackBase
    {
        /// <summary>
        /// updatable Interface
        /// </summary>
        public interface IUpdateAbleControl
		{
			/// <summary>
			/// BeginUpdate
			/// </summary>
			void BeginUpdate();
			/// <summary>
			/// EndUpdate
			/// </summary>
			void EndUpdate();
        }
        /// <summary>
        /// Update Stack starten
        /// </summary>
        /// <param name="yControl"></param>
        public PELMETRAUpdateStack(IUpdateAbleControl yControl) : base(yControl as Control) { }
        /// <summary>
        /// Update Stack starten
        /// </summary>
        /// <param name="yListView"></param>
        public PELMETRAUpdateStack(ListView yListView) : base(yListView) { }
        /// <summary>
        /// Update Stack starten
        /// </summary>
        /// <param name="yTreeView"></param>
        public PELMETRAUpdateStack(TreeView yTreeView) : base(yTreeView) { }
        /// <summary>
        /// Update Stack starten
        /// </summary>
        /// <param name="yRTFBox"></param>
        public PELMETRAUpdateStack(AdvRichTextBox yRTFBox) : base(yRTFBox) { }
        /// <summary>
        /// Eigenschaften Control yControl speichern 
        /// </summary>
        protected override void OnPush()
        {
            // The type checks run in order and stop at the first match, so a ListView that also
            // implements IUpdateAbleControl gets only ListView.BeginUpdate.
            ListView tListView = Control as ListView;
            if (tListView != null)
            {
                tListView.BeginUpdate();
                return;
            }

            TreeView tTreeView = Control as TreeView;
            if (tTreeView != null)
            {
                tTreeView.BeginUpdate();
                return;
            }

            AdvRichTextBox tRTFBox = Control as AdvRichTextBox;
            if (tRTFBox != null)
            {
                tRTFBox.BeginUpdate();
                return;
            }

            // If Control matches no type, nothing happens; this includes a null Control, which
            // arises when the IUpdateAbleControl constructor receives an object that is not a
            // Control.
            IUpdateAbleControl tUpdateAbleControl = Control as IUpdateAbleControl;
            if (tUpdateAbleControl != null)
            {
                tUpdateAbleControl.BeginUpdate();
            }
        }
        /// <summary>
        /// Eigenschaften Control yControl wiederherstellen 
        /// </summary>
        protected override void OnPop()
        {
            // Checks the types in the same order as OnPush, so the EndUpdate that runs belongs to
            // the same type whose BeginUpdate ran on push.
            ListView tListView = Control as ListView;
            if (tListView != null)
            {
                tListView.EndUpdate();
                return;
            }

            TreeView tTreeView = Control as TreeView;
            if (tTreeView != null)
            {
                tTreeView.EndUpdate();
                return;
            }

            AdvRichTextBox tRTFBox = Control as AdvRichTextBox;
            if (tRTFBox != null)
            {
                tRTFBox.EndUpdate();
                return;
            }

            IUpdateAbleControl tUpdateAbleControl = Control as IUpdateAbleControl;
            if (tUpdateAbleControl != null)
            {
                tUpdateAbleControl.EndUpdate();
            }
        }

    }
}
