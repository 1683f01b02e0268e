/*
 * Builds the ribbon for a browser window. The constructor adds one start tab bar holding a
 * navigation group with back, forward and refresh buttons, and keeps references to them. A
 * quick-links group on the same tab bar is created only the first time QuickLinks is read.
 * XAbleControls asks the owning form, when it implements IE2KBrowserForm, whether history
 * navigation is possible and switches the back and forward buttons to match. The buttons change
 * state only when XAbleControls is called.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Ribbons;
using CALNETEC.Windows.Forms.WebBrowser;

namespace CALNETEC.Windows.Forms.WebBrowser
{
	[Serializable]
	public class PELMETRABrowserRibbon : PELMETRARibbonTabBarsCollection
	{
		/// <summary>
		/// The constructor passes these same names as string literals, so renaming a constant does
		/// not rename the item that gets created.
		/// </summary>
		public const string NAME_RTB_BROWSER = "RTB_BROWSER";

		public const string NAME_RTG_NAVIGATE = "RTG_NAVIGATE";

		public const string NAME_RIB_BACK = "RIB_BACK";

		public const string NAME_RIB_FORWARD = "RIB_FORWARD";

		public const string NAME_RIB_REFRESH = "RIB_REFRESH";

		public const string NAME_RTG_QUICKLINKS = "RTG_QUICKLINKS";

		private PELMETRARibbonTabBar rtbBrowser;

		private PELMETRARibbonTabGroup rtgNavigate;

		private PELMETRARibbonButton ribBack;

		private PELMETRARibbonButton ribForward;

		private PELMETRARibbonButton ribRefresh;

		private PELMETRARibbonTabGroup rtgQuickLinks;

		/// <summary>
		/// Null when the parent form handed to the base class does not implement IE2KBrowserForm.
		/// </summary>
		private IE2KBrowserForm ParentBrowserForm => _parent as IE2KBrowserForm;

		public PELMETRARibbonTabBar RibbonBrowser => rtbBrowser;

		public PELMETRARibbonTabGroup QuickLinks
		{
			get
			{
				// The group is created on the first read and cached in the field, so later reads
				// return the same group instead of adding another.
				if (rtgQuickLinks == null)
				{
					rtgQuickLinks = rtbBrowser.PELMETRAAddRibbonTabGroup(NAME_RTG_QUICKLINKS, "Favoriten", false);
				}
				return rtgQuickLinks;
			}
		}

		public PELMETRABrowserRibbon(System.Windows.Forms.Form yParent, IContainer yContainer)
			: base(yParent, yContainer)
		{
			rtbBrowser = PELMETRAAddTabBar("RTB_BROWSER", "START", PELMETRARibbonTabBarClass.Start);
			rtgNavigate = rtbBrowser.PELMETRAAddRibbonTabGroup("RTG_NAVIGATE", "Navigation", true);
			rtgNavigate.ToolTipHotSpotTitle = "Einstellungen";
			rtgNavigate.ToolTipHotSpotText = "\r\nBearbeiten Sie hier die Einstellungen.";
			// Only the back button uses a split drop-down; forward and refresh are plain buttons.
			ribBack = rtgNavigate.PELMETRAAddLargeButton("RIB_BACK", "Zurück", PELMETRAImageNames.ARROWS.PreviousPage, PELMETRARibbonDropDownStyle.SplitDropDown, PELMETRARibbonDropDownAlignment.Middle, "Zurück (Backspace)", "\r\nZurück", "", "");
			ribForward = rtgNavigate.PELMETRAAddLargeButton("RIB_FORWARD", "Vorwärts", PELMETRAImageNames.ARROWS.NextPage, PELMETRARibbonDropDownStyle.Button, PELMETRARibbonDropDownAlignment.Middle, "Vorwärts", "\r\nVorwärts", "", "");
			ribRefresh = rtgNavigate.PELMETRAAddLargeButton("RIB_REFRESH", "Aktualisieren", PELMETRAImageNames.VIEW.Refresh, PELMETRARibbonDropDownStyle.Button, PELMETRARibbonDropDownAlignment.Middle, "Aktualisieren", "\r\nInhalt dieser Seite aktualisieren", "", "");
		}

		protected override void OnPELMETRAHandleParentFormKeyUpEvent(KeyEventArgs e)
		{
			base.OnPELMETRAHandleParentFormKeyUpEvent(e);
		}

		public void XAbleControls()
		{
			// Without a browser parent both buttons end up disabled, because the null-conditional
			// falls back to false. The refresh button is never toggled here.
			ribBack.Enabled = ParentBrowserForm?.PELMETRACanGoBack ?? false;
			ribForward.Enabled = ParentBrowserForm?.PELMETRACanGoForward ?? false;
		}
	}
}
