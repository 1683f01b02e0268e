using System;

namespace CALNETEC.WebView.Controls
{
    /// <summary>
    /// Indikatorwert für verschiedenene Ausdruckszustände
    /// </summary>
    [Serializable]
    public enum PELMETRAWebViewPrintDialogMode
    {
        /// <summary>
        /// Normaler Ausdruck ohne jegliche Anzeige.
        /// </summary>
        None = 0,
        /// <summary>
        /// Ausdruckszustand wird als Batch-Prozess verwendet daher wird ein modaler
        /// Dialog zur Steuerung der Ausgabe eingeblendet.
        /// </summary>
        ShowDialogBatch = 1,
        /// <summary>
        /// Ausdruckszustand wird interaktiv mittels Windows Druckdialog durchgeführt.
        /// </summary>
        ShowDialogInteractive = 2
    }
}
