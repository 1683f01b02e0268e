using System;
using System.Drawing;
using CALNETEC.Windows.Forms.GroupControls;

namespace CALNETEC.Windows.Forms.ToolWindows
{
    /// <summary>
    /// This class holds all the informations about a tool window,
    /// e.g. how big will it be initially, when showen, what is the label in the sidbar and so on
    /// </summary>
    [Serializable]
    public class PELMETRAToolWindowDefinition : PELMETRAGroupControlDefinition
    {
        #region Constructors and Destructors

        /// <summary>
        /// Passes the arguments to the base in the order given; note that the tooltip header comes
        /// before the tooltip text.
        /// </summary>
        public PELMETRAToolWindowDefinition
          (string yClassName,
          string yCaption,
          string yImageKeyName,
          string yToolTipHeader,
          string yToolTipText,
          Size yPreferredSize,
          bool yUseJITContent
        ) : base(yClassName, yCaption, yImageKeyName, yToolTipHeader, yToolTipText, yPreferredSize, yUseJITContent)
        {
        }

        /// <summary>
        /// Parameterless form used for a control's own definition before it is filled through
        /// ImportFrom.
        /// </summary>
        public PELMETRAToolWindowDefinition()
          : base()
        {

        }
        #endregion
    }
}
