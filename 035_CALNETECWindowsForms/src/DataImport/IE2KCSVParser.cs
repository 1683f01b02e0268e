namespace CALNETEC.Windows.Forms.DataImport
{
    /// <summary>
    /// Zeilenweises Lesen einer Textdatei und Zerlegen der aktuellen Zeile in Werte.
    /// </summary>
    public interface IE2KCSVParser
    {
        int CurrentCount { get; }

        string CurrentLine { get; }

        bool IsOpen { get; }

        bool ReadLine();

        string[] GetValues();

        void Close();
    }
}
