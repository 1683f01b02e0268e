using System;

namespace CALNETEC.Common
{
    #region Progress Delegates

    /// <summary>
    /// Sets the caption and the range. Later ProgressStepHandler values should lie between
    /// yMinValue and yMaxValue.
    /// </summary>
    public delegate void ProgressInitializeHandler(string yFormCaption, int yMinValue,  int yMaxValue);

    public delegate void ProgressStepHandler(int yCurValue);
    #endregion

    public delegate IProgress ProgressGetterDelegate();

    /// <summary>
	/// Zusammenfassung für ProgressHandlerDelegate.
	/// </summary>
	public delegate void ProgressHandlerDelegate(object sender, IProgress yProgress);
}
