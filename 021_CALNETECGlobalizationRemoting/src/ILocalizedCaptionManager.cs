using System.Runtime.Remoting.Lifetime;

namespace CALNETEC.Globalization.Remoting
{
	/// <summary>
	/// ILocalizedCaptionManager returns for a given RelativeCaptionPath (for example: MainForm/Caption) the
	/// localized caption, according to the langCulture, or the given default caption.
	/// </summary>
	public interface ILocalizedCaptionManager : CALNETEC.Common.Net.IRemoteManager 
	{
		/// <summary>
		/// Returns the caption stored under the relative path for the culture, or the default
		/// caption when none exists.
		/// </summary>
		string GetLocalizedCaption(string yRelPath, string yDefaultCaption, string yLangCultureInfo);
		string GetLocalizedCaption(string yRelPath, string yDefaultCaption);
	}
}
