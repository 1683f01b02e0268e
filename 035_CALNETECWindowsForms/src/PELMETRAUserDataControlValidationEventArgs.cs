using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// Liefert den <see cref="CheckErrorListener"/> einer abgeschlossenen Validierung eines Daten-Controls.
  /// </summary>
  public class PELMETRAUserDataControlValidationEventArgs : PELMETRACheckErrorListenerEventArgs
  {
    public PELMETRAUserDataControlValidationEventArgs(CheckErrorListener yListener) : base(yListener)
    {
    }
  }

  public delegate void PELMETRAUserDataControlValidationEventHandler(object sender, PELMETRAUserDataControlValidationEventArgs e);
}
