using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Menus
  {
  /// <summary>
  /// Erweiterte GroupView, deren Mitglieder ToolStripButtons sind.
  /// </summary>
  public partial class PELMETRAGroupView : PELMETRAUserControl
    {
    /// <summary>
    /// Konstruktor
    /// </summary>
    public PELMETRAGroupView()
      {
      InitializeComponent();
      }

    /// <summary>
    /// Entfernt alle Elemente der GroupView
    /// </summary>
    public void ClearItems()
      {
      // Clear removes the buttons but does not dispose them.
      tsGroupView.Items.Clear();
      }

    /// <summary>
    /// Fügt ein neues Item zu den Bestand hinzu.
    /// </summary>
    /// <param name="yName">Name des Items.</param> 
    /// <param name="yText">gewünschter Anzeigetext.</param>
    /// <param name="yAvailable">ist das Item freigegeben.</param>
    /// <param name="yImageKeyPath">Pfad des Bildes.</param>
    /// <param name="yToolTipText">Anzeigtext bzw. ToolTip des Items.</param>
    /// <returns>das Item.</returns>
    public ToolStripButton PELMETRAAddItem(string yName, string yText, bool yAvailable, string yImageKeyPath, string yToolTipText)
      {
      ToolStripButton aButton = new ToolStripButton();
      aButton.Name = yName;
      aButton.Text = yText;
      aButton.Padding = new Padding(2);
      // Only the empty string counts as "no image". A null path takes the image branch.
      if (yImageKeyPath != "")
        {
        aButton.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
        aButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        }
      else
        {
        aButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
      // Available false hides the button and takes it out of the layout. The button is still
      // added, so the indexer can find it by name later.
      aButton.Available = yAvailable;
      aButton.ToolTipText = yToolTipText;
      tsGroupView.Items.Add(aButton);      
      return aButton;
      }

    #region Liefert child items bzw. subitems zurück

    /// <summary>
    /// Gibt ein bestimmtes Item zurück.
    /// </summary>
    /// <param name="yName">Name des Items.</param>
    /// <returns>Item.</returns>
    public ToolStripButton this[string yName]
      {
      get
        {
        return tsGroupView.Items[yName] as ToolStripButton;
        }
      }
    #endregion

    private void tsGroupView_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
      {
      // The control, not the inner ToolStrip, is passed as sender, so subscribers see the
      // PELMETRAGroupView. The original ClickedItem in e is kept.
      RaiseItemClicked(this, e);
      }
    }
  }
