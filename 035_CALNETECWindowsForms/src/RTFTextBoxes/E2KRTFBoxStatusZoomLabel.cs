/*
 * A fixed-width status label whose drop-down menu offers zoom percentages from 400% down to 50%,
 * with each item carrying its percentage as an int Tag. A click on a menu item goes through
 * OnPELMETRAContextMenuItemClicked to OnZoomSelectionChanged. That method first updates the check
 * marks and text through SetZoomSelection and then raises E2KRTFZoomSelectionChanged. Outside code
 * can call SetZoomSelection directly to show a zoom level without raising the event.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
	{
	public class E2KRTFBoxStatusZoomLabel : PELMETRALabelWithMenu
		{
		public const string NAME_ZOOM_400 = "ZOOM_400";
		public const string NAME_ZOOM_200 = "ZOOM_200";
		public const string NAME_ZOOM_150 = "ZOOM_150";
		public const string NAME_ZOOM_125 = "ZOOM_125";
		public const string NAME_ZOOM_100 = "ZOOM_100";
		public const string NAME_ZOOM_75 = "ZOOM_75";
		public const string NAME_ZOOM_50 = "ZOOM_50";

		/// <summary>
		/// Per-instance key into the Component Events list. Add, remove, the hook check and raising
		/// must all use this same object.
		/// </summary>
		private object _eventKeyE2KRTFZoomSelectionChanged = new object();

		[Category("PELMETRAZoomToolStripSplitButton")]
		public event PELMETRAIntSelectedEventHandler E2KRTFZoomSelectionChanged
			{
			add => Events.AddHandler(_eventKeyE2KRTFZoomSelectionChanged, value);
			remove => Events.RemoveHandler(_eventKeyE2KRTFZoomSelectionChanged, value);
			}

		protected bool IsHookedE2KRTFZoomSelectionChanged()
			{
			return (Events[_eventKeyE2KRTFZoomSelectionChanged] != null);
			}

		private void RaiseE2KRTFZoomSelectionChanged(object ySender, PELMETRAIntSelectedEventArgs yArgs)
			{
			// The pattern match also covers the case with no subscribers, where the list entry is
			// null and nothing is called.
			if (Events[_eventKeyE2KRTFZoomSelectionChanged] is PELMETRAIntSelectedEventHandler aHandler)
				aHandler(ySender, yArgs);
			}

		public E2KRTFBoxStatusZoomLabel() : base()
			{
			Text = "100%";
			EnableMouseHighLighting = true;
			// AutoSize is off, so the Width set below stays fixed whatever the text length.
			AutoSize = false;
			TextAlign = ContentAlignment.MiddleLeft;
			Padding = new Padding(4, 0, 0, 0);
			Width = 70;

			PELMETRAAddItem(NAME_ZOOM_400, "400%", Shortcut.None)
				.Tag = 400;
			PELMETRAAddItem(NAME_ZOOM_200, "200%", Shortcut.None)
				.Tag = 200;
			PELMETRAAddItem(NAME_ZOOM_150, "150%", Shortcut.None)
				.Tag = 150;
			PELMETRAAddItem(NAME_ZOOM_125, "125%", Shortcut.None)
				.Tag = 125;
			
			// 100% is added as the default item and checked so that the menu matches the initial
			// Text "100%".
			PELMETRAMenuItem aDefaultItem = PELMETRAAddDefaultItem(NAME_ZOOM_100, "100%", Shortcut.None);
			aDefaultItem.Tag = 100;
			aDefaultItem.Checked = true;
			
			PELMETRAAddItem(NAME_ZOOM_75, "75%", Shortcut.None)
				.Tag = 75;
			PELMETRAAddItem(NAME_ZOOM_50, "50%", Shortcut.None)
				.Tag = 50;
			}

		public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
			{
			base.OnPELMETRAContextMenuItemClicked(e);

			// The base handling always runs first. Items without an int Tag do not change the
			// zoom.
			if (e.ClickedItem.Tag is int)
				OnZoomSelectionChanged((int)e.ClickedItem.Tag);
			}

		/// <summary>
		/// Checks only the item whose Tag equals yZoomFactor and unchecks every other int-tagged
		/// item. Example: 200 checks the 200% item and sets Text to "200%".
		/// </summary>
		public void SetZoomSelection(int yZoomFactor)
			{
			bool aFinished = false;
			foreach (ToolStripItem anItem in PELMETRAContextMenu.Items)
				{
				if (anItem is PELMETRAMenuItem aMenuItem && aMenuItem.Tag is int)
					{
					int aZoomFactor = (int)aMenuItem.Tag;
					if (aZoomFactor == yZoomFactor)
						{
						aMenuItem.Checked = true;
						Text = aMenuItem.Text;
						aFinished = true;
						}
					else
						aMenuItem.Checked = false;
					}
				}
			// No item matched. Example: 90 leaves every item unchecked and, through the "#0.00"
			// format, sets Text to "90.00%".
			if (!aFinished)
				{
				Text = $"{yZoomFactor:#0.00}%";
				}
			}

		private void OnZoomSelectionChanged(int yZoomFactor)
			{
			SetZoomSelection(yZoomFactor);
			RaiseE2KRTFZoomSelectionChanged(this, new PELMETRAIntSelectedEventArgs(yZoomFactor));
			}
		}
	}
