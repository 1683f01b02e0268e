using System;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Forms
    {
    /// <summary>
    /// Event Argumente für das <see cref="PELMETRAFormWithManagedState.OnPELMETRABeforeApplyFormState"/> Event.
    /// </summary>
    [Serializable]
    public class PELMETRABeforeFormStateApplyEventArgs : CancelEventArgs
        {
        #region Constructor
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PELMETRABeforeFormStateApplyEventArgs"/> Klasse.
        /// </summary>
        /// <param name="yApplyProps">Die Apply Properties.</param>
        public PELMETRABeforeFormStateApplyEventArgs(PELMETRAFormStateApplyProperty yApplyProps)
            {
            // The mask starts as the config's ApplyFormState value. Handlers may replace it
            // through ApplyProps before it is used.
            _applyProps = yApplyProps;
            }
        #endregion

        #region Properties
        /// <summary>
        /// Gibt die verwendeten <see cref="PELMETRAFormStateApplyProperty">Apply Properties</see> zurück.
        /// </summary>
        public PELMETRAFormStateApplyProperty ApplyProps
            {
            get { return _applyProps; }
            // A value set here is the one ApplyFormState actually applies, unless Cancel is also
            // set.
            set { _applyProps = value; }
            }
        #endregion

        PELMETRAFormStateApplyProperty _applyProps;
        }
    }
