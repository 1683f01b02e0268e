/*
 * Creates one instance of each export format and registers it with the writer base class, whose
 * static constructor calls this, so the registered list is filled before that class is first used.
 */
namespace CALNETEC.Windows.Forms.ListControls
{
    internal class SpecializedWriters
    {
        internal static void RegisterWriters()
        {
            PELMETRAListControlExportTabelleWriterBase.RegisterWriter(new PELMETRAListControlExportTabelleDelimitedTextWriter());
            PELMETRAListControlExportTabelleWriterBase.RegisterWriter(new PELMETRAListControlExportTabelleFixedTextWriter());
            PELMETRAListControlExportTabelleWriterBase.RegisterWriter(new PELMETRAListControlExportTabelleCSVTextWriter());
            // The two XML writers get different internal names from their flag, so neither
            // replaces the other.
            PELMETRAListControlExportTabelleWriterBase.RegisterWriter(new PELMETRAListControlExportTabelleXmlElementsWriter(false));
            PELMETRAListControlExportTabelleWriterBase.RegisterWriter(new PELMETRAListControlExportTabelleXmlElementsWriter(true));
            PELMETRAListControlExportTabelleWriterBase.RegisterWriter(new PELMETRAListControlExportTabelleExcel2003XMLWriter());
            PELMETRAListControlExportTabelleWriterBase.RegisterWriter(new PELMETRAListControlExportTabelleJsonWriter());
        }
    }
}
