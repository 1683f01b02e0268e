using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRAFileDialogExtensions
    {
        /*
         * PELMETRAAddExtensionFilterEntry
         * Hängt an den Filter des Dialogs einen Eintrag für eine Dateiendung an:
         * ("XML-Dateien", "xml") ergibt "XML-Dateien (*.xml)|*.xml", ("Alle Dateien", "*") ergibt "Alle Dateien (*.*)|*.*".
         */
        public static void PELMETRAAddExtensionFilterEntry(this FileDialog yDialog, string yDescription, string yExtension)
        {
            string pattern = "*." + yExtension;
            string entry = yDescription + " (" + pattern + ")|" + pattern;
            yDialog.Filter = string.IsNullOrEmpty(yDialog.Filter) ? entry : yDialog.Filter + "|" + entry;
        }
    }
}
