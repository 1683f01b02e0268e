/*
 * Declares the handler signature: a sender plus PELMETRADataImportFieldDefinitionEventArgs.
 */
namespace CALNETEC.Windows.Forms.DataImport
{
    public delegate void PELMETRADataImportFieldDefinitionEventHandler(object sender, PELMETRADataImportFieldDefinitionEventArgs e);
}
