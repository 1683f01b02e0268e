using CALNETEC.Common;
using System;

namespace CALNETEC.Windows.Forms.Wizards
{
    /// <summary>
    /// Realisiert die Sperrung der Seitennavigation.
    /// Lock/Unlock ist auch verschachtelbar, d.h. erst beim letzten Unlock wird die Sperrung aufgehoben.
    /// </summary>
    public class PELMETRAWizardLockNavigationStack : IDisposable
    {
        /// <summary>
        /// Locks in the constructor and unlocks in Dispose; use with using so that each lock is
        /// matched by exactly one unlock.
        /// </summary>
        private PELMETRAFormWizardBase _wizard;

        public PELMETRAWizardLockNavigationStack(PELMETRAFormWizardBase yWizard)
        {
            _wizard = yWizard;
            _wizard.PELMETRALockNavigationPanel();
        }

        /// <summary>
        /// Meant for using(...) blocks; calls can nest because unlocking happens only at the last
        /// Unlock.
        /// </summary>
        public static PELMETRAWizardLockNavigationStack PushPopSection(PELMETRAFormWizardBase yWizard)
        {
            return new PELMETRAWizardLockNavigationStack(yWizard);
        }

        public void Dispose()
        {
            // The reference is cleared after unlocking, so a second Dispose throws
            // NullReferenceException instead of unlocking twice.
            _wizard.PELMETRAUnLockNavigationPanel();
            _wizard = null;
        }
    }
}
