/*
 * Declares PELMETRAFlatLabel, a label type that derives from PELMETRALabel and only calls the base
 * constructor.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRAFlatLabel : PELMETRALabel
    {
        #region construction
        public PELMETRAFlatLabel(): base()
        {

        }
        #endregion
    }
}
