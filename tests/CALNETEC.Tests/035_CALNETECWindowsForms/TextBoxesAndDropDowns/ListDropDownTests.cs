/*
 * Checks the list drop-down's checked flag tags and its key handling from the nothing-selected
 * entry. ListOf wraps each value into an annotated list item whose text is the value's string and
 * whose tag is the value itself. KeyedListDropDown exposes the protected key handler so a test can
 * press a key.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class ListDropDownTests
	{
		[Flags]
		public enum Parts { A = 1, B = 2, AB = 3, C = 4 }

		private class KeyedListDropDown : PELMETRAListDropDown
		{
			public void Press(Keys yKey)
			{
				OnComboKeyDown(new KeyEventArgs(yKey));
			}
		}

		private static AnnotatedList ListOf(params object[] yTags)
		{
			AnnotatedList list = new AnnotatedList();
			foreach (object o in yTags)
				list.Add(new AnnotatedListItem(o.ToString(), "", o));
			return list;
		}

		[Fact]
		public void CheckedFlagsWithACompositeMemberReadBackAsSet()
		{
			using (PELMETRAListDropDown box = new PELMETRAListDropDown())
			{
				box.ListSelectionStyle = PELMETRADropDownSelectionStyle.CheckBoxes;
				box.DataSource = ListOf(Parts.A, Parts.B, Parts.AB, Parts.C);

				box.SetCheckedItemFlagsEnumTags(Parts.A | Parts.B);

				// The checked items are read back combined into a single flags value, and A | B
				// reads back as AB.
				Assert.Equal(Parts.AB, box.GetCheckedItemFlagsEnumTags<Parts>());
			}
		}

		[Fact]
		public void DownFromThePlaceholderSelectsTheFirstItem()
		{
			using (KeyedListDropDown box = new KeyedListDropDown())
			{
				box.NothingSelectedItemVisible = true;
				box.DataSource = ListOf("x", "y");
				box.SetSelectedItem((AnnotatedListItem)box.DataSource[0], false);

				// Run aside, so a key that never returns fails the case instead of hanging the run.
				Thread press = new Thread(() => box.Press(Keys.Down)) { IsBackground = true };
				press.Start();

				// Join waits up to ten seconds, and a false result means the key handling did not
				// return in that time.
				Assert.True(press.Join(10000));
				Assert.Equal("x", box.GetSelectedTag(null));
			}
		}
	}
}
