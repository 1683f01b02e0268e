/*
 * Checks the translation between Windows Forms message box types and the dialog box's own buttons,
 * icons and results, including fallbacks for values without a match. It also drives a real modal
 * yes/no dialog by clicking its No button from a timer.
 */
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class DialogBoxTests
	{
		[Fact]
		public void MessageBoxArgumentsTranslateToDialogTypesWithFallbacks()
		{
			Assert.Equal(PELMETRADialogBoxButtons.YesNoCancel, PELMETRADialogBox.FromMessageBoxButtons(MessageBoxButtons.YesNoCancel));
			Assert.Equal(PELMETRADialogBoxButtons.AbortRetryIgnore, PELMETRADialogBox.FromMessageBoxButtons(MessageBoxButtons.AbortRetryIgnore));
			// RetryCancel has no matching dialog button set, so it falls back to OK.
			Assert.Equal(PELMETRADialogBoxButtons.OK, PELMETRADialogBox.FromMessageBoxButtons(MessageBoxButtons.RetryCancel));

			Assert.Equal(PELMETRADialogIcon.Warning, PELMETRADialogBox.FromMessageBoxIcon(MessageBoxIcon.Warning));
			Assert.Equal(PELMETRADialogIcon.Error, PELMETRADialogBox.FromMessageBoxIcon(MessageBoxIcon.Error));
			Assert.Equal(PELMETRADialogIcon.None, PELMETRADialogBox.FromMessageBoxIcon(MessageBoxIcon.None));
		}

		[Fact]
		public void ResultsTranslateBackAndEachClickedButtonReportsItsOwnResult()
		{
			// Every DialogResult listed, None included, must come back unchanged after the trip to
			// the dialog result type and back.
			foreach (DialogResult result in new[] { DialogResult.OK, DialogResult.Cancel, DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore, DialogResult.Yes, DialogResult.No, DialogResult.None })
				Assert.Equal(result, PELMETRADialogBox.FromMessageBoxResult(PELMETRADialogBox.FromDialogResult(result)));

			// A click turns the button's tag into the result by a cast.
			Assert.Equal(DialogResult.No, PELMETRADialogBox.FromMessageBoxResult((PELMETRADialogBoxResult)PELMETRADialogBoxButtons.No));
			Assert.Equal(DialogResult.Ignore, PELMETRADialogBox.FromMessageBoxResult((PELMETRADialogBoxResult)PELMETRADialogBoxButtons.Ignore));
			Assert.Equal(PELMETRADialogBoxResult.Cancel, (PELMETRADialogBoxResult)PELMETRADialogBoxButtons.Cancel);

			// A button set shows exactly its buttons.
			Assert.True(PELMETRADialogBoxButtons.YesNoCancel.HasFlag(PELMETRADialogBoxButtons.Cancel));
			Assert.False(PELMETRADialogBoxButtons.YesNo.HasFlag(PELMETRADialogBoxButtons.Cancel));
		}

		[Fact]
		public void AYesNoQuestionReturnsTheClickedButton()
		{
			// ShowYesNo is modal and blocks this thread. A Windows Forms timer still ticks in the
			// dialog's message loop, and that is where the click on No happens.
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					Form form = Application.OpenForms.OfType<PELMETRADialogBox>().FirstOrDefault();
					// The timer may tick before the dialog is open. In that case it simply tries
					// again on the next tick.
					if (form == null)
						return;
					// The timer is stopped before the click, so later ticks cannot click again
					// while the dialog closes.
					timer.Stop();
					((Button)form.Controls.Find("btnNo", true).Single()).PerformClick();
				};
				timer.Start();
				Assert.Equal(PELMETRADialogBoxResult.No, PELMETRADialogBox.ShowYesNo(null, "Weiter?"));
			}
		}
	}
}
