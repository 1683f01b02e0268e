using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.DocumentTags
{
  /// <summary>
  /// Tag selection with a content preview: the variable list shows the merged content of the
  /// selected variable in its details panel, taken from the tag context of this control.
  /// </summary>
  public class PELMETRADocumentTagContentSelectionControl : PELMETRADocumentTagSelectionControl
  {
    private PELMETRADocumentTagContentPreviewControl ctlContentPreview;
    private PELMETRALabelStripDisplayStyle _headerStyle = PELMETRALabelStripDisplayStyle.ImageOnly;

    /// <summary>
    /// Breite des Pfad-Baums links.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int VSplitterPosition
    {
      get { return tlvPathNames.Width; }
      set { tlvPathNames.Width = value; }
    }

    /// <summary>
    /// Darstellung der Sektions-Buttons in der Kopfleiste: nur Bild, oder Bild und Text.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PELMETRALabelStripDisplayStyle HeaderStyle
    {
      get { return _headerStyle; }
      set
      {
        _headerStyle = value;
        foreach (ToolStripItem item in tsSections.Items)
          ApplyHeaderStyle(item);
      }
    }

    public PELMETRADocumentTagContentSelectionControl()
    {
      if (CALNETECRunMode.Active)
      {
        ctlContentPreview = new PELMETRADocumentTagContentPreviewControl();
        ctlContentPreview.SetDocumentTagContextParentControl(this);
        ctlTagListe.PELMETRAAddDetailsPreviewControl(ctlContentPreview);
        // The section buttons are rebuilt on each new tag list, so each added button takes the
        // header style.
        tsSections.ItemAdded += tsSections_ItemAdded;
      }
    }

    private void tsSections_ItemAdded(object sender, ToolStripItemEventArgs e)
    {
      ApplyHeaderStyle(e.Item);
    }

    /// <summary>
    /// Only the "all" button and the section buttons follow the header style; the merge check box
    /// keeps its own.
    /// </summary>
    private void ApplyHeaderStyle(ToolStripItem yItem)
    {
      if (yItem.Name != NAME_MERGE_AS_TEXT)
      {
        yItem.DisplayStyle = (_headerStyle == PELMETRALabelStripDisplayStyle.ImageAndText)
          ? ToolStripItemDisplayStyle.ImageAndText
          : ToolStripItemDisplayStyle.Image;
      }
    }
  }
}
