/*
 * Event data for PELMETRADocumentSetTextOccurred that carries the format of the content just
 * loaded; the format can be changed after construction.
 */
using System;


namespace CALNETEC.Windows.Forms.Viewers
{
  public class PELMETRADocumentTextEventArgs : EventArgs
  {
    private PELMETRADocumentTextFormat _textFormat;

    public PELMETRADocumentTextEventArgs(PELMETRADocumentTextFormat yTextFormat)
    {
      _textFormat = yTextFormat;
    }

    public PELMETRADocumentTextFormat TextFormat
    {
      get { return _textFormat; }
      set { _textFormat = value; }
    }

  }
}
