/*
 * Contract for any type that returns its document variables as an AnnotatedList.
 */
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Document
{
    public interface IDocumentVariableProvider
    {
        AnnotatedList GetDokumentVariables();
    }   
}
