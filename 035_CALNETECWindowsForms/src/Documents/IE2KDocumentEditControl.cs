using System.Drawing;
using CALNETEC.Windows.Forms.Gendering;

namespace CALNETEC.Windows.Forms.Documents
{
   /// <summary>
   /// The document editor as the gendering side bar sees it: its selection, and the colouring of
   /// the gendering instances in its text.
   /// </summary>
   public interface IE2KDocumentEditControl
   {
      bool Select(int yIndex, int yLength);
      int SelectionStart { get; set; }
      int SelectionLength { get; set; }
      string SelectedText { get; set; }
      Color SelectionBackColor { get; set; }

      void ReplaceSelectionByGenderingInstance(PELMETRATermInstance yInstance);
      void SelectGenderingInstance(PELMETRATermInstance yInstance);
      void RemoveGenderingInstance(PELMETRATermInstance yInstance);
      void SyncGenderingInstances(PELMETRAGenderingInstancesDictionary yDictionary);
   }
}
