namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// The kind of scrolling that a PELMETRAScrollEventArgs reports.
  /// </summary>
  public enum PELMETRAScrollDirection
  {
    Vertical,
    Horizontal,
    MouseWheel
  }
}
