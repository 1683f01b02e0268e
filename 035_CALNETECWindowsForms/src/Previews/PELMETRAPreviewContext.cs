using System;
using System.Collections;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Previews
{
    /// <summary>
    /// Kontext für die Vorschau auf Basis einer HashTable
    /// </summary>
    [Serializable]
    public class PELMETRAPreviewContext : PELMETRAHashTableContext
    {
        /// <summary>
        /// The given Hashtable is passed to the base context, which fills in its values.
        /// </summary>
        public PELMETRAPreviewContext(Hashtable yHTValues)
            :
            // Einer optionalen HashTable Werte hinzufügen
            base(yHTValues)
        {
            ;
        }
        public PELMETRAPreviewContext()
            : base()
        {
            ;
        }
    }
}
