/*
 * Covers drop-down and tool strip behaviour: the order of a popup's opened, closing and closed
 * notifications, which parts of a split button may ask for a popup, inserting a separator,
 * check-box flags stored as enum tags, image keys on a large button, and a tag popup filled by a
 * request handler. Interface members are called through an IE2KDropDownBase variable. Protected
 * hooks are overridden in a recording subclass. Run mode is switched on and restored around the
 * popup form test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.DocumentTags;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class ToolStripDropDownTests
	{
		/// <summary>Records for which part a popup was asked; opens none.</summary>
		private class RecordingSplitButton : PELMETRAToolStripSplitDropDownButton
		{
			/// <summary>
			/// Each source passed to the popup factory is appended here. The test clears the list
			/// between phases.
			/// </summary>
			public readonly List<PELMETRAToolStripSplitDropDownSource> Requests = new List<PELMETRAToolStripSplitDropDownSource>();

			protected override PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm(PELMETRAToolStripSplitDropDownSource ySource)
			{
				Requests.Add(ySource);
				// No popup form is returned, so the test only sees the request.
				return null;
			}
		}

		[Fact]
		public void ClosingThePopupRaisesBeforeClosingAndClosedEachOnce()
		{
			using (PELMETRAToolStripDropDownBase box = new PELMETRAToolStripDropDownBase())
			{
				int closing = 0, closed = 0;
				box.PELMETRABeforeDropDownFormClosing += (s, e) => closing++;
				box.PELMETRAAfterDropDownFormClosed += (s, e) => closed++;
				// The notification handlers are called through the interface, so the variable is
				// typed as IE2KDropDownBase.
				IE2KDropDownBase source = box;

				source.OnHandlePELMETRADropDownFormOpened(new PELMETRADropDownFormEventArgs(null));
				Assert.True(box.IsShowingDropDown);

				// Closing alone raises only the before-closing event and leaves IsShowingDropDown
				// true. The flag clears, and the closed event fires, only on the closed
				// notification.
				source.OnHandlePELMETRADropDownFormClosing(new PELMETRADropDownFormEventArgs(null));
				Assert.Equal(1, closing);
				Assert.Equal(0, closed);
				Assert.True(box.IsShowingDropDown);

				source.OnHandlePELMETRADropDownFormClosed(EventArgs.Empty);
				Assert.Equal(1, closing);
				Assert.Equal(1, closed);
				Assert.False(box.IsShowingDropDown);
			}
		}

		[Fact]
		public void SplitButtonAsksForAPopupOnlyFromItsAvailableParts()
		{
			using (ToolStrip strip = new ToolStrip())
			{
				RecordingSplitButton button = new RecordingSplitButton();
				strip.Items.Add(button);
				strip.PerformLayout();

				button.PerformButtonClick();
				button.ShowDropDown();
				button.HideDropDown();
				// With the default AvailableDropdownSource, neither the button click nor showing
				// the drop-down asks for a popup.
				Assert.Empty(button.Requests);

				button.AvailableDropdownSource = PELMETRAToolStripSplitDropDownSource.DropDownButton;
				button.PerformButtonClick();
				button.ShowDropDown();
				button.HideDropDown();
				// With only DropDownButton available, the three actions yield exactly one request,
				// and it comes from the drop-down part.
				Assert.Equal(PELMETRAToolStripSplitDropDownSource.DropDownButton, Assert.Single(button.Requests));

				button.Requests.Clear();
				button.AvailableDropdownSource = PELMETRAToolStripSplitDropDownSource.SplitButton;
				button.PerformButtonClick();
				button.ShowDropDown();
				button.HideDropDown();
				Assert.Equal(PELMETRAToolStripSplitDropDownSource.SplitButton, Assert.Single(button.Requests));
			}
		}

		[Fact]
		public void ANewSeparatorIsInsertedBeforeTheItem()
		{
			using (ToolStrip strip = new ToolStrip())
			{
				ToolStripButton button = new ToolStripButton() { Name = "Save" };
				strip.Items.Add(new ToolStripButton());
				strip.Items.Add(button);
				ToolStripSeparator separator = button.CreateSeparator();
				// The strip holds an unnamed button and then Save. Inserting before Save puts the
				// separator at index 1, between the two buttons.
				separator.InsertToParentBefore(button);
				Assert.Equal(1, strip.Items.IndexOf(separator));
			}
		}

		[Fact]
		public void CheckedFlagsComeBackAsTheValueThatWasSet()
		{
			using (PELMETRAToolStripListDropDown box = new PELMETRAToolStripListDropDown())
			{
				box.ListSelectionStyle = PELMETRADropDownSelectionStyle.CheckBoxes;
				AnnotatedList list = new AnnotatedList();
				// Each FileShare member becomes an item tagged with its own enum value. Setting
				// and reading the checked flags works on these tags.
				foreach (FileShare value in Enum.GetValues(typeof(FileShare)))
					list.Add(new AnnotatedListItem(value.ToString(), "", value));
				box.DataSource = list;

				// ReadWrite is a combined flag. It is expected to come back as exactly the value
				// that was set.
				box.SetCheckedItemFlagsEnumTags(FileShare.ReadWrite);
				Assert.Equal(FileShare.ReadWrite, box.GetCheckedItemFlagsEnumTags<FileShare>());
			}
		}

		[Fact]
		public void AddingAnItemWithAnImageKeyKeepsTheButtonsOwnImageKey()
		{
			using (PELMETRAToolStripButton32x32 button = new PELMETRAToolStripButton32x32())
			{
				button.ImageKeyName = "Std.Button";

				// Adding an item with its own image key must leave the button's image key
				// unchanged.
				button.AddItem("item", "Item", "Std.Item", "");

				Assert.Equal("Std.Button", button.ImageKeyName);
			}
		}

		[Fact]
		public void TheTagPopupShowsTheTagsThatAHandlerSupplies()
		{
			PELMETRADocumentTagDropDownSplitButton button = new PELMETRADocumentTagDropDownSplitButton();
			// When the button asks for the available tags, the handler adds one descriptor. The
			// list nested in the popup is then expected to hold exactly one item.
			button.PELMETRARequestAvailableDocumentTagList += (s, e) => e.TagList.Add(
				new PELMETRADocumentTagDescriptor("", "Name", "Name", "", "", "Kunde", "", "", "", false, PELMETRADocumentTagContentType.PlainText));
			bool wasActive = CALNETECRunMode.Active;
			CALNETECRunMode.Active = true;
			try
			{
				using (PELMETRADocumentTagDropDownPopupForm popup = new PELMETRADocumentTagDropDownPopupForm(button))
				{
					// Single() at each level also asserts that the popup holds exactly one
					// selection control, and that this control holds exactly one list control.
					PELMETRADocumentTagListControl list = popup.Controls.OfType<PELMETRADocumentTagTreeListSelectionControl>().Single()
						.Controls.OfType<PELMETRADocumentTagListControl>().Single();
					Assert.Equal(1, list.PELMETRAItemsCount);
				}
			}
			finally
			{
				CALNETECRunMode.Active = wasActive;
			}
		}
	}
}
