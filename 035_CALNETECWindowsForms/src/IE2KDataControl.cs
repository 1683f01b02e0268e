using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// Daten-Control: Daten leeren, lesen, schreiben und validieren; Änderungen melden.
  /// </summary>
  public interface IE2KDataControl
  {
    void PELMETRASetDataChanged();
    void PELMETRASetDataChanged(string yOperationName);
    void PELMETRASetDataChanged(PELMETRANotificationEventArgs e);

    void PELMETRAClearData();
    void PELMETRAReadData();
    void PELMETRAWriteData();

    bool PELMETRAValidateData();
    bool PELMETRAValidateData(CheckErrorListener yListener);
  }
}
