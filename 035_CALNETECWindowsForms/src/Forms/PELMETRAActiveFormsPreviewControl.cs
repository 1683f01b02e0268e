/*
 * Builds the label/value preview for the selected entry of a list of open forms. The preview is
 * cleared on every call. When the item is a PELMETRAFormListViewItem, rows are added for its
 * identity, thread, type, window state, bounds, visibility, focus and owner/parent. The
 * constructor changes column and caption layout only when CALNETECRunMode.Active is set; otherwise
 * the base control's defaults stay.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Previews;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Forms;


namespace CALNETEC.Windows.Forms.Forms
{
	public class PELMETRAActiveFormsPreviewControl : PELMETRAPreviewTiledListControl
	{
		public PELMETRAActiveFormsPreviewControl()
		{
			if (CALNETECRunMode.Active)
			{
				AutoSizeColumns = 1;
				CaptionWidth = 120;
				ItemAlignment=System.Windows.Forms.ListViewAlignment.Top;
			}
		}

		/// <summary>
		/// Returns false, leaving the preview empty, for any item that is not a
		/// PELMETRAFormListViewItem. Returns true once its rows are filled.
		/// </summary>
		protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
		{
			base.OnPELMETRAShowPreview(yItem, yContext);
			// Clearing first keeps rows of the previously shown item from staying in the preview.
			PELMETRAClearPreview();

			var item = yItem as PELMETRAFormListViewItem;
			if (item != null)
			{
				AddItem("Name:", item.FormText);
				AddItem("HWnd:", PELMETRAFormatHelpers.IntegerFormattedZ(item.HWnd, "-"));

				// Forms without an ID (Guid.Empty) get no FormID row at all, so the row count
				// varies between items.
				if (item.FormID!=Guid.Empty)
				{
					AddItem("FormID:", item.FormID.ToString());
				}

				AddItem("ThreadID:", PELMETRAFormatHelpers.IntegerFormatted(item.ThreadID));
				AddItem("PELMETRA-Typ:", item.PELMETRAFormTyp);
				AddItem("Typename:", item.FormTypeName);
				AddItem("Windowstate:", item.State.ToString());
				// Position and RestoreBounds use the same layout, e.g.
				// X=10,Y=20,Breite=300,Höhe=200.
				AddItem("Pos/Size:", string.Format("X={0},Y={1},Breite={2},Höhe={3}", item.Location.X, item.Location.Y, item.Size.Width, item.Size.Height));
				AddItem("RestoreBounds:", string.Format("X={0},Y={1},Breite={2},Höhe={3}", item.RestoreBounds.X, item.RestoreBounds.Y, item.RestoreBounds.Width, item.RestoreBounds.Height));
				AddItem("Sichtbarkeit:", item.Visible ? "Sichtbar" : "Unsichtbar");
				AddItem("Im Taskbar:", item.ShowInTaskbar ? "Anzeigen" : "Nicht anzeigen");
				AddItem("Is Aktiv:", item.IsActive ? "ja" : "-");
				AddItem("Im Vordergrund:", item.TopMost ? "Immer" : "Normal");
				AddItem("ContainsFocus:", (item.ContainsFocus) ? "Ja" : "?");
				// Owner and Parent are the only rows added with an explicit row style.
				AddItem("Owner:", item.OwnerText, PELMETRAPreviewRowStyle.NotifyEmpty);
				AddItem("Parent:", item.ParentText, PELMETRAPreviewRowStyle.NotifyEmpty);
				return true;
			}
			return false;
		}
	}
}
