namespace CALNETEC.Windows.Forms.ListControls
{
    /// <summary>
    /// Menu-Hilfen für die PELMETRAListControls. Weniger redundanter Code.
    /// </summary>
    public static class PELMETRAListControlContextMenuHelper
    {
        public const string TEXT_SINGLE_SELECT = "Auswahl";
        public const string TEXT_EDIT_OR_OPEN = "Bearbeiten";
        public const string TEXT_EDIT_OR_OPEN_READONLY = "Anzeigen";

        /// <summary>
        /// Setzt den dynamischen Text für den "OpenOrEdit"-Button, abhängig
        /// von der aktuellen Einstellung (Anzeigen, Auswahl, Bearbeiten)
        /// </summary>
        public static void SetAutoTextOnMenuItemOpen(Windows.Forms.Menus.PELMETRAMenuItem yBIEditOrOpen, PELMETRAListControlDoubleClickBehaviour yBehaviour, bool yReadOnly)
        {
            // Single select overrides read only; "Anzeigen" appears only for other behaviours when
            // the list is read only.
            string yText = yBIEditOrOpen.Text;
            if (yBehaviour == PELMETRAListControlDoubleClickBehaviour.SingleSelect)
            {
                yText = TEXT_SINGLE_SELECT;
            }
            else if (yReadOnly == true)
            {
                yText = TEXT_EDIT_OR_OPEN_READONLY;
            }
            else
            {
                yText = TEXT_EDIT_OR_OPEN;
            }

            // The text is written only when it differs, which avoids needless menu updates.
            if (yBIEditOrOpen.Text != yText)
            {
                yBIEditOrOpen.Text = yText;
            }
        }
    }
}
