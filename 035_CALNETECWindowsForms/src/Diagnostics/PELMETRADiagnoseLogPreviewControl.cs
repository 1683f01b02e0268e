/*
 * Fills a preview panel for the selected diagnostic log row with date, class and text rows, tinted
 * with the row's colour pair. When the entry carries an ExceptionListener, the date row gets a
 * SHOW_LISTENER open operation holding that listener. OnPELMETRAHandleOpenItem answers that
 * operation by showing the listener's full text in a plain-text viewer.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Previews;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Diagnostics
{
	public class PELMETRADiagnoseLogPreviewControl:PELMETRAPreviewTiledListControl
		{

		public PELMETRADiagnoseLogPreviewControl()
			{
			// Setup runs only when CALNETECRunMode.Active is set; otherwise the base defaults
			// stay.
			if (CALNETECRunMode.Active)
				{
				this.Name = "PELMETRADiagnoseLogPreviewControl";
				this.AutoSizeColumns = 1;
				this.CaptionWidth = 120;
				this.ItemAlignment = ListViewAlignment.Top;

				this.LogPreviewEvents = false;
				}
			}

		protected override void OnPELMETRAHandleOpenItem(PELMETRAPreviewOperationItemEventArgs e)
			{
			base.OnPELMETRAHandleOpenItem(e);
			switch (e.Operation.TypeName)
				{
				case "SHOW_LISTENER":
					var oListener = e.Operation.GetTagAs<ExceptionListener>();
					E2KGUIManager.Viewers.PlainText.ShowText("Eine Exception ist aufgetreten...", oListener.ToString());
					break;
				}
			}

		protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
			{
			base.OnPELMETRAShowPreview(yItem, yContext);

			// Clears earlier rows after the base call, so each selection starts from an empty
			// preview.
			PELMETRAClearPreview();
			if (yItem is PELMETRADiagnoseLogListViewItem LI)
				{
				if (LI.ENTRY.Tag is CALNETEC.Common.Exceptions.ExceptionListener oListener)
					{
					AddItem("Date:", LI.ENTRY.DateTimeFormatted, LI.ImageKeyPath, "Klicken SIe hier für mehr Information zu Fehler", PELMETRAPreviewRowStyle.None)
						.AddDefaultOpenOperation("SHOW_LISTENER", oListener);
					AddItem("Class:", LI.ENTRY.Class);
					AddItem("Exception:", LI.ENTRY.Text, PELMETRAPreviewRowStyle.SplitToLines);
					}
				else
					{
					AddItem("Date:", LI.ENTRY.DateTimeFormatted, LI.ImageKeyPath, PELMETRAPreviewRowStyle.None);
					AddItem("Class:", LI.ENTRY.Class);
					AddItem("Text:", LI.ENTRY.Text, PELMETRAPreviewRowStyle.SplitToLines);
					}

				var oColorPair = LI.GetColorPairByEntryType();
				if (!oColorPair.IsEmpty)
					{
					foreach (PELMETRAPreviewListViewItem I in PELMETRAGetItems())
						{
						I.PELMETRAColor = oColorPair;
						}
					}
				// True only for diagnose log items; any other item type leaves the preview empty
				// and returns false.
				return true;
				}
			return false;
			}
		}
}
