using CALNETEC.Common;
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
    /// <summary>
    /// Sichert die aktuellen Tileltexte, welche wiederhergestellt werden, wenn das Dispose aufgerufen und dieses Objekt auf null gesetzt wird.
    /// </summary>
    public class PELMETRAWizardTitleTextStack : IDisposable
    {
        /// <summary>
        /// Takes the title and description in the constructor and writes them back in Dispose, so
        /// that text changed inside a using block is restored.
        /// </summary>
        private PELMETRAFormWizardBase _wizard;
        private string _lastTitleText = "";
        private string _lastTitleDescription = "";

        public PELMETRAWizardTitleTextStack(PELMETRAFormWizardBase yWizard)
        {
            _wizard = yWizard;
            _lastTitleText = _wizard.TitleText;
            _lastTitleDescription = _wizard.TitleDescription;

        }

        public static PELMETRAWizardTitleTextStack PushPopSection(PELMETRAFormWizardBase yWizard)
        {
            return new PELMETRAWizardTitleTextStack(yWizard);
        }

        /// <summary>
        /// Each call writes the saved texts again; nothing marks the object as already disposed.
        /// </summary>
        public void Dispose()
        {
            _wizard.SetTitleText(_lastTitleText);
            _wizard.SetTitelDescription(_lastTitleDescription);
        }
    }
}
