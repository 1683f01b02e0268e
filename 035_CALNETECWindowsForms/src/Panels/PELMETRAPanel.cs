using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Plain PELMETRA panel: a bordered control (Borders, BorderColor, colour sets) used as a
    /// container. Subclasses set their defaults in InitializePreRequisites, which runs in the
    /// constructor before anything else of the subclass.
    /// </summary>
    public class PELMETRAPanel : PELMETRABorderedControl
    {
        public PELMETRAPanel()
            : base()
        {
            InitializePreRequisites();
        }

        /// <summary>
        /// Sets the defaults of the panel; overrides call the base first.
        /// </summary>
        protected virtual void InitializePreRequisites()
        {
        }
    }
}
