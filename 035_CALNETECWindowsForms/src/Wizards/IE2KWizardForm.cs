/*
 * Wizard form contract: finds a page's index, sets the title text and description, and toggles
 * enabled and visible state separately for the back, next, finish and cancel buttons.
 */
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
	public interface IE2KWizardForm
	{
		int GetPageIndex(PELMETRAWizardPage yWizardPage);

		void SetTitleText(String yTitle);
		void SetTitelDescription(String yDescription);

		void SetBackEnabled(Boolean yEnabled);
		void SetNextEnabled(Boolean yEnabled);
		void SetFinishEnabled(Boolean yEnabled);
		void SetCancelEnabled(Boolean yEnabled);

		void SetBackVisible(Boolean yVisible);
		void SetNextVisible(Boolean yVisible);
		void SetFinishVisible(Boolean yVisible);
		void SetCancelVisible(Boolean yVisible);
	}
}
