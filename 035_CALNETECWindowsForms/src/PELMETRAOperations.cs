using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRAOperations
    {

        /// <summary>
        /// Gibt die Liste der Operationen zurück
        /// </summary>
        public static PELMETRAListDataSource PELMETRAGetOperationTypeList()
        {
            // Each row holds a short key, a display text, the enum value and an image name, in the
            // column order PELMETRAListDataSource reads.
            return new PELMETRAListDataSource(new object[,]
                                {
                                    {"Add", "Hinzufügen", PELMETRAOperationType.Add, PELMETRAImageNames.DOCUMENT.Add},
                                    {"Chg", "Ändern", PELMETRAOperationType.Change, PELMETRAImageNames.DOCUMENT.Draft},
                                    {"Del", "löschen", PELMETRAOperationType.Delete, PELMETRAImageNames.DOCUMENT.Delete}
                                }
            );
        }
    }
}
